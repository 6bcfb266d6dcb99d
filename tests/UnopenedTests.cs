using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts nothing else opens: Mail (from PageMine), Procurator (pushed by name), the unused front boxes and rows, the ad chains.</summary>
[Collection("App")]
public class UnopenedTests
{
    public UnopenedTests(App __app) { }

    private const string SeedUser = "1^5eed0b0d1^5eed0un1";

    private static void Tab(string __id) { App.All<ItemBottomNavMenuList>().First(_i => _i.ID == __id).GetComponent<Button>().onClick.Invoke(); }
    private static void Back() { App.All<ControllerTopNav>().Single().m_button.backA.submit.onClick.Invoke(); }
    private static string Title() { return App.All<ControllerTopNav>().Single().m_title.value.text; }

    private static void SignIn(string __guid)
    {
        var _part = __guid.Split('^');
        JsonDataBuilder.CleanBuffer();
        ControllerMain.SetGuidInGameBegin(_part[0], _part[1], _part[2]);
    }

    /// <summary>Runs the body as the given account (null: the booted visitor), then goes back to the Exam tab as the visitor.</summary>
    private static void As(string __guid, Action __body)
    {
        string _visitor = ControllerMain.GetGuid();
        if (__guid != null) { SignIn(__guid); }
        try { __body(); }
        finally
        {
            ControllerMain.PopAllCanvas();
            ControllerMessageBar.Hide();
            ControllerFrontBar.Hide();
            if (__guid != null) { SignIn(_visitor); }
            Tab("Exam");
            App.Until(() => App.Page<PageExam>() != null && App.Page<PageMine>() == null && App.Page<PageProcurator>() == null);
        }
    }

    [Fact]
    public void MailFromPageMineListsTheLettersMarksTheNewestReadAndReloadsPageMine()
    {
        As(SeedUser, () =>
        {
            Tab("Mine");
            App.Until(() => App.Page<PageMine>() != null && App.Page<PageMine>().m_name.text != "");
            App.Page<PageMine>().m_mail.submit.onClick.Invoke();
            App.Until(() => App.All<ItemMailList>().Count() == 4);
            Assert.Equal("站内信", Title());
            var _rows = App.All<ItemMailList>().ToList();
            Assert.Equal(new[] { "4", "3", "2", "1" }, _rows.Select(_r => _r.ID));
            Assert.Equal("系统维护通知", _rows[0].m_title.text);
            Assert.Equal("本周日凌晨2点至4点系统维护，请提前安排。", _rows[0].m_detail.text);
            // read up to 2 in the seed: 4 and 3 are new
            Assert.Equal(new[] { true, true, false, false }, _rows.Select(_r => _r.m_new.activeSelf));
            Assert.False(App.Page<PageMail>().m_empty.activeSelf);
            // PageMail drops the cached user row; only PageMine's MailOnRead fetches it again
            App.Until(() => JsonDataBuilder.TryGetBuffer(JsonDataBuilder.LazyType.GetMineAdmin)?.Get<DecodeJson>("list").Get<DecodeJson>(0).Get<string>("read_sysletter_id") == "4");
            Back();
            App.Until(() => App.Page<PageMail>() == null);
            App.Page<PageMine>().m_mail.submit.onClick.Invoke();
            App.Until(() => App.All<ItemMailList>().Count() == 4);
            Assert.All(App.All<ItemMailList>(), _r => Assert.False(_r.m_new.activeSelf));
        });
    }

    /// <summary>A new WeChat-bound account, logged in as PageMine does after the phone's WeChat login.</summary>
    private static string WeixinUser()
    {
        string _guid = null;
        var _data = new JsonData { ["passbook"] = "unopened-" + Guid.NewGuid().ToString("N"), ["pass"] = "weixin", ["passbookBack"] = "oUnopened", ["nickname"] = "微信买家" };
        App.Current.Main.StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("admin_fastLogin"), ControllerMain.BuildPostData(_data),
            _r => _guid = Tools.GetVisibleJson(_r.downloadHandler.text).Get<string>("guid")));
        App.Until(() => _guid != null);
        return _guid;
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
        string _guid = WeixinUser();
        As(_guid, () =>
        {
            var _page = Procurator(_p => _p.m_submit.text.text == "199元成为永久城市合伙人");
            Assert.Equal("城市合伙人", Title());
            Assert.True(_page.m_submit.target.activeSelf);
            Assert.False(_page.m_children.target.activeSelf);
            Assert.Contains("您都能获得充值金额的10%提成", _page.m_detail.text);
            _page.m_submit.submit.onClick.Invoke();
            Assert.Equal("是否确定开通城市合伙人？", App.All<ControllerMessageBar>().Single().m_message.text);
            App.Frames(1);
            App.All<ControllerMessageBar>().Single().m_submitOK.onClick.Invoke();
            string _order = "WeChat Pay: would order 199 yuan for user " + _guid.Split('^')[0] + " (temp_chongzhi); payment happens only on a phone";
            App.Until(() => GameServer.Outbox.Contains(_order));
            App.Frames(200);
            Assert.DoesNotContain(App.All<ControllerToast>(), _t => _t.m_message.text == "支付完成");
            Back();
            App.Until(() => App.Page<PageProcurator>() == null);
            JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin);
            Assert.False(Procurator(_p => _p.m_submit.text.text != "").m_children.target.activeSelf);
        });
    }

    [Fact]
    public void ProcuratorSendsALocalUserToTheSettingsInsteadOfBuying()
    {
        As(null, () =>
        {
            Procurator(_p => _p.m_submit.text.text != "").m_submit.submit.onClick.Invoke();
            App.Until(() => App.Page<PageMineSetting>() != null);
            Assert.False(ControllerMessageBar.IsShow());
        });
    }

    [Fact]
    public void ProcuratorListsAPartnersReferrals()
    {
        As(SeedUser, () =>
        {
            var _page = Procurator(_p => App.All<ItemProcuratorList>().Count() == 3);
            Assert.False(_page.m_submit.target.activeSelf);
            Assert.Equal(new[] { "小刚 0元", "小红 0元", "小明 1元" }, App.All<ItemProcuratorList>().Select(_r => _r.m_name.text + " " + _r.m_money.text));
        });
    }
}
