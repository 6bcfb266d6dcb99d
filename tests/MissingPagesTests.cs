using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>The pages PageMine and PageExamSender open: GoldLook, Fenhong, Kefu, ExamSenderAdd.</summary>
[Collection("App")]
public class MissingPagesTests
{
    public MissingPagesTests(App __app) { }

    private const string SeedUser = "1^5eed0b0d1^5eed0un1";
    private const string VipUser = "8^5eed0b0d8^5eed0un8";

    private static void Menu(string __id) { App.All<ItemMenuList>().First(_i => _i.ID == __id).m_button.onClick.Invoke(); }
    /// <summary>Waits for the pushed page and its Start (where it hooks its buttons).</summary>
    private static T Opened<T>() where T : UnityEngine.Component { App.Until(() => App.Page<T>() != null); App.Frames(1); return App.Page<T>(); }
    private static bool Toast(string __text) { return App.All<ControllerToast>().Any(_t => _t.m_message.text == __text); }


    /// <summary>Opens the Mine tab as the given account (null: the booted visitor), runs the body, and goes back to the Exam tab as the visitor.</summary>
    private static void OnMine(string __guid, Action<PageMine> __body)
    {
        string _visitor = ControllerMain.GetGuid();
        if (__guid != null) { App.SignIn(__guid); }
        try
        {
            App.Tab("Mine");
            App.Until(() => App.Page<PageMine>() != null && App.Page<PageMine>().m_name.text != "");
            __body(App.Page<PageMine>());
        }
        finally
        {
            ControllerMain.PopAllCanvas();
            if (__guid != null) { App.SignIn(_visitor); }
            ControllerToast.Hide();
            App.Tab("Exam");
            App.Until(() => App.Page<PageExam>() != null && App.Page<PageMine>() == null);
        }
    }

    [Fact]
    public void GoldLookListsTheGoldRecordsWithTheirNamesAndSigns()
    {
        OnMine(SeedUser, _mine =>
        {
            _mine.m_gold.look.onClick.Invoke();
            App.Until(() => App.All<ItemGoldLookList>().Count() >= 5);
            Assert.Equal("金币记录", App.All<ControllerTopNav>().Single().m_title.value.text);
            var _rows = App.All<ItemGoldLookList>().Select(_r => _r.m_title.text + " " + _r.m_value.text).ToList();
            Assert.Contains("提现 -0.3", _rows);
            Assert.Contains("答题 +0.05", _rows);
            Assert.Contains("出题奖励 +0.5", _rows);
            Assert.False(App.Page<PageGoldLook>().m_empty.activeSelf);
        });
    }

    [Fact]
    public void GoldLookShowsTheEmptyViewWithoutRecords()
    {
        OnMine(VipUser, _mine =>
        {
            _mine.m_gold.look.onClick.Invoke();
            App.Until(() => App.Page<PageGoldLook>() != null && App.Page<PageGoldLook>().m_empty.activeSelf);
            Assert.Empty(App.All<ItemGoldLookList>());
        });
    }

    [Fact]
    public void FenhongShowsAWeekOfActiveUsersAndTheVipShareSinceRegistration()
    {
        OnMine(VipUser, _mine =>
        {
            Menu("fenhong");
            App.Until(() => App.All<ItemFenhongList>().Count() == 7);
            var _rows = App.All<ItemFenhongList>().ToList();
            Assert.Equal(string.Format("{0:yyyy-MM-dd}", DateTime.Today) + "平台活跃量", _rows[0].m_title.text);
            // registered three days ago: that day counts, the day before does not
            var _third = _rows[3];
            Assert.Equal(string.Format("{0:yyyy-MM-dd}", DateTime.Today.AddDays(-3)) + "平台活跃量", _third.m_title.text);
            int _count = int.Parse(_third.m_count.text);
            Assert.True(_count > 0);
            Assert.Equal("您当日的分红为：" + Tools.FixNumber(_count / 1000f * 3, 3) + "金币", _third.m_reward.text);
            Assert.Equal("注册会员日开始统计分红", _rows[4].m_reward.text);
        });
    }

    [Fact]
    public void KefuSendsTheFeedbackAndCloses()
    {
        OnMine(null, _mine =>
        {
            Menu("askme");
            var _kefu = Opened<PageKefu>();
            _kefu.m_linkman.text = "王五";
            _kefu.m_phone.text = "13912345678";
            _kefu.m_wechat.text = "wangwu";
            _kefu.m_dowhat.text = "题目太少了";
            App.Idle();
            _kefu.m_submit.onClick.Invoke();
            App.Until(() => Toast("提交成功，感谢您的反馈") && App.Page<PageKefu>() == null);
        });
    }

    [Fact]
    public void KefuRefusesEmptyFieldsAndABadPhone()
    {
        OnMine(null, _mine =>
        {
            Menu("askme");
            var _kefu = Opened<PageKefu>();
            App.Idle();
            _kefu.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写联系人"));
            _kefu.m_linkman.text = "王五";
            _kefu.m_phone.text = "1391234567";
            App.Idle();
            _kefu.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写有效手机号"));
            _kefu.m_phone.text = "13912345678";
            App.Idle();
            _kefu.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写微信号"));
            _kefu.m_wechat.text = "wangwu";
            App.Idle();
            _kefu.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写反馈内容"));
            App.Frames(10);
            Assert.NotNull(App.Page<PageKefu>());
        });
    }

    [Fact]
    public void ExamSenderAddPostsTheQuestionAndTheListShowsItWhenOpenedAgain()
    {
        string _title = "测试题" + DateTime.Now.ToString("HHmmss");
        OnMine(VipUser, _mine =>
        {
            Menu("makeExam");
            Opened<PageExamSender>().m_sender.onClick.Invoke();
            var _add = Opened<PageExamSenderAdd>();
            _add.m_title.text = _title;
            _add.m_right.text = "对";
            _add.m_wrong.text = "错";
            App.Idle();
            _add.m_submit.onClick.Invoke();
            App.Until(() => Toast("提交成功，等待审核") && App.Page<PageExamSenderAdd>() == null);
            App.Back();
            App.Until(() => App.Page<PageExamSender>() == null);
            Menu("makeExam");
            App.Until(() => App.All<ItemExamSenderList>().Any(_r => _r.m_title.text == _title + "[审核中]"));
        });
    }

    [Fact]
    public void ExamSenderAddRefusesEmptyFields()
    {
        OnMine(VipUser, _mine =>
        {
            Menu("makeExam");
            Opened<PageExamSender>().m_sender.onClick.Invoke();
            var _add = Opened<PageExamSenderAdd>();
            App.Idle();
            _add.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写题目"));
            _add.m_title.text = "空答案题";
            App.Idle();
            _add.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写正确答案"));
            _add.m_right.text = "对";
            App.Idle();
            _add.m_submit.onClick.Invoke();
            Assert.True(Toast("请填写错误答案"));
            App.Frames(10);
            Assert.NotNull(App.Page<PageExamSenderAdd>());
        });
    }
}
