// Stand-in for the Unity engine's UI module (UnityEngine.UI), written for this machine: the members the
// scripts touch, with their plain meaning. Nothing is drawn; a Text measures plainly (a character is
// fontSize wide), a ScrollRect moves its content by the drags it is given, a grid lays out its children.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    /// <summary>Lays a Text out plainly: each character is fontSize wide, lines break at the rect's width and at '\n'.</summary>
    public sealed class TextGenerator
    {
        private readonly UI.Text m_text;
        internal TextGenerator(UI.Text __text) { m_text = __text; }

        public IList<UILineInfo> lines
        {
            get
            {
                var _lines = new List<UILineInfo> { new UILineInfo { startCharIdx = 0 } };
                string _s = m_text.text ?? "";
                int _perLine = System.Math.Max(1, (int)(m_text.rectTransform.rect.width / System.Math.Max(1, m_text.fontSize)));
                for (int i = 0, _col = 0; i < _s.Length; ++i)
                {
                    if (_s[i] == '\n')
                    {
                        _lines.Add(new UILineInfo { startCharIdx = i + 1 });
                        _col = 0;
                    }
                    else if (++_col > _perLine)
                    {
                        _lines.Add(new UILineInfo { startCharIdx = i });
                        _col = 1;
                    }
                }
                return _lines;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        private TextGenerator m_generator;
        public TextGenerator cachedTextGenerator { get { return m_generator ??= new TextGenerator(this); } }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white };
        public bool interactable = true;
        internal bool m_pressed;
        public virtual void OnPointerDown(PointerEventData eventData) { m_pressed = interactable; }
        public virtual void OnPointerUp(PointerEventData eventData) { m_pressed = false; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A tap: runs onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable { }

    public class Dropdown : Selectable { }

    public class InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public int characterLimit;
        public LineType lineType;
        public bool shouldHideMobileInput;
        public Text textComponent;
        public Graphic placeholder;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>Moves the content with the drag and reports the new normalized position.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += eventData.delta;
            velocity = eventData.delta * 60f;
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }

        public void StopMovement() { velocity = Vector2.zero; }

        public Vector2 normalizedPosition
        {
            get
            {
                var _view = viewport != null ? viewport.rect : ((RectTransform)transform).rect;
                float _w = content.rect.width - _view.width, _h = content.rect.height - _view.height;
                return new Vector2(_w > 0 ? -content.anchoredPosition.x / _w : 0, _h > 0 ? 1 - content.anchoredPosition.y / _h : 1);
            }
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>Lays its active children out in cells, constraintCount to a row from the top left, and makes
    /// its rect as tall as its rows (the size fitter a list's content carries with it).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 2;

        void LateUpdate()
        {
            int _n = 0;
            foreach (Transform _child in transform)
            {
                if (!_child.gameObject.activeSelf) continue;
                var _cell = (RectTransform)_child;
                _cell.anchorMin = _cell.anchorMax = new Vector2(0, 1);
                _cell.sizeDelta = cellSize;
                _cell.anchoredPosition = new Vector2(padding.left + _n % constraintCount * (cellSize.x + spacing.x) + cellSize.x * _cell.pivot.x,
                    -padding.top - _n / constraintCount * (cellSize.y + spacing.y) - cellSize.y * (1 - _cell.pivot.y));
                ++_n;
            }
            int _rows = (_n + constraintCount - 1) / constraintCount;
            var _rect = (RectTransform)transform;
            float _height = padding.top + padding.bottom + _rows * cellSize.y + System.Math.Max(0, _rows - 1) * spacing.y;
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rect.sizeDelta.y + _height - _rect.rect.height);
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio = 1;
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
