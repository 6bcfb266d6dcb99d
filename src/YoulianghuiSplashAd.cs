/*
 * Listens to a splash ad. On load it runs the begin action that shows the ad, then reports
 * success. On close it removes the Android container and reports the close. On Android the
 * container comes from LoadSplashAdAndroid, which creates it on the UI thread and hands it to the
 * caller's callback. The same m_controller is later used to hide it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using Tencent.GDT;
using static Tools;

public class YoulianghuiSplashAd : ISplashAdListener
{
    [DllImport("__Internal")]
    public static extern IntPtr YoulianghuiLoadSplashAdIOS();

    private Action m_begin;
    private Action<bool> m_loadCB;
    private Action m_closeCB;
    private AndroidJavaObject m_controller;

    public YoulianghuiSplashAd(Action __begin, Action<bool> __loadCB, Action __closeCB)
    {
        m_begin = __begin;
        m_loadCB = __loadCB;
        m_closeCB = __closeCB;
        m_controller = null;
    }

    public void OnAdLoaded()
    {
        // Begin runs before the load callback, so showing has started by the time the caller hears
        // of the load.
        m_begin();
        m_loadCB?.Invoke(true);
    }

    public void OnError(AdError __error)
    {
        m_loadCB?.Invoke(false);
    }

    public void OnAdExposured()
    {
    }

    public void OnAdClicked()
    {
    }

    public void OnAdShown()
    {
    }

    public void OnAdClosed()
    {
        // Only the Android branch has work here: removing the container that LoadSplashAdAndroid
        // made.
        Tools.PlatformCall(null, () => { DestoryAdAndroid(); }, null);
        m_closeCB?.Invoke();
    }

    public void OnAdTick(long __leftTime)
    {
    }


    public void OnApplicationBackground()
    {
    }

    public IEnumerator LoadSplashAdAndroid(Action<AndroidJavaObject> __cb)
    {
        using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
        {
            // The flag is set on the UI thread when the helper call ends and polled once per frame
            // below, so the callback runs only after m_controller has been assigned.
            bool _finish = false;
            AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");
            _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                {
                    if (!ControllerMain.IsFinish()) m_controller = _helper.CallStatic<AndroidJavaObject>("YoulianghuiShowSplashAd", _unityActivity);
                    _finish = true;
                }
            }));

            while (!_finish)
            {
                yield return new WaitForEndOfFrame();
            }

            // No container is created while ControllerMain.IsFinish returns true, and in that case
            // the show callback is skipped.
            if (m_controller != null) __cb(m_controller);
        }
    }

    private void DestoryAdAndroid()
    {
        using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
        {
            AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");
            _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                {
                    // The check runs on the UI thread, so a splash that was never created on
                    // Android is not hidden.
                    if (m_controller != null) _helper.CallStatic("YoulianghuiHideSplashAd", _unityActivity, m_controller);
                }
            }));
        }
    }
}
