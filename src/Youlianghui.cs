/*
 * Sets up the ad SDK and loads splash, reward video, feed and banner ads, choosing a path through
 * Tools.PlatformCall. The first action uses the native plugin through __Internal imports, and the
 * second goes through Android Java helpers. A third action, where one is given, reports success
 * without loading anything. Most SDK events reach the caller's callbacks through coroutines that
 * wait for the end of the frame. Reward video events can also go to a web endpoint: the text
 * returned by the request call is kept in m_md5 and later encrypted into the reward and click
 * posts.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using Tencent.GDT;
using static Tools;
using LitJson;

public class Youlianghui
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnFeedAdCall(int __key, IntPtr __value, int __len);
    [DllImport("__Internal")]
    public static extern void YoulianghuiInit(IntPtr __feedCall);

    /// <summary>
    /// The delegate is kept in a static field so it stays reachable while native code holds the
    /// function pointer that the constructor makes from it.
    /// </summary>
    public static OnFeedAdCall m_feedCall = new OnFeedAdCall(YoulianghuiFeedAdCallback);

    /// <summary>
    /// One listener is shared by every feed ad. The native feed callback routes all events to it,
    /// and LoadFeedAd creates it on first use.
    /// </summary>
    public static YoulianghuiFeedAd m_youlianghuiFeedListenerSwitch = null;

    private SplashAd m_splashAd;
    private RewardVideoAd m_rewardVideoAd;
    private string m_md5;

    public Youlianghui()
    {
        Tools.PlatformCall(() => {
            GDTSDKManager.Init("YOUR_GDT_IOS_APP_ID");
            // Registers the static feed callback with the native plugin, so native feed events
            // arrive in YoulianghuiFeedAdCallback.
            YoulianghuiInit(Marshal.GetFunctionPointerForDelegate(m_feedCall));
        }, () => {
            GDTSDKManager.Init("YOUR_GDT_ANDROID_APP_ID");

            using (AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");

                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    AndroidJavaObject _ad = _unityActivity.Get<AndroidJavaObject>("mAds");

                    using (AndroidJavaClass _helper = new AndroidJavaClass(ConfigMain.GetPacketName("youlianghui", "YoulianghuiHelper")))
                    {
                        _helper.CallStatic("YoulianghuiInit", _unityActivity, _ad);
                    }
                }));
            }
        });
    }

    [AOT.MonoPInvokeCallback(typeof(OnFeedAdCall))]
    public static void YoulianghuiFeedAdCallback(int __key, IntPtr __value, int __len)
    {
        // Payloads of zero or negative length return before any copy or free, so no listener hears
        // about them.
        if (__len <= 0) return;

        byte[] _bytes = new byte[__len];
        Marshal.Copy(__value, _bytes, 0, __len);
        // The native buffer is released right after the copy, so only the managed copy is read
        // from here on.
        Marshal.FreeHGlobal(__value);
        string _string = System.Text.Encoding.UTF8.GetString(_bytes);
            
        if (m_youlianghuiFeedListenerSwitch != null)
        {
            // Keys map to events: 0 is an error with text, 1 close, 2 click, 3 render failure and
            // 4 render success. Other keys are ignored.
            switch (__key)
            {
                case 0: m_youlianghuiFeedListenerSwitch.OnError(_string); break;
                case 1: m_youlianghuiFeedListenerSwitch.OnClose(); break;
                case 2: m_youlianghuiFeedListenerSwitch.OnClick(); break;
                case 3: m_youlianghuiFeedListenerSwitch.OnRenderFail(); break;
                case 4:
                    // The payload is width and height joined by a bar, so "320|180" gives
                    // OnRenderSuccess(320, 180). Any other field count skips the callback.
                    string[] _split = _string.Split('|');

                    if (_split.Length == 2)
                    {
                        m_youlianghuiFeedListenerSwitch.OnRenderSuccess(int.Parse(_split[0]), int.Parse(_split[1]));
                    }

                    break;
            }
        }
    }

    public void LoadSplashAd(string __code, Action<bool> __loadCB, Action __closeCB, MonoBehaviour __mono)
    {
        Tools.PlatformCall(() =>
        {
            // The begin action runs when the splash loads. It shows the ad with the view from
            // YoulianghuiLoadSplashAdIOS unless ControllerMain.IsFinish returns true.
            YoulianghuiSplashAd _splash = new YoulianghuiSplashAd(() => { if (!ControllerMain.IsFinish()) m_splashAd.Show(YoulianghuiSplashAd.YoulianghuiLoadSplashAdIOS()); }, __loadCB, __closeCB);
            m_splashAd = new SplashAd(__code);
            m_splashAd.SetListener(_splash);
            m_splashAd.SetFetchDelay(3000);
            m_splashAd.SetSkipView(null);
            m_splashAd.LoadAd();
        }, () =>
        {
            // The variable is declared first so the begin lambda can refer to the listener it is
            // passed to. That lambda starts the coroutine that creates the Android container and
            // shows the ad in it.
            YoulianghuiSplashAd _splash = null;

            _splash = new YoulianghuiSplashAd(() =>
            {
                __mono.StartCoroutine(_splash.LoadSplashAdAndroid(__adContainer => { m_splashAd.Show(__adContainer); }));
            }, __loadCB, __closeCB);

            m_splashAd = new SplashAd(__code);
            m_splashAd.SetListener(_splash);
            m_splashAd.SetFetchDelay(3000);
            m_splashAd.SetSkipView(null);
            m_splashAd.LoadAd();
        }, () =>
        {
            __loadCB(true);
        });
    }

    public void LoadRewardVideoAd(string __code, Action<bool> __loadCB, Action __finishCB, Action __clickCB, Action __closeCB, MonoBehaviour __mono, bool __reqPost)
    {
        // Both native branches share this setup. The listener's load, finish and click events each
        // go through a coroutine that may first call the web endpoint.
        Action _action = () => {
            m_rewardVideoAd = new RewardVideoAd(__code);

            m_rewardVideoAd.SetListener(new YoulianghuiRewardAd(
                    __isDone => { __mono.StartCoroutine(LoadRewardVideoAd(__loadCB, __isDone, __reqPost)); },
                    () => { __mono.StartCoroutine(FinishRewardVideoAd(__finishCB, __reqPost)); },
                    () => { __mono.StartCoroutine(ClickRewardVideoAd(__clickCB, __reqPost)); },
                    __closeCB, m_rewardVideoAd));

            m_rewardVideoAd.SetVideoMuted(false);
            m_rewardVideoAd.LoadAd();
        };

        Tools.PlatformCall(() => { _action(); }, () => { _action(); }, () => { __loadCB(true); __finishCB?.Invoke(); });
    }

    public void LoadFeedAd(string __code, int __width, Action<bool> __loadCB, Action<int, int> __renderCB, Action __closeCB, Action<IAdsFeedHander> __handerCB, MonoBehaviour __mono)
    {
        // The listener is created once and later calls reuse it, so a new Render replaces the
        // callbacks stored by the previous one.
        if (m_youlianghuiFeedListenerSwitch == null)
        {
            m_youlianghuiFeedListenerSwitch = new YoulianghuiFeedAd();
        }

        Action _action = () =>
        {
            __handerCB(m_youlianghuiFeedListenerSwitch);
            m_youlianghuiFeedListenerSwitch.Render(__code, __width, __loadCB
                , (__widthC, __heightC) => { __mono.StartCoroutine(RenderFeedAd(__renderCB, __widthC, __heightC)); }
                , () => { __mono.StartCoroutine(CloseFeedAd(__closeCB)); });
        };

        Tools.PlatformCall(() => { _action(); }, () => { _action(); }, () => { __loadCB(true); });
    }


    public void LoadBannerAd(string __code, Action __failCB, Action<IAdsBannerHander> __handerCB,  MonoBehaviour __mono)
    {
        // Each call builds a new banner object and hands it to the caller, who then controls
        // showing and hiding.
        Tools.PlatformCall(() => { __handerCB(new YoulianghuiBannerAd(__code, __failCB)); }, () => { __handerCB(new YoulianghuiBannerAd(__code, __failCB)); });
    }

    private IEnumerator LoadRewardVideoAd(Action<bool> __loadCB, bool __isDone, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();

        if (__reqPost)
        {
            // The response text is stored in m_md5 before the load is reported, so later reward
            // and click posts can encrypt it.
            yield return HttpLoad.DynGet(ConfigMain.GetWebRoot() + "xyoulianghui.php?webNo=000001&type=request&uid="+ControllerMain.GetMyGuidID(),
                __request => { m_md5 = __request.downloadHandler.text; __loadCB?.Invoke(__isDone); });
        }
        else
        {
            __loadCB?.Invoke(__isDone);
        }
    }

    private IEnumerator FinishRewardVideoAd(Action __finishCB, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();

        if (__reqPost)
        {
            yield return HttpLoad.DynPost(ConfigMain.GetWebRoot() + "xyoulianghui.php?webNo=000001&type=reward&uid="+ControllerMain.GetMyGuidID(), BuildPostRewardData("reward"), __request => { __finishCB?.Invoke(); });
        }
        else
        {
            __finishCB?.Invoke();
        }
    }

    private IEnumerator ClickRewardVideoAd(Action __clickCB, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();

        if (__reqPost)
        {
            yield return HttpLoad.DynPost(ConfigMain.GetWebRoot() + "xyoulianghui.php?webNo=000001&type=click&uid=" + ControllerMain.GetMyGuidID(), BuildPostRewardData("click"), __request => { __clickCB?.Invoke(); });
        }
        else
        {
            __clickCB?.Invoke();
        }
    }

    private IEnumerator RenderFeedAd(Action<int, int> __renderCB, int __width, int __height)
    {
        yield return new WaitForEndOfFrame();

        __renderCB?.Invoke(__width, __height);
    }

    private IEnumerator CloseFeedAd(Action __closeCB)
    {
        yield return new WaitForEndOfFrame();
        
        __closeCB?.Invoke();
    }

    private WWWForm BuildPostRewardData(string __type)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("type", __type);
        // The xcode field encrypts m_md5 and the user id joined by a bar. If no request has stored
        // a value, m_md5 is null and the text begins with the bar.
        _form.AddField("xcode", Tools.AesEncrypt(m_md5+"|"+ControllerMain.GetMyGuidID(), "YOUR_AES_KEY"));
        return _form;
    }
}
