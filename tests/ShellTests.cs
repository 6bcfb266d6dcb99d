using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MonoBehaviourEx;

/// <summary>The app's shell. Each test starts and ends on the Exam tab, nothing pushed, no box open.</summary>
[Collection("App")]
public class ShellTests : IDisposable
{
    public ShellTests(App __app) { Home(); }
    public void Dispose() { Home(); }

    public class PostPage : MonoBehaviourEx
    {
        public void Send(string __server, Action<DecodeJson[]> __action, PostType __type)
        {
            Post(new[] { JsonDataBuilder.LazyType.Dyn }, new[] { LitJson.JsonMapper.ToObject("{\"server\":\"" + __server + "\",\"data\":{}}") }, __action, __type);
        }
    }

    private static string Pages() { return string.Join(",", App.Current.Main.m_targetCanvas.Cast<Transform>().Select(_t => _t.name)); }
    private static T Bar<T>() { return App.Current.Main.transform.Cast<Transform>().SelectMany(_t => _t.GetComponents<T>()).First(); }
    private static bool Shown<T>() where T : Component { return Bar<T>().gameObject.activeSelf; }
    private static string Title() { return Bar<ControllerTopNav>().m_title.value.text; }
    private static Text Tab(string __label) { return App.All<ItemBottomNavMenuList>().First(_t => _t.m_value.text == __label).m_value; }
    private static void Tap(Button __button) { __button.onClick.Invoke(); App.Frames(10); }
    private static void TabTo(string __label) { Tap(Tab(__label).transform.parent.GetComponent<Button>()); }
    private static void Push(string __page, Func<GameObject, IEnumerator> __pop = null) { ControllerMain.PushCanvas(__page, null, __pop); App.Frames(10); }
    private static void Back() { Input.PressKey(KeyCode.Escape); App.Frames(1); }

