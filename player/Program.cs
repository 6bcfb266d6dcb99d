// The host's part: runs the main scene's frames in real time (60 a second) until stopped: by
// `--seconds N`, by the app quitting, or by Ctrl+C. The console is the screen and the finger: each time
// the readable texts change, they are printed, and each line typed (or piped in) is carried out as a
// user's tap, typing, scroll or back key (see Act).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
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
        var _lines = new ConcurrentQueue<string>();
        new Thread(() => { for (string _line; (_line = Console.ReadLine()) != null;) if (_line.Trim() != "") _lines.Enqueue(_line.Trim()); }) { IsBackground = true }.Start();

        var _main = MainScene.Build();
        string _shown = "";
        long _next = 0, _waited = 0;
        var _clock = Stopwatch.StartNew();
        for (long _frame = 1; !_stop && !Application.isQuitting && _clock.Elapsed.TotalSeconds < _seconds; ++_frame)
        {
            // One line a frame, once the last one's screen has settled; a line that matches nothing in 5 s is dropped.
            if (_frame >= _next && _lines.TryPeek(out var _line))
            {
                bool _done = !MainScene.Busy() && Act(_line, _main.transform);
                if (_done) _next = _frame + 10;
                else if (++_waited == 300) Console.WriteLine("[input] nothing on screen matches: " + _line);
                if (_done || _waited == 300)
                {
                    _lines.TryDequeue(out _);
                    _waited = 0;
                }
            }
            Engine.Frame();
            if (_frame % 30 == 0)
            {
                string _screen = string.Join(" | ", Active<Text>(_main.transform).Select(_t => _t.text).Where(_t => _t != ""));
                if (_screen != _shown) Console.WriteLine("[screen] " + (_shown = _screen));
            }
            var _wait = TimeSpan.FromSeconds(_frame / 60.0) - _clock.Elapsed;
            if (_wait > TimeSpan.Zero) Thread.Sleep(_wait);
        }
    }

    /// <summary>Carries out one typed line on the screen; false while nothing on screen matches it.
    /// `back` is the back key; `scroll` drags the top page's paged list to its end; `NAME=VALUE` types into
    /// the InputField named NAME and ends the edit; a text on screen (equal, else contained) taps the
    /// nearest button; the name of an object with a Button taps it.</summary>
    public static bool Act(string __line, Transform __root)
    {
        if (__line == "back")
        {
            Input.PressKey(KeyCode.Escape);
            return true;
        }
        if (__line == "scroll")
        {
            // the top page's paged list (its helper watches the scrolling), once it is longer than its view
            var _scroll = Active<ScrollRectHelper>(__root).LastOrDefault(_h => _h.m_auto)?.GetComponent<ScrollRect>();
            if (_scroll == null || _scroll.content.rect.height <= _scroll.viewport.rect.height) return false;
            var _data = new PointerEventData(null) { delta = new Vector2(0, _scroll.content.rect.height) };
            foreach (var _h in _scroll.GetComponents<IBeginDragHandler>()) _h.OnBeginDrag(_data);
            foreach (var _h in _scroll.GetComponents<IDragHandler>()) _h.OnDrag(_data);
            foreach (var _h in _scroll.GetComponents<IEndDragHandler>()) _h.OnEndDrag(_data);
            return true;
        }
        int _is = __line.IndexOf('=');
        var _input = _is > 0 ? Active<InputField>(__root).LastOrDefault(_i => _i.name == __line[.._is]) : null;
        if (_input != null)
        {
            _input.text = __line[(_is + 1)..];
            _input.onEndEdit.Invoke(_input.text);
            return true;
        }
        var _button = Nearest(Active<Text>(__root).LastOrDefault(_t => _t.text == __line))
            ?? Active<Button>(__root).LastOrDefault(_b => _b.name == __line)
            ?? Nearest(Active<Text>(__root).LastOrDefault(_t => _t.text.Contains(__line)));
        _button?.OnPointerClick(new PointerEventData(null));
        return _button != null;
    }

    /// <summary>The active Button on the text's object, else the first below the nearest parent that has one.</summary>
    private static Button Nearest(Text __text)
    {
        for (var _at = __text?.transform; _at != null; _at = _at.parent)
        {
            var _button = Active<Button>(_at).FirstOrDefault();
            if (_button != null) return _button;
        }
        return null;
    }

    /// <summary>The components of this type on the active objects under __root, in the hierarchy's order (the last is drawn on top).</summary>
    public static IEnumerable<T> Active<T>(Transform __root)
    {
        if (!__root.gameObject.activeInHierarchy) yield break;
        foreach (var _c in __root.gameObject.GetComponents<T>()) yield return _c;
        foreach (Transform _child in __root) foreach (var _c in Active<T>(_child)) yield return _c;
    }
}
