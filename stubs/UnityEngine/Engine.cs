// Stand-in for the Unity engine's player loop, written for this machine: the lifecycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy in Unity's order), coroutines and
// their yield instructions, end-of-frame destruction and Time. The host calls Engine.Frame() once a
// frame; each frame advances game time by 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float __seconds) { m_seconds = __seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal object m_wait;
        internal int m_waitFrame;
        internal float m_resumeAt;
        internal bool m_done;
        internal Coroutine m_nested;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return 1f / 60f; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The player loop. Not part of Unity's surface: the host's part drives it.</summary>
    public static class Engine
    {
        private static readonly List<MonoBehaviour> m_live = new List<MonoBehaviour>();
        private static readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        private static readonly List<Object> m_destroyQueue = new List<Object>();
        private static bool m_endOfFrame;

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            m_endOfFrame = false;
            Resume(_c => _c.m_wait is WaitForFixedUpdate);
            foreach (var _mono in m_live.ToArray())
            {
                if (!_mono.m_started && Runs(_mono))
                {
                    _mono.m_started = true;
                    Message(_mono, "Start");
                }
            }
            foreach (var _mono in m_live.ToArray())
            {
                if (_mono.m_started && Runs(_mono)) Message(_mono, "Update");
            }
            Resume(_c => _c.m_wait == null || _c.m_wait is Coroutine _w && _w.m_done || _c.m_wait is AsyncOperation _a && _a.isDone
                || _c.m_wait is WaitForSeconds && Time.time >= _c.m_resumeAt - 1e-4f);
            foreach (var _mono in m_live.ToArray())
            {
                if (_mono.m_started && Runs(_mono)) Message(_mono, "LateUpdate");
            }
            m_endOfFrame = true;
            Resume(_c => _c.m_wait is WaitForEndOfFrame);
            Input.EndFrame();
            FlushDestroyed();
        }

        private static bool Runs(MonoBehaviour __mono)
        {
            return !__mono.m_destroyed && __mono.enabled && __mono.gameObject.activeInHierarchy;
        }

        private static void Resume(Func<Coroutine, bool> __ready)
        {
            foreach (var _c in m_coroutines.ToArray())
            {
                if (!_c.m_done && (_c.m_waitFrame < Time.frameCount || _c.m_wait is WaitForEndOfFrame) && __ready(_c))
                {
                    Step(_c);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour __owner, IEnumerator __routine)
        {
            var _c = new Coroutine { m_owner = __owner, m_routine = __routine };
            if (!__owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + __owner.name + "' is inactive!");
                _c.m_done = true;
                return _c;
            }
            m_coroutines.Add(_c);
            Step(_c);
            return _c;
        }

        private static void Step(Coroutine __c)
        {
            bool _more;
            try
            {
                _more = __c.m_routine.MoveNext();
            }
            catch (Exception _e)
            {
                Debug.LogException(_e);
                _more = false;
            }
            if (!_more || __c.m_done)
            {
                Finish(__c);
                return;
            }
            object _y = __c.m_routine.Current;
            if (_y is IEnumerator _nested) _y = __c.m_nested = StartCoroutine(__c.m_owner, _nested);
            __c.m_wait = _y;
            __c.m_waitFrame = _y is WaitForEndOfFrame && !m_endOfFrame ? Time.frameCount - 1 : Time.frameCount;
            if (_y is WaitForSeconds _s) __c.m_resumeAt = Time.time + _s.m_seconds;
        }

        private static void Finish(Coroutine __c)
        {
            __c.m_done = true;
            m_coroutines.Remove(__c);
        }

        /// <summary>A nested IEnumerator runs as part of the coroutine that yielded it, so it stops with it.</summary>
        internal static void StopCoroutine(Coroutine __c)
        {
            for (; __c != null; __c = __c.m_nested) Finish(__c);
        }

        internal static void StopCoroutines(MonoBehaviour __owner)
        {
            foreach (var _c in m_coroutines.Where(_c => _c.m_owner == (object)__owner).ToArray()) Finish(_c);
        }

        // ---- lifecycle ----

        internal static IEnumerable<GameObject> Tree(GameObject __root)
        {
            yield return __root;
            foreach (var _child in __root.transform.m_children.ToArray())
            {
                foreach (var _go in Tree(_child.gameObject)) yield return _go;
            }
        }

        /// <summary>Awake and OnEnable for what became active in the hierarchy under this object.</summary>
        internal static void Activate(GameObject __root)
        {
            foreach (var _go in Tree(__root).ToArray())
            {
                if (!_go.activeInHierarchy) continue;
                foreach (var _mono in _go.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (_go.activeInHierarchy) Awaken(_mono);
                }
            }
        }

        internal static void Awaken(Component __component)
        {
            if (!(__component is MonoBehaviour _mono) || _mono.m_destroyed) return;
            if (!_mono.m_awoken)
            {
                _mono.m_awoken = true;
                m_live.Add(_mono);
                Message(_mono, "Awake");
            }
            EnabledChanged(_mono);
        }

        internal static void EnabledChanged(MonoBehaviour __mono)
        {
            if (!__mono.m_awoken) return;
            bool _on = !__mono.m_destroyed && __mono.enabled && __mono.gameObject.activeInHierarchy;
            if (_on == __mono.m_onEnabled) return;
            __mono.m_onEnabled = _on;
            Message(__mono, _on ? "OnEnable" : "OnDisable");
        }

        internal static void Deactivate(GameObject __root)
        {
            foreach (var _go in Tree(__root).ToArray())
            {
                foreach (var _mono in _go.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!_mono.m_onEnabled) continue;
                    _mono.m_onEnabled = false;
                    StopCoroutines(_mono);
                    Message(_mono, "OnDisable");
                }
            }
        }

        internal static void QueueDestroy(Object __obj)
        {
            if (!(__obj is null) && !__obj.m_destroyed && !m_destroyQueue.Contains(__obj)) m_destroyQueue.Add(__obj);
        }

        private static void FlushDestroyed()
        {
            while (m_destroyQueue.Count > 0)
            {
                var _obj = m_destroyQueue[0];
                m_destroyQueue.RemoveAt(0);
                if (_obj.m_destroyed) continue;
                if (_obj is GameObject _go)
                {
                    var _tree = Tree(_go).ToArray();
                    if (_go.activeInHierarchy) Deactivate(_go);
                    foreach (var _each in _tree)
                    {
                        foreach (var _c in _each.m_components.ToArray()) DestroyComponent(_c);
                        _each.m_destroyed = true;
                    }
                    _go.transform.m_parent?.m_children.Remove(_go.transform);
                    _go.transform.m_parent = null;
                }
                else if (_obj is Component _component && !(_obj is Transform))
                {
                    if (_component is MonoBehaviour _mono && _mono.m_onEnabled)
                    {
                        _mono.m_onEnabled = false;
                        Message(_mono, "OnDisable");
                    }
                    DestroyComponent(_component);
                    _component.gameObject.m_components.Remove(_component);
                }
                else
                {
                    _obj.m_destroyed = true;
                }
            }
        }

        private static void DestroyComponent(Component __c)
        {
            if (__c is MonoBehaviour _mono)
            {
                StopCoroutines(_mono);
                m_live.Remove(_mono);
                if (_mono.m_awoken) Message(_mono, "OnDestroy");
            }
            __c.m_destroyed = true;
        }

        private static readonly Dictionary<(Type, string), MethodInfo> m_messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a Unity message (a parameterless method of that name, of any access) if the script has one.</summary>
        internal static void Message(MonoBehaviour __mono, string __name)
        {
            var _key = (__mono.GetType(), __name);
            if (!m_messages.TryGetValue(_key, out var _method))
            {
                for (Type _t = __mono.GetType(); _t != null && _method == null; _t = _t.BaseType)
                {
                    _method = _t.GetMethod(__name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                m_messages[_key] = _method;
            }
            if (_method == null) return;
            try
            {
                var _result = _method.Invoke(__mono, null);
                if (_result is IEnumerator _routine && __name == "Start") __mono.StartCoroutine(_routine);
            }
            catch (TargetInvocationException _e)
            {
                Debug.LogException(_e.InnerException);
            }
        }
    }
}
