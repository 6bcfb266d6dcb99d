/*
 * Base component that sends batched server requests through one shared slot, calls WeChat, Alipay
 * and map features through Android Java classes, and builds login and location JSON. Post turns a
 * list of request kinds into one JSON body. It answers first with locally buffered results and
 * then again with the server's rows. A static PostHelper records the coroutine, owner, busy flag
 * and kind of the latest post, so Kill and Comd requests can cancel or refuse it. Payment, share
 * and WeChat login calls queue their Java work on the activity's UI thread and then start a
 * coroutine that polls a static Java field once a second until a result arrives or the tries run
 * out. Off Android they skip the native step and never call their callbacks.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using static JsonDataBuilder;

/// <summary>
/// 组件类
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
    /// <summary>
    /// Stored and returned unchanged; nothing in this class invokes it.
    /// </summary>
    private Action<MonoBehaviourEx> m_initAction;
    /// <summary>
    /// Last share icon scaled by WeixinShareWeb or WeixinShareImage; each share call replaces it
    /// before the platform check.
    /// </summary>
    private Texture2D m_shareIconFast;

    /// <summary>
    /// 设置预加载事件
    /// </summary>
    public void SetInitFunc(Action<MonoBehaviourEx> __action)
    {
        m_initAction = __action;
    }
    /// <summary>
    /// 取得预加载事件
    /// </summary>
    public Action<MonoBehaviourEx> GetInitFunc()
    {
        return m_initAction;
    }
    /// <summary>
    /// 将销毁事件
    /// </summary>
    public virtual void WillDestroy()
    {
    }
    /// <summary>
    /// 取得动画效果
    /// </summary>
    public virtual ControllerTopNav.Transition GetXType()
    {
        // Default transition for components that do not override it.
        return ControllerTopNav.Transition.Normal;
    }
    /// <summary>
    /// 取得基础颜色
    /// </summary>
    public virtual Color GetBaseColor()
    {
        // Opaque white unless a subclass overrides it.
        return new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// 请求服务器数据函数
    /// </summary>
    protected void Post(LazyType[] __list, JsonData[] __dynList, Action<DecodeJson[]> __doAction = null, PostType __type = PostType.Base, Action<WWWForm> __wwwAction = null)
    {
        /// 检查全局协程
        switch (__type)
        {
            // Base skips every gate, so it can run beside an unfinished post. The lines below
            // overwrite the shared slot, so only the newest post stays reachable by a later Kill.
            case PostType.Base:
                break;
            case PostType.Kill:
                {
                    // Stops the previously tracked post on whichever component started it, then
                    // continues to send this one.
                    StopPost();
                }
                break;
            // Comd allows one live command at a time. A second one, while the first is busy and
            // its owner still exists, is refused with a toast and sends nothing.
            case PostType.Comd:
                {
                    // A post whose page is gone went with it.
                    if(m_postHelper.Busy && m_postHelper.Owner != null)
                    {
                        ControllerToast.Show("操作太频繁，请稍后再试", 1.5f);
                        return;
                    }
                    // The load bar shown here is hidden by the response handler or by StopPost.
                    ControllerLoadBar.Show();
                }
                break;
            default:
                // A value outside the enum sends nothing and never calls __doAction.
                return;
        }
        /// 开始请求协程
        {
            // The static slot is shared by every MonoBehaviourEx, so these three fields describe
            // the latest post, whichever component sent it.
            m_postHelper.Type = __type;
            m_postHelper.Busy = true;
            m_postHelper.Owner = this;
            // Dyn entries take their payloads from __dynList in order, so __dynList needs at least
            // as many items as __list has Dyn entries.
            int dynCounter = 0;
            DecodeJson[] fileList = new DecodeJson[__list.Length];
            JsonData jsonData = new JsonData();
            jsonData["serverDatas"] = new JsonData();
            // Example: __list [A, Dyn, B, Dyn] with __dynList [x, y] gives serverDatas [data(A),
            // x, data(B), y] and fileList [buffer(A), null, buffer(B), null]. The server's rows
            // are later matched back by the same positions.
            for (int i = 0; i < __list.Length; i++)
            {
                if (__list[i] == LazyType.Dyn)
                {
                    fileList[i] = null;
                    jsonData["serverDatas"].Add(__dynList[dynCounter++]);
                }
                else
                {
                    fileList[i] = TryGetBuffer(__list[i]);
                    // The entry is passed by ref, so TryGetData may change it in __list. The
                    // coroutine sees any change because it receives the same array.
                    jsonData["serverDatas"].Add(TryGetData(ref __list[i]));
                }
            }
            // Started on this component, which is why Owner is this; the handle is kept so
            // StopPost can cancel it.
            m_postHelper.Ami = StartCoroutine(Post(__list, fileList, __type, ControllerMain.BuildPostData(jsonData), __doAction, __wwwAction));
            // The first callback runs at once, before any network traffic, with the buffered rows
            // (null for Dyn entries). The coroutine calls __doAction a second time when the
            // response arrives.
            __doAction?.Invoke(fileList);
        }
    }
    /// <summary>
    /// 微信支付函数
    /// </summary>
    protected void WeixinPay(DecodeJson __wxJson, Action<bool> __action = null)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            // Runs only on Android; elsewhere nothing happens and __action is never called.
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass wxJc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        // All seven values go to Java as strings in this order; timeStamp is read
                        // as an int and turned back into text.
                        wxJc.CallStatic("WechatPay", __wxJson.Get<string>("appId"), __wxJson.Get<string>("partnerid"), __wxJson.Get<string>("prepayid"), __wxJson.Get<string>("package"), __wxJson.Get<string>("nonceStr"), __wxJson.Get<int>("timeStamp").ToString(), __wxJson.Get<string>("paySign"));
                    }
                }));
                // The wait runs on Unity's thread; the Java call is queued on Android's.
                StartCoroutine(WeixinPayWaitForResult(__action, 30));
            }
        }
    }
    /// <summary>
    /// 微信分享网页函数
    /// 场景：1微信好友，2微信朋友圈，3微信收藏
    /// </summary>
    protected void WeixinShareWeb(int __scene, string __title, string __detail, string __link, Texture2D __icon, Action __action = null)
    {
        // Scaled with 256 before the platform check, so other platforms still scale the icon but
        // share nothing.
        m_shareIconFast = Tools.ScaleTexture(__icon, 256);
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Encoded here: the runnable runs on Android's thread, where Unity can't encode.
                byte[] iconData = m_shareIconFast.EncodeToJPG();
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass wxJc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        // Arguments go in link, title, detail, icon, scene order, which differs
                        // from this method's parameter order.
                        wxJc.CallStatic("WechatShareWeb", __link, __title, __detail, iconData, __scene);
                    }
                }));
                // Web shares use the share poller with 30 tries.
                StartCoroutine(WeixinShareWebWaitForResult(__action, 30));
            }
        }
    }
    /// <summary>
    /// 微信分享图片函数
    /// 场景：1微信好友，2微信朋友圈，3微信收藏
    /// </summary>
    protected void WeixinShareImage(int __scene, string __path, byte[] __data, Texture2D __icon, Action __action = null)
    {
        m_shareIconFast = Tools.ScaleTexture(__icon, 256);
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Encoded here: the runnable runs on Android's thread, where Unity can't encode.
                byte[] iconData = m_shareIconFast.EncodeToJPG();
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass wxJc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        // The image goes both as __path and as raw __data, next to the JPG icon
                        // bytes.
                        wxJc.CallStatic("WechatShareImage", __path, __data, iconData, __scene);
                    }
                }));
                // Uses the web-share poller, so the result toast and timeout match WeixinShareWeb.
                StartCoroutine(WeixinShareWebWaitForResult(__action, 30));
            }
        }
    }
    /// <summary>
    /// 微信取得数据函数
    /// </summary>
    protected void WeixinGetData(Action<DecodeJson> __action = null)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass wxJc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        // Same Java call as WeixinLogin; only the poller differs, and this one
                        // hands back WeChat's user info instead of a server guid.
                        wxJc.CallStatic("WechatLogin", "wx_login");
                    }
                }));
                // Five tries, so about six seconds pass before the timeout toast.
                StartCoroutine(WeixinGetDataWaitForResult(__action, 5));
            }
        }
    }
    /// <summary>
    /// 微信登录函数
    /// </summary>
    protected void WeixinLogin(Action<string> __action = null)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass wxJc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        wxJc.CallStatic("WechatLogin", "wx_login");
                    }
                }));
                // Polling ends with a server guid, or with null on failure or timeout.
                StartCoroutine(WeixinLoginWaitForResult(__action, 5));
            }
        }
    }
    /// <summary>
    /// 支付宝支付函数
    /// </summary>
    protected void ZhifubaoPay(DecodeJson __zfbJson, Action<bool> __action = null)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass zfbJc = new AndroidJavaClass(ConfigMain.GetPacketName("zfbapi.ZFBConnectHelper")))
                    {
                        // The activity object is passed together with the url, the only field read
                        // from __zfbJson.
                        zfbJc.CallStatic("AlipayPay", ajoUnityActivity, __zfbJson.Get<string>("url"));
                    }
                }));
                StartCoroutine(ZhifubaoPayWaitForResult(__action, 30));
            }
        }
    }
    /// <summary>
    /// 本地游客登录函数
    /// </summary>
    protected void LocalLogin(Action<string> __action)
    {
        // Seconds since this fixed local-clock epoch only make the guest nickname. For example,
        // 1700000000 elapsed seconds yields the guest prefix followed by 1700000000.
        DateTime startTime = new DateTime(1970, 1, 1, 8, 0, 0);
        int seconds = Convert.ToInt32((DateTime.Now - startTime).TotalSeconds);
        // Once saved, the same id is reused across launches; a null or empty file produces a new
        // 32-hex-digit id.
        string guid = Tools.ReadFile("uuid");
        if (guid == null || guid == "")
        {
            guid = Guid.NewGuid().ToString("N");
            Tools.SaveFile("uuid", guid);
        }
        JsonData jsonData = DynGetLocalLogin(guid, "游客" + seconds);
        // Sent to admin_fastLogin; on success __action gets the response's guid field.
        StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("admin_fastLogin"), ControllerMain.BuildPostData(jsonData), (__request) =>
        {
            DecodeJson responseData = Tools.GetVisibleJson(__request.downloadHandler.text);
            if (responseData != null)
            {
                __action?.Invoke(responseData.Get<string>("guid"));
            }
            else
            {
                // On an unreadable response the stored id is cleared, so the next call generates a
                // fresh one, and __action receives null.
                Tools.SaveFile("uuid", "");
                __action?.Invoke(null);
            }
        }));
    }
    /// <summary>
    /// 定位地图函数
    /// </summary>
    protected void TencentMapShow(bool __active = true)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    // The helper is read from the activity's mMapHelper field on the UI thread for
                    // every call.
                    AndroidJavaObject mapHelper = ajoUnityActivity.Get<AndroidJavaObject>("mMapHelper");
                    mapHelper.Call("Show");
                    // __active picks which of the two Java methods follows Show.
                    mapHelper.Call(__active ? "Active" : "InActive");
                }));
            }
        }
    }
    /// <summary>
    /// 定位地图函数
    /// </summary>
    protected void TencentMapHide(string[] __cleanMark = null, string[] __cleanPolyline = null)
    {
        /// Android代码
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                ajoUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    AndroidJavaObject mapHelper = ajoUnityActivity.Get<AndroidJavaObject>("mMapHelper");
                    // Markers and polylines are removed by id before the map is hidden; null
                    // arrays are skipped.
                    if (__cleanMark != null)
                    {
                        for (int i = 0; i < __cleanMark.Length; ++i)
                        {
                            mapHelper.Call("RemoveMarker", __cleanMark[i]);
                        }
                    }
                    if (__cleanPolyline != null)
                    {
                        for (int i = 0; i < __cleanPolyline.Length; ++i)
                        {
                            mapHelper.Call("RemovePolyline", __cleanPolyline[i]);
                        }
                    }
                    // Hiding always ends in InActive, while showing can end in either state.
                    mapHelper.Call("Hide");
                    mapHelper.Call("InActive");
                }));
            }
        }
    }
    /// <summary>
    /// 动态创建游客登录
    /// </summary>
    protected JsonData DynGetLocalLogin(string __uuid, string __nickname)
    {
        JsonData loginInfo = new JsonData();
        // passbook carries the stored device id, and pass marks the login kind as local.
        loginInfo["passbook"] = __uuid;
        loginInfo["password"] = "YOUR_LOCAL_LOGIN_PASSWORD";
        loginInfo["pass"] = "local";
        loginInfo["nickname"] = __nickname;
        return loginInfo;
    }
    /// <summary>
    /// 动态创建微信登录
    /// </summary>
    protected JsonData DynGetWxLogin(string __openid, string __unionid, string __nickname, string __headimgurl)
    {
        JsonData loginInfo = new JsonData();
        // unionid is the account key, and openid goes into passbookBack.
        loginInfo["passbook"] = __unionid;
        loginInfo["password"] = "YOUR_WEIXIN_LOGIN_PASSWORD";
        loginInfo["pass"] = "weixin";
        loginInfo["passbookBack"] = __openid;
        loginInfo["nickname"] = __nickname;
        loginInfo["headimgurl"] = __headimgurl;
        return loginInfo;
    }
    /// <summary>
    /// 动态创建获取位置模板
    /// </summary>
    protected JsonData DynGetDataLocationTpl()
    {
        JsonData whrGps = new JsonData();
        whrGps["dbName"] = "data";
        whrGps["where"] = new JsonData();
        // The row is selected by the current user's guid id, built by Tools.BuildTypeDat from 1
        // and that id.
        whrGps["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
        whrGps["dat"] = new JsonData();
        whrGps["dat"]["_location"] = new JsonData();
        // The three tokens stay literal in this template; nothing in this method replaces them.
        whrGps["dat"]["_location"].Add("__LAT__");
        whrGps["dat"]["_location"].Add("__LNG__");
        whrGps["dat"]["_location"].Add("__ADDRESS__");
        return whrGps;
    }
    /// <summary>
    /// 定位结果读取协程
    /// </summary>
    protected IEnumerator TencentMapShowWaitForResult(Action __action, int __tryCount)
    {
        bool value = false;
        // Reads the Java flag at once, before any wait, and has no platform check, so it must only
        // be started on Android.
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
        {
            AndroidJavaObject ajoUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            value = ajoUnityActivity.Get<AndroidJavaObject>("mMapHelper").Get<bool>("m_locationEn");
        }
        // With __tryCount 10 the flag is checked up to 11 times, about a second apart. At zero the
        // read value is ignored, the timeout toast shows, and __action is not called.
        if (__tryCount > 0)
        {
            if(!value)
            {
                yield return new WaitForSeconds(1.0f);
                // Each retry is a new coroutine on this component, so destroying the component
                // ends the polling.
                StartCoroutine(TencentMapShowWaitForResult(__action, __tryCount - 1));
            }
            else
            {
                __action?.Invoke();
            }
        }
        else
        {
            ControllerToast.Show("加载地图超时，请重新再试", 1.5f);
        }
    }
    /// <summary>
    /// 请求服务器数据协程
    /// </summary>
    private IEnumerator Post(LazyType[] __list, DecodeJson[] __fastDat, PostType __type, WWWForm __wwwForm, Action<DecodeJson[]> __doAction, Action<WWWForm> __wwwAction)
    {
        // With __wwwAction, the caller can edit the form after the next physics step and before it
        // is sent; without it, the send waits for the end of the frame.
        if (__wwwAction != null)
        {
            yield return new WaitForFixedUpdate();
            __wwwAction.Invoke(__wwwForm);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        /// 开始连接
        yield return HttpLoad.DynPost(ControllerMain.GetPostUrl("game_mixPost"), __wwwForm, (__request) =>
        {
            // Only Comd showed the load bar, so only Comd hides it here.
            switch (__type)
            {
                case PostType.Comd:
                    {
                        ControllerLoadBar.Hide();
                    }
                    break;
            }
            // Busy is cleared on every response, even one that fails to parse, which lets the next
            // Comd through.
            m_postHelper.Busy = false;
            /// 取得响应网络数据
            if (Application.platform != RuntimePlatform.Android)
            {
                Debug.Log("ixtevia:" + __request.downloadHandler.text);
            }
            // An unreadable response stops here, and __doAction gets no second call.
            DecodeJson responseData = Tools.GetVisibleJson(__request.downloadHandler.text);
            if (responseData != null)
            {
                /// 解析服务器数据
                {
                    DecodeJson resultObj = responseData.Get<DecodeJson>("datas");
                    // Rows are matched to __list and __fastDat by index.
                    DecodeJson[] resultList = new DecodeJson[resultObj.GetCount()];
                    for (int i = 0; i < resultObj.GetCount(); i++)
                    {
                        DecodeJson row = resultObj.Get<DecodeJson>(i);
                        // Dyn rows always pass through, and Null slots always come back null.
                        if (__list[i] == LazyType.Dyn)
                        {
                            resultList[i] = row;
                        }
                        else if(__list[i] == LazyType.Null)
                        {
                            resultList[i] = null;
                        }
                        else if (IsNewBuffer(__list[i], row))
                        {
                            // A changed buffered row is returned and saved, so later posts can
                            // answer it at once.
                            resultList[i] = row;
                            SaveBuffer(__list[i], row);
                        }
                        else
                        {
                            // An unchanged row is returned only when nothing was buffered for it;
                            // otherwise null tells the caller to keep the value from the first
                            // callback.
                            resultList[i] = __fastDat[i] == null ? row : null;
                        }
                    }
                    __doAction?.Invoke(resultList);
                }
            }
        });
    }
    /// <summary>
    /// 微信支付结果读取协程
    /// </summary>
    private IEnumerator WeixinPayWaitForResult(Action<bool> __action, int __tryCount)
    {
        // Each step waits a second before reading, so with 30 tries the timeout toast comes about
        // 31 seconds after the call.
        yield return new WaitForSeconds(1.0f);
        string value = "Wait";
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
        {
            // ComdKey is a static Java string; Wait means no result yet.
            value = jc.GetStatic<string>("ComdKey");
        }
        // At zero tries the value just read is ignored, even OK, and __action is never called on
        // timeout.
        if (__tryCount > 0)
        {
            if (value.Equals("Wait"))
            {
                // Each retry is a fresh coroutine on this component rather than a loop.
                StartCoroutine(WeixinPayWaitForResult(__action, __tryCount - 1));
            }
            else if (value.Equals("OK"))
            {
                ControllerToast.Show("支付完成", 1.5f);
                __action?.Invoke(true);
            }
            else
            {
                // Any value other than Wait or OK counts as cancelled.
                ControllerToast.Show("支付取消", 1.5f);
                __action?.Invoke(false);
            }
        }
        else
        {
            ControllerToast.Show("支付超时，请重新再试", 1.5f);
        }
    }
    /// <summary>
    /// 支付宝支付结果读取协程
    /// </summary>
    private IEnumerator ZhifubaoPayWaitForResult(Action<bool> __action, int __tryCount)
    {
        yield return new WaitForSeconds(1.0f);
        string value = "Wait";
        // Same protocol as the WeChat pay poller, read from the Alipay helper class instead.
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketName("zfbapi.ZFBConnectHelper")))
        {
            value = jc.GetStatic<string>("ComdKey");
        }
        if (__tryCount > 0)
        {
            if (value.Equals("Wait"))
            {
                StartCoroutine(ZhifubaoPayWaitForResult(__action, __tryCount - 1));
            }
            else if (value.Equals("OK"))
            {
                ControllerToast.Show("支付完成", 1.5f);
                __action?.Invoke(true);
            }
            else
            {
                ControllerToast.Show("支付取消", 1.5f);
                __action?.Invoke(false);
            }
        }
        else
        {
            ControllerToast.Show("支付超时，请重新再试", 1.5f);
        }
    }
    /// <summary>
    /// 微信分享网页结果读取协程
    /// </summary>
    private IEnumerator WeixinShareWebWaitForResult(Action __action, int __tryCount)
    {
        yield return new WaitForSeconds(1.0f);
        string value = "Wait";
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
        {
            value = jc.GetStatic<string>("ComdKey");
        }
        if (__tryCount > 0)
        {
            if (value.Equals("Wait"))
            {
                StartCoroutine(WeixinShareWebWaitForResult(__action, __tryCount - 1));
            }
            else
            {
                // Every value other than Wait is reported as a finished share.
                ControllerToast.Show("分享完成", 1.5f);
                __action?.Invoke();
            }
        }
        else
        {
            // On timeout __action is not called.
            ControllerToast.Show("分享超时，请重新再试", 1.5f);
        }
    }
    /// <summary>
    /// 微信取得数据结果读取协程
    /// </summary>
    private IEnumerator WeixinGetDataWaitForResult(Action<DecodeJson> __action, int __tryCount)
    {
        yield return new WaitForSeconds(1.0f);
        string value = "Wait";
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
        {
            // LoginCode is polled like ComdKey. FAIL ends the login, and any other value besides
            // Wait is passed to GetWxAccessTokenUrl as the code.
            value = jc.GetStatic<string>("LoginCode");
            if (__tryCount > 0)
            {
                if (value.Equals("Wait"))
                {
                    StartCoroutine(WeixinGetDataWaitForResult(__action, __tryCount - 1));
                }
                else if (value.Equals("FAIL"))
                {
                    ControllerToast.Show("登录失败", 1.5f);
                    __action?.Invoke(null);
                }
                else
                {
                    StartCoroutine(HttpLoad.DynGet(Tools.GetWxAccessTokenUrl(value), (__request) =>
                    {
                        DecodeJson accessTokenJsonData = Tools.GetVisibleJson(__request.downloadHandler.text);
                        if (accessTokenJsonData != null)
                        {
                            // Picks the Action<DecodeJson> overload, which returns WeChat's user
                            // info without a server login.
                            AnalysisLoginList(accessTokenJsonData, __action);
                        }
                        else
                        {
                            __action?.Invoke(null);
                        }
                    }));
                }
            }
            else
            {
                // Unlike the payment pollers, a timeout here still calls __action with null.
                ControllerToast.Show("登录超时，请重新再试", 1.5f);
                __action?.Invoke(null);
            }
        }
    }
    /// <summary>
    /// 微信登录结果读取协程
    /// </summary>
    private IEnumerator WeixinLoginWaitForResult(Action<string> __action, int __tryCount)
    {
        yield return new WaitForSeconds(1.0f);
        string value = "Wait";
        using (AndroidJavaClass jc = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
        {
            value = jc.GetStatic<string>("LoginCode");
            if (__tryCount > 0)
            {
                if (value.Equals("Wait"))
                {
                    StartCoroutine(WeixinLoginWaitForResult(__action, __tryCount - 1));
                }
                else if (value.Equals("FAIL"))
                {
                    ControllerToast.Show("登录失败", 1.5f);
                    __action?.Invoke(null);
                }
                else
                {
                    StartCoroutine(HttpLoad.DynGet(Tools.GetWxAccessTokenUrl(value), (__request) =>
                    {
                        DecodeJson accessTokenJsonData = Tools.GetVisibleJson(__request.downloadHandler.text);
                        if (accessTokenJsonData != null)
                        {
                            // Picks the Action<string> overload, which goes on to the server login
                            // and yields a guid.
                            AnalysisLoginList(accessTokenJsonData, __action);
                        }
                        else
                        {
                            __action?.Invoke(null);
                        }
                    }));
                }
            }
            else
            {
                ControllerToast.Show("登录超时，请重新再试", 1.5f);
                __action?.Invoke(null);
            }
        }
    }
    /// <summary>
    /// 微信解析登录
    /// </summary>
    private void AnalysisLoginList(DecodeJson __json, Action<string> __action)
    {
        // The token response's access_token and openid fetch the user profile; an unreadable
        // profile gives __action null.
        StartCoroutine(HttpLoad.DynGet(Tools.GetWxUserInfoUrl(__json.Get<string>("access_token"), __json.Get<string>("openid")), (__request) =>
        {
            DecodeJson userInfoJsonData = Tools.GetVisibleJson(__request.downloadHandler.text);
            if(userInfoJsonData != null)
            {
                AnalysisUserInfoList(userInfoJsonData, __action);
            }
            else
            {
                __action?.Invoke(null);
            }
        }));
    }
    /// <summary>
    /// 微信解析登录
    /// </summary>
    private void AnalysisLoginList(DecodeJson __json, Action<DecodeJson> __action)
    {
        StartCoroutine(HttpLoad.DynGet(Tools.GetWxUserInfoUrl(__json.Get<string>("access_token"), __json.Get<string>("openid")), (__request) =>
        {
            DecodeJson userInfoJsonData = Tools.GetVisibleJson(__request.downloadHandler.text);
            if (userInfoJsonData != null)
            {
                __action?.Invoke(userInfoJsonData);
            }
            else
            {
                __action?.Invoke(null);
            }
        }));
    }
    /// <summary>
    /// 微信解析用户信息
    /// </summary>
    private void AnalysisUserInfoList(DecodeJson __json, Action<string> __action)
    {
        // The profile's openid, unionid, nickname and headimgurl go to the same admin_fastLogin
        // endpoint as guest login, with pass set to weixin.
        JsonData jsonData = DynGetWxLogin(__json.Get<string>("openid"), __json.Get<string>("unionid"), __json.Get<string>("nickname"), __json.Get<string>("headimgurl"));
        StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("admin_fastLogin"), ControllerMain.BuildPostData(jsonData), (__request) =>
        {
            DecodeJson responseData = Tools.GetVisibleJson(__request.downloadHandler.text);
            if (responseData != null)
            {
                __action?.Invoke(responseData.Get<string>("guid"));
            }
            else
            {
                __action?.Invoke(null);
            }
        }));
    }
    /// <summary>
    /// 关闭请求服务器数据协程
    /// </summary>
    private void StopPost()
    {
        // Without a recorded coroutine there is nothing to cancel, and Busy stays as it is.
        if (m_postHelper.Ami != null)
        {
            // The post runs on the page that sent it.
            if (m_postHelper.Owner != null)
            {
                m_postHelper.Owner.StopCoroutine(m_postHelper.Ami);
            }
            // The response handler that would hide the load bar will no longer run, so it is
            // hidden here.
            if (m_postHelper.Busy && m_postHelper.Type == PostType.Comd)
            {
                ControllerLoadBar.Hide();
            }
            // Cleared so the next Comd is accepted.
            m_postHelper.Busy = false;
        }
    }

    /// <summary>
    /// Bookkeeping for the one post tracked across all components: its coroutine handle, the
    /// component running it, whether a response is pending, and its kind.
    /// </summary>
    private class PostHelper
    {
        public Coroutine Ami;
        /// <summary>
        /// Compared with Unity's overloaded ==, so a destroyed component reads as null.
        /// </summary>
        public MonoBehaviourEx Owner;
        public bool Busy;
        public PostType Type;

        /// <summary>
        /// Owner keeps its default null until the first post sets it.
        /// </summary>
        public PostHelper()
        {
            Ami = null;
            Busy = false;
            Type = PostType.Base;
        }
    }
    /// <summary>
    /// Static, so one slot serves every instance of this class and its subclasses.
    /// </summary>
    private static PostHelper m_postHelper = new PostHelper();

    /// <summary>
    /// Base sends with no checks. Kill cancels the tracked post before sending. Comd refuses to
    /// send while another live post is busy, and shows the load bar until its response.
    /// </summary>
    public enum PostType
    {
        Base,
        Kill,
        Comd,
    }
}
