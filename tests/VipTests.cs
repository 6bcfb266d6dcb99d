using System;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>The Vip tab (PageVip): benefits, price, gold and layout; the buy path up to the phone-only
/// WeChat payment; its task and 红包 buttons and banner ad; and PageVipNote pushed by name.</summary>
[Collection("App")]
public class VipTests
{
    public VipTests(App __app)
    {
        // The Exam tab shows its invite box once, with its first user row; a user closes it.
        ExamSettled();
    }

    private static void ExamSettled()
    {
        App.Until(() => App.Page<PageExam>() is PageExam _exam && _exam.m_gold.text != "" && App.Page<PageVip>() == null);
        if (ControllerFrontBar.IsShow()) ControllerMain.BackMenu();
        Assert.False(ControllerFrontBar.IsShow());
    }

    private static PageVip OpenVip()
    {
        App.Tab("Vip");
        return VipFilled();
    }

    private static PageVip VipFilled()
    {
        App.Until(() => App.Page<PageVip>() is PageVip _page && _page.m_gold.text != "" && _page.m_buy.text.text != "" && _page.m_detail.text != "");
        return App.Page<PageVip>();
    }

    private static void BackToExam()
    {
        App.Tab("Exam");
        ExamSettled();
    }

    private static int PayOrders() { return GameServer.Outbox.Count(_m => _m.StartsWith("WeChat Pay")); }

    /// <summary>Signs in as another guid as PageLoading does, once the page's user row has come (none in flight).</summary>
    private static void SignIn(string[] __guid)
    {
        App.Until(() => JsonDataBuilder.TryGetBuffer(JsonDataBuilder.LazyType.GetMineAdmin) != null);
        App.SignIn(string.Join("^", __guid));
    }

    /// <summary>Runs as the seeded WeChat-bound user 9, then back as the visitor on the Exam tab.</summary>
    private static void AsWeixinUser(Action __body)
    {
        string[] _visitor = ControllerMain.GetGuid().Split('^');
        SignIn(new[] { "9", "5eed0b0d9", "5eed0un9" });
        try { __body(); }
        finally
        {
            SignIn(_visitor);
            BackToExam();
        }
    }

    [Fact]
    public void VipTabShowsTheBenefitsPriceGoldAndPlacesTheTitleUnderTheBuyButton()
    {
        AsWeixinUser(() =>
        {
            var _vip = OpenVip();
            // vip_reward_value.chao: 0.2, 0.5, 3, 0.3, 0.2, 0.1
            Assert.Contains("其他用户回答错误，您可获得0.5金币奖励", _vip.m_detail.text);
            Assert.Contains("邀请币奖励比普通用户多20%", _vip.m_detail.text);
            Assert.Contains("您可分红奖励3金币", _vip.m_detail.text);
            Assert.Contains("提成充值金额的30%金币，二级下级充值提20%金币，三级下级充值提10%金币", _vip.m_detail.text);
            Assert.Equal("30元充值成会员", _vip.m_buy.text.text);
            Assert.Equal("我的金币：1.5", _vip.m_gold.text);
            Assert.True(_vip.m_buy.target.gameObject.activeSelf);
            Assert.Same(_vip.m_buy.target.GetComponent<UnityEngine.RectTransform>(), _vip.m_title.GetComponent<LayoutToBottom>().m_target);
        });
    }

    [Fact]
    public void VisitorsBuyOpensMineSettingToBindAnAccountFirst()
    {
        int _orders = PayOrders();
        OpenVip().m_buy.target.onClick.Invoke();
        App.Until(() => App.Page<PageMineSetting>() != null && App.Screen().Contains("本机登录"));
        Assert.Contains("绑定账户", App.Screen());
        App.Frames(60);
        Assert.Equal(_orders, PayOrders());

        App.Back();
        App.Until(() => App.Page<PageMineSetting>() == null);
        BackToExam();
    }

    [Fact]
    public void BoundUsersBuyAddsAVipNoteAndAsksWechatPayButNoRunMakesTheUserVip()
    {
        AsWeixinUser(() =>
        {
            int _orders = PayOrders();
            var _vip = OpenVip();
            _vip.m_buy.target.onClick.Invoke();
            // game_wechatPay answers only for the user's own unpaid note, the one the note add made.
            App.Until(() => PayOrders() == _orders + 1);
            Assert.Contains("WeChat Pay: would order 30 yuan for user 9 (temp_vip)", GameServer.Outbox.Last(_m => _m.StartsWith("WeChat Pay")));
            // WeixinPay pays only on a phone: off it no result is awaited, so no toast and no FinishBuy.
            App.Frames(200);
            Assert.DoesNotContain("支付", App.Screen());
            Assert.DoesNotContain("开通会员完成", App.Screen());
            Assert.False(App.All<ControllerLoadBar>().Any());

            // A fresh user row still offers the buy: the user is not VIP.
            JsonDataBuilder.CleanBuffer();
            ControllerMain.ReloadCanvas();
            App.Until(() => App.Page<PageVip>() != _vip);
            _vip = VipFilled();
            Assert.True(_vip.m_buy.target.gameObject.activeSelf);
            Assert.Equal("30元充值成会员", _vip.m_buy.text.text);
        });
    }

    [Fact]
    public void TaskAndHongbaoButtonsWorkAndNoBannerAdHandlerComesOnTheDesktop()
    {
        var _vip = OpenVip();
        // Youlianghui.LoadBannerAd calls back only on a phone, so Update and OnDestroy have no handler to drive.
        var _banner = (PageVip.BannerAdStr)typeof(PageVip).GetField("m_bannerAd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_vip);
        Assert.Null(_banner.callback);

        _vip.m_hongbao.onClick.Invoke();
        App.Until(() => App.All<FrontHongbaoBox>().Any());
        App.Frames(2);
        ControllerMain.BackMenu();
        App.Until(() => !App.All<FrontHongbaoBox>().Any());

        _vip.m_task.onClick.Invoke();
        App.Until(() => App.Page<PageTaskList>() != null && App.Page<PageVip>() == null);
        BackToExam();
    }

    [Fact]
    public void VipNotePushedByNameShowsItsTitle()
    {
        ControllerMain.PushCanvas("VipNote");
        App.Until(() => App.Page<PageVipNote>() != null && App.Screen().Contains("会员服务协议"));
        App.Back();
        App.Until(() => App.Page<PageVipNote>() == null);
        ExamSettled();
    }
}
