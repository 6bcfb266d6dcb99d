// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a plain C# hierarchy written for this machine from what the scripts call. Destroy
// takes effect at the end of the frame; a destroyed Object compares equal to null; Instantiate clones
// a hierarchy with its serialized field values, references inside the clone pointing at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object __a, Object __b)
        {
            bool _aNull = __a is null || __a.m_destroyed, _bNull = __b is null || __b.m_destroyed;
            return _aNull || _bNull ? _aNull && _bNull : ReferenceEquals(__a, __b);
        }
        public static bool operator !=(Object __a, Object __b) { return !(__a == __b); }
        public static implicit operator bool(Object __o) { return __o != null; }
        public override bool Equals(object __o) { return __o is Object _o ? this == _o : __o == null && m_destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object __obj) { Engine.QueueDestroy(__obj); }

        public static T Instantiate<T>(T __original) where T : Object { return Instantiate(__original, null); }

        public static T Instantiate<T>(T __original, Transform __parent) where T : Object
        {
            GameObject _source = __original as GameObject ?? (__original as Component)?.gameObject;
            if (_source == null)
            {
                return __original;
            }
            var _map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject _clone = Cloner.CloneTree(_source, _map);
            _clone.name = _source.name + "(Clone)";
            _clone.transform.SetParent(__parent, false);
            _clone.m_asset = false;
            Engine.Activate(_clone);
            return (T)_map[__original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal bool m_placeholder;
        private RectTransform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string __name)
        {
            name = __name;
            m_transform = new RectTransform();
            Attach(m_transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_asset || m_destroyed) return false;
                var _parent = m_transform.parent;
                return _parent == null || _parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool __value)
        {
            if (m_activeSelf == __value) return;
            if (__value)
            {
                m_activeSelf = true;
                Engine.Activate(this);
            }
            else
            {
                bool _was = activeInHierarchy;
                if (_was) Engine.Deactivate(this);
                m_activeSelf = false;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type __type)
        {
            if (typeof(Transform).IsAssignableFrom(__type)) return m_transform;
            var _component = (Component)Activator.CreateInstance(__type, true);
            Attach(_component);
            if (activeInHierarchy) Engine.Awaken(_component);
            return _component;
        }

        internal void Attach(Component __component)
        {
            __component.m_gameObject = this;
            m_components.Add(__component);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type __type)
        {
            foreach (var _c in m_components)
            {
                if (__type.IsInstanceOfType(_c) && !_c.m_destroyed) return _c;
            }
            // A placeholder stands for a prefab that would have carried the component asked for.
            if (m_placeholder && !__type.IsAbstract && !__type.IsInterface && typeof(Component).IsAssignableFrom(__type))
            {
                return AddComponent(__type);
            }
            return null;
        }

        public T[] GetComponents<T>() { return m_components.Where(_c => !_c.m_destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            foreach (var _go in Engine.Tree(this))
            {
                if (!_go.activeInHierarchy && _go != this) continue;
                var _c = _go.m_components.OfType<T>().FirstOrDefault();
                if (_c != null) return _c;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform _t = m_transform; _t != null; _t = _t.parent)
            {
                var _c = _t.gameObject.m_components.OfType<T>().FirstOrDefault();
                if (_c != null) return _c;
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type __type) { return m_gameObject.GetComponent(__type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour _mono) Engine.EnabledChanged(_mono);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnabled;

        public Coroutine StartCoroutine(IEnumerator __routine) { return Engine.StartCoroutine(this, __routine); }
        // Only a coroutine this behaviour started: one of another behaviour runs on.
        public void StopCoroutine(Coroutine __routine) { if (__routine != null && (object)__routine.m_owner == this) Engine.StopCoroutine(__routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>Copies a GameObject tree with the serialized fields of its components.</summary>
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject __source, Dictionary<Object, Object> __map)
        {
            var _pairs = new List<(Component, Component)>();
            GameObject _root = CloneObject(__source, __map, _pairs);
            foreach (var (_from, _to) in _pairs)
            {
                foreach (var _field in Fields(_from.GetType()))
                {
                    _field.SetValue(_to, Remap(_field.GetValue(_from), __map));
                }
            }
            return _root;
        }

        private static GameObject CloneObject(GameObject __source, Dictionary<Object, Object> __map, List<(Component, Component)> __pairs)
        {
            var _clone = new GameObject(__source.name) { m_activeSelf = __source.m_activeSelf, m_asset = true, m_placeholder = __source.m_placeholder };
            __map[__source] = _clone;
            __map[__source.transform] = _clone.transform;
            __pairs.Add((__source.transform, _clone.transform));
            foreach (var _c in __source.m_components)
            {
                if (_c is Transform || _c.m_destroyed) continue;
                var _copy = (Component)Activator.CreateInstance(_c.GetType(), true);
                _clone.Attach(_copy);
                __map[_c] = _copy;
                __pairs.Add((_c, _copy));
            }
            foreach (var _child in __source.transform.m_children.ToArray())
            {
                if (_child.gameObject.m_destroyed) continue;
                var _childClone = CloneObject(_child.gameObject, __map, __pairs);
                _childClone.transform.SetParent(_clone.transform, false);
                _childClone.m_asset = false;
            }
            return _clone;
        }

        private static readonly Dictionary<Type, FieldInfo[]> m_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, not [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type __type)
        {
            lock (m_fields)
            {
                if (m_fields.TryGetValue(__type, out var _cached)) return _cached;
                var _list = new List<FieldInfo>();
                for (Type _t = __type; _t != null && _t != typeof(Object); _t = _t.BaseType)
                {
                    foreach (var _f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (_f.IsNotSerialized || _f.IsInitOnly || typeof(Delegate).IsAssignableFrom(_f.FieldType)) continue;
                        if (_f.IsPublic || _f.IsDefined(typeof(SerializeField))) _list.Add(_f);
                    }
                }
                return m_fields[__type] = _list.ToArray();
            }
        }

        internal static object Remap(object __value, Dictionary<Object, Object> __map)
        {
            switch (__value)
            {
                case null:
                    return null;
                case Object _o:
                    return __map.TryGetValue(_o, out var _mapped) ? _mapped : _o;
                case string _:
                    return __value;
                case Array _array:
                    var _copy = (Array)_array.Clone();
                    for (int i = 0; i < _copy.Length; ++i) _copy.SetValue(Remap(_array.GetValue(i), __map), i);
                    return _copy;
                case IList _list when __value.GetType().IsGenericType:
                    var _newList = (IList)Activator.CreateInstance(__value.GetType());
                    foreach (var _item in _list) _newList.Add(Remap(_item, __map));
                    return _newList;
            }
            Type _type = __value.GetType();
            if (_type.IsPrimitive || _type.IsEnum || !_type.IsSerializable || _type.Namespace == "UnityEngine") return __value;
            object _result = _type.IsValueType ? __value : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(__value, null);
            foreach (var _f in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                _f.SetValue(_result, Remap(_f.GetValue(__value), __map));
            }
            return _result;
        }
    }
}
