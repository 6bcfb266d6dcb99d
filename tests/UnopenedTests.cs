using System;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Mail (from PageMine), Procurator, unused boxes and rows, the ad chains.</summary>
[Collection("App")]
public class UnopenedTests
{
    public UnopenedTests(App __app) { }

    private const string SeedUser = "1^5eed0b0d1^5eed0un1";



    /// <summary>Runs the body as the account (null: the visitor), then back to the Exam tab.</summary>
    private static void As(string __guid, Action __body)
    {
        // the first Exam page opens its invite box with its question
        App.Until(() => App.Page<PageExam>().m_exam.letCount.text != "");
        ControllerFrontBar.Hide();
        string _visitor = ControllerMain.GetGuid();
        if (__guid != null) { App.SignIn(__guid); }
        try { __body(); }
        finally
        {
            ControllerMain.PopAllCanvas();
            ControllerMessageBar.Hide();
            ControllerFrontBar.Hide();
            if (__guid != null) { App.SignIn(_visitor); }
            App.Tab("Exam");
            App.Until(() => App.Page<PageExam>() != null && App.Page<PageMine>() == null && App.Page<PageProcurator>() == null);
        }
    }

    [Fact]
    public void MailFromPageMineListsTheLettersMarksTheNewestReadAndReloadsPageMine()
    {
        As(SeedUser, () =>
        {
            App.Tab("Mine");
            App.Until(() => App.Page<PageMine>() != null && App.Page<PageMine>().m_name.text != "");
            App.Page<PageMine>().m_mail.submit.onClick.Invoke();
            App.Until(() => App.All<ItemMailList>().Count() == 4);
            Assert.Equal("站内信", App.All<ControllerTopNav>().Single().m_title.value.text);
            var _rows = App.All<ItemMailList>().ToList();
            Assert.Equal("4 系统维护通知", _rows[0].ID + " " + _rows[0].m_title.text);
            // the seed has read up to 2
            Assert.Equal(new[] { true, true, false, false }, _rows.Select(_r => _r.m_new.activeSelf));
            // PageMail drops the cached user row; PageMine's MailOnRead fetches it again
            App.Until(() => JsonDataBuilder.TryGetBuffer(JsonDataBuilder.LazyType.GetMineAdmin)?.Get<DecodeJson>("list").Get<DecodeJson>(0).Get<string>("read_sysletter_id") == "4");
            App.Back();
            App.Until(() => App.Page<PageMail>() == null);
            App.Page<PageMine>().m_mail.submit.onClick.Invoke();
            App.Until(() => App.All<ItemMailList>().Count() == 4);
            Assert.All(App.All<ItemMailList>(), _r => Assert.False(_r.m_new.activeSelf));
        });
    }

    private static PageProcurator Procurator(Func<PageProcurator, bool> __ready)
    {
        ControllerMain.PushCanvas("Procurator");
        App.Until(() => App.Page<PageProcurator>() != null && __ready(App.Page<PageProcurator>()));
        return App.Page<PageProcurator>();
    }

