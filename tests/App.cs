using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Boots the real scene once per test process (JsonDataBuilder.Init may run only once) against the
/// server stand-in started in-process on a free loopback port, and lets tests drive it as a user would.
/// </summary>
public sealed class App : IDisposable
{
    public static App Current;
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "quiz-tests-" + Guid.NewGuid().ToString("N"));
    public readonly ControllerMain Main;
    private readonly HttpListener m_server;

    public App()
    {
        Current = this;
        var _socket = new TcpListener(IPAddress.Loopback, 0);
        _socket.Start();
        int _port = ((IPEndPoint)_socket.LocalEndpoint).Port;
        _socket.Stop();
        m_server = GameServer.Start(_port, GameServer.DefaultSeed);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + _port);
        Application.persistentDataPath = DataPath;
        Main = MainScene.Build();
        Until(() => Page<PageExam>() != null);
    }

    public void Dispose()
    {
        GameServer.Stop(m_server);
        Directory.Delete(DataPath, true);
    }

    /// <summary>Runs frames until the condition holds; fails after 30 s (the server answers in real time).</summary>
    public static void Until(Func<bool> __done)
    {
        var _clock = System.Diagnostics.Stopwatch.StartNew();
        while (!__done())
        {
            Assert.True(_clock.Elapsed.TotalSeconds < 30, "the screen did not change in 30 s");
            Engine.Frame();
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>Waits for Start and the request in flight: a command sent meanwhile is refused as too frequent.</summary>
    public static void Idle()
    {
        Frames(2);
        Until(() => !MainScene.Busy());
    }

    /// <summary>Taps the bottom nav's tab with this ID ("Exam", "TaskList", "Vip", "Children", "Mine").</summary>
    public static void Tab(string __id) { All<ItemBottomNavMenuList>().First(_i => _i.ID == __id).GetComponent<Button>().onClick.Invoke(); }

    /// <summary>Taps the top nav's back button.</summary>
    public static void Back() { All<ControllerTopNav>().Single().m_button.backA.submit.onClick.Invoke(); }

    /// <summary>What a login does: every cache dropped, then the guid ("id^body^unid") set.</summary>
    public static void SignIn(string __guid)
    {
        var _part = __guid.Split('^');
        JsonDataBuilder.CleanBuffer();
        ControllerMain.SetGuidInGameBegin(_part[0], _part[1], _part[2]);
    }

    public static void Frames(int __count) { for (int i = 0; i < __count; ++i) Engine.Frame(); }

    /// <summary>Every active component of this type in the scene.</summary>
    public static IEnumerable<T> All<T>(Transform __root = null) { return Program.Active<T>(__root ?? Current.Main.transform); }

    /// <summary>The page of this type on top of the page stack, or null.</summary>
    public static T Page<T>() where T : Component { return All<T>().LastOrDefault(); }

    /// <summary>Every text a user can read on screen.</summary>
    public static string Screen() { return string.Join("\n", All<Text>().Select(_t => _t.text).Where(_t => _t != "")); }
}

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<App> { }
