/*
 * Receives a splash ad load, shows the ad on Android through a Java helper, and closes it on skip,
 * time-out, close, or a click whose type isn't 4. On iOS the splash object arrives through
 * AddBUSplashAd after the load call returns; on Android it arrives in OnSplashAdLoad. If
 * ControllerMain.IsFinish() is true at load time, m_ad is cleared, and on Android the ad is not
 * shown. The close callback runs at most once, because each closing event clears it after calling
 * it.
 */
using System;
using ByteDance.Union;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using Object = System.Object;
using Random = System.Random;
using Image = UnityEngine.UI.Image;

#region Splash

public class ChuanshanjiaSplashAd : ISplashAdListener
{
    private BUSplashAd m_ad;
    private Action<bool> m_loadCB;
    private Action m_closeCB;

    public ChuanshanjiaSplashAd(Action<bool> __loadCB, Action __closeCB)
    {
        m_loadCB = __loadCB;
        m_closeCB = __closeCB;
    }

    /// <summary>
    /// Used on the iOS path, where the load call itself returns the splash object.
    /// </summary>
    public void AddBUSplashAd(BUSplashAd __ad)
    {
        m_ad = __ad;
    }

    public void OnError(int __code, string __message)
    {
        m_loadCB?.Invoke(false);
    }

    /// <summary>
    /// Reports success right after dispatching the platform work, even when the ad is null; on
    /// Android the show itself happens later on the UI thread.
    /// </summary>
    public void OnSplashAdLoad(BUSplashAd __ad)
    {
        Tools.PlatformCall(() =>
            {
                if (m_ad == null)
                {
                    return;
                }
                m_ad.SetSplashInteractionListener(new SplashAdInteractionListener(this));
                if (ControllerMain.IsFinish())
                {
                    m_ad = null;
                }
            }, () =>
            {
                if (__ad == null)
                {
                    return;
                }

                m_ad = __ad;
                m_ad.SetSplashInteractionListener(new SplashAdInteractionListener(this));
                // Only an interaction type of 4 gets the download listener; OnAdClicked treats the
                // same value separately.
                if (m_ad.GetInteractionType() == 4)
                {
                    m_ad.SetDownloadListener(new Chuanshanjia.ChuanshanjiaDownload());
                }

                using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                {
                    var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        using (var _AdsHelper =
                               new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                        {
                            // IsFinish is checked again on the UI thread, because it may have
                            // changed since the load event.
                            if (!ControllerMain.IsFinish())
                            {
                                _AdsHelper.CallStatic("ChuanshanjiaShowSplashAd", _unityActivity,
                                    m_ad.getCurrentSplshAd());
                            }
                            else
                            {
                                m_ad = null;
                            }
                        }
                    }));
                }
            },
            null);

        m_loadCB?.Invoke(true);
    }

    private sealed class SplashAdInteractionListener : ISplashAdInteractionListener
    {
        private ChuanshanjiaSplashAd m_target;

        public SplashAdInteractionListener(ChuanshanjiaSplashAd __target)
        {
            m_target = __target;
        }

        /// <summary>
        /// On Android m_ad is read later on the UI thread; a second closing event finds it already
        /// hidden and nulled, and does nothing.
        /// </summary>
        private void DestorySplash()
        {
            // On iOS only the reference is cleared; no native hide call is made.
            Tools.PlatformCall(() => { m_target.m_ad = null; },
                () =>
                {
                    using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                    {
                        var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            if (m_target.m_ad == null)
                            {
                                return;
                            }
                            using (var _AdsHelper =
                                   new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                            {
                                _AdsHelper.CallStatic("ChuanshanjiaHideSplashAd", _unityActivity,
                                    m_target.m_ad.getCurrentSplshAd());
                                m_target.m_ad = null;
                            }
                        }));
                    }
                }, null);
        }

        public void OnAdClicked(int __type)
        {
            // A type-4 click leaves the splash in place; any other type hides it without calling
            // the close callback.
            if (__type != 4)
            {
                DestorySplash();
            }
        }

        public void OnAdShow(int type)
        {
        }

        public void OnAdSkip()
        {
            // Skip, time-over and close each hide the splash, then call and clear the close
            // callback, so whichever event comes first closes it once.
            DestorySplash();
            m_target.m_closeCB?.Invoke();
            m_target.m_closeCB = null;
        }

        public void OnAdTimeOver()
        {
            DestorySplash();
            m_target.m_closeCB?.Invoke();
            m_target.m_closeCB = null;
        }

        public void OnAdClose()
        {
            DestorySplash();
            m_target.m_closeCB?.Invoke();
            m_target.m_closeCB = null;
        }
    }
}

#endregion
