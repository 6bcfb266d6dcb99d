// Stand-in for the Unity engine's events (UnityEngine.Events) and the event system's pointer and drag
// interfaces (UnityEngine.EventSystems), written for this machine: listeners run in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction __call) { m_calls.Add(__call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke() { foreach (var _call in m_calls.ToArray()) _call(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> __call) { m_calls.Add(__call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke(T0 __arg0) { foreach (var _call in m_calls.ToArray()) _call(__arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : MonoBehaviour { }

    /// <summary>One pointer event, as the event system would make it for a press or a drag.</summary>
    public class PointerEventData
    {
        public PointerEventData(EventSystem __eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts import this namespace and call nothing in it.</summary>
    internal static class SceneManager { }
}
