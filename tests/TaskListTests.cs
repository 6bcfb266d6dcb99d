using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The TaskList tab (PageTaskList, ItemTaskList): the list and its pages, the WKD task, installs and their rewards, the tab's buttons.</summary>
[Collection("App")]
public class TaskListTests
{
    public TaskListTests(App __app) { }

    static void Tab(string __id)
    {
        App.Tab(__id);
        App.Frames(10);
    }

    /// <summary>Taps the TaskList tab (from the Exam tab) and waits for its first page.</summary>
    static PageTaskList Open(int __rows)
    {
        Tab("Exam");
        Tab("TaskList");
        App.Until(() => App.Page<PageTaskList>() != null && Rows().Length == __rows);
        App.Idle();
        return App.Page<PageTaskList>();
    }

    static ItemTaskList[] Rows() { return App.All<ItemTaskList>().ToArray(); }

    static void Back()
    {
        App.Idle();
        ControllerToast.Hide();
        Tab("Exam");
        App.Idle();
    }

    /// <summary>A finger drags the list up by its whole height: the player's `scroll` line.</summary>
    static void DragToBottom() { Assert.True(Program.Act("scroll", App.Current.Main.transform)); }

    static string Gold(PageTaskList __page) { return __page.m_gold.text; }

    /// <summary>Runs as another account (a new visitor of its own when null), then as the booted visitor again on the Exam tab.</summary>
    static void As(string __guid, Action __test)
    {
        string _visitor = Tools.ReadFile("guid"), _uuid = Tools.ReadFile("uuid");
        var _loading = new GameObject().AddComponent<PageLoading>();
        App.Idle();
        try
        {
            Tools.SaveFile("guid", __guid ?? "");
            Tools.SaveFile("uuid", "");
            _loading.BeginGame();
            App.Until(() => ControllerMain.GetGuid() != _visitor);
            JsonDataBuilder.CleanBuffer();
            __test();
        }
        finally
        {
            Tools.SaveFile("guid", _visitor);
            Tools.SaveFile("uuid", _uuid);
            _loading.BeginGame();
            JsonDataBuilder.CleanBuffer();
            UnityEngine.Object.Destroy(_loading.gameObject);
            Back();
        }
    }

    [Fact]
    public void ListShowsTheTasksByOrderAndLoadsTheNextPageAtTheBottom()
    {
        Open(12);
        var _rows = Rows();
        Assert.Equal("下载玩客答题", _rows[0].m_title.text);
        Assert.Equal("下载玩客答题并答对1题", _rows[0].m_detail.text);
        Assert.Equal("+2金币", _rows[0].m_cost.text);
        App.Until(() => _rows[0].m_pic.texture.width == 64);
        Assert.Equal(new[] { "下载蚂蚁灯谜", "下载小猪快跑" }, _rows.Skip(1).Take(2).Select(_r => _r.m_title.text));
        Assert.DoesNotContain(_rows, _r => _r.m_title.text.Contains("大咖答题"));

        DragToBottom();
        App.Until(() => Rows().Length == 14);
        Assert.Equal("黄瓜知识每日签到", Rows()[13].m_title.text);
        App.Frames(2);
        DragToBottom();
        App.Frames(30);
        Assert.Equal(14, Rows().Length);
        Back();
    }

    [Fact]
    public void UserWithIsKimSeesTheWkdTaskFirst()
    {
        As("1^5eed0b0d1^5eed0un1", () =>
        {
            Open(13);
            var _rows = Rows();
            Assert.Equal(new[] { "下载玩客答题", "下载玩客答题" }, _rows.Take(2).Select(_r => _r.m_title.text));
            Assert.Equal("+2金币", _rows[0].m_cost.text);
            Assert.Equal("安装", _rows[0].m_install.name.text);
            Assert.Equal("已安装", _rows.First(_r => _r.m_title.text == "下载蚂蚁灯谜").m_install.name.text);
        });
    }

    [Fact]
    public void WkdRowAppearsOnceHoweverManyPagesLoad()
    {
        As("1^5eed0b0d1^5eed0un1", () =>
        {
            Open(13);
            DragToBottom();
            App.Until(() => Rows().Any(_r => _r.m_title.text == "黄瓜知识每日签到"));
            App.Frames(2);
            DragToBottom();
            App.Frames(30);
            Assert.Equal(15, Rows().Length);
            Assert.Equal(2, Rows().Count(_r => _r.m_title.text == "下载玩客答题"));
        });
    }

    [Fact]
    public void InstallingATaskPaysItsRewardAndReloadsTheFirstPage()
    {
        As(null, () =>
        {
            var _page = Open(12);
            DragToBottom();
            App.Until(() => Rows().Length == 14);
            var _rows = Rows();
            Assert.Equal("我的金币：0", Gold(_page));

            _rows[0].m_submit.onClick.Invoke();
            Assert.True(ItemTaskList.m_busy);
            _rows[1].m_submit.onClick.Invoke();
            Assert.Contains("下载中，请稍后", App.Screen());

            // The phone's download service reports through the page's proxy.
            object _proxy = typeof(PageTaskList).GetField("m_updateHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_page);
            Action<int> _progress = __p => _proxy.GetType().GetMethod("OnProgress").Invoke(_proxy, new object[] { __p });
            _progress(50);
            Assert.Equal(_rows[0].m_install.background.rectTransform.rect.width / 2, _rows[0].m_install.pross.sizeDelta.x, 1);
            App.Idle();
            _progress(100);
            Assert.False(ItemTaskList.m_busy);
            Assert.Equal("已安装", _rows[0].m_install.name.text);

            App.Until(() => Gold(_page) == "我的金币：2");
            App.Until(() => Rows().Length == 12);
            Assert.Equal(new[] { "下载玩客答题", "已安装" }, new[] { Rows()[0].m_title.text, Rows()[0].m_install.name.text });
            Assert.Equal("安装", Rows()[1].m_install.name.text);
        });
    }

    [Fact]
    public void HongbaoButtonPaysAPacketAndTaskButtonKeepsTheTab()
    {
        As(null, () =>
        {
            var _page = Open(12);
            _page.m_task.onClick.Invoke();
            App.Frames(10);
            Assert.Same(_page, App.Page<PageTaskList>());
            Assert.Equal("我的金币：0", Gold(_page));

            _page.m_hongbao.onClick.Invoke();
            App.Until(() => App.All<ItemHongbaoList>().Count() == 10);
            App.All<ItemHongbaoList>().First().GetComponent<Button>().onClick.Invoke();
            App.Until(() => App.Screen().Contains("恭喜获得"));
            Assert.False(ControllerFrontBar.IsShow());
            string _prize = App.Screen().Split('\n').First(_t => _t.StartsWith("恭喜获得"))[4..^2];
            App.Until(() => Gold(_page) == "我的金币：" + _prize);
        });
    }
}
