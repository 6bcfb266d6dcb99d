// The host's part: builds what the app's main scene holds, in code. The scene file is not in the repo,
// so each object is the Resources stand-in's placeholder for its script ("Extra/<Script>"), its
// references filled with child objects, as the scene would have wired them.
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>Creates the root canvas with ControllerMain (its camera, event system, target and before
    /// canvases), Immersive and GraphicRaycaster, and one object for each bar controller.</summary>
    public static ControllerMain Build()
    {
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
}
