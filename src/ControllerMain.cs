/*
 * Runs the app's single main canvas as a stack of page roots under m_targetCanvas. Each root is a
 * full-stretch RectTransform with an Image and a CanvasGroup, and its first child is a page prefab
 * loaded from Resources by name; the static Load, Push, Pop, Replace and Reload calls reshape this
 * stack and update ControllerTopNav and ControllerBottomNav. New pages fade in, and pushed or
 * replaced pages also slide in from the right, through one FateIn coroutine at a time held in
 * m_fateAmi. Startup is gated by m_initFinish, a counter that the splash-ad callbacks and the
 * config request add to, and that the Init coroutine polls before it shows the bars and the
 * Loading page. The class also chains ad requests over a shuffled list of codes, builds post forms
 * that carry the player guid, and makes Android-only calls into Java classes. Most static members
 * read the instance stored in Awake, so they must not run before it.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// App/Exam 的主 Canvas 框架控制
/// </summary>
public class ControllerMain : MonoBehaviourEx
{
	#region PRIVATE_STRUCT

    /// <summary>
    /// Holds the three parts that GetGuid joins with '^' and that BuildPostData attaches to each
    /// form it builds; SetGuidInGameBegin fills all three at once.
    /// </summary>
    private struct GuidStr
    {
        public string id; // 游戏开始时的原始 id，performance 中的 key 存储的 id
        public string body; // 游戏开始时的原始 body，performance 中的 key 存储的 id
        public string unid; // 目标对象的 id
    }

    #endregion

	#region PRIVATE_ENUM

    /// <summary>
    /// m_initFinish holds a running sum, not one of these names: splash-ad outcomes add 1, the
    /// Android config path adds FinishReady (999), and IsFinish and Init treat any total of
    /// FinishAllMin (1000) or more as finished.
    /// </summary>
    public enum InitType
    {
        FinishVideo = 1,
        FinishReady = 999,
        FinishAllMin = 1000,
        FinishAllMax = 10000,
    }

    #endregion
	
	#region PUBLIC_UNITY

	public Camera m_camera;
    /// <summary>
    /// Stack of page roots with the bottom page first: the last child is the visible page, and
    /// index 0 is the base page that LoadCanvas replaces and PopAllCanvas keeps.
    /// </summary>
    public RectTransform m_targetCanvas;
    /// <summary>
    /// Parking place for the pages LoadCanvas moves off the stack; ClearBeforeCanvas empties it
    /// once the new page has faded in.
    /// </summary>
    public RectTransform m_beforeCanvas;
	public EventSystem m_eventSystem;

    #endregion

    #region PRIVATE_UNITY

    /// <summary>
    /// Set in Awake. The static API reads through it, so it assumes a single live ControllerMain.
    /// </summary>
    private static ControllerMain m_instance;
    
    #endregion

    #region PRIVATE_VAR

    /// <summary>
    /// Folder name that GetWebSite inserts into every server URL. Awake gives it a default, and the
    /// config response replaces it.
    /// </summary>
    private string m_webVersion = "";
    private GuidStr m_guid;

    /// <summary>
    /// Handle of the running FateIn coroutine, kept so that page changes can stop a fade before
    /// they tear down the page it animates.
    /// </summary>
    private Coroutine m_fateAmi;

    private Chuanshanjia m_chuanshanjia;
    /// <summary>
    /// Created by InitAds in Awake; all three ad loaders at the end of the class go through it.
    /// </summary>
    private Youlianghui m_youlianghui;
    private IDictionary<string, string> m_saveBuff;
    private InitType m_initFinish;

    /// <summary>
    /// Read by Init only after the gate opens, to decide whether the state bar and the navigation
    /// bar are shown.
    /// </summary>
    private bool m_hasState;
    private bool m_hasNavagation;

    /// <summary>
    /// True while a FateIn loop is running; IsFateIning exposes it to other code.
    /// </summary>
    private bool m_fateIning;

    #endregion

    #region PUBLIC_FUNC
    /// <summary>
    /// 开始游戏，加载 Main 画面
    /// </summary>
    void Start()
    {
        Application.targetFrameRate = 60;
        
        //加载开屏
        MulLoadSplashAd(new string[] { "YOUR_SPLASH_AD_ID" }, null, 0);
		
		//获取 config
        StartCoroutine(HttpLoad.DynGet(ConfigMain.GetWebRoot() + "config.chao", (__request) =>
        {
            // The config body becomes the web version, so later GetWebSite and GetPostUrl calls
            // point at the folder the server names.
            m_webVersion = __request.downloadHandler.text;
            
            if (Application.platform == RuntimePlatform.Android)
            {
                var _immsersive = GetComponent<Immersive>();
                _immsersive.BeginImmersive(true, true, () =>
                {
                    // Input fields use the status bar height as their base offset once immersive
                    // mode reports it.
                    InputFieldHelper.SetBaseDisRectHeight(_immsersive.GetStateBarHeight());

                    using (AndroidJavaClass _jo = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                    {
                        AndroidJavaObject _currentActivityObj = _jo.GetStatic<AndroidJavaObject>("currentActivity");
                    
                        m_hasState = true;
                        // The activity's Java HasNavigationBar result decides whether Init shows
                        // the navigation bar.
                        m_hasNavagation = _currentActivityObj.Call<bool>("HasNavigationBar");
                        // Adds 999 to whatever the splash ad has already counted. With the ad
                        // loaded and closed the sum is 1 + 1 + 999 = 1001, which is past the gate;
                        // with nothing yet from the ad it is exactly 999, the case Init handles
                        // with a 3-second wait.
                        m_initFinish = m_initFinish + (int)InitType.FinishReady;
                    }
                });
            }
            else
            {
                // Outside Android both bars are assumed present, and the counter is set straight
                // to 1000, which opens the gate whatever the splash ad has reported.
                m_hasState = true;
                m_hasNavagation = true;
                m_initFinish = InitType.FinishAllMin;
            }
            
        }));
        
        // Init starts at once and polls the counter, so it runs alongside the config request and
        // the splash ad rather than after them.
        StartCoroutine(Init());        
    }

    void Update()
    {
        // On Android the system back button arrives as Escape, so the back button and the Escape
        // key share BackMenu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackMenu();
        }
    }

    void Awake()
    {
        // Assigned before anything else, since the static accessors read it.
        m_instance = this;
        
        //tool
        JsonDataBuilder.Init();
        
        //composition
        m_webVersion = "ixtevia_web_3_4";
        // The startup counter begins at zero; the splash-ad callbacks and the config request add
        // to it later.
        m_initFinish = 0;
		m_hasState = false;
		m_hasNavagation = false;

        m_fateIning = false;

        //init
        InitAds();
        // InitAds, called just above, has to run here in Awake: Start's splash-ad request uses
        // m_youlianghui, and Awake finishes before Start begins.
        InitWeixin();
    }

    public static Camera GetCamera()
    {
        return m_instance.m_camera;
    }

    public static GraphicRaycaster GetRaycaster()
    {
        // The raycaster is looked up on this same object on each call; it is not cached.
        return m_instance.GetComponent<GraphicRaycaster>();
    }

    public static EventSystem GetEventSystem()
    {
        return m_instance.m_eventSystem;
    }

    public static string GetWebVersion()
    {
        return m_instance.m_webVersion;
    }

    /// <summary>
    /// With a web root R and a version V, the site is R + V + "/", so the result changes once the
    /// config response arrives.
    /// </summary>
    public static string GetWebSite()
    {
        return ConfigMain.GetWebRoot() + GetWebVersion() + "/";
    }

    /// <summary>
    /// Appends webNo and type as query parameters: a type of x gives the site followed by
    /// server/post_app.php?webNo=, the web number, &amp;type=x.
    /// </summary>
    public static string GetPostUrl(string __type)
    {
        return GetWebSite() + "server/post_app.php?webNo=" + ConfigMain.GetWebNo() + "&type=" + __type;
    }

    /// <summary>
    /// Called when a game begins. The three values stay in place for every later GetGuid and
    /// BuildPostData call until the next call here.
    /// </summary>
    public static void SetGuidInGameBegin(string __id, string __body, string __unid)
    {
        m_instance.m_guid.id = __id;
        m_instance.m_guid.body = __body;
        m_instance.m_guid.unid = __unid;
    }

    public static bool IsFinish()
    {
        // True once the counter reaches 1000: 1000 comes from the non-Android path or from Init's
        // wait, and 1001 from a loaded and closed splash ad plus the Android 999.
        return m_instance.m_initFinish >= InitType.FinishAllMin;
    }

    public static void BeginGame()
    {
        ControllerBottomNav.BeginTo("Exam");
        ControllerBottomNav.Show();
    }

    /// <summary>
    /// Closes one layer per call, in this order: front bar, message bar, alert bar, then the top
    /// pushed page. Only when at most one page is left does it send the app to the background.
    /// </summary>
    public static void BackMenu()
    {
        if (ControllerFrontBar.IsShow() == true)
        {
            ControllerFrontBar.TryHide();
        }
        else if (ControllerMessageBar.IsShow() == true)
        {
            ControllerMessageBar.Hide();
        }
        else if (ControllerAlertBar.IsShow() == true)
        {
            ControllerAlertBar.Hide();
        }
        else if (m_instance.m_targetCanvas.childCount > 1)
        {
            PopCanvas();
        }
        else
        {
            m_instance.RunInBackground();
        }
    }

    public static bool IsFateIning()
    {
        return m_instance.m_fateIning;
    }

    public static string GetGuid()
    {
        // For id a, body b and unid c this returns a^b^c.
        return m_instance.m_guid.id + '^' + m_instance.m_guid.body + '^' + m_instance.m_guid.unid;
    }

    //
    // 视频调用 start
    //

    public static void MulLoadExamAd(System.Action __finishCB, System.Action __clickCB, System.Action __failCB, System.Action __closeCB = null)
    {
        // With one code the shuffled order is just [0], so one failed load goes straight to
        // __failCB. The false flag is passed through unchanged to LoadRewardVideoAd.
        m_instance.MulLoadRewardAd(new string[] { 
			"YOUR_REWARD_AD_ID"
		}, false, __finishCB, __clickCB, __failCB, __closeCB);
    }

    public static void MulLoadBannerAd(System.Action __failCB, System.Action<Tools.IAdsBannerHander> __handerCB)
    {
        // Only the fail and handler callbacks come from the caller; MulLoadBannerAd shuffles the
        // code order itself.
        m_instance.MulLoadBannerAd(new string[] { 
			"YOUR_BANNER_AD_ID"
		}, __failCB, __handerCB, null);
    }

    public static WWWForm BuildPostData(LitJson.JsonData __data)
    {
        // The reference point is the Unix epoch shifted by eight hours and compared with local
        // time, so _time equals Unix seconds when the device clock is set to UTC+8.
        System.DateTime _oldTime = new System.DateTime(1970, 1, 1, 8, 0, 0);
        // Rounds the elapsed seconds to a whole number; for example, 100.6 s gives 101.
        int _time = System.Convert.ToInt32((System.DateTime.Now - _oldTime).TotalSeconds);

        WWWForm _result = new WWWForm();
        // Writes guid into the caller's JsonData itself, so the object passed in carries the guid
        // after the call.
        __data["guid"] = GetGuid();
        _result.AddField("postData", __data.ToJson());
        _result.AddField("postTime", _time);
        // Encrypts the same time value with a fixed suffix: a time of 100 encrypts the text
        // 100|DKDT.
        _result.AddField("postCode", Tools.AesEncrypt(_time + "|DKDT", "YOUR_POST_AESKEY"));

        return _result;
    }

    #endregion
    
    #region PUBLIC_FUNC_FOR_CANVAS_AND_NAVIGATION

    public static void SetPreCanvasAlpha(float __alpha)
    {
        int _childCount = m_instance.m_targetCanvas.childCount;
        // Stops one short of childCount, so every page except the top one is dimmed. Each root has
        // the CanvasGroup that the builders below add.
        for (int i = 0; i < _childCount - 1; ++i)
        {
            m_instance.m_targetCanvas.GetChild(i).GetComponent<CanvasGroup>().alpha = __alpha;
        }
    }

    /// <summary>
    /// Replaces the whole stack with one base page. Old pages are parked in m_beforeCanvas and
    /// destroyed only after the new page has faded in.
    /// </summary>
    public static void LoadCanvas(string __profab, System.Action<MonoBehaviourEx> __onCanvasAction = null)
    {
        var _childCount = m_instance.m_targetCanvas.childCount;
        for (int i = 0; i < _childCount; ++i)
        {
            //childCount = 0
            var _child = m_instance.m_targetCanvas.GetChild(0);
            // Reparenting removes the child from the stack, so index 0 names the next old page on
            // each pass; the loop runs the original count of times.
            _child.SetParent(m_instance.m_beforeCanvas);
            // Each old page gets WillDestroy before ClearBeforeCanvas destroys it.
            _child.GetChild(0).GetComponent<MonoBehaviourEx>().WillDestroy();
        }
        
        // Needed only when pushed pages existed; with zero or one old page the navs are left as
        // they are.
        if (_childCount > 1)
        {
            ControllerTopNav.Clean();
            ControllerTopNav.Hide();
            ControllerBottomNav.Show();
        }

        // aimGo 根容器
        var _aimGo = new GameObject();
        _aimGo.name = __profab;

        var _aimTransform = _aimGo.AddComponent<RectTransform>();
        // Anchors of 0 to 1 with zero offsets stretch the root over the whole target canvas. Push,
        // Reload and Replace build the same root shape.
        _aimTransform.SetParent(m_instance.m_targetCanvas, false);
        _aimTransform.anchorMin = new Vector2(0, 0);
        _aimTransform.anchorMax = new Vector2(1, 1);
        _aimTransform.offsetMin = new Vector2(0, 0);
        _aimTransform.offsetMax = new Vector2(0, 0);

        // 根容器的自定义组件
        var _aimBackImage = _aimGo.AddComponent<Image>();
        // The CanvasGroup drives the fade and the later dimming and input blocking; the Image
        // paints the page's base color behind it.
        var _aimCanvasGroup = _aimGo.AddComponent<CanvasGroup>();

        // 目标容器
        var _aimCanvas = Object.Instantiate(Resources.Load<GameObject>(__profab), _aimTransform);
        _aimCanvas.name = __profab;

        var _aimRectTransform = _aimCanvas.GetComponent<RectTransform>();
        // Base pages leave room for the bottom nav at the bottom and run to the top edge.
        _aimRectTransform.offsetMin = new Vector2(0, ControllerBottomNav.GetTagHeight());
        _aimRectTransform.offsetMax = new Vector2(0, 0);

        //开始淡入
		m_instance.m_fateAmi = m_instance.StartCoroutine(m_instance.FateIn(_aimCanvasGroup, null, m_instance.ClearBeforeCanvas));
        
        // The fade started just above gets no RectTransform, so a loaded page fades without
        // sliding; ClearBeforeCanvas runs when the fade ends.
        var _aimPage = _aimCanvas.GetComponent<MonoBehaviourEx>();
        if (null != __onCanvasAction)
        {
            __onCanvasAction(_aimPage);
        }

        _aimBackImage.color = _aimPage.GetBaseColor();

        // Storing the action lets ReloadCanvas rebuild this page and run the same setup again.
        _aimPage.SetInitFunc(__onCanvasAction);
    }

    /// <summary>
    /// Pushes a page on top, unless the step from the current top to this prefab already appears
    /// lower in the stack. In that case everything above the earlier copy is removed and that copy
    /// is rebuilt, which folds navigation loops back.
    /// </summary>
    public static void PushCanvas(string __profab, System.Action<MonoBehaviourEx> __onCanvasAction = null, System.Func<GameObject, IEnumerator> __onPopAction = null)
    {
        var _childCount = m_instance.m_targetCanvas.childCount;
        var _aimRoute = "?->?";
        if (_childCount > 0)
        {
            // The route to look for is the current top name, then ->, then the new prefab; with an
            // empty stack it stays ?->?.
            _aimRoute = m_instance.m_targetCanvas.GetChild(_childCount - 1).name + "->" + __profab;
        }

        var _locRoute = "";
        var _popInx = 0;
        // Compares each adjacent pair in the stack with the route. For example, with stack [A, B,
        // A] and a push of B, the route is A->B, which matches at index 1; _popInx becomes 1, and
        // the next pass removes the top A.
        for (int i = 0; i < _childCount; ++i)
        {
            var _child = m_instance.m_targetCanvas.GetChild(i).gameObject;

            // Pages above a match are passed to ControllerTopNav.Pop and destroyed. Destroy is
            // deferred to the end of the frame, so indices stay valid for the rest of this call.
            if (_popInx > 0)
            {
                ControllerTopNav.Pop(_child);
                GameObject.Destroy(_child);
            }
            else
            {
                // The first pair starts with an empty name, so a match normally lands at index 1
                // or later, and 0 can stand for no match.
                if (_locRoute + "->" + _child.name == _aimRoute)
                {
                    _popInx = i;
                }
                else
                {
                    _locRoute = _child.name;
                }

                // Pages kept in the stack are made fully visible and interactive again, which
                // undoes any dimming from SetPreCanvasAlpha and any input blocking.
                var _childCanvasGroup = _child.GetComponent<CanvasGroup>();
                _childCanvasGroup.alpha = 1f;
                _childCanvasGroup.interactable = true;
                _childCanvasGroup.blocksRaycasts = true;
            }
        }

        string _showOldName;
        // No match: a normal push, which shows the top nav and hides the bottom nav.
        if (_popInx == 0)
        {
            ControllerTopNav.Push(__onPopAction);
			ControllerTopNav.Show();
            ControllerBottomNav.Hide();

            _showOldName = __profab;
        }
        else
        {
            // Match: the earlier copy is removed as well, and the page rebuilt below uses its
            // name, which normally equals __profab because the route matched.
            var _popChild = m_instance.m_targetCanvas.GetChild(_popInx).gameObject;
            ControllerTopNav.Pop(_popChild);
            GameObject.Destroy(_popChild);

            ControllerTopNav.Push(__onPopAction);

            // Stops any fade that may still target a page that was just destroyed.
            m_instance.StopFateAmi();

            _showOldName = _popChild.name;
        }

        // aimGo 根容器
        var _aimGo = new GameObject();
        _aimGo.name = __profab;

        var _aimTransform = _aimGo.AddComponent<RectTransform>();
        _aimTransform.SetParent(m_instance.m_targetCanvas, false);
        _aimTransform.anchorMin = new Vector2(0, 0);
        _aimTransform.anchorMax = new Vector2(1, 1);
        _aimTransform.offsetMin = new Vector2(0, 0);
        _aimTransform.offsetMax = new Vector2(0, 0);

        // 根容器的自定义组件
        var _aimBackImage = _aimGo.AddComponent<Image>();
        var _aimCanvasGroup = _aimGo.AddComponent<CanvasGroup>();

        // 目标容器
        var _aimCanvas = Object.Instantiate(Resources.Load<GameObject>(_showOldName), _aimTransform);
        _aimCanvas.name = _showOldName;

        var _aimPage = _aimCanvas.GetComponent<MonoBehaviourEx>();
        // The top nav is set up from the new page's own GetXType.
        ControllerTopNav.SetXType(_aimPage.GetXType());

        _aimBackImage.color = _aimPage.GetBaseColor();

        var _aimRectTransform = _aimCanvas.GetComponent<RectTransform>();
        // Pushed pages sit between the navigation bar at the bottom and the top nav at the top,
        // while base pages reserve the bottom nav height instead.
        _aimRectTransform.offsetMin = new Vector2(0, ControllerNavagationBar.GetTagHeight());
        _aimRectTransform.offsetMax = new Vector2(0, -ControllerTopNav.GetTagHeight());

        //开始淡入
		m_instance.m_fateAmi = m_instance.StartCoroutine(m_instance.FateIn(_aimCanvasGroup, _aimRectTransform, m_instance.ClearBeforeCanvas));
        
        // The fade started just above passes the page's RectTransform, so pushed pages slide in
        // from the right while they fade.
        if (null != __onCanvasAction)
        {
            __onCanvasAction(_aimPage);
        }

        _aimPage.SetInitFunc(__onCanvasAction);
    }

    /// <summary>
    /// Removes the top page only when another page remains under it; with one page or none it does
    /// nothing.
    /// </summary>
    public static void PopCanvas()
    {
        var _childCount = m_instance.m_targetCanvas.childCount;
        if (_childCount > 1) 
        {
            var _popChild = m_instance.m_targetCanvas.GetChild(_childCount - 1).gameObject;
            ControllerTopNav.Pop(_popChild);

            // Two pages means the base page is about to be alone, so the navs return to the base
            // layout.
            if (_childCount == 2)
            {
                ControllerTopNav.Clean();
                ControllerTopNav.Hide();
                ControllerBottomNav.Show();
            }

            m_instance.StopFateAmi();

            // Destroy is deferred, so index _childCount - 2 just below still points at the page
            // that becomes the new top.
            GameObject.Destroy(_popChild);

            //设置 canvasGroup
            var _parentGroup = m_instance.m_targetCanvas.GetChild(_childCount - 2).GetComponent<CanvasGroup>();
            _parentGroup.interactable = true;
            _parentGroup.blocksRaycasts = true;
        }
    }

    public static void PopAllCanvas()
    {
        var _childCount = m_instance.m_targetCanvas.childCount;

        if (_childCount > 1)
        {
            // Counts down from the top: i = 1 is the last child and i = childCount - 1 is index 1,
            // so index 0 survives. With 4 pages it removes indices 3, 2 and 1.
            for (int i = 1; i < _childCount; ++i)
            {
                var _popChild = m_instance.m_targetCanvas.GetChild(_childCount - i).gameObject;
                ControllerTopNav.Pop(_popChild);
                GameObject.Destroy(_popChild);
            }

            ControllerTopNav.Clean();
            ControllerTopNav.Hide();
            ControllerBottomNav.Show();

            m_instance.StopFateAmi();

            //设置 canvasGroup
            var _parentGroup = m_instance.m_targetCanvas.GetChild(0).GetComponent<CanvasGroup>();
            _parentGroup.interactable = true;
            _parentGroup.blocksRaycasts = true;
        }
    }
    
    /// <summary>
    /// Rebuilds the top page from its prefab in place, with no fade, and replays the init action
    /// that SetInitFunc stored.
    /// </summary>
    public static void ReloadCanvas()
    {
        int _childCount = m_instance.m_targetCanvas.childCount;
        if (_childCount > 0)
        {
            GameObject _aim = m_instance.m_targetCanvas.GetChild(_childCount - 1).gameObject;
            var _monoBehaviourEx = _aim.transform.GetChild(0).GetComponent<MonoBehaviourEx>();

            // The init action is read from the old page before the page is destroyed, so the new
            // instance can be set up the same way.
            var _initFunc = _monoBehaviourEx.GetInitFunc();

            m_instance.StopFateAmi();

            //重设 target
            GameObject.Destroy(_aim);

            //新建 Target
            var _aimGo = new GameObject();
            // The new root reuses the old root's name, and that name is also the Resources path
            // loaded below.
            _aimGo.name = _aim.name;

            var _aimTransform = _aimGo.AddComponent<RectTransform>();
            _aimTransform.SetParent(m_instance.m_targetCanvas, false);
            _aimTransform.anchorMin = new Vector2(0, 0);
            _aimTransform.anchorMax = new Vector2(1, 1);
            _aimTransform.offsetMin = new Vector2(0, 0);
            _aimTransform.offsetMax = new Vector2(0, 0);

            var _aimBackImage = _aimGo.AddComponent<Image>();
            var _aimCanvasGroup = _aimGo.AddComponent<CanvasGroup>();

            var _aimCanvas = Object.Instantiate(Resources.Load<GameObject>(_aim.name), _aimTransform);
            _aimCanvas.name = _aim.name;

            var _aimPage = _aimCanvas.GetComponent<MonoBehaviourEx>();
            ControllerTopNav.SetXType(_aimPage.GetXType());

            // The background takes the old page's base color, which can still be read because
            // Destroy has not taken effect yet.
            _aimBackImage.color = _monoBehaviourEx.GetBaseColor();

            var _aimRectTransform = _aimCanvas.GetComponent<RectTransform>();
            // The destroyed root still counts until the frame ends, so this sees the old count
            // plus one. A lone base page gives 2 and gets the bottom-nav layout; a pushed top page
            // gives 3 or more and gets the pushed layout.
            if (m_instance.m_targetCanvas.childCount > 2)
            {
                _aimRectTransform.offsetMin = new Vector2(0, ControllerNavagationBar.GetTagHeight());
                _aimRectTransform.offsetMax = new Vector2(0, -ControllerTopNav.GetTagHeight());
            }
            else
            {
                _aimRectTransform.offsetMin = new Vector2(0, ControllerBottomNav.GetTagHeight());
                _aimRectTransform.offsetMax = new Vector2(0, 0);
            }

            // Alpha is set directly because a reload starts no FateIn.
            _aimCanvasGroup.alpha = 1;

            if (null != _initFunc)
            {
                _initFunc(_aimPage);
            }

            _aimPage.SetInitFunc(_initFunc);
        }
    }

    /// <summary>
    /// Swaps the top page, or an earlier copy found by route, for a new prefab instead of adding a
    /// level.
    /// </summary>
    public static void ReplaceCanvas(string __profab, System.Action<MonoBehaviourEx> __onCanvasAction = null)
    {
        var _childCount = m_instance.m_targetCanvas.childCount;
        var _aimRoute = "?->?";
        if (_childCount > 1)
        {
            // Unlike Push, the route starts from the page below the top, since the top is the page
            // being replaced. For example, with stack [A, B, A, C] and a replace with B, the route
            // is A->B, which matches at index 1, so C and the second A go and B is rebuilt. With
            // fewer than two pages the route stays ?->?.
            _aimRoute = m_instance.m_targetCanvas.GetChild(_childCount - 2).name + "->" + __profab;
        }

        var _locRoute = "";
        var _popInx = 0;
        for (int i = 0; i < _childCount; ++i)
        {
            var _child = m_instance.m_targetCanvas.GetChild(i).gameObject;

            if (_popInx > 0)
            {
                ControllerTopNav.Pop(_child);
                GameObject.Destroy(_child);
            }
            else
            {
                if (_locRoute + "->" + _child.name == _aimRoute)
                {
                    _popInx = i;
                }
                else
                {
                    _locRoute = _child.name;
                }

                var _childCanvasGroup = _child.GetComponent<CanvasGroup>();
                _childCanvasGroup.alpha = 1f;
                _childCanvasGroup.interactable = true;
                _childCanvasGroup.blocksRaycasts = true;
            }
        }

        if (_childCount > 0)
        {
            // Without a match, the top page is the one replaced.
            _popInx = _popInx > 0 ? _popInx : _childCount - 1;
            var _popChild = m_instance.m_targetCanvas.GetChild(_popInx).gameObject;
            // Copy is called on the top nav before the old page's entry is popped.
            ControllerTopNav.Copy();
            ControllerTopNav.Pop(_popChild);

            m_instance.StopFateAmi();

            GameObject.Destroy(_popChild);

            // aimGo 根容器
            var _aimGo = new GameObject();
            _aimGo.name = __profab;

            var _aimTransform = _aimGo.AddComponent<RectTransform>();
            _aimTransform.SetParent(m_instance.m_targetCanvas, false);
            _aimTransform.anchorMin = new Vector2(0, 0);
            _aimTransform.anchorMax = new Vector2(1, 1);
            _aimTransform.offsetMin = new Vector2(0, 0);
            _aimTransform.offsetMax = new Vector2(0, 0);

            // 根容器的自定义组件
            var _aimBackImage = _aimGo.AddComponent<Image>();
            var _aimCanvasGroup = _aimGo.AddComponent<CanvasGroup>();

            // 目标容器
            var _aimCanvas = Object.Instantiate(Resources.Load<GameObject>(__profab), _aimTransform);
            _aimCanvas.name = __profab;

            var _aimPage = _aimCanvas.GetComponent<MonoBehaviourEx>();
            ControllerTopNav.SetXType(_aimPage.GetXType());

            _aimBackImage.color = _aimPage.GetBaseColor();

            var _aimRectTransform = _aimCanvas.GetComponent<RectTransform>();
            // Replaced pages reserve the bottom nav height below and the top nav height above.
            _aimRectTransform.offsetMin = new Vector2(0, ControllerBottomNav.GetTagHeight());
            _aimRectTransform.offsetMax = new Vector2(0, -ControllerTopNav.GetTagHeight());

            //开始淡入
            m_instance.m_fateAmi = m_instance.StartCoroutine(m_instance.FateIn(_aimCanvasGroup, _aimRectTransform, m_instance.ClearBeforeCanvas));
            
            // A replaced page slides and fades in like a pushed one, and its init action is stored
            // for ReloadCanvas.
            if (null != __onCanvasAction)
            {
                __onCanvasAction(_aimPage);
            }

            _aimPage.SetInitFunc(__onCanvasAction);
        }
    }

    public static List<T> GetInterfaceBackData<T>()
    {
        List<T> _result = new List<T>();

        // Walks from the top page down to the base page, so the result lists the nearest page
        // first and skips pages without a T.
        for (int i = m_instance.m_targetCanvas.childCount - 1; i >= 0; --i)
        {
            // GetChild(0) of each root is the page instance, not the root wrapper.
            var _iBase = m_instance.m_targetCanvas.GetChild(i).GetChild(0).GetComponent<T>();
            if (null != _iBase)
            {
                _result.Add(_iBase);
            }
        }
        return _result;
    }

    public static MenuTop SetTopMenu(string __name, System.Action __action, Color __color)
    {
        // Each call creates a new Menus/Top instance and hands its RectTransform to the top nav,
        // with null as the second argument.
        GameObject _aim = Object.Instantiate(Resources.Load<GameObject>("Menus/Top"));
        MenuTop _result = _aim.GetComponent<MenuTop>();
        _result.SetName(__name, __color);
        _result.SetAction(__action);
        ControllerTopNav.SetMenu(_aim.GetComponent<RectTransform>(), null);
        
        return _result;
    }

    public static float GetScalerWidth()
    {
        // Size of this object's own RectTransform rect.
        return m_instance.GetComponent<RectTransform>().rect.width;
    }

    public static float GetScalerHeight()
    {
        return m_instance.GetComponent<RectTransform>().rect.height;
    }

    public static string GetMyGuidID()
    {
        return m_instance.m_guid.id;
    }

    #endregion

    #region PRIVATE_FUNC_Main

    private void ClearBeforeCanvas()
    {
        // Destroy takes effect only at the end of the frame, so childCount does not shrink during
        // the loop and every parked page is reached.
        for (int i = 0; i < m_beforeCanvas.childCount; ++i)
        {
            Destroy(m_beforeCanvas.GetChild(i).gameObject);
        }
    }
    
    private IEnumerator Init()
    {
        // Polls once per frame until the counter reaches 1000.
        while (m_initFinish < InitType.FinishAllMin)
        {
            // Exactly 999 means the Android config is done but no splash-ad callback has counted
            // yet. The loop then waits 3 seconds and forces the gate open instead of waiting on
            // the ad; totals of 1000 or 1001 leave through the while test.
            if (m_initFinish == InitType.FinishReady)
            {
                yield return new WaitForSeconds(3);
                m_initFinish = InitType.FinishAllMin;
                break;
            }

            yield return new WaitForEndOfFrame();
        }

		// Only the config paths reach 999 or 1000, so the gate opening means both bar flags have
		// been set.
		if (m_hasState)
		{
			ControllerStateBar.SetTagHeight(100f);
			ControllerStateBar.Show();
		}
		
        if (m_hasNavagation)
		{
			ControllerNavagationBar.SetTagHeight(200f);
			ControllerNavagationBar.Show();
		}

        // The first page is Loading, loaded as the base page, and its init action starts the game.
        // The cast expects the Loading prefab's page to be a PageLoading.
        LoadCanvas("Loading", (__mono) => {
            (__mono as PageLoading).BeginGame();
        });
    }

	private IEnumerator FateIn(CanvasGroup __canvasGroup, RectTransform __transform = null, System.Action __cb = null)
    {
		// Fades a root from 0 to 1 in steps of 0.2 per frame; when given a page RectTransform, it
		// also slides the page in from one width to the right.
		m_fateIning = true;

        __canvasGroup.alpha = 0;

        if (null != __transform)
        {
            // Anchors from 1 to 2 place the page one full width to the right of its slot.
            __transform.anchorMin = new Vector2(1, 0);
            __transform.anchorMax = new Vector2(2, 1);
        }

        float _step = 0.2f;

		// StartCoroutine runs this body up to the first yield before the caller stores the new
		// handle, so this stops the previous fade, not the new one.
		StopFateAmi();

		// Alpha goes 0.2, 0.4, 0.6, 0.8, 1.0 over five frames while the anchors move from x = 1 to
		// x = 0 in steps of 0.2; the 0.95 threshold allows for float error.
		while (__canvasGroup.alpha < 0.95f)
        {
            yield return new WaitForEndOfFrame();
            __canvasGroup.alpha += _step;
            
            if (null != __transform)
            {
                __transform.anchorMin = new Vector2(__transform.anchorMin.x - _step, 0);
                __transform.anchorMax = new Vector2(__transform.anchorMax.x - _step, 1);
            }
        }

		// Snaps alpha and anchors to exact values to clear accumulated float drift.
		__canvasGroup.alpha = 1f;

        if (null != __transform)
		{
			__transform.anchorMin = new Vector2(0, 0);
			__transform.anchorMax = new Vector2(1, 1);
		}
		
		// If StopFateAmi ends this coroutine early, this reset and the callback do not run.
		m_fateIning = false;

		// Load, Push and Replace pass ClearBeforeCanvas here, which removes the pages LoadCanvas
		// parked.
		if (null != __cb)
        {
			__cb();
        }
    }
	
	private void StopFateAmi()
	{
		// Clearing the handle after stopping makes a second call do nothing.
		if (null != m_fateAmi)
        {
			StopCoroutine(m_fateAmi);
            m_fateAmi = null;
        }
	}

	#endregion

    #region PRIVATE_FUNC_PACKAGE

	private void RunInBackground()
	{
		// Only Android does anything: on the UI thread it passes the current activity to the
		// static OpenHome of the opensomehot HotTask Java class.
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
			{
				AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
				currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
					using (AndroidJavaClass jo = new AndroidJavaClass(ConfigMain.GetPacketName("opensomehot", "HotTask")))
					{
						jo.CallStatic("OpenHome", currentActivity);
					}
				}));
			}
        }
	}

    /// <summary>
    /// 述程版本初始化微信提供分享/登陆所需的配置文件
    /// </summary>
    private void InitWeixin()
    {
        // Android only: on the UI thread it passes the current activity and ConfigMain.GetAppID()
        // to the static Init of the wxapi.WXEntryActivity Java class.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

                currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                    using (AndroidJavaClass jo = new AndroidJavaClass(ConfigMain.GetPacketName("wxapi.WXEntryActivity")))
                    {
                        jo.CallStatic("Init", currentActivity, ConfigMain.GetAppID());
                    }
                }));
            }
        }
    }

    #endregion

	#region PRIVATE_FUNC_AD

	private void InitAds()
	{
		m_youlianghui = new Youlianghui();
	}

    /// <summary> 
	/// buf 结构
	/// dbName   	目标 temp_friend	String	是
	/// where 	 	查询条件			JsonData
	///		 	 	  phone			（好友 phone）	Int	 是
	///				  o_state 		（设 A）			String	 是
	/// page	 	第几个 0-99		Int	 是
	/// count	 	0/1	查询个数	   	Int  是     
	/// </summary>
	private LitJson.JsonData DynGetNewFriend(string __phone)
	{
		// Builds a query for one row (count 1, page 0) of temp_friend whose phone matches __phone
		// and whose o_state is A, with each condition wrapped by Tools.BuildTypeDat(1, value).
		LitJson.JsonData _result = new LitJson.JsonData
		{
			["count"] = 1,
			["where"] = new LitJson.JsonData()
		};
		_result["where"]["phone"] = Tools.BuildTypeDat(1, __phone);
		_result["where"]["o_state"] = Tools.BuildTypeDat(1, "A");

		_result["dbName"] = "temp_friend";
		_result["page"] = 0;
		return _result;
	}
	
	/// <summary>
	/// buf 结构
	/// where 	查询条件			JsonData
	///		 	  guid_id		目标对象 guid_id	String	 是
	/// </summary>
	private LitJson.JsonData DynGetTargetUser(string __uid)
	{
		// Builds a query whose only condition is guid_id equal to __uid, starting at page 0.
		LitJson.JsonData _result = new LitJson.JsonData
		{
			["where"] = new LitJson.JsonData()
		};
		_result["where"]["guid_id"] = Tools.BuildTypeDat(1, __uid);
		_result["page"] = 0;
		return _result;
	}
	
	/// <summary>
	/// buf 结构
	/// dbName   	目标 temp_friend	String	是
	/// oid			行号				Int	 	是
	/// dat			编辑数据			JsonData
	///  o_state								String	 是  （同意留 B，拒绝用 delete）
	/// </summary>
	private LitJson.JsonData DynGetFriendNoteEdit(string __oid, string __oState)
	{
		// Builds an edit of one temp_friend row, picked by oid, that sets only its o_state.
		LitJson.JsonData _result = new LitJson.JsonData
		{
			["dbName"] = "temp_friend",
			["oid"] = __oid,
			["dat"] = new LitJson.JsonData()
		};

		_result["dat"]["o_state"] = __oState;
		return _result;
	}

	/// <summary>
	/// 使用卡牌广告系统（汇挑战包含头条）
	/// </summary>
	private void MulLoadSplashAd(string[] __codes, int[] __rands = null, int __inx = 0)
	{
		// The first call builds the order 0 to n-1 and shuffles it; the recursive calls pass the
		// same array, so each code is tried at most once per chain.
		if (null == __rands)
		{
			__rands = new int[__codes.Length];
			for (int i = 0; i < __codes.Length; ++i)
			{
				__rands[i] = i;
			}
			Tools.RandSortArray(__rands);
		}

		//完成相关参加
		if (__inx >= __rands.Length)
		{
			// With all codes tried, the splash step still adds 1, so the Android 999 can still
			// reach 1000.
			m_initFinish = m_initFinish + 1;
			return;
		}

		// Only index 0 has a loader; any other index skips straight to the next position.
		int _rand = __rands[__inx];
		
		//汇前线
		if (_rand == 0)
		{
			// On a failed load the chain moves on to the next shuffled code and ends in the +1 of
			// the exhausted case.
			LoadYoulianghuiSplashAd(__codes[_rand], (__isDone) => {
				if (__isDone)
				{
					// Raises a fresh counter to 1 and never lowers one the config or Init has
					// already raised. The close callback below adds 1 more.
					m_initFinish = (InitType)System.Math.Max((int)m_initFinish, (int)InitType.FinishVideo);
				}
				else
				{
					MulLoadSplashAd(__codes, __rands, __inx + 1);
				}
			},
			() => {
				m_initFinish = m_initFinish + 1;
			});
		}

		//其它添加在后
		else 
		{
			MulLoadSplashAd(__codes, __rands, __inx + 1);
		}
	}

	private void MulLoadRewardAd(string[] __codes, bool __reqPost, System.Action __finishCB, System.Action __clickCB, System.Action __failCB, System.Action __closeCB, int[] __rands = null, int __inx = 0)
	{
		if (null == __rands)
		{
			__rands = new int[__codes.Length];
			for (int i = 0; i < __codes.Length; ++i)
			{
				__rands[i] = i;
			}
			Tools.RandSortArray(__rands);
		}

		//完成相关参加
		if (__inx >= __rands.Length)
		{
            // Once every code has been tried, the load bar is hidden and only __failCB is
            // reported.
            ControllerLoadBar.Hide();
			__failCB?.Invoke();
			return;
		}

		int _rand = __rands[__inx];
		
		//汇挑战
		if (_rand == 0)
		{
            // The load bar stays up while the ad loads and is hidden on either outcome.
            ControllerLoadBar.Show();
			LoadYoulianghuiRewardAd(__codes[_rand], (__isDone) => {
				ControllerLoadBar.Hide();
				// After a successful load, the loader reports through __finishCB, __clickCB and
				// __closeCB, which it receives directly; only a failed load continues the chain.
				if (!__isDone)
				{
					MulLoadRewardAd(__codes, __reqPost, __finishCB, __clickCB, __failCB, __closeCB, __rands, __inx + 1);
				}
			}, __finishCB, __clickCB, __closeCB, __reqPost);
		}

		//其它添加在后
		else 
		{
			MulLoadRewardAd(__codes, __reqPost, __finishCB, __clickCB, __failCB, __closeCB, __rands, __inx + 1);
		}
	}

	private void MulLoadBannerAd(string[] __codes, System.Action __failCB, System.Action<Tools.IAdsBannerHander> __handerCB, int[] __rands = null, int __inx = 0)
	{
		if (null == __rands)
		{
			__rands = new int[__codes.Length];
			for (int i = 0; i < __codes.Length; ++i)
			{
				__rands[i] = i;
			}
			Tools.RandSortArray(__rands);
		}

		//完成相关参加
		if (__inx >= __rands.Length)
		{
			// When the codes run out, the chain ends in __failCB if the caller gave one.
			if (null != __failCB)
			{
				__failCB();
			}
			return;
		}

		int _rand = __rands[__inx];
		
		//汇HUD
		if (_rand == 0)
		{
			// The loader's fail callback continues the chain with the next code; success is
			// reported only through __handerCB.
			LoadYoulianghuiBannerAd(__codes[_rand], () => {
				this.MulLoadBannerAd(__codes, __failCB, __handerCB, __rands, __inx + 1);
			}, __handerCB);
		}

		//其它添加在后
		else
		{
			this.MulLoadBannerAd(__codes, __failCB, __handerCB, __rands, __inx + 1);
		}
	}

	private void LoadYoulianghuiSplashAd(string __code, System.Action<bool> __loadCB, System.Action __closeCB)
	{
		m_youlianghui.LoadSplashAd(__code, __loadCB, __closeCB, this);
	}

	private void LoadYoulianghuiRewardAd(string __code, System.Action<bool> __loadCB, System.Action __finishCB, System.Action __clickCB, System.Action __closeCB, bool __reqPost)
	{
		// The post flag from MulLoadRewardAd is passed through last, after this component.
		m_youlianghui.LoadRewardVideoAd(__code, __loadCB, __finishCB, __clickCB, __closeCB, this, __reqPost);
	}

	private void LoadYoulianghuiBannerAd(string __code, System.Action __failCB, System.Action<Tools.IAdsBannerHander> __handerCB)
	{
		m_youlianghui.LoadBannerAd(__code, __failCB, __handerCB, this);
	}

    #endregion

}
