using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Exam tab (PageExam and its boxes) against the server stand-in; the seed serves questions 1 to 15.</summary>
[Collection("App")]
public class ExamTests
{
    public ExamTests(App __app) { }

    private static PageExam Exam() { return App.Page<PageExam>(); }
    private static void Tap(Component __c) { __c.GetComponent<Button>().onClick.Invoke(); }
    private static float Gold() { return float.Parse(Exam().m_gold.text.Replace("我的金币：", "")); }

    /// <summary>The Exam tab laid out and idle; the first-run invite box, if still up, closed by its background.</summary>
    private static void Ready()
    {
        App.Until(() => App.All<PageExam>().Count() == 1 && App.All<ItemExamList>().Any() && !ControllerLoadBar.IsShow());
        if (App.All<FrontAskjoinBox>().Any()) Tap(App.All<ControllerFrontBar>().First());
        Assert.False(ControllerFrontBar.IsShow());
    }

    /// <summary>Answers the question on screen and returns its id.</summary>
    private static int Answer(bool __right)
    {
        int _id = Exam().m_exam.id;
        Tap(App.All<ItemExamList>().First(_i => _i.IsTick == __right));
        return _id;
    }

    /// <summary>Waits for the next question: the first id above the last, or question 1 after the last one.</summary>
    private static void Moved(int __id)
    {
        App.Until(() => Exam().m_exam.id != __id && !ControllerLoadBar.IsShow() && !ControllerFrontBar.IsShow());
        Assert.Equal(__id % 15 + 1, Exam().m_exam.id);
    }

    /// <summary>Builds the tab again (as on a restart): away to the task tab and back.</summary>
    private static void Restart()
    {
        App.Tab("TaskList");
        App.Until(() => App.Page<PageTaskList>() != null && Exam() == null);
        App.Tab("Exam");
        App.Until(() => Exam() != null && App.All<ItemExamList>().Any() && !ControllerLoadBar.IsShow());
    }

    [Fact]
    public void RightAnswerShowsTheRewardCountsDownAndMovesOn()
    {
        Ready();
        var _exam = Exam().m_exam;
        float _gold = Gold(), _money = _exam.money;
        string _wins = _exam.askCount.text;
        Assert.Contains("(本题奖励" + _money + "金币)", _exam.letCount.text);
        int _id = Answer(true);
        var _box = App.All<FrontWinBox>().Single();
        Assert.Equal("+" + _money + "金币", _box.m_money.text);
        Assert.Equal("3s后自动下一题", _box.m_timer.text);
        Assert.StartsWith("Y,", Tools.ReadFile("game_exam"));
        App.Frames(61);
        Assert.Equal("2s后自动下一题", _box.m_timer.text);
        Moved(_id);
        Assert.Equal("Y,0", Tools.ReadFile("game_exam"));
        Assert.Equal("答对题目数：" + (int.Parse(_wins.Split('：')[1]) + 1), Exam().m_exam.askCount.text);
        Assert.Equal(_gold + _money, Gold(), 3);
    }

    [Fact]
    public void WrongAnswerOrTimeoutOpensTheLoseBoxWhereNextPostsNAndReviveAPlayedAdPostsC()
    {
        Ready();
        Moved(Answer(true));
        Assert.DoesNotContain("连对X0", Exam().m_exam.comb.text);
        // the timer runs out: 15 s, then the lose box; revive keeps the streak (tick C)
        string _comb = Exam().m_exam.comb.text, _wins = Exam().m_exam.askCount.text;
        int _id = Exam().m_exam.id;
        App.Until(() => Exam().m_exam.timeBox.text == "0");
        Assert.Empty(App.All<FrontLoseBox>());
        App.Until(() => App.All<FrontLoseBox>().Any());
        Tap(App.All<FrontLoseBox>().Single().m_movie);
        Moved(_id);
        Assert.Equal(_comb, Exam().m_exam.comb.text);
        Assert.Equal(_wins, Exam().m_exam.askCount.text);
        Assert.Equal("15", Exam().m_exam.timeBox.text);
        // a wrong answer: the box holds (its background does nothing) until next, which breaks the streak (tick N)
        _id = Answer(false);
        Assert.StartsWith("N,", Tools.ReadFile("game_exam"));
        Tap(App.All<ControllerFrontBar>().First());
        Tap(App.All<FrontLoseBox>().Single().m_nextOne);
        Moved(_id);
        Assert.Equal("N,0", Tools.ReadFile("game_exam"));
        Assert.StartsWith("连对X0", Exam().m_exam.comb.text);
        Assert.Equal(_wins, Exam().m_exam.askCount.text);
    }

