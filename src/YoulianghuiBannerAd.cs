/*
 * Drives one banner ad for the caller. The constructor creates the SDK banner and listens to it,
 * TryShow loads and places it, TryHide closes it, and Mark passes a colour to the native side.
 * m_destoryLevel tracks the lifecycle, so once a shown banner has been hidden the object cannot
 * show again and TryShow reports failure instead. SDK errors and closes hide the banner and report
 * failure through the same callback.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Tencent.GDT;
using static Tools;

public class YoulianghuiBannerAd : IUnifiedBannerAdListener, IAdsBannerHander
{
    [DllImport("__Internal")]
    public static extern void YoulianghuiShowBannerAd(IntPtr __view, float __marginTopRay, float __widthRay, float __heightRay);
    [DllImport("__Internal")]
    public static extern void YoulianghuiHideBannerAd();
    [DllImport("__Internal")]
    public static extern void YoulianghuiMarkBannerAd(int[] __bgRgba);

    private UnifiedBannerAd m_bannerAd;
    private Action m_failCB;
    /// <summary>
    /// The value is 0 before any show, 1 after TryShow, and 2 after a hide that followed a show.
    /// State 2 is final.
    /// </summary>
    private int m_destoryLevel;

    public YoulianghuiBannerAd(string __code, Action __failCB)
    {
        m_failCB = __failCB;
        // The height is 15% of the screen width, so a screen 1080 pixels wide gives a 1080 by 162
        // banner.
        m_bannerAd = new UnifiedBannerAd(__code, new AdSize(Screen.width, (int)(Screen.width * 0.15f)));
        m_bannerAd.SetListener(this);
        m_destoryLevel = 0;
    }

    public void TryShow(int __marginTop, int __marginLeft, int __index, float[] __rect)
    {
        if (m_destoryLevel != 2)
        {
            m_destoryLevel = 1;
            m_bannerAd.LoadAndShowAd();

            // The native branch passes the top margin as a fraction of screen height, so 240 on a
            // screen 2400 high gives 0.1. It also passes full width and the same 0.15 ratio used
            // for the banner size. The Android branch passes raw pixels and the slot index, on the
            // UI thread.
            Tools.PlatformCall(
                () => { YoulianghuiShowBannerAd(m_bannerAd.GetIOSNativeView(), __marginTop / (float)Screen.height, 1, 0.15f); },
                () =>
                {
                    using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                    {
                        AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                        _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            AndroidJavaObject _layout = _unityActivity.Get<AndroidJavaObject>("mLayout");

                            using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                            {
                                _helper.CallStatic("YoulianghuiShowBannerAd", _unityActivity, _layout, __index, m_bannerAd.GetAndroidNativeView(), __marginTop);
                            }
                        }));
                    }
                });
        }
        else
        {
            // A banner that was hidden after a show only reports failure here.
            m_failCB?.Invoke();
        }
    }

    public void TryHide()
    {
        m_bannerAd.CloseAd();

        Tools.PlatformCall(
            () => { YoulianghuiHideBannerAd(); },
            () =>
            {
                using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                {
                    AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                    _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        AndroidJavaObject _layout = _unityActivity.Get<AndroidJavaObject>("mLayout");

                        using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                        {
                            _helper.CallStatic("YoulianghuiHideBannerAd", _unityActivity, _layout);
                        }
                    }));
                }
            });

        // Only a shown banner moves to the final state. Hiding a banner that was never shown
        // leaves it able to show.
        if (m_destoryLevel == 1)
        {
            m_destoryLevel = 2;
        }
    }

    public void Mark(int[] __color)
    {
        // The colour array goes to the native plugin, whose import names it as RGBA, or to the
        // Android helper on the UI thread.
        Tools.PlatformCall(() => { YoulianghuiMarkBannerAd(__color); }, () =>
        {
            using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                    {
                        _helper.CallStatic("YoulianghuiMarkBannerAd", _unityActivity, __color);
                    }
                }));
            }
        });
    }

    public void OnAdLoaded()
    {
    }

    public void OnError(AdError __error)
    {
        // Hiding first also moves a shown banner to the final state, so when the caller's fail
        // callback runs, this object can no longer show.
        TryHide();
        m_failCB?.Invoke();
    }

    public void OnAdExposured()
    {
    }

    public void OnAdClicked()
    {
    }

    public void OnAdLeaveApp()
    {
    }

    public void OnAdClosed()
    {
        TryHide();
        m_failCB?.Invoke();
    }

    public void OnDetailPageShown()
    {
    }

    public void OnDetailPageClosed()
    {
    }
}