    [Fact]
    public void ProcuratorOrdersThroughWechatPayAndIsNeverPaidHere()
    {
        // a new WeChat account, logged in as PageMine does after the phone's WeChat login
        string _guid = null;
        var _login = new JsonData { ["passbook"] = "unopened-" + Guid.NewGuid().ToString("N"), ["pass"] = "weixin" };
        App.Current.Main.StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("admin_fastLogin"), ControllerMain.BuildPostData(_login),
            _r => _guid = Tools.GetVisibleJson(_r.downloadHandler.text).Get<string>("guid")));
        App.Until(() => _guid != null);
        As(_guid, () =>
        {
            var _page = Procurator(_p => _p.m_submit.text.text == "199元成为永久城市合伙人");
            Assert.Contains("您都能获得充值金额的10%提成", _page.m_detail.text);
            _page.m_submit.submit.onClick.Invoke();
            var _box = App.All<ControllerMessageBar>().Single();
            Assert.Equal("是否确定开通城市合伙人？", _box.m_message.text);
            App.Frames(1);
            _box.m_submitOK.onClick.Invoke();
            App.Until(() => GameServer.Outbox.Any(_m => _m.Contains("199 yuan for user " + _guid.Split('^')[0] + " (temp_chongzhi)")));
            App.Frames(200);
            App.Back();
            JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin);
            Assert.False(Procurator(_p => _p.m_submit.text.text != "").m_children.target.activeSelf);
        });
    }

    [Fact]
    public void ProcuratorSendsALocalUserToTheSettingsAndListsAPartnersReferrals()
    {
        As(null, () =>
        {
            Procurator(_p => _p.m_submit.text.text != "").m_submit.submit.onClick.Invoke();
            App.Until(() => App.Page<PageMineSetting>() != null);
        });
        As(SeedUser, () =>
        {
            Assert.False(Procurator(_p => App.All<ItemProcuratorList>().Count() == 3).m_submit.target.activeSelf);
            Assert.Equal(new[] { "小刚 0元", "小红 0元", "小明 1元" }, App.All<ItemProcuratorList>().Select(_r => _r.m_name.text + " " + _r.m_money.text));
        });
    }

    /// <summary>Shows the box and waits a frame for its Start.</summary>
    private static T Front<T>(string __name, Action<T> __setup) where T : Component
    {
        ControllerFrontBar.Show(__name, 0, _go => __setup(_go.GetComponent<T>()));
        App.Frames(1);
        return App.All<T>().Single();
    }

    [Fact]
    public void FrontBoxesNoPageShowsRunTheirButtons()
    {
        As(null, () =>
        {
            string _got = "";
            var _note = Front<FrontNoteBox>("NoteBox", _b => { _b.SetOKAction(() => _got += "ok;"); _b.SetNoteAction(() => _got += "note;"); });
            _note.m_ok.onClick.Invoke();
            _note.m_note.onClick.Invoke();

            Front<FrontShareListBox>("ShareListBox", _b => { _b.SetImageIds(new[] { "1", "2" }); _b.SetImageAction(_i => _got += "share " + _i.ID + ";"); });
            // picture 1 is served (64 x 64)
            App.Until(() => App.All<ItemShareListBoxList>().First().m_image.texture.width == 64);
            App.All<ItemShareListBoxList>().Last().GetComponent<Button>().onClick.Invoke();

            Front<FrontVipBox>("VipBox", _b => _b.SetSubmitAction(() => _got += "vip;")).m_submit.onClick.Invoke();

            var _loc = Front<FrontWechatLocBox>("WechatLocBox", _b => _b.SetSubmitAction((_n, _d) => _got += _n + "|" + _d));
            _loc.m_name.text = "我家";
            _loc.m_detail.text = "楼下见";
            _loc.m_submit.onClick.Invoke();
            Assert.Equal("ok;note;share 2;vip;我家|楼下见", _got);
        });
    }

    [Fact]
    public void RowsNoPageMakesShowTheirTextsAndRunTheirButtons()
    {
        var _holder = new GameObject("rows");
        _holder.transform.SetParent(App.Current.Main.transform, false);
        T Row<T>(string __name) { return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Items/" + __name), _holder.transform).GetComponent<T>(); }
        var _friend = Row<ItemFriendList>("FriendList");
        var _linkMan = Row<ItemLinkManList>("LinkManList");
        var _locSetting = Row<ItemLocSettingList>("LocSettingList");
        var _vip = Row<ItemVipMenuList>("VipMenuList");
        var _wechatLoc = Row<ItemWechatLocList>("WechatLocList");
        // as in the prefab, the base price has a line (a WithBorder built in Start)
        _vip.m_baseCost.GetComponent<WithBorder>().m_initInStart = true;
        App.Frames(1);
        try
        {
            string _got = "";
            _friend.Uid = "5";
            _friend.SetAction((_r, _enable) => _got += "friend " + _enable + ";");
            _friend.SetLoveAction(_r => _got += "love;");
            _friend.SetCloseAction(_r => _got += "close;");
            _friend.SetAddress("");
            Assert.Equal("等待对方通过请求，目前暂时无法获取位置", _friend.m_address.text);
            _friend.GetComponent<Button>().onClick.Invoke();
            _friend.SetAddress("东城区");
            _friend.SetImport(true);
            _linkMan.SetMessage("13800000001", "张三");
            _linkMan.SetEditAction(_r => _got += "edit;");
            _locSetting.SetTitle("位置");
            _locSetting.SetSubmitAction(_r => _got += "loc " + _r.m_title.text + ";");
            _vip.SetCost(80, 0.8f);
            _vip.SetEnable(false);
            _vip.SetAction(_r => _got += "vip;");
            _wechatLoc.SetName("abcdefghijklmn");
            _wechatLoc.SetAddress("");
            _wechatLoc.SetAction(_r => _got += "wechatLoc;");
            foreach (var _button in new Component[] { _friend, _friend.m_love.target, _friend.m_close, _linkMan.m_edit, _locSetting.m_submit, _vip, _wechatLoc })
            {
                _button.GetComponent<Button>().onClick.Invoke();
            }
            Assert.Equal("friend False;friend True;love;close;edit;loc 位置;vip;wechatLoc;", _got);
            Assert.Equal("取消我最关心的人|13800000001(张三)|<b>80.00元</b> 原价100.00 8折|abcdefghijkl...|等待对方打开链接", string.Join("|", _friend.m_love.value.text,
                _linkMan.m_message.text, _vip.m_cost.text + " " + _vip.m_baseCost.text + " " + _vip.m_format.text, _wechatLoc.m_name.value.text, _wechatLoc.m_address.text));
            Assert.False(_vip.m_tick.activeSelf || _vip.m_box.activeSelf);
            Assert.Equal(ConfigMain.GetDefaultMainColor(100, 0.8f), _vip.m_baseCost.transform.GetChild(0).GetComponent<Image>().color);
        }
        finally
        {
            UnityEngine.Object.Destroy(_holder);
            App.Frames(1);
        }
    }

    [Fact]
    public void AdsOnThisMachineRewardAtOnceAndShowNoBanner()
    {
        string _got = "";
        ControllerMain.MulLoadExamAd(() => _got += "finish;", () => _got += "click;", () => _got += "fail;", () => _got += "close;");
        Assert.False(ControllerLoadBar.IsShow());
        // no desktop path for the banner; the feed only reports a load
        ControllerMain.MulLoadBannerAd(() => _got += "bannerFail;", _h => _got += "banner;");
        new Youlianghui().LoadFeedAd("YOUR_FEED_AD_ID", 1080, _ok => _got += "feed " + _ok + ";", (_w, _h) => _got += "render;",
            () => _got += "close;", _h => _got += "show;", App.Current.Main);
        App.Frames(10);
        Assert.Equal("finish;feed True;", _got);
        Assert.True(ControllerMain.IsFinish());
    }

    [Fact]
    public void AdChainsTryTheShuffledCodesInTurnAndCountTheSplashIntoTheStart()
    {
        var _main = App.Current.Main;
        void Chain(string __name, params object[] __args) { typeof(ControllerMain).GetMethod(__name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_main, __args); }
        var _counter = typeof(ControllerMain).GetField("m_initFinish", BindingFlags.NonPublic | BindingFlags.Instance);
        object _before = _counter.GetValue(_main);
        string _got = "";
        Action _finish = () => _got += "finish;", _fail = () => _got += "fail;";
        try
        {
            // only slot 0 has a loader: wherever the shuffle puts it, it loads once; other slots
            // pass to the next code; past the last one: failure, and the load bar goes
            Chain("MulLoadRewardAd", new[] { "a", "b", "c" }, false, _finish, null, _fail, null, null, 0);
            ControllerLoadBar.Show();
            Chain("MulLoadRewardAd", new[] { "a", "b" }, false, _finish, null, _fail, null, new[] { 1, 0 }, 2);
            Assert.False(ControllerLoadBar.IsShow());
            Chain("MulLoadBannerAd", new[] { "a", "b", "c" }, (Action)(() => _got += "bannerFail;"), null, new[] { 0, 2, 1 }, 1);
            Assert.Equal("finish;fail;bannerFail;", _got);
            // a loaded splash sets the start counter to FinishVideo; spent codes add one
            _counter.SetValue(_main, (ControllerMain.InitType)0);
            Chain("MulLoadSplashAd", new[] { "a", "b" }, null, 0);
            Assert.Equal(ControllerMain.InitType.FinishVideo, _counter.GetValue(_main));
            Chain("MulLoadSplashAd", new[] { "a", "b" }, new[] { 1, 0 }, 2);
            Assert.Equal((ControllerMain.InitType)2, _counter.GetValue(_main));
            // a splash loaded after the start finished leaves it finished
            _counter.SetValue(_main, ControllerMain.InitType.FinishAllMin);
            Chain("MulLoadSplashAd", new[] { "a" }, null, 0);
            Assert.True(ControllerMain.IsFinish());
        }
        finally
        {
            _counter.SetValue(_main, _before);
        }
    }
}
