// Stand-in for the Unity engine's runtime services (Debug, Application, Screen, Input, Resources,
// AudioSource, CanvasGroup, Camera), written for this machine. Application.platform is a desktop value
// unless a test sets it. Resources.Load gives blank placeholders for the prefabs and art that are not
// in the repo: a GameObject path gives a root object carrying the script the path names, its public
// and [SerializeField] UnityEngine.Object fields filled with child objects of that type; a texture
// path gives a small blank texture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object __message) { Console.WriteLine(__message); }
        public static void LogException(Exception __e) { Console.WriteLine(__e); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        private static string m_persistentDataPath;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = 60;

        public static string persistentDataPath
        {
            get
            {
                if (m_persistentDataPath == null)
                {
                    persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "quiz-player");
                }
                return m_persistentDataPath;
            }
            set
            {
                m_persistentDataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        /// <summary>Set when the scripts ask to quit; the host stops on it.</summary>
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool fullScreen { get; set; } = true;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> m_down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode __key) { return m_down.Contains(__key); }

        /// <summary>The host presses a key for the next frame (the phone's back key is Escape).</summary>
        public static void PressKey(KeyCode __key) { m_down.Add(__key); }

        internal static void EndFrame() { m_down.Clear(); }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> m_loaded = new Dictionary<(string, Type), Object>();

        /// <summary>What a prefab holds and its placeholder cannot know, set by the host per path when the placeholder is made.</summary>
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();

        public static T Load<T>(string __path) where T : Object
        {
            if (!m_loaded.TryGetValue((__path, typeof(T)), out var _asset))
            {
                _asset = typeof(Texture).IsAssignableFrom(typeof(T)) ? new Texture2D(4, 4) : Placeholder(__path);
                _asset.name = __path.Split('/').Last();
                m_loaded[(__path, typeof(T))] = _asset;
            }
            return _asset as T;
        }

        /// <summary>The script a prefab path names: Items/X -> ItemX, Menus/X -> MenuX, Front/X -> FrontX, Extra/X -> X, X -> PageX.</summary>
        private static Type ScriptFor(string __path)
        {
            var _parts = __path.Split('/');
            string _last = _parts[_parts.Length - 1];
            string _name = _parts.Length == 1 ? "Page" + _last
                : _parts[_parts.Length - 2] == "Items" ? "Item" + _last
                : _parts[0] == "Menus" ? "Menu" + _last
                : _parts[0] == "Front" ? "Front" + _last
                : _last;
            return AppDomain.CurrentDomain.GetAssemblies().Select(_a => _a.GetType(_name)).FirstOrDefault(_t => _t != null && typeof(Component).IsAssignableFrom(_t));
        }

        private static GameObject Placeholder(string __path)
        {
            var _root = new GameObject { m_asset = true, m_placeholder = true };
            Stretch(_root);
            var _script = ScriptFor(__path);
            if (_script != null)
            {
                var _component = (Component)Activator.CreateInstance(_script, true);
                _root.Attach(_component);
                Fill(_component, _root, 0);
            }
            if (Prefabs.TryGetValue(__path, out var _prefab)) _prefab(_root);
            return _root;
        }

        private static void Stretch(GameObject __go)
        {
            var _rt = (RectTransform)__go.transform;
            _rt.anchorMin = Vector2.zero;
            _rt.anchorMax = new Vector2(1, 1);
            _rt.sizeDelta = Vector2.zero;
        }

        /// <summary>Fills a component's empty Object fields (also inside [Serializable] structs and classes) with child objects,
        /// named after their fields (`m_code.submit` inside a struct).</summary>
        private static void Fill(object __target, GameObject __owner, int __depth, string __prefix = "")
        {
            foreach (var _field in Cloner.Fields(__target.GetType()))
            {
                var _type = _field.FieldType;
                if (typeof(Object).IsAssignableFrom(_type))
                {
                    if (_field.GetValue(__target) is Object _have && _have != null) continue;
                    _field.SetValue(__target, Make(_type, __prefix + _field.Name, __owner, __depth));
                }
                else if (_type.IsArray && typeof(Object).IsAssignableFrom(_type.GetElementType()))
                {
                    if (_field.GetValue(__target) == null) _field.SetValue(__target, Array.CreateInstance(_type.GetElementType(), 0));
                }
                else if (_type.IsSerializable && !_type.IsPrimitive && !_type.IsEnum && _type != typeof(string) && !_type.IsArray
                    && _type.Namespace != "UnityEngine" && !_type.IsGenericType && __depth < 4)
                {
                    object _value = _field.GetValue(__target) ?? Activator.CreateInstance(_type, true);
                    Fill(_value, __owner, __depth + 1, __prefix + _field.Name + ".");
                    _field.SetValue(__target, _value);
                }
            }
        }

        private static Object Make(Type __type, string __name, GameObject __owner, int __depth)
        {
            if (typeof(Texture).IsAssignableFrom(__type)) return __type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(4, 4) : null;
            if (__depth > 4 || !(typeof(Component).IsAssignableFrom(__type) || __type == typeof(GameObject)) || __type.IsAbstract) return null;
            var _child = new GameObject(__name) { m_placeholder = true };
            Stretch(_child);
            _child.transform.SetParent(__owner.transform, false);
            if (__type == typeof(GameObject)) return _child;
            if (typeof(Transform).IsAssignableFrom(__type)) return _child.transform;
            var _component = (Component)Activator.CreateInstance(__type, true);
            _child.Attach(_component);
            Fill(_component, _child, __depth + 1);
            return _component;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public bool mute;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>The camera: there is no renderer here, so Render leaves its target blank.</summary>
    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public void Render() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>Positions are screen pixels already (the canvas is an overlay): the camera changes nothing.</summary>
        public static Vector2 WorldToScreenPoint(Camera __camera, Vector3 __worldPoint) { return __worldPoint; }
    }
}
