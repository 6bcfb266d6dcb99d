using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Mine tab and the pages it opens.</summary>
[Collection("App")]
public class MineTests : IDisposable
{
    const string User1 = "1^5eed0b0d1^5eed0un1", Vip6 = "6^5eed0b0d6^5eed0un6", Inviter7 = "7^5eed0b0d7^5eed0un7";
    readonly string m_visitor;

    public MineTests(App __app) { m_visitor = ControllerMain.GetGuid(); }

    public void Dispose()
    {
        ControllerToast.Hide();
        ControllerAlertBar.Hide();
        ControllerMessageBar.Hide();
        ControllerMain.PopAllCanvas();
        As(m_visitor);
        ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => App.Page<PageExam>() != null);
    }

    // What the app does on a login (TestLocalGuid, TestWeixinGuid): every cache dropped, the guid set and saved.
    static void As(string __guid)
    {
        App.SignIn(__guid);
        Tools.SaveFile("guid", __guid);
    }

    // The Mine tab, loaded afresh for this user.
    static PageMine Mine(string __guid)
    {
        ControllerMain.PopAllCanvas();
        As(__guid);
        if (App.Page<PageMine>() != null) ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => !ControllerMain.IsFateIning());
        ControllerBottomNav.SwitchTo("Mine");
        App.Until(() => !ControllerMain.IsFateIning() && App.Page<PageMine>()?.m_gold.text.text.StartsWith("我的金币") == true);
        return App.Page<PageMine>();
    }

    static T Open<T>(Button __button) where T : Component
    {
        __button.onClick.Invoke();
        App.Until(() => App.Page<T>() != null);
        App.Frames(1);
        return App.Page<T>();
    }

    static void Menu(string __id) { App.All<ItemMenuList>().First(_i => _i.ID == __id).m_button.onClick.Invoke(); }

    static string Toast(Button __button)
    {
        App.Idle();
        ControllerToast.Hide();
        __button.onClick.Invoke();
        App.Until(() => App.All<ControllerToast>().Any());
        return App.All<ControllerToast>().Single().m_message.text;
    }

    static void Toasted(string __text) { App.Until(() => App.All<ControllerToast>().Any(_t => _t.m_message.text == __text)); }

    static string Alert() { return App.All<ControllerAlertBar>().SingleOrDefault()?.m_message.text; }

    static void AlertOk()
    {
        App.Frames(1);
        App.All<ControllerAlertBar>().Single().m_submit.onClick.Invoke();
    }

    static string Confirm()
    {
        var _box = App.All<ControllerMessageBar>().Single();
        App.Idle();
        _box.m_submitOK.onClick.Invoke();
        return _box.m_message.text;
    }

    static string[] Texts<T>(Func<T, Text> __text) where T : Component { return App.All<T>().Select(_i => __text(_i).text).ToArray(); }

    static Button Tier(string __value) { return App.All<ItemCashList>().First(_i => _i.m_value.text == __value).GetComponent<Button>(); }

    static PageCash Cash(string __guid)
    {
        var _cash = Open<PageCash>(Mine(__guid).m_gold.cash);
        App.Until(() => App.All<ItemCashList>().Count() == 5);
        return _cash;
    }

    // Back from the records and the withdrawal page to the Mine tab, as its figures stand now.
    static PageMine BackToMine()
    {
        for (int i = 0; i < 2; ++i)
        {
            App.Until(() => !ControllerMain.IsFateIning());
            App.Back();
            App.Frames(1);
        }
        App.Until(() => App.Page<PageCash>() == null && App.Page<PageCashJoin>() == null && App.Page<PageMine>() != null);
        return App.Page<PageMine>();
    }

    static void TopMenu() { App.All<MenuTop>().Last().GetComponent<Button>().onClick.Invoke(); }

    static PageMineSetting Setting(string __guid)
    {
        As(__guid);
        ControllerBottomNav.SwitchTo("Vip");
        App.Until(() => App.Page<PageVip>()?.m_gold.text.StartsWith("我的金币") == true);
        var _setting = Open<PageMineSetting>(App.Page<PageVip>().m_buy.target);
        App.Until(() => App.All<ItemLoginTypeList>().Count() == 3);
        return _setting;
    }

    static string Code(string __phone)
    {
        string _sms = GameServer.Outbox.Last(_m => _m.StartsWith("SMS to " + __phone));
        return Regex.Match(_sms, "验证码是(\\d+)").Groups[1].Value;
    }

    [Fact]
    public void MineShowsTheAvatarNameCoinsAndTopSixTasks()
    {
        var _mine = Mine(User1);
        Assert.Equal("<b>大咖玩家</b> <size=40>ID:000001</size>", _mine.m_name.text);
        Assert.Equal("我的金币：12.5", _mine.m_gold.text.text);
        Assert.Equal("我的邀请币：2.5", _mine.m_money.text.text);
        Assert.False(_mine.m_vip.activeSelf);
        App.Until(() => _mine.m_head.texture?.width == 64);
        App.Until(() => App.All<ItemTaskList>().Count() == 6);
        Open<PageTaskList>(_mine.m_taskList.more);
    }

    [Fact]
    public void MineMenuLeadsNonVipUsersToTheVipTabAndOpensTheAgreement()
    {
        Mine(m_visitor);
        Menu("fenhong");
        Assert.Equal("充值会员才有分红的权限", Alert());
        AlertOk();
        App.Until(() => App.Page<PageVip>() != null);
        Mine(m_visitor);
        Menu("makeExam");
        Assert.Equal("充值会员才有出题的权限", Alert());
        AlertOk();
        App.Until(() => App.Page<PageVip>() != null);
        Mine(m_visitor);
        Menu("children");
        App.Until(() => App.Page<PageChildren>() != null);
        Open<PageNote>(Mine(m_visitor).m_note);
        App.Until(() => App.Screen().Contains("隐私政策与服务协议"));
        Menu("exit");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void CashTiersConfirmAWithdrawalThenRefuseASecondWithin48Hours()
    {
        var _cash = Cash(Vip6);
        Assert.Equal(new[] { "1元", "5元", "10元", "20元", "50元" }, Texts<ItemCashList>(_i => _i.m_value));
        Tier("5元").onClick.Invoke();
        Assert.Equal("是否确定提现5元？", Confirm());
        Toasted("提现完成，等待审核");
        App.Until(() => _cash.m_money.value < 3.1f);
        Assert.Equal("48小时内最多提现1次", Toast(Tier("1元")));
        TopMenu();
        App.Until(() => App.All<ItemCashLookList>().Any());
        Assert.Equal(new[] { "金币提现<size=40>[待放款]</size>" }, Texts<ItemCashLookList>(_i => _i.m_title));
        Assert.StartsWith("我的金币：3", BackToMine().m_gold.text.text);
    }

    [Fact]
    public void CashRefusesLowBalanceUsedTiersAndUsersWithoutVip()
    {
        Cash(m_visitor);
        Assert.Equal("您的金币不足", Toast(Tier("1元")));
        Cash(User1);
        Tier("1元").onClick.Invoke();
        Assert.Equal("该挡位提现次数已耗尽，请尝试更高额度的提现，无次数限制", Alert());
        Tier("5元").onClick.Invoke();
        Assert.Equal("邀请10人下线或充值会员才有提现权限", Alert());
        AlertOk();
        App.Until(() => App.Page<PageChildren>() != null);
        Cash(Inviter7);
        Tier("5元").onClick.Invoke();
        Assert.Equal("充值会员才有提现权限", Alert());
        AlertOk();
        App.Until(() => App.Page<PageVip>() != null);
    }

    [Fact]
    public void CashRecordsShowTheirStatesOrTheEmptyView()
    {
        Cash(User1);
        TopMenu();
        var _look = App.Page<PageCashLook>();
        App.Until(() => App.All<ItemCashLookList>().Count() == 4);
        Assert.Equal(new[] { "金币提现<size=40>[待放款]</size>", "金币提现<size=40>[已放款]</size>", "金币提现<size=40>[已驳回]</size>", "金币提现[新人]<size=40>[已驳回]</size>" },
            Texts<ItemCashLookList>(_i => _i.m_title));
        Assert.False(_look.m_empty.activeSelf);
        ControllerMain.PopAllCanvas();
        Cash(m_visitor);
        TopMenu();
        App.Until(() => App.Page<PageCashLook>()?.m_empty.activeSelf == true);
        Assert.Empty(App.All<ItemCashLookList>());
    }

    [Fact]
    public void InviteCoinsWithdrawOncePer48HoursAndShowTheirRecord()
    {
        var _join = Open<PageCashJoin>(Mine(Vip6).m_money.cash);
        App.Until(() => App.All<ItemCashList>().Count() == 4);
        Assert.Equal("您的邀请币不足", Toast(Tier("10元")));
        Tier("5元").onClick.Invoke();
        Assert.Equal("是否确定提现5元？", Confirm());
        Toasted("提现完成，等待审核");
        App.Until(() => _join.m_money.value == 1);
        Assert.Equal("48小时内最多提现1次", Toast(Tier("1元")));
        TopMenu();
        App.Until(() => App.All<ItemCashLookList>().Any());
        Assert.Equal(new[] { "邀请币提现<size=40>[待放款]</size>" }, Texts<ItemCashLookList>(_i => _i.m_title));
        Assert.Equal("我的邀请币：1", BackToMine().m_money.text.text);
    }

    [Fact]
    public void AccountListsItsBindingsAndThePhoneRowOpensCheckPhoneAndTheAgreement()
    {
        var _setting = Setting(m_visitor);
        Assert.Equal(new[] { "微信(未绑定)", "手机(未绑定)", "本机登录" }, Texts<ItemLoginTypeList>(_i => _i.m_title));
        Assert.False(_setting.m_logout.target.activeSelf);
        var _phone = Open<PageCheckPhone>(App.All<ItemLoginTypeList>().ElementAt(1).GetComponent<Button>());
        Open<PageNote>(_phone.m_note);
    }

    [Fact]
    public void LogoutFromAWechatSessionLogsInThisDevicesVisitorAndTellsThePages()
    {
        var _mine = Mine(Vip6);
        Assert.True(_mine.m_vip.activeSelf);
        // No tap opens this page in a WeChat session here: it opens for local users, who bind WeChat on a phone.
        ControllerMain.PushCanvas("MineSetting");
        App.Until(() => App.All<ItemLoginTypeList>().Count() == 3);
        Assert.Equal(new[] { "微信登录", "手机登录", "本机(已绑定)" }, Texts<ItemLoginTypeList>(_i => _i.m_title));
        var _setting = App.Page<PageMineSetting>();
        _setting.m_logout.submit.onClick.Invoke();
        Assert.Equal("是否确定退出该账户？", Confirm());
        Toasted("退出账户成功");
        Assert.Equal(m_visitor, ControllerMain.GetGuid());
        Assert.Equal(m_visitor, Tools.ReadFile("guid"));
        App.Until(() => _mine.m_name.text.Contains("游客"));
        Assert.False(_mine.m_vip.activeSelf);
    }

    [Fact]
    public void PhoneBindingSendsACodeAndLinksThePhone()
    {
        Setting(Inviter7);
        var _page = Open<PageCheckPhone>(App.All<ItemLoginTypeList>().ElementAt(1).GetComponent<Button>());
        _page.m_phone.text = "13800000007";
        Assert.Equal("短信发送成功", Toast(_page.m_code.submit));
        App.Until(() => _page.m_code.code != "");
        _page.m_code.value.text = Code("13800000007");
        Assert.Equal("手机绑定成功", Toast(_page.m_submit));
        App.Until(() => App.Page<PageCheckPhone>() == null && Texts<ItemLoginTypeList>(_i => _i.m_title).SequenceEqual(new[] { "微信(未绑定)", "手机登录", "本机登录" }));
    }

    [Fact]
    public void PhoneBindingRefusesBadNumbersRepeatSendsAndWrongCodes()
    {
        Setting(m_visitor);
        var _page = Open<PageCheckPhone>(App.All<ItemLoginTypeList>().ElementAt(1).GetComponent<Button>());
        _page.m_phone.text = "12345";
        Assert.Equal("请填写有效手机号", Toast(_page.m_code.submit));
        Assert.Equal("请填写有效手机号", Toast(_page.m_submit));
        _page.m_phone.text = "13900000001";
        Assert.Equal("短信发送成功", Toast(_page.m_code.submit));
        App.Until(() => _page.m_code.code != "");
        Assert.Equal("请勿频繁操作，您的短信验证码一小时内有效", Toast(_page.m_code.submit));
        string _code = Code("13900000001");
        _page.m_code.value.text = _code[..5] + (_code[5] == '0' ? '1' : '0');
        Assert.Equal("验证码有误", Toast(_page.m_submit));
    }

    [Fact]
    public void MyQuestionsListsTheVipUsersOwnQuestionsWithTheirStatus()
    {
        Mine(Vip6);
        Menu("makeExam");
        App.Until(() => App.All<ItemExamSenderList>().Count() == 2);
        Assert.Equal(new[] { "月亮会发光吗？[已下架]", "一年有几个季节？[审核中]" }, Texts<ItemExamSenderList>(_i => _i.m_title));
        Assert.Equal("共计4人答错\n\n共计收入0.8金币", App.All<ItemExamSenderList>().First().m_detail.text);
    }
}
