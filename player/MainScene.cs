// The host's part: builds what the app's main scene holds, in code. The scene file is not in the repo,
// so each object is the Resources stand-in's placeholder for its script ("Extra/<Script>"), its
// references filled with child objects, as the scene would have wired them. What the paged lists'
// prefabs hold and a placeholder cannot know is registered here for their paths.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class MainScene
{
    /// <summary>Creates the root canvas with ControllerMain (its camera, event system, target and before
    /// canvases), Immersive and GraphicRaycaster, and one object for each bar controller.</summary>
    public static ControllerMain Build()
    {
        Paged<PageTaskList>("TaskList", _p => _p.m_taskList, _p => _p.m_scrollRectHelper);
        Paged<PageCashLook>("CashLook", _p => _p.m_lookList);
        Paged<PageCashJoinLook>("CashJoinLook", _p => _p.m_lookList);
        Paged<PageGoldLook>("GoldLook", _p => _p.m_lookList);
        Paged<PageMail>("Mail", _p => _p.m_mailList);
        Paged<PageExamSender>("ExamSender", _p => _p.m_keyList);
        Paged<PageProcurator>("Procurator", _p => _p.m_children.list);
        var _main = Object.Instantiate(Resources.Load<GameObject>("Extra/ControllerMain"));
        _main.name = "Canvas";
        _main.AddComponent<Immersive>();
        _main.AddComponent<GraphicRaycaster>();
        foreach (var _bar in new[] { "ControllerTopNav", "ControllerBottomNav", "ControllerStateBar", "ControllerNavagationBar",
            "ControllerToast", "ControllerAlertBar", "ControllerMessageBar", "ControllerLoadBar", "ControllerFrontBar",
            "ControllerInputBar", "ControllerDebug" })
        {
            Object.Instantiate(Resources.Load<GameObject>("Extra/" + _bar), _main.transform).name = _bar;
        }
        return _main.GetComponent<ControllerMain>();
    }

    /// <summary>Whether a request is in flight: a command sent meanwhile is refused as too frequent.</summary>
    public static bool Busy()
    {
        var _helper = typeof(MonoBehaviourEx).GetField("m_postHelper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        return (bool)_helper.GetType().GetField("Busy").GetValue(_helper);
    }

    /// <summary>A paged list's prefab: its scroll view (on the page, or on the helper's object) shows the
    /// list, one row to a line, through its own rect, and its ScrollRectHelper watches the scrolling.</summary>
    private static void Paged<T>(string __path, Func<T, GameObject> __list, Func<T, ScrollRectHelper> __helper = null) where T : Component
    {
        Resources.Prefabs[__path] = __root =>
        {
            var _page = __root.GetComponent<T>();
            var _helper = __helper?.Invoke(_page) ?? __root.GetComponent<ScrollRectHelper>();
            var _list = __list(_page);
            var _scroll = _helper.GetComponent<ScrollRect>();
            _scroll.content = (RectTransform)_list.transform;
            _scroll.viewport = (RectTransform)_scroll.transform;
            _helper.m_auto = true;
            var _grid = _list.AddComponent<GridLayoutGroup>();
            _grid.constraintCount = 1;
            _grid.cellSize = new Vector2(1080, 240);
        };
    }
}