    [Fact]
    public void APendingAnswerIsRestoredFromTheGameExamFileOnRestart()
    {
        Ready();
        int _id = Answer(false);
        Restart();
        App.Until(() => App.All<FrontLoseBox>().Any());
        Assert.Equal(_id, Exam().m_exam.id);
        Tap(App.All<FrontLoseBox>().Single().m_nextOne);
        Moved(_id);

        string _wins = Exam().m_exam.askCount.text;
        _id = Answer(true);
        Restart();
        App.Until(() => App.All<FrontWinBox>().Any());
        var _box = App.All<FrontWinBox>().Single();
        Assert.Matches("^[123]s后自动下一题$", _box.m_timer.text);
        Assert.Equal("+" + Exam().m_exam.money + "金币", _box.m_money.text);
        Moved(_id);
        Assert.NotEqual(_wins, Exam().m_exam.askCount.text);
    }

    [Fact]
    public void EveryTenthAnswerPlaysAnAdAndTheLastQuestionLeadsBackToTheFirst()
    {
        var _counter = typeof(PageExam).GetField("m_examMovie", BindingFlags.NonPublic | BindingFlags.Static);
        bool _ad = false, _wrapped = false;
        for (int i = 0; i < 15; i++)
        {
            Ready();
            int _before = (int)_counter.GetValue(null);
            int _id = Answer(false);
            Tap(App.All<FrontLoseBox>().Single().m_nextOne);
            Moved(_id);
            Assert.Equal(_before > 8 ? 0 : _before + 1, (int)_counter.GetValue(null));
            _ad |= _before > 8;
            _wrapped |= _id == 15;
        }
        Assert.True(_ad && _wrapped);
    }

    [Fact]
    public void ARedPacketPlaysAnAdAndToastsTheServersNewAmount()
    {
        Ready();
        float _gold = Gold();
        Tap(Exam().m_hongbao);
        App.Frames(1);
        var _packets = App.All<ItemHongbaoList>().ToList();
        Assert.Equal(10, _packets.Count);
        Tap(_packets[3]);
        App.Until(() => App.All<ControllerToast>().Any() && !ControllerFrontBar.IsShow());
        string _toast = App.All<ControllerToast>().Single().m_message.text;
        Assert.Matches("^恭喜获得[0-9.]+金币$", _toast);
        float _prize = float.Parse(_toast.Replace("恭喜获得", "").Replace("金币", ""));
        Assert.InRange(_prize, 0.01f, 0.3f);
        App.Until(() => Gold() != _gold);
        Assert.Equal(_gold + _prize, Gold(), 3);
    }

    [Fact]
    public void MuteSwapsSoundAndIconAndTaskOpensTheTaskTab()
    {
        Ready();
        var _mute = Exam().m_mute;
        Tap(_mute);
        Assert.True(Exam().GetComponent<AudioSource>().mute);
        Assert.Equal("music_off", _mute.GetComponent<RawImage>().texture.name);
        Tap(_mute);
        Assert.False(Exam().GetComponent<AudioSource>().mute);
        Assert.Equal("music_on", _mute.GetComponent<RawImage>().texture.name);
        Tap(Exam().m_task);
        App.Until(() => App.Page<PageTaskList>() != null && Exam() == null);
        App.Tab("Exam");
        Ready();
    }

