/*
 * Wraps the ad SDK for a Unity game on iOS and Android. The constructor registers the native
 * callbacks and creates the ad loader, and the Load methods request splash, rewarded video, feed
 * and banner ads. Each method hands Tools.PlatformCall an iOS action that uses native calls, an
 * Android action that goes through AndroidJavaClass, and a fallback action that, in most Load
 * methods, reports success without any ad. Native banner and feed events arrive through two static
 * callbacks. Each copies the message, frees the native buffer and dispatches by key to the
 * listener stored in a static switch field. Reward events pass through coroutines that can first
 * report to the game server, and m_md5 carries the server's request answer into the later reward
 * and click posts.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using ByteDance.Union;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

#region 穿山甲
public class Chuanshanjia
{
    /// <summary>
    /// Native signature for banner events: __key selects the event, and __value points to a UTF-8
    /// message of __len bytes that the managed side frees. Cdecl must match the native caller.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnBannerAdCall(int __key, IntPtr __value, int __len);

    /// <summary>
    /// Kept in a static field so the delegate stays reachable while native code holds the function
    /// pointer taken from it; a collected delegate would leave that pointer dangling.
    /// </summary>
    public static OnBannerAdCall m_bannerCall = ChuanshanjiaBannerAdCallback;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnFeedAdCall(int __key, IntPtr __value, int __len);

    /// <summary>
    /// Same reachability reason as m_bannerCall, for feed events.
    /// </summary>
    public static OnFeedAdCall m_feedCall = ChuanshanjiaFeedAdCallback;

    /// <summary>
    /// Passes the app ID and both function pointers to native code; no native banner or feed event
    /// can reach the managed callbacks before this runs.
    /// </summary>
    [DllImport("__Internal")]
    public static extern void ChuanshanjiaInit(string __appID, IntPtr __bannerCall, IntPtr __feedCall);

    //--------------------------------------

    public static ChuanshanjiaBannerAd m_chuanshanjiaBannerListenerSwitch = null;
    /// <summary>
    /// Loader for splash and rewarded-video requests; null until the platform path in the
    /// constructor creates it.
    /// </summary>
    private ByteDance.Union.AdNative m_adObject;

    //Feed
    public static ChuanshanjiaFeedAd m_chuanshanjiaFeedListenerSwitch = null;

    /// <summary>
    /// Response text of the server's request call in the load step; later joined with the user GUID
    /// and encrypted into the reward and click posts.
    /// </summary>
    private string m_md5;

    /// <summary>
    /// On iOS, native init and loader creation both finish before the constructor returns; on
    /// Android, permissions are requested first and the helper init runs on the Java UI thread.
    /// </summary>
    public Chuanshanjia()
    {
        Tools.PlatformCall(
            () =>
            {
                ChuanshanjiaInit("YOUR_IOS_APP_ID", Marshal.GetFunctionPointerForDelegate(m_bannerCall),
                    Marshal.GetFunctionPointerForDelegate(m_feedCall));
                m_adObject = SDK.CreateAdNative();
            },
            () =>
            {
                SDK.RequestPermissionIfNecessary();
                using (var jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                {
                    var _unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // On Android m_adObject is assigned later, on the UI thread, so it can still
                    // be null when the constructor returns. LoadSplashAdNext and LoadRewardVideoAdNext
                    // poll for it.
                    _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        // The activity's mAds object is passed to the Java helper's init along
                        // with the app ID and web name.
                        var _mAds = _unityActivity.Get<AndroidJavaObject>("mAds");
                        using (var _AdsHelper =
                               new AndroidJavaClass(ConfigMain.GetPacketName("chuanshanjia", "ChuanshanjiaHelper")))
                        {
                            _AdsHelper.CallStatic("ChuanshanjiaInit", _unityActivity, _mAds, "YOUR_ANDROID_APP_ID",
                                ConfigMain.GetWebName());
                            m_adObject = SDK.CreateAdNative();
                        }
                    }));
                }
            }, null);
    }

    //--------------------------------------
    //Banner
    [MonoPInvokeCallback(typeof(OnBannerAdCall))]
    public static void ChuanshanjiaBannerAdCallback(int __key, IntPtr __value, int __len)
    {
        // A zero or negative length returns before Marshal.Copy and FreeHGlobal, so such a call
        // neither frees __value nor reaches the listener, even for keys that need no text.
        if (__len <= 0) return;
        byte[] managedArray = new byte[__len];
        Marshal.Copy(__value, managedArray, 0, __len);
        // Freed straight after the copy, so the native side must not touch the buffer once the
        // call returns.
        Marshal.FreeHGlobal(__value);
        string result = System.Text.Encoding.UTF8.GetString(managedArray);
        // With no banner listener stored, the event is dropped after the buffer is already freed.
        if (m_chuanshanjiaBannerListenerSwitch != null)
        {
            // Keys 0 to 5 map to error, empty, dislike, click, show and render fail. Only error
            // receives the text, and unknown keys are ignored.
            switch (__key)
            {
                case 0:
                    m_chuanshanjiaBannerListenerSwitch.OnError(result);
                    break;
                case 1:
                    m_chuanshanjiaBannerListenerSwitch.OnEmpty();
                    break;
                case 2:
                    m_chuanshanjiaBannerListenerSwitch.OnDislike();
                    break;
                case 3:
                    m_chuanshanjiaBannerListenerSwitch.OnClick();
                    break;
                case 4:
                    m_chuanshanjiaBannerListenerSwitch.OnShow();
                    break;
                case 5:
                    m_chuanshanjiaBannerListenerSwitch.OnRenderFail();
                    break;
            }
        }
    }

    //--------------------------------------
    //Feed
    [MonoPInvokeCallback(typeof(OnFeedAdCall))]
    public static void ChuanshanjiaFeedAdCallback(int __key, IntPtr __value, int __len)
    {
        // Follows the same length, copy and free rules as the banner callback.
        if (__len <= 0) return;
        byte[] managedArray = new byte[__len];
        Marshal.Copy(__value, managedArray, 0, __len);
        Marshal.FreeHGlobal(__value);
        string result = System.Text.Encoding.UTF8.GetString(managedArray);
        if (m_chuanshanjiaFeedListenerSwitch != null)
        {
            switch (__key)
            {
                case 0:
                    m_chuanshanjiaFeedListenerSwitch.OnError(result);
                    break;
                case 1:
                    m_chuanshanjiaFeedListenerSwitch.OnEmpty();
                    break;
                case 2:
                    m_chuanshanjiaFeedListenerSwitch.OnDislike();
                    break;
                case 3:
                    m_chuanshanjiaFeedListenerSwitch.OnClick();
                    break;
                case 4:
                    m_chuanshanjiaFeedListenerSwitch.OnShow();
                    break;
                case 5:
                    m_chuanshanjiaFeedListenerSwitch.OnRenderFail();
                    break;
                // Key 6 carries the rendered size as text. For example, "320|180" splits into two
                // parts and calls OnRenderSuccess(320, 180), and any other count of parts is
                // dropped.
                case 6:
                    var _value = result.Split('|');
                    if (_value.Length == 2)
                    {
                        m_chuanshanjiaFeedListenerSwitch.OnRenderSuccess(int.Parse(_value[0]), int.Parse(_value[1]));
                    }

                    break;
            }
        }
    }

    //--------------------------------------

    public class ChuanshanjiaDownload : IAppDownloadListener
    {
        /// <summary>
        /// Every download callback is empty, so attaching this listener leaves download progress
        /// and results unhandled.
        /// </summary>
        public void OnIdle()
        {
        }

        public void OnDownloadActive(long __totalBytes, long __currBytes, string __fileName, string __appName)
        {
        }

        public void OnDownloadPaused(long __totalBytes, long __currBytes, string __fileName, string __appName)
        {
        }

        public void OnDownloadFailed(long __totalBytes, long __currBytes, string __fileName, string __appName)
        {
        }

        public void OnDownloadFinished(long __totalBytes, string __fileName, string __appName)
        {
        }

        public void OnInstalled(string __fileName, string __appName)
        {
        }
    }

    //Splash

    public void LoadSplashAd(string __code, Action<bool> __loadCB, Action __closeCB, MonoBehaviour __mono)
    {
        // Both platforms start the same coroutine, which waits for m_adObject. The fallback
        // reports a successful load and never calls __closeCB.
        Tools.PlatformCall(() => { __mono.StartCoroutine(LoadSplashAdNext(__code, __loadCB, __closeCB)); },
            () => { __mono.StartCoroutine(LoadSplashAdNext(__code, __loadCB, __closeCB)); },
            () => { __loadCB.Invoke(true); });
    }

    /// <summary>
    /// __reqPost decides whether the load, reward and click steps each report to the server before
    /// the caller's callback runs; __closeCB goes straight to the ad listener.
    /// </summary>
    public void LoadRewardVideoAd(string __code, Action<bool> __loadCB, Action __finishCB, Action __clickCB,
        Action __closeCB, MonoBehaviour __mono, bool __reqPost)
    {
        // Built once so it can run at once or after the Android wait, since it dereferences
        // m_adObject.
        Action _action = () =>
        {
            // The game's GUID is both media extra and user ID of the slot. Load, reward and click
            // callbacks are routed through coroutines on __mono, so each waits for the end of a
            // frame first.
            m_adObject.LoadRewardVideoAd(new AdSlot.Builder()
                    .SetCodeId(__code)
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(1080, 1920)
                    .SetMediaExtra(ControllerMain.GetMyGuidID())
                    .SetUserID(ControllerMain.GetMyGuidID())
                    .SetOrientation(AdOrientation.Vertical)
                    .Build(),
                new ChuanshanjiaRewardAd(
                    (__isDone) => { __mono.StartCoroutine(LoadRewardVideoAd(__loadCB, __isDone, __reqPost)); }, () =>
                    {
                        __mono.StartCoroutine(FinishRewardVideoAd(__finishCB, __reqPost));
                    },
                    () => { __mono.StartCoroutine(ClickRewardVideoAd(__clickCB, __reqPost)); }, __closeCB));
        };

        // iOS runs the action at once, relying on the constructor creating the loader before
        // returning. The fallback reports both a load and a finished reward.
        Tools.PlatformCall(() => { _action.Invoke(); }, () => { __mono.StartCoroutine(LoadRewardVideoAdNext(_action)); },
            () =>
            {
                __loadCB.Invoke(true);
                __finishCB.Invoke();
            });
    }

    /// <summary>
    /// All calls share one feed listener, created on first use. Each Render replaces its stored
    /// callbacks, so events from an earlier load reach the newer callbacks.
    /// </summary>
    public void LoadFeedAd(string __code, int __width, Action<bool> __loadCB, Action<int, int> __renderCB,
        Action __closeCB, Action<Tools.IAdsFeedHander> __handerCB, MonoBehaviour __mono)
    {
        if (m_chuanshanjiaFeedListenerSwitch == null)
        {
            m_chuanshanjiaFeedListenerSwitch = new ChuanshanjiaFeedAd();
        }

        Tools.PlatformCall(() =>
            {
                // The caller receives the handle before Render starts, so it can later show or
                // hide the ad through it.
                __handerCB.Invoke(m_chuanshanjiaFeedListenerSwitch);
                m_chuanshanjiaFeedListenerSwitch.Render(__code, __width, __loadCB, (__widthC, __heightC) =>
                {
                    __mono.StartCoroutine(RenderFeedAd(__renderCB, __widthC, __heightC));
                }, () => { __mono.StartCoroutine(CloseFeedAd(__closeCB)); });
            }, () =>
            {
                __handerCB.Invoke(m_chuanshanjiaFeedListenerSwitch);
                m_chuanshanjiaFeedListenerSwitch.Render(__code, __width, __loadCB, (__widthC, __heightC) =>
                {
                    __mono.StartCoroutine(RenderFeedAd(__renderCB, __widthC, __heightC));
                }, () => { __mono.StartCoroutine(CloseFeedAd(__closeCB)); });
            },
            () => { __loadCB.Invoke(true); });
    }

    /// <summary>
    /// Only the iOS path stores the listener in the static switch field read by
    /// ChuanshanjiaBannerAdCallback, replacing any earlier one. On Android a fresh listener is
    /// handed over and later passed to Java as a proxy in TryShow.
    /// </summary>
    public void LoadBannerAd(string __code, Action __failCB, Action<Tools.IAdsBannerHander> __handerCB,
        MonoBehaviour __mono)
    {
        Tools.PlatformCall(() =>
        {
            m_chuanshanjiaBannerListenerSwitch = new ChuanshanjiaBannerAd(__code, __failCB);
            __handerCB.Invoke(m_chuanshanjiaBannerListenerSwitch);
        }, () => { __handerCB.Invoke(new ChuanshanjiaBannerAd(__code, __failCB)); }, null);
    }

    //--------------------------------------

    private System.Collections.IEnumerator LoadSplashAdNext(string __code, Action<bool> __loadCB, Action __closeCB)
    {
        // Polls once per frame and keeps waiting for as long as the Android init has not created
        // the loader.
        while (m_adObject == null)
        {
            yield return new WaitForEndOfFrame();
        }

        Tools.PlatformCall(() =>
        {
            var _splashAd = new ChuanshanjiaSplashAd(__loadCB, __closeCB);
            // The iOS load returns the splash object. It is handed to the listener afterwards, so
            // OnSplashAdLoad can attach the interaction listener to it.
            var _ad = m_adObject.LoadSplashAd_iOS(new AdSlot.Builder()
                .SetCodeId(__code)
                .SetImageAcceptedSize(1080, 1920)
                .Build(), _splashAd);
            _splashAd.AddBUSplashAd(_ad);
        }, () =>
        {
            // On Android the listener receives the splash object through OnSplashAdLoad instead.
            m_adObject.LoadSplashAd(new AdSlot.Builder()
                    .SetCodeId(__code)
                    .SetImageAcceptedSize(1080, 1920)
                    .Build(),
                new ChuanshanjiaSplashAd(__loadCB, __closeCB));
        }, null);
    }

    private System.Collections.IEnumerator LoadRewardVideoAdNext(Action __action)
    {
        while (m_adObject == null)
        {
            yield return new WaitForEndOfFrame();
        }

        __action.Invoke();
    }

    /// <summary>
    /// The load step. With __reqPost it GETs the request endpoint, stores the body in m_md5, and
    /// calls __loadCB from the response handler. Without __reqPost it passes __isDone on directly.
    /// </summary>
    private System.Collections.IEnumerator LoadRewardVideoAd(Action<bool> __loadCB, bool __isDone, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();
        if (__reqPost)
        {
            yield return HttpLoad.DynGet(
                ConfigMain.GetWebRoot() + "xchuanshanjia.php?webNo=000001&type=request&user_id=" +
                ControllerMain.GetMyGuidID(), (__request) =>
                {
                    m_md5 = __request.downloadHandler.text;
                    __loadCB?.Invoke(__isDone);
                });
        }
        else
        {
            __loadCB?.Invoke(__isDone);
        }
    }

    /// <summary>
    /// Posts the reward event with the encrypted form and calls __finishCB from the response
    /// handler; without __reqPost it calls the callback directly.
    /// </summary>
    private System.Collections.IEnumerator FinishRewardVideoAd(Action __finishCB, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();
        if (__reqPost)
        {
            yield return HttpLoad.DynPost(
                ConfigMain.GetWebRoot() + "xchuanshanjia.php?webNo=000001&type=reward&user_id=" +
                ControllerMain.GetMyGuidID(),
                BuildPostRewardData("reward"),
                (__request) => { __finishCB?.Invoke(); });
        }
        else
        {
            __finishCB?.Invoke();
        }
    }

    /// <summary>
    /// Same pattern as the reward step, with the form type set to click.
    /// </summary>
    private System.Collections.IEnumerator ClickRewardVideoAd(Action __clickCB, bool __reqPost)
    {
        yield return new WaitForEndOfFrame();
        if (__reqPost)
        {
            yield return HttpLoad.DynPost(
                ConfigMain.GetWebRoot() + "xchuanshanjia.php?webNo=000001&type=click&user_id=" +
                ControllerMain.GetMyGuidID(),
                BuildPostRewardData("click"),
                (__request) => { __clickCB?.Invoke(); });
        }
        else
        {
            __clickCB?.Invoke();
        }
    }

    /// <summary>
    /// Hands the rendered size to the caller one end-of-frame later.
    /// </summary>
    private System.Collections.IEnumerator RenderFeedAd(Action<int, int> __renderCB, int __width, int __height)
    {
        yield return new WaitForEndOfFrame();
        __renderCB?.Invoke(__width, __height);
    }

    private System.Collections.IEnumerator CloseFeedAd(Action __closeCB)
    {
        yield return new WaitForEndOfFrame();
        __closeCB?.Invoke();
    }

    /// <summary>
    /// xcode is the AES encryption of m_md5 and the user GUID joined by '|'. For example, response
    /// "ab12" and GUID "g1" give "ab12|g1"; if m_md5 is still null, the text starts with '|'.
    /// </summary>
    private WWWForm BuildPostRewardData(string __type)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("type", __type);
        _form.AddField("xcode", Tools.AesEncrypt(m_md5 + "|" + ControllerMain.GetMyGuidID(),
            "YOUR_AES_KEY"));
        return _form;
    }
}

#endregion
