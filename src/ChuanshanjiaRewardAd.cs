/*
 * Receives a rewarded-video load and forwards its outcome to the callbacks given at construction.
 * Once the video is cached, it is shown only while ControllerLoadBar.IsShow() is true, and the
 * load callback reports success either way. Play events go through a nested listener that reaches
 * the outer callbacks via m_target.
 */
using ByteDance.Union;
using LitJson;
using System;

#region Reward

public class ChuanshanjiaRewardAd : IRewardVideoAdListener
{
    RewardVideoAd m_ad;
    Action m_finishCB;
    Action m_clickCB;
    Action m_closeCB;
    Action<bool> m_loadCB;

    public ChuanshanjiaRewardAd(Action<bool> __loadCb, Action __finishCb, Action __clickCb, Action __closeCb)
    {
        m_loadCB = __loadCb;
        m_finishCB = __finishCb;
        m_clickCB = __clickCb;
        m_closeCB = __closeCb;
    }

    public void OnError(int __code, string __message)
    {
        m_loadCB?.Invoke(false);
        m_ad = null;
    }

    public void OnRewardVideoAdLoad(RewardVideoAd __ad)
    {
        // A null ad changes nothing here; the download listener is attached only on the Android
        // path.
        if (__ad != null)
        {
            m_ad = __ad;
            m_ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(this));
            Tools.PlatformCall(
                null,
                () =>
                {
                    m_ad.SetDownloadListener(new Chuanshanjia.ChuanshanjiaDownload());
                },
                null);
        }
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd __ad)
    {
    }

    public void OnRewardVideoCached()
    {
        // A video cached while the load bar is hidden is not shown, yet the load still counts as
        // successful.
        if (m_ad != null&&ControllerLoadBar.IsShow())
        {
            m_ad.ShowRewardVideoAd();
        }

        m_loadCB?.Invoke(true);
    }

    private sealed class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private ChuanshanjiaRewardAd m_target;

        public RewardAdInteractionListener(ChuanshanjiaRewardAd __target)
        {
            m_target = __target;
        }

        public void OnAdShow()
        {
        }

        public void OnAdVideoBarClick()
        {
            m_target.m_clickCB?.Invoke();
        }

        public void OnAdClose()
        {
            m_target.m_closeCB?.Invoke();
        }

        public void OnVideoComplete()
        {
        }

        public void OnVideoError()
        {
        }

        public void OnRewardVerify(bool __rewardVerify, int __rewardAmount, string __rewardName)
        {
            // The finish callback fires only for a verified reward; the amount and name go unused.
            if (__rewardVerify)
            {
                m_target.m_finishCB?.Invoke();
            }
        }
    }
}

#endregion
