/*
 * Loads, shows and hides the feed ad, on iOS through native calls and on Android through a Java
 * helper that gets this object as its listener proxy. Render stores the load, render and close
 * callbacks that later events use. Events arrive either from Java through the proxy or from
 * Chuanshanjia's native feed callback, and both paths call the same On methods.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using ByteDance.Union;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using Object = System.Object;
using Random = System.Random;
using Image = UnityEngine.UI.Image;

#region Feed

public class ChuanshanjiaFeedAd : AndroidJavaProxy, Tools.IAdsFeedHander
{
    private Action<bool> m_loadCB;
    private Action<int, int> m_renderCB;
    private Action m_closeCB;

    public ChuanshanjiaFeedAd() : base("com.ixtevia.chuanshanjia.ICSJFeedAdListener")
    {
    }

    public void Render(string __code, int __width, Action<bool> __loadCb, Action<int, int> __renderCB, Action __closeCB)
    {
        m_loadCB = __loadCb;
        m_renderCB = __renderCB;
        m_closeCB = __closeCB;
        // iOS gets the width as a fraction of screen width, so 540 on a 1080 px screen gives 0.5;
        // Android gets the pixel width.
        Tools.PlatformCall(() => { ChuanshanjiaLoadFeedAd(__code, (float)__width / Screen.width); }, () =>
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
                        _AdsHelper.CallStatic("ChuanshanjiaLoadFeedAd", _unityActivity, _mLayout, __code, __width, this);
                    }
                }));
            }
        }, null);
    }

    public void TryShow(int __marginTop, int __marginLeft, bool __isTop, int __index, float[] __rect)
    {
        ShowOrHide(1, __index, __marginTop, __marginLeft, __isTop, __rect);
    }

    public void TryHide()
    {
        // Hiding reuses the show call with display 0 and index 0, sending zero margins, top
        // placement and a null rect.
        ShowOrHide(0, 0);
    }


    /// <summary>
    /// Error, empty and render failure all report a failed load, and dislike is reported as a
    /// close.
    /// </summary>
    public void OnError(string __error)
    {
        m_loadCB?.Invoke(false);
    }

    public void OnEmpty()
    {
        m_loadCB?.Invoke(false);
    }

    public void OnDislike()
    {
        m_closeCB?.Invoke();
    }

    public void OnClick()
    {
    }

    public void OnShow()
    {

    }

    public void OnRenderFail()
    {
        m_loadCB?.Invoke(false);
    }

    /// <summary>
    /// Reports the load before the rendered size, so a caller handling both sees the flag first.
    /// </summary>
    public void OnRenderSuccess(int __width, int __height)
    {
        m_loadCB?.Invoke(true);
        m_renderCB?.Invoke(__width, __height);
    }

    [DllImport("__Internal")]
    public static extern void ChuanshanjiaLoadFeedAd(string __code, float __widthRay);

    [DllImport("__Internal")]
    public static extern void ChuanshanjiaShowFeedAd(int __display, float __marginTopRay, float __marginLeftRay,
        bool __isTop, float[] __rect);

    private void ShowOrHide(int __display, int __index, int __marginTop = 0, int __marginLeft = 0, bool __isTop = true,
        float[] __rect = null)
    {
        // Margins become ratios for iOS (top over height, left over width) but stay in pixels for
        // Android, where __isTop is sent as 1 or 0.
        Tools.PlatformCall(
            () => { ChuanshanjiaShowFeedAd(__display, (float)__marginTop / Screen.height, (float)__marginLeft / Screen.width, __isTop, __rect); }, () =>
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
                            _AdsHelper.CallStatic("ChuanshanjiaShowFeedAd", _unityActivity, _mLayout, __index,
                                __display, __marginTop, __marginLeft, __isTop ? 1:0, __rect);
                        }
                    }));
                }
            }, null);
    }
}

#endregion
