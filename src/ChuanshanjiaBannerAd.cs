/*
 * Shows, hides and tints a banner ad, on iOS through native calls and on Android through a Java
 * helper that receives this object as its listener proxy. m_destoryLevel tracks the banner's life:
 * 0 before any show, 1 once shown, and 2 after a hide that followed a show. At level 2, TryShow
 * refuses and calls the fail callback instead. Error, dislike and render-fail events hide the
 * banner and report failure, while empty, click and show events do nothing.
 */
using System;
using System.Runtime.InteropServices;
using ByteDance.Union;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using Object = System.Object;
using Random = System.Random;
using Image = UnityEngine.UI.Image;

#region Banner

public class ChuanshanjiaBannerAd : AndroidJavaProxy, Tools.IAdsBannerHander
{
    private Action m_failCB;
    private string m_code;
    private int m_destoryLevel;

    [DllImport("__Internal")]
    public static extern void ChuanshanjiaShowBannerAd(string __code, float __marginTopRay, float __widthRay,
        float __heightRay);

    [DllImport("__Internal")]
    public static extern void ChuanshanjiaHideBannerAd();

    [DllImport("__Internal")]
    public static extern void ChuanshanjiaMarkBannerAd(int[] __bgRgba);

    /// <summary>
    /// The base constructor binds this proxy to a Java listener interface, so Java can call the On
    /// methods below by name.
    /// </summary>
    public ChuanshanjiaBannerAd(string __code, Action __failCB) : base(
        "com.ixtevia.chuanshanjia.ICSJBannerAdListener")
    {
        m_code = __code;
        m_failCB = __failCB;
        m_destoryLevel = 0;
    }

    public void TryShow(int __marginTop, int __marginLeft, int __index, float[] __rect)
    {
        if (m_destoryLevel != 2)
        {
            m_destoryLevel = 1;
            // iOS takes screen ratios: the top margin over screen height, full width, and a height
            // of 0.15. For example, a 300 px margin on a 2000 px screen gives 0.15.
            Tools.PlatformCall(() => { ChuanshanjiaShowBannerAd(m_code, (float)__marginTop / Screen.height, 1f, 0.15f); },
                () =>
                {
                    using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                    {
                        var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            var _mLayout = _unityActivity.Get<AndroidJavaObject>("mLayout");
                            using (var _AdsHelper =
                                   new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                            {
                                // Android takes pixels instead: the full screen width, and 15% of
                                // it as the height, so a screen 1080 wide gives 162. __marginLeft
                                // and __rect are sent on neither path.
                                _AdsHelper.CallStatic("ChuanshanjiaShowBannerAd", _unityActivity, _mLayout, __index,
                                    m_code, Screen.width,(int)(Screen.width*0.15f), __marginTop, this);
                            }
                        }));
                    }
                }, null);
            return;
        }

        m_failCB?.Invoke();
    }

    public void TryHide()
    {
        Tools.PlatformCall(() =>
        {
            ChuanshanjiaHideBannerAd();
        }, () =>
        {
            using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    var _mLayout = _unityActivity.Get<AndroidJavaObject>("mLayout");
                    using (var _AdsHelper =
                           new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                    {
                        _AdsHelper.CallStatic("ChuanshanjiaHideBannerAd", _unityActivity, _mLayout);
                    }
                }));
            }
        }, null);
        // Only level 1 moves to 2, so hiding a banner that was never shown leaves it showable.
        if (m_destoryLevel == 1)
        {
            m_destoryLevel = 2;
        }
    }

    /// <summary>
    /// Passes the colour array unchanged; on Android the call runs on the UI thread without the
    /// layout.
    /// </summary>
    public void Mark(int[] __color)
    {
        Tools.PlatformCall(() => { ChuanshanjiaMarkBannerAd(__color); }, () =>
        {
            using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (var _AdsHelper =
                           new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                    {
                        _AdsHelper.CallStatic("ChuanshanjiaMarkBannerAd", _unityActivity, __color);
                    }
                }));
            }
        }, null);
    }


    /// <summary>
    /// Hides first, which moves a shown banner to level 2, so every later TryShow goes straight to
    /// the fail callback.
    /// </summary>
    public void OnError(string __error)
    {
        TryHide();
        m_failCB?.Invoke();
    }

    public void OnEmpty()
    {
    }

    public void OnDislike()
    {
        TryHide();
        m_failCB?.Invoke();
    }

    public void OnClick()
    {
    }

    public void OnShow()
    {
    }

    public void OnRenderFail()
    {
        TryHide();
        m_failCB?.Invoke();
    }
}

#endregion
