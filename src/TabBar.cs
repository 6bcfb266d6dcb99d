/*
 * Pages caller-supplied GameObjects horizontally, one viewport width each, inside a scroll area
 * that Start builds from the same prefab Swiper uses. Unlike Swiper there are no end copies and no
 * timed advance: indices run 0..count-1, and switching past either end wraps straight across. A
 * released drag, SwitchToNext or SwitchToPrev picks a target. ChangeIndex records it and reports
 * the content child, while MoveToNear eases the content to -index * width. When m_auto is set,
 * Update refits content width and position after the viewport or the item count changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TabBar : MonoBehaviour
{
    public bool						m_auto;
    public ScrollRect				m_vScrollRect;
    public RectTransform			m_viewPort;
    ScrollRectCell	                m_hScrollRect;
    /// <summary>
    /// Items in push order; GetItem and GetCount read this list.
    /// </summary>
    List<GameObject>                m_objectList;
    bool                            m_init;
    Coroutine						m_moveTo;
    float[]                         m_saveBuff;
    /// <summary>
    /// Current page, -1 until one is chosen.
    /// </summary>
    int                             m_preInx;
    System.Action<GameObject, int>  m_actionChange;

    //mono

    void Start()
    {
        RectTransform _transform = GetComponent<RectTransform>();
        GameObject _newObj = Instantiate(Resources.Load<GameObject>("Extra/ScrollWaptContent"), _transform);
        _newObj.transform.SetAsFirstSibling();
        _newObj.GetComponent<ScrollWaptContent>().SetHeight(m_viewPort.rect.height);
        m_hScrollRect = _newObj.GetComponent<ScrollRectCell>();
        m_hScrollRect.SetParentScrollRect(m_vScrollRect);
        m_hScrollRect.SetAction((__data) => { StopAmi(); }, (__data) => 
        {
            // Snaps only while x is within the scroll range; unlike Swiper nothing happens past
            // either end.
            if(m_hScrollRect.content.anchoredPosition.x < 0 && m_hScrollRect.content.anchoredPosition.x > m_viewPort.rect.width - m_hScrollRect.content.rect.width)
            {
                int _targetInx = (int)Mathf.Floor(-m_hScrollRect.content.anchoredPosition.x / m_viewPort.rect.width + 0.5f);
                // When rounding lands on the current page, a drag still moves one page in its
                // direction, but never below 0 or above count-1.
                if(__data.delta.x < 0 && _targetInx < GetCount() - 1 && m_preInx == _targetInx)
                {                    
                    _targetInx++;
                }
                else if(__data.delta.x > 0 && _targetInx > 0 && m_preInx == _targetInx)
                {
                    _targetInx--;
                }

                if(m_preInx != _targetInx)
                {
                    StartCoroutine(ChangeIndex(_targetInx));
                }
                m_moveTo = StartCoroutine(MoveToNear(_targetInx));
            }
        });
        // Set once the content exists, so later PushItem calls parent items at once.
        m_init = true;
    }

    void Update()
    {
        if (!m_auto)
        {
            return;
        }

        float[] _saveBuff = new float[3] { m_viewPort.rect.width, m_viewPort.rect.height, GetCount() };
        // An empty bar is skipped, which keeps the content from being sized to zero width.
        if (Tools.IsSaveBuffDiffButIgnoreSmall(_saveBuff, m_saveBuff) && _saveBuff[2] != 0)
        {
            RectTransform _content = m_hScrollRect.content;
            m_hScrollRect.GetComponent<ScrollWaptContent>().SetHeight(_saveBuff[1]);
            // Content width is viewport width times item count, e.g. 360 × 4 = 1440; the items
            // themselves are not resized here.
            _content.sizeDelta = new Vector2(_saveBuff[0] * _saveBuff[2], _content.sizeDelta.y);

            if (m_preInx == -1)
            {
                int _targetInx = (int)Mathf.Floor(-_content.anchoredPosition.x / m_viewPort.rect.width + 0.5f);
                // ChangeIndex sets m_preInx before its first yield, so the position below already
                // uses it.
                StartCoroutine(ChangeIndex(_targetInx));
            }
            float _toX = -m_preInx * m_viewPort.rect.width;
            _content.anchoredPosition = new Vector2(_toX, _content.anchoredPosition.y);
            m_saveBuff = _saveBuff;
        }        
    }

    //private

    void Awake()
    {
        m_hScrollRect = null;
        m_objectList = new List<GameObject>();
        m_saveBuff = new float[3];
        m_preInx = -1;
    }

    //use

    public int GetCount()
    {
        return m_objectList.Count;
    }

    public void PushItem(GameObject __object)
    {
        // Before Start, m_hScrollRect is still null from Awake, so the item is parented at the end
        // of the frame instead.
        if(!m_init)
        {
            StartCoroutine(PushItemNext(__object));
        }
        else
        {
            PushItemImmediately(__object);
        }        
    }

    public GameObject GetItem(int __index)
    {
        // Out-of-range indices give null rather than throwing.
        if(__index < 0 || __index >= GetCount())
        {
            return null;
        }

        return m_objectList[__index];
    }

    public void SwitchToNext()
    {
        int _targetInx = m_preInx + 1;
        int _count = GetCount();
        // Wraps at both ends: from the last page count-1 the target becomes 0.
        _targetInx = _targetInx < 0 ? _count - 1 : _targetInx;
        _targetInx = _targetInx > _count - 1 ? 0 : _targetInx;

        StopAmi();

        StartCoroutine(ChangeIndex(_targetInx));
        m_moveTo = StartCoroutine(MoveToNear(_targetInx));
    }

    public void SwitchToPrev()
    {
        int _targetInx = m_preInx - 1;
        int _count = GetCount();
        _targetInx = _targetInx < 0 ? _count - 1 : _targetInx;
        _targetInx = _targetInx > _count - 1 ? 0 : _targetInx;

        StopAmi();

        StartCoroutine(ChangeIndex(_targetInx));
        m_moveTo = StartCoroutine(MoveToNear(_targetInx));
    }

    public void SetChange(System.Action<GameObject, int> __action)
    {
        m_actionChange = __action;
    }

    public void SetAuto(bool __auto)
    {
        m_auto = __auto;
    }

    //external

    IEnumerator PushItemNext(GameObject __object)
    {
        yield return new WaitForEndOfFrame();
        PushItemImmediately(__object);
    }

    IEnumerator MoveToNear(int __inx)
    {
        int _maxDo = 50;
        float _target = -__inx * m_viewPort.rect.width;

        m_hScrollRect.StopMovement();
        // The post-decrement allows at most 50 eased frames.
        while (m_hScrollRect.content.anchoredPosition.x != _target && _maxDo-->0)
        {
            float _tempX = _target;
            if (m_hScrollRect.content.anchoredPosition.x < _target)
            {
                _tempX = _target - m_hScrollRect.content.anchoredPosition.x;
                _tempX = _tempX < 1 ? 0 : _tempX / 3;
                // Each frame covers a third of the remaining gap; once that step is under one unit
                // it lands exactly on the target, which ends the loop.
                _tempX = _tempX < 1 ? _target : m_hScrollRect.content.anchoredPosition.x + _tempX;
            }
            else
            {
                _tempX = m_hScrollRect.content.anchoredPosition.x - _target;
                _tempX = _tempX < 1 ? 0 : _tempX / 3;
                _tempX = _tempX < 1 ? _target : m_hScrollRect.content.anchoredPosition.x - _tempX;
            }
            m_hScrollRect.content.anchoredPosition = new Vector2(_tempX, m_hScrollRect.content.anchoredPosition.y);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ChangeIndex(int __inx)
    {
        int _count = GetCount();
        // No items: nothing is recorded or reported.
        if(_count == 0)
        {
            yield break;
        }

        int _inx = __inx;
        _inx = _inx < 0 ? _count - 1 : _inx;
        _inx = _inx > _count - 1 ? 0 : _inx;
        m_preInx = _inx;
        yield return new WaitForEndOfFrame();
        // After the frame ends, reports the content child at the page index.
        m_actionChange?.Invoke(m_hScrollRect.content.GetChild(_inx).gameObject, _inx);
    }

    void PushItemImmediately(GameObject __object)
    {
        m_objectList.Add(__object);
        RectTransform _container = m_hScrollRect.content;
        // Passing false keeps the item's local layout values rather than its world position.
        __object.transform.SetParent(_container, false);
    }

    //tool

    void StopAmi()
    {
        // Only the easing coroutine exists to stop here.
        if(m_moveTo != null)
        {
            StopCoroutine(m_moveTo);
        }
    }
}