    [Fact]
    public void TheInviteBoxShowsOnceARunAndLeadsToTheChildrenTab()
    {
        Ready();
        typeof(PageExam).GetField("m_fitstIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Restart();
        App.Until(() => App.All<FrontAskjoinBox>().Any());
        var _box = App.All<FrontAskjoinBox>().Single();
        Assert.Equal("每邀请1名玩家，奖励1元", _box.m_title.text);
        Tap(_box.m_goto);
        App.Until(() => App.Page<PageChildren>() != null && Exam() == null);
        Assert.False(ControllerFrontBar.IsShow());
        App.Tab("Exam");
        Ready();
        Assert.Empty(App.All<FrontAskjoinBox>());
    }

    [Fact]
    public void TheUpdatePromptShowsWhenTheKnownVersionDiffers()
    {
        Ready();
        JsonDataBuilder.SaveBuffer(JsonDataBuilder.LazyType.GetVersionInFile, DecodeJson.Begin("{\"text\":\"[\\\"1.0.7\\\",\\\"\\\"]\"}"));
        Restart();
        Assert.True(ControllerMessageBar.IsShow());
        Assert.Contains("检测到新版本V1.0.7，请尽快更新体验。", App.Screen());
        Tap(App.All<ControllerMessageBar>().Single().m_submitOK);
        Assert.False(ControllerMessageBar.IsShow());
        // the server's own answer is this version: no prompt
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetVersionInFile, JsonDataBuilder.CleanType.One);
        Restart();
        App.Until(() => JsonDataBuilder.TryGetBuffer(JsonDataBuilder.LazyType.GetVersionInFile) != null);
        Assert.False(ControllerMessageBar.IsShow());
        Ready();
    }

    /// <summary>Logs in a fresh visitor through PageLoading (no saved account) and returns its id.</summary>
    private static string NewVisitor(PageLoading __loading)
    {
        string _old = ControllerMain.GetGuid();
        Tools.SaveFile("guid", "");
        Tools.SaveFile("uuid", "");
        __loading.BeginGame();
        App.Until(() => ControllerMain.GetGuid() != _old);
        return ControllerMain.GetMyGuidID();
    }

    [Fact]
    public void APendingParentIsSetOnceTheTabReadsTheUserRow()
    {
        Ready();
        string _visitor = Tools.ReadFile("guid"), _uuid = Tools.ReadFile("uuid");
        var _loading = new GameObject().AddComponent<PageLoading>();
        string _inviter = NewVisitor(_loading), _invited = NewVisitor(_loading);
        // the invite link's side: the server keeps the inviter in parent_guid_id_will
        var _edit = LitJson.JsonMapper.ToObject("{\"serverDatas\":[{\"server\":\"game_userEdit\",\"data\":{\"dbName\":\"data\",\"where\":{},\"dat\":{}}}]}");
        _edit["serverDatas"][0]["data"]["where"]["guid_id"] = Tools.BuildTypeDat(1, _invited);
        _edit["serverDatas"][0]["data"]["dat"]["parent_guid_id_will"] = _inviter;
        bool _done = false;
        _loading.StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("game_mixPost"), ControllerMain.BuildPostData(_edit), _r => _done = true));
        App.Until(() => _done);

        JsonDataBuilder.CleanBuffer();
        Restart();
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.One);
        Restart();
        var _row = JsonDataBuilder.TryGetBuffer(JsonDataBuilder.LazyType.GetMineAdmin).Get<DecodeJson>("list").Get<DecodeJson>(0);
        Assert.Equal(_invited, _row.Get<string>("guid_id"));
        Assert.Equal(_inviter, _row.Get<string>("parent_guid_id"));

        Tools.SaveFile("guid", _visitor);
        Tools.SaveFile("uuid", _uuid);
        _loading.BeginGame();
        UnityEngine.Object.Destroy(_loading.gameObject);
        JsonDataBuilder.CleanBuffer();
        Restart();
        Ready();
    }
}