    private static void Home()
    {
        ControllerMain.PopAllCanvas();
        App.Frames(1);
        // a fresh Exam page, so that its answer timer starts again; its boxes come with its question
        if (Pages() == "Exam") ControllerMain.ReloadCanvas(); else ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => App.Page<PageExam>().m_exam.title.text != "");
        ControllerFrontBar.Hide();
        ControllerMessageBar.Hide();
        ControllerAlertBar.Hide();
        App.Frames(10);
    }

    [Fact]
    public void TabsSwitchTheRootPageAndColourTheSelectedTab()
    {
        var _tabs = App.All<ItemBottomNavMenuList>().ToArray();
        for (int i = 0; i < 5; ++i) Assert.Same(Resources.Load<Texture2D>("Image/BottomNav/" + (i + 1)), _tabs[i].m_icon.texture);
        // the tint of a tab not selected, as a prefab would set it
        foreach (var _tab in _tabs) _tab.m_value.GetComponent<GlobalState>().m_textColorDef.xap = 0.5f;
        foreach (var (_label, _page) in new[] { ("任务", "TaskList"), ("会员", "Vip"), ("邀请", "Children"), ("我的", "Mine"), ("答题", "Exam") })
        {
            TabTo(_label);
            Assert.Equal(_page, Pages());
            Assert.Equal(ConfigMain.GetDefaultMainColor(), Tab(_label).color);
        }
        Assert.Equal(new Color(0, 0, 0, 0.5f), Tab("我的").color);
        TabTo("会员");
        Tap(App.Page<PageVip>().m_task);
        Assert.Equal("TaskList", Pages());
    }

    [Fact]
    public void PushingAPageAlreadyBelowCutsTheStackBackToIt()
    {
        TabTo("我的");
        Tap(App.Page<PageMine>().m_note);
        Assert.Equal("Mine,Note", Pages());
        Assert.False(Shown<ControllerBottomNav>());
        Push("VipNote");
        Push("Note");
        Push("VipNote");
        Assert.Equal("Mine,Note,VipNote", Pages());
        Assert.Equal(new MonoBehaviourEx[] { App.Page<PageVipNote>(), App.Page<PageNote>(), App.Page<PageMine>() }, ControllerMain.GetInterfaceBackData<MonoBehaviourEx>());

        ControllerMain.PopCanvas();
        App.Frames(1);
        Assert.Equal("隐私政策与服务协议", Title());
        Push("VipNote");
        ControllerMain.PopAllCanvas();
        App.Frames(1);
        Assert.Equal("Mine", Pages());
        Assert.True(Shown<ControllerBottomNav>());
        // dropping the stack and pushing a page in one frame keeps the bar for the new page
        Push("VipNote");
        ControllerMain.PopAllCanvas();
        Push("Note");
        Assert.Equal((true, "隐私政策与服务协议"), (Shown<ControllerTopNav>(), Title()));
    }

    [Fact]
    public void ReloadReplaceAndLoadCanvas()
    {
        Push("Note");
        int _runs = 0;
        ControllerMain.PushCanvas("VipNote", _page => ++_runs);
        App.Frames(10);
        var _first = App.Page<PageVipNote>();
        ControllerMain.ReloadCanvas();
        App.Frames(1);
        Assert.Equal(2, _runs);
        Assert.NotSame(_first, App.Page<PageVipNote>());
        ControllerMain.ReplaceCanvas("MineSetting");
        App.Frames(10);
        Assert.Equal("Exam,Note,MineSetting", Pages());
        Assert.Equal("绑定账户", Title());
        Back();
        // a root page from a pushed stack fades in and drops the stack
        ControllerBottomNav.SwitchTo("Mine");
        var _fade = App.Current.Main.m_targetCanvas.GetChild(0).GetComponent<CanvasGroup>();
        Assert.Equal(0f, _fade.alpha);
        App.Frames(10);
        Assert.Equal(1f, _fade.alpha);
        Assert.Equal("Mine", Pages());
        Assert.Equal(0, App.Current.Main.m_beforeCanvas.childCount);
        Assert.False(Shown<ControllerTopNav>());
    }

    [Fact]
    public void TopNavKeepsTitleMenuAndPopActionPerPage()
    {
        TabTo("我的");
        Tap(App.Page<PageMine>().m_gold.cash);
        Assert.Equal("提现", Title());
        var _nav = Bar<ControllerTopNav>();
        var _cell = _nav.m_menu.cell;
        Assert.Equal("提现记录", _cell.GetComponentInChildren<Text>().text);
        Tap(_cell.GetComponentInChildren<MenuTop>().GetComponent<Button>());
        Assert.Equal("Mine,Cash,CashLook", Pages());
        Assert.Equal(0, _cell.childCount);

        GameObject _popped = null;
        IEnumerator PopAction(GameObject __page) { _popped = __page; yield break; }
        Push("Note", PopAction);
        Tap(_nav.m_button.backA.submit);
        Assert.Equal("Note", _popped.name);
        Assert.Equal("提现记录", Title());
        Tap(_nav.m_button.backA.submit);
        Assert.Equal("提现", Title());
        Assert.Equal("提现记录", _cell.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TopNavTransitionsShowTheirBackButtons()
    {
        var _nav = Bar<ControllerTopNav>();
        Push("ShareLink");
        Assert.Equal(Color.white, _nav.m_button.backB.icon.color);
        ControllerTopNav.SetXTypeTemp(ControllerTopNav.Transition.Hide);
        Assert.False(_nav.m_button.backB.target.activeSelf);
        ControllerTopNav.SetXType(ControllerTopNav.Transition.NoBarDark);
        Assert.Equal(Color.black, _nav.m_button.backB.icon.color);
        Tap(_nav.m_button.backB.submit);
        Assert.True(_nav.m_type.background.activeSelf);
    }

    [Fact]
    public void BackKeyClosesTheFrontBoxThenMessageThenAlertThenPops()
    {
        Push("Note");
        ControllerAlertBar.Show("alert");
        ControllerMessageBar.Show("message");
        ControllerFrontBar.Show("HongbaoBox");
        Back();
        Assert.True(!ControllerFrontBar.IsShow() && ControllerMessageBar.IsShow());
        Back();
        Assert.True(!ControllerMessageBar.IsShow() && ControllerAlertBar.IsShow());
        Back();
        Assert.False(ControllerAlertBar.IsShow());
        Assert.Equal("Exam,Note", Pages());
        Back();
        Back();
        Assert.Equal("Exam", Pages());
    }

    [Fact]
    public void ToastShowsItsTextThenHidesAfterItsTime()
    {
        Push("ShareLink");
        Tap(App.Page<PageShareLink>().m_submit.save);
        Assert.Contains("海报加载中，请稍后", App.Screen());
        App.Frames(70);
        Assert.True(Shown<ControllerToast>());
        App.Frames(20);
        Assert.False(Shown<ControllerToast>());
        bool _done = false;
        ControllerToast.Show("好", 0.1f, () => _done = true);
        App.Frames(10);
        Assert.True(_done);
    }

    [Fact]
    public void AlertAndMessageBarsCloseOnTheirButtonsUnlessTheActionRefuses()
    {
        TabTo("我的");
        Tap(App.All<ItemMenuList>().First(_i => _i.ID == "makeExam").m_button);
        Assert.Contains("充值会员才有出题的权限", App.Screen());
        Tap(Bar<ControllerAlertBar>().m_submit);
        Assert.False(ControllerAlertBar.IsShow());
        Assert.Equal("Vip", Pages());

        var _bar = Bar<ControllerMessageBar>();
        var _ok = false;
        ControllerAlertBar.Show("alert", () => _ok);
        ControllerMessageBar.Show("是否确定？", () => _ok);
        App.Frames(1);
        Tap(Bar<ControllerAlertBar>().m_submit);
        Tap(_bar.m_submitOK);
        Assert.True(ControllerAlertBar.IsShow() && ControllerMessageBar.IsShow());
        _ok = true;
        Tap(_bar.m_submitOK);
        Assert.False(ControllerMessageBar.IsShow());
        ControllerMessageBar.Show("是否确定？");
        Tap(_bar.m_submitCancle);
        Assert.False(ControllerMessageBar.IsShow());
    }

    [Fact]
    public void FrontBoxClosesOnATapOutsideUnlessItsCallbackRefuses()
    {
        var _bar = Bar<ControllerFrontBar>();
        Tap(App.Page<PageExam>().m_hongbao);
        Assert.NotNull(_bar.m_box.GetComponentInChildren<FrontHongbaoBox>());
        Assert.Equal(0.3f, _bar.GetComponent<Image>().color.a);
        Assert.True(_bar.m_image.enabled);
        Tap(_bar.GetComponent<Button>());
        Assert.False(ControllerFrontBar.IsShow());

        ControllerFrontBar.Show("HongbaoBox", 0, null, () => false, false, 0.8f);
        Tap(_bar.GetComponent<Button>());
        Assert.True(ControllerFrontBar.IsShow());
        Assert.Equal(0.8f, _bar.GetComponent<Image>().color.a);
        Assert.False(_bar.m_image.enabled);
    }

    [Fact]
    public void BarHeightsPadThePagesAndAnInputFieldShowsTheInputBarWhileEdited()
    {
        Assert.Equal(100f, ((RectTransform)Bar<ControllerTopNav>().m_padding.transform).rect.height);
        Assert.Equal(200f, ControllerNavagationBar.GetTagHeight());
        var _root = (RectTransform)App.Current.Main.m_targetCanvas.GetChild(0).GetChild(0);
        Assert.Equal(ControllerBottomNav.GetTagHeight(), _root.offsetMin.y);
        Push("CheckPhone");
        var _page = (RectTransform)App.Page<PageCheckPhone>().transform;
        Assert.Equal(200f, _page.offsetMin.y);
        Assert.Equal(-ControllerTopNav.GetTagHeight(), _page.offsetMax.y);

        var _input = App.Page<PageCheckPhone>().m_phone;
        var _helper = _input.gameObject.AddComponent<InputFieldHelper>();
        App.Frames(1);
        _helper.OnPointerDown(null);
        _helper.OnPointerUp(null);
        App.Frames(2);
        Assert.True(Shown<ControllerInputBar>());
        Assert.Equal(200f, ((RectTransform)Bar<ControllerInputBar>().transform).offsetMin.y);
        _input.text = "13800000000";
        _input.onEndEdit.Invoke(_input.text);
        Assert.False(Shown<ControllerInputBar>());
    }

    [Fact]
    public void DebugLogShowsOnScreen()
    {
        ControllerDebug.Append("frame ");
        ControllerDebug.Append(7);
        Assert.Contains("frame 7", App.Screen());
        ControllerDebug.Clear();
    }

    [Fact]
    public void PostTypesFollowTheirRules()
    {
        var _page = new GameObject("post").AddComponent<PostPage>();
        DecodeJson[] _answer = null;
        int _calls = 0;
        // each post first calls back at once with the cached data (none for Dyn); a Comd goes
        // through once no other post is busy, and shows the load bar
        App.Until(() => { _page.Send("game_null", _json => _answer = _json, PostType.Comd); return ControllerLoadBar.IsShow(); });
        _page.Send("game_null", _json => ++_calls, PostType.Comd);
        Assert.Contains("操作太频繁，请稍后再试", App.Screen());
        App.Until(() => _answer[0] != null);
        Assert.False(ControllerLoadBar.IsShow());
        // Kill stops the running post, also when another page sends it
        var _other = new GameObject("other").AddComponent<PostPage>();
        _page.Send("game_null", _json => ++_calls, PostType.Base);
        App.Frames(1);
        _other.Send("game_null", _json => _answer = _json, PostType.Kill);
        App.Until(() => _answer[0] != null);
        App.Frames(60);
        Assert.Equal(1, _calls);
        // a command whose page is gone holds up no later one
        var _gone = new GameObject("gone").AddComponent<PostPage>();
        _gone.Send("game_null", null, PostType.Comd);
        UnityEngine.Object.Destroy(_gone.gameObject);
        App.Frames(1);
        _answer = null;
        _other.Send("game_null", _json => _answer = _json, PostType.Comd);
        Assert.NotNull(_answer);
        App.Until(() => _answer[0] != null);
        UnityEngine.Object.Destroy(_other.gameObject);
        // code != 0: a toast, and the page gets no answer
        _page.Send("game_unknown", _json => ++_calls, PostType.Base);
        App.Until(() => App.Screen().Contains("参数错误"));
        Assert.Equal(2, _calls);
        UnityEngine.Object.Destroy(_page.gameObject);
    }

    [Fact]
    public void HttpLoadRetriesUntilTheServerAnswers()
    {
        string _name = Guid.NewGuid().ToString("N") + ".txt", _text = null;
        string _file = Path.Combine(AppContext.BaseDirectory, "files", "data", ConfigMain.GetWebNo(), _name);
        App.Current.Main.StartCoroutine(HttpLoad.DynGet(ConfigMain.GetWebDataFile(_name), _request => _text = _request.downloadHandler.text));
        System.Threading.Thread.Sleep(300);
        App.Frames(200);
        Assert.Null(_text);
        File.WriteAllText(_file + ".part", "here");
        File.Move(_file + ".part", _file);
        App.Until(() => _text != null);
        Assert.Equal("here", _text);
        File.Delete(_file);
    }
}
