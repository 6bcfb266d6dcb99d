/*
 * Forwards reward video SDK events to the callbacks given at construction, and holds the ad so it
 * can show it once the video is cached.
 */
using System;
using Tencent.GDT;

public class YoulianghuiRewardAd : IRewardVideoAdListener
{
    private RewardVideoAd m_rewardVideoAd;
    private Action m_finishCB;
    private Action m_clickCB;
    private Action m_closeCB;
    private Action<bool> m_loadCB;

    public YoulianghuiRewardAd(Action<bool> __loadCb, Action __finishCb, Action __clickCb, Action __closeCb, RewardVideoAd __rewardVideoAd)
    {
        m_loadCB = __loadCb;
        m_finishCB = __finishCb;
        m_clickCB = __clickCb;
        m_closeCB = __closeCb;
        m_rewardVideoAd = __rewardVideoAd;
    }

    public void OnAdLoaded()
    {
    }

    public void OnVideoCached()
    {
        // The video is shown at once only while the loading bar is up. Load success is reported
        // either way.
        if (ControllerLoadBar.IsShow())
        {
            m_rewardVideoAd.ShowAD();
        }

        m_loadCB?.Invoke(true);
    }

    public void OnAdShown()
    {
    }

    public void OnAdExposured()
    {
    }

    public void OnRewarded()
    {
        m_finishCB?.Invoke();
    }

    public void OnAdClicked()
    {
        m_clickCB?.Invoke();
    }

    public void OnVideoCompleted()
    {
    }

    public void OnAdClosed()
    {
        m_closeCB?.Invoke();
    }

    public void OnError(AdError __error)
    {
        // Any SDK error is reported as a failed load.
        m_loadCB?.Invoke(false);
    }
}
