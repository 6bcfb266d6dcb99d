/*
 * Draws one or two thin coloured Image lines along a UI element's edges, or through its middle, as
 * chosen by m_transition. InitBorder adds the lines as children, each one unit thick and stretched
 * along its edge. It then scales that thin axis by m_size adjusted by the ratio of
 * ControllerMain's scaler size to the screen size. Start calls InitBorder only when m_initInStart
 * is set; otherwise a caller runs it, and ClearBorder and SetBorderColor then work on the lines it
 * stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithBorder : MonoBehaviour
{
    /// <summary>
    /// Which lines are drawn; MiddleH is a horizontal line through the vertical centre, MiddleW a
    /// vertical line through the horizontal centre.
    /// </summary>
    public enum Transition
    {
        Top,
        Bottom,
        TopAndBottom,
        Left,
        Right,
        LeftAndRight,
        MiddleH,
        MiddleW,
    }

    /// <summary>
    /// Read only in Start, so SetBorderEnable has an effect only if called before Start.
    /// </summary>
    public bool						m_initInStart;
    /// <summary>
    /// Colour index passed to ConfigMain.GetDefaultMainColor.
    /// </summary>
    public int                      m_colorIndex;
    /// <summary>
    /// Thickness factor, raised to at least 1 in Start.
    /// </summary>
    public float                    m_size;
    public Transition               m_transition;
    /// <summary>
    /// Two slots; single-line modes leave slot 1 empty.
    /// </summary>
    GameObject[]					m_borders;

    //mono

    void Start()
    {
        m_size = m_size < 1 ? 1 : m_size;
        if (!m_initInStart)
        {
            return;
        }
        InitBorder();
    }

    void Update()
    {
    }

    //use

    public void InitBorder()
    {
        // A new array each call, so a later ClearBorder only reaches the lines made by the latest
        // call.
        m_borders = new GameObject[2];
        // Example: m_size 2, scaler height 1920 and screen height 960 give 2 × 1920 / 960 = 4, so
        // a top line is scaled to 4 units tall.
        float _verticalRate = m_size * ControllerMain.GetScalerHeight() / Screen.height;
        float _horizonRate = m_size * ControllerMain.GetScalerWidth() / Screen.width;
        if (m_transition == Transition.TopAndBottom)
        {
            RectTransform _target = BuildAnBorder(0);
            SetTopBorder(_target);
            // Only the thin axis is scaled; the line keeps its stretched length.
            _target.localScale = new Vector3(1, _verticalRate, 1);
            _target = BuildAnBorder(1);
            SetBottomBorder(_target);
            _target.localScale = new Vector3(1, _verticalRate, 1);
        }
        else if (m_transition == Transition.LeftAndRight)
        {
            RectTransform _target = BuildAnBorder(0);
            SetLeftBorder(_target);
            _target.localScale = new Vector3(_horizonRate, 1, 1);
            _target = BuildAnBorder(1);
            SetRightBorder(_target);
            _target.localScale = new Vector3(_horizonRate, 1, 1);
        } else if(m_transition == Transition.Top || m_transition == Transition.Bottom)
        {
            RectTransform _target = BuildAnBorder(0);
            if(m_transition == Transition.Top)
            {
                SetTopBorder(_target);
            }
            else if(m_transition == Transition.Bottom)
            {
                SetBottomBorder(_target);
            }
            _target.localScale = new Vector3(1, _verticalRate, 1);
        }
        else if(m_transition == Transition.Left || m_transition == Transition.Right)
        {
            RectTransform _target = BuildAnBorder(0);
            if(m_transition == Transition.Left)
            {
                SetLeftBorder(_target);
            }
            else if(m_transition == Transition.Right)
            {
                SetRightBorder(_target);
            }
            _target.localScale = new Vector3(_horizonRate, 1, 1);
        }
        else if(m_transition == Transition.MiddleH)
        {
            RectTransform _target = BuildAnBorder(0);
            SetMiddleHBorder(_target);
            _target.localScale = new Vector3(1, _verticalRate, 1);
        }
        else if(m_transition == Transition.MiddleW)
        {
            RectTransform _target = BuildAnBorder(0);
            SetMiddleWBorder(_target);
            _target.localScale = new Vector3(_horizonRate, 1, 1);
        }
    }

    public void SetBorderEnable(bool __enable)
    {
        m_initInStart = __enable;
    }

    public void ClearBorder()
    {
        for(int i = 0; i < m_borders.Length; i++)
        {
            // Destroyed lines stay in the array; SetBorderColor skips them because a destroyed
            // Unity object tests false.
            Destroy(m_borders[i]);
        }
    }

    public void SetBorderColor(int __inx = 0)
    {
        m_colorIndex = __inx;
        foreach (GameObject _item in m_borders)
        {
            Image _image = _item ? _item.GetComponent<Image>() : null;
            if (_image)
            {
                _image.color = ConfigMain.GetDefaultMainColor(__inx, 0.8f);
            }
        }
    }

    //help

    RectTransform BuildAnBorder(int _inx)
    {
        // The line is a bare GameObject with a RectTransform and an Image, stored in the given
        // slot.
        m_borders[_inx] = new GameObject();
        RectTransform _objTransform = m_borders[_inx].AddComponent<RectTransform>();
        Image _objImage = m_borders[_inx].AddComponent<Image>();

        // Passing false keeps the new RectTransform's local values, so the anchors set next apply
        // relative to this element.
        _objTransform.SetParent(transform, false);
        _objImage.color = ConfigMain.GetDefaultMainColor(m_colorIndex, 0.8f);

        return _objTransform;
    }

    void SetTopBorder(RectTransform __objTransform)
    {
        // Anchors span the top edge and the offsets give a one-unit height centred on it, half
        // inside and half outside.
        __objTransform.anchorMin = new Vector2(0, 1);
        __objTransform.anchorMax = new Vector2(1, 1);
        __objTransform.offsetMin = new Vector2(0, -0.5f);
        __objTransform.offsetMax = new Vector2(0, 0.5f);
    }

    void SetBottomBorder(RectTransform __objTransform)
    {
        // Same as the top line, but along the bottom edge.
        __objTransform.anchorMin = new Vector2(0, 0);
        __objTransform.anchorMax = new Vector2(1, 0);
        __objTransform.offsetMin = new Vector2(0, -0.5f);
        __objTransform.offsetMax = new Vector2(0, 0.5f);
    }

    void SetLeftBorder(RectTransform __objTransform)
    {
        // Full height, one unit wide, centred on the left edge.
        __objTransform.anchorMin = new Vector2(0, 0);
        __objTransform.anchorMax = new Vector2(0, 1);
        __objTransform.offsetMin = new Vector2(-0.5f, 0);
        __objTransform.offsetMax = new Vector2(0.5f, 0);
    }

    void SetRightBorder(RectTransform __objTransform)
    {
        // Full height, one unit wide, centred on the right edge.
        __objTransform.anchorMin = new Vector2(1, 0);
        __objTransform.anchorMax = new Vector2(1, 1);
        __objTransform.offsetMin = new Vector2(-0.5f, 0);
        __objTransform.offsetMax = new Vector2(0.5f, 0);
    }

    void SetMiddleHBorder(RectTransform __objTransform)
    {
        // Horizontal line across the vertical centre.
        __objTransform.anchorMin = new Vector2(0, 0.5f);
        __objTransform.anchorMax = new Vector2(1, 0.5f);
        __objTransform.offsetMin = new Vector2(0, -0.5f);
        __objTransform.offsetMax = new Vector2(0, 0.5f);
    }

    void SetMiddleWBorder(RectTransform __objTransform)
    {
        // Vertical line down the horizontal centre.
        __objTransform.anchorMin = new Vector2(0.5f, 0);
        __objTransform.anchorMax = new Vector2(0.5f, 1);
        __objTransform.offsetMin = new Vector2(-0.5f, 0);
        __objTransform.offsetMax = new Vector2(0.5f, 0);
    }
}
