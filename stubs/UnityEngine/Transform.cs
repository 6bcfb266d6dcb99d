// Stand-in for the Unity engine's Transform and RectTransform: the parent/child hierarchy, sibling
// order, and Unity's rect layout (a rect computed from the parent's rect, the anchors and offsets;
// an object with no parent is the root canvas, Screen.width x Screen.height, with its lower-left
// corner at screen point 0,0). Positions are in screen pixels; there is no rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int __index) { return m_children[__index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public void SetParent(Transform __parent) { SetParent(__parent, true); }

        public void SetParent(Transform __parent, bool __worldPositionStays)
        {
            bool _wasActive = gameObject.activeInHierarchy;
            Vector3 _position = position, _scale = lossyScale;
            m_parent?.m_children.Remove(this);
            m_parent = __parent;
            __parent?.m_children.Add(this);
            if (__worldPositionStays)
            {
                var _parentScale = __parent == null ? Vector3.one : __parent.lossyScale;
                localScale = new Vector3(_scale.x / _parentScale.x, _scale.y / _parentScale.y, _scale.z / _parentScale.z);
                position = _position;
            }
            bool _isActive = gameObject.activeInHierarchy;
            if (_isActive && !_wasActive) Engine.Activate(gameObject);
            else if (_wasActive && !_isActive) Engine.Deactivate(gameObject);
        }

        public void SetSiblingIndex(int __index)
        {
            if (m_parent == null) return;
            var _list = m_parent.m_children;
            _list.Remove(this);
            _list.Insert(System.Math.Clamp(__index, 0, _list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

        /// <summary>The pivot's place in the parent's space.</summary>
        public virtual Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 __point) { return position + Vector3.Scale(lossyScale, __point); }
        public Vector3 TransformPoint(float __x, float __y, float __z) { return TransformPoint(new Vector3(__x, __y, __z)); }

        public Vector3 InverseTransformPoint(Vector3 __point)
        {
            var _d = __point - position;
            var _s = lossyScale;
            return new Vector3(_d.x / _s.x, _d.y / _s.y, _s.z == 0 ? 0 : _d.z / _s.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        private Rect ParentRect()
        {
            if (m_parent is RectTransform _p) return _p.rect;
            return new Rect(0, 0, Screen.width, Screen.height);
        }

        public Rect rect
        {
            get
            {
                if (m_parent == null) return new Rect(-pivot.x * Screen.width, -pivot.y * Screen.height, Screen.width, Screen.height);
                var _p = ParentRect();
                float _w = _p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float _h = _p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * _w, -pivot.y * _h, _w, _h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set
            {
                var _max = offsetMax;
                sizeDelta = _max - value;
                anchoredPosition = value + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
            set
            {
                var _min = offsetMin;
                sizeDelta = value - _min;
                anchoredPosition = _min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (m_parent == null) return new Vector3(pivot.x * Screen.width, pivot.y * Screen.height, 0);
                var _p = ParentRect();
                float _ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float _ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector3(_p.x + _p.width * _ax + anchoredPosition.x, _p.y + _p.height * _ay + anchoredPosition.y, 0);
            }
            set
            {
                var _now = localPosition;
                anchoredPosition += new Vector2(value.x - _now.x, value.y - _now.y);
            }
        }
    }
}
