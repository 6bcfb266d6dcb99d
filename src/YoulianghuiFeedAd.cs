/*
 * Holds the callbacks of the current feed ad and sends load, show and hide requests to the native
 * plugin or the Android helper. As an AndroidJavaProxy for the named Java listener interface, it
 * is passed to the helper, which can call OnError, OnClose, OnClick, OnRenderFail and
 * OnRenderSuccess by name. On the native side, those methods are reached through Youlianghui's
 * feed callback. A load counts as successful only on render success, which also reports the
 * rendered size.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Tencent.GDT;
using static Tools;

public class YoulianghuiFeedAd : AndroidJavaProxy, IAdsFeedHander
{
    [DllImport("__Internal")]
    public static extern void YoulianghuiLoadFeedAd(string __code, float __widthRay);
    [DllImport("__Internal")]
    public static extern void YoulianghuiShowFeedAd(int __display, float __marginTopRay, float __marginLeftRay, bool __isTop, float[] __rect);

    private Action<bool> m_loadCB;
    private Action<int, int> m_renderCB;
    private Action m_closeCB;

    public YoulianghuiFeedAd() : base("com.ixtevia.youlianghui.IYLHFeedAdListener") { }

    public void Render(string __code, int __width, Action<bool> __loadCb, Action<int, int> __renderCB, Action __closeCB)
    {
        m_loadCB = __loadCb;
        m_renderCB = __renderCB;
        m_closeCB = __closeCB;

        // The native plugin gets the width as a fraction of screen width, so 540 on a screen 1080
        // wide gives 0.5. The Android helper gets pixels and this object as its listener.
        Tools.PlatformCall(() => { YoulianghuiLoadFeedAd(__code, 1f * __width / Screen.width); }, () =>
        {
            using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    AndroidJavaObject _layout = _unityActivity.Get<AndroidJavaObject>("mLayout");

                    using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                    {
                        _helper.CallStatic("YoulianghuiLoadFeedAd", _unityActivity, _layout, __code, __width, this);
                    }
                }));
            }
        });
    }

    public void TryShow(int __marginTop, int __marginLeft, bool __isTop, int __index, float[] __rect)
    {
        ShowOrHide(1, __index, __marginTop, __marginLeft, __isTop, __rect);
    }

    public void TryHide()
    {
        // Hiding needs only the flag, so index 0 and the default margins are sent along with it.
        ShowOrHide(0, 0);
    }

    public void OnError(string __error)
    {
        m_loadCB?.Invoke(false);
    }

    public void OnClose()
    {
        m_closeCB?.Invoke();
    }

    public void OnClick()
    {
    }

    public void OnRenderFail()
    {
        m_loadCB?.Invoke(false);
    }

    /// <summary>
    /// Load success is reported before the size, so the caller learns the ad loaded before it gets
    /// the dimensions.
    /// </summary>
    public void OnRenderSuccess(int __width, int __height)
    {
        m_loadCB?.Invoke(true);
        m_renderCB?.Invoke(__width, __height);
    }

    private void ShowOrHide(int __display, int __index, int __marginTop = 0, int __marginLeft = 0, bool __isTop = true, float[] __rect = null)
    {
        // Display is 1 to show and 0 to hide. The native plugin gets margins as screen fractions,
        // while the Android helper gets pixels and isTop as 1 or 0.
        Tools.PlatformCall(() => { YoulianghuiShowFeedAd(__display, 1f * __marginTop / Screen.height, 1f * __marginLeft / Screen.width, __isTop, __rect); }, () =>
        {
            using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    AndroidJavaObject _layout = _unityActivity.Get<AndroidJavaObject>("mLayout");

                    using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                    {
                        _helper.CallStatic("YoulianghuiShowFeedAd", _unityActivity, _layout, __index, __display, __marginTop, __marginLeft, __isTop ? 1 : 0, __rect);
                    }
                }));
            }
        });
    }
}
