// The host's part: runs the main scene's frames in real time (60 a second) until stopped: by
// `--seconds N`, by the app quitting, or by Ctrl+C. Escape (or Backspace) on the console is the
// phone's back key. The console is the screen: each time the readable texts change, they are printed.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] __args)
    {
        double _seconds = double.PositiveInfinity;
        int _at = Array.IndexOf(__args, "--seconds");
        if (_at >= 0 && _at + 1 < __args.Length) _seconds = double.Parse(__args[_at + 1]);
        bool _stop = false;
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; _stop = true; };

        var _main = MainScene.Build();
        string _shown = "";
        var _clock = Stopwatch.StartNew();
        for (long _frame = 1; !_stop && !Application.isQuitting && _clock.Elapsed.TotalSeconds < _seconds; ++_frame)
        {
            if (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                var _key = Console.ReadKey(true).Key;
                if (_key == ConsoleKey.Escape || _key == ConsoleKey.Backspace) Input.PressKey(KeyCode.Escape);
            }
            Engine.Frame();
            if (_frame % 30 == 0)
            {
                string _screen = string.Join(" | ", Texts(_main.transform));
                if (_screen != _shown) Console.WriteLine("[screen] " + (_shown = _screen));
            }
            var _wait = TimeSpan.FromSeconds(_frame / 60.0) - _clock.Elapsed;
            if (_wait > TimeSpan.Zero) Thread.Sleep(_wait);
        }
    }

    private static System.Collections.Generic.IEnumerable<string> Texts(Transform __root)
    {
        if (!__root.gameObject.activeInHierarchy) return Enumerable.Empty<string>();
        return __root.gameObject.GetComponents<Text>().Select(_t => _t.text).Where(_t => _t != "")
            .Concat(__root.Cast<Transform>().SelectMany(Texts));
    }
}
