/*
 * Shows textures as a looping horizontal carousel inside a scroll area that Start builds from the
 * "Extra/ScrollWaptContent" prefab. The content holds every image plus one end copy on each side.
 * Child 0 mirrors the last real slide and the final child mirrors slide 1, so real slides run from
 * 1 to count-2. Drags, SwitchToNext/SwitchToPrev and the timed AutoSwp coroutine each pick a
 * target index. ChangeIndex then records and reports the real index while MoveToNear eases the
 * content there. MoveToNear starts AutoSwp again when it finishes, and StopAmi cancels both
 * coroutines before a new move begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Swiper : MonoBehaviour
{
    /// <summary>
    /// When true, Update keeps slide widths, content size and position in step with the viewport.
    /// </summary>
    public bool                      m_auto;
    /// <summary>
    /// Timed auto-advance settings; its doing field holds the running AutoSwp coroutine so StopAmi
    /// can cancel it.
    /// </summary>
    public AutoSwpStr                m_autoSwp;
    public ScrollRect                m_vScrollRect;
    public RectTransform             m_viewPort;
    public Texture2D[]               m_imagesBase;
    bool                             m_init;
    /// <summary>
    /// Created in Start; null from Awake until then.
    /// </summary>
    ScrollRectCell                   m_hScrollRect;
    /// <summary>
    /// Images added through PushImage after the base set; they come after m_imagesBase in every
    /// count and index.
    /// </summary>
    List<Texture2D>                  m_imagesDyn;
    Coroutine                        m_moveTo;
    /// <summary>
    /// Last applied viewport width, height and loop count; Update lays out again only when a new
    /// snapshot differs from this.
    /// </summary>
    float[]                          m_saveBuff;
    /// <summary>
    /// Real slide index currently shown, in 1..count-2 once set; -1 means none has been chosen yet.
    /// </summary>
    int                              m_preInx;
    /// <summary>
    /// Receives the content child of the newly chosen slide and its index.
    /// </summary>
    System.Action<GameObject, int>   m_actionChange;

    //mono

    void Start()
    {
        RectTransform _transform = GetComponent<RectTransform>();
        GameObject _newObj = Instantiate(Resources.Load<GameObject>("Extra/ScrollWaptContent"), _transform);
        _newObj.transform.SetAsFirstSibling();
        _newObj.GetComponent<ScrollWaptContent>().SetHeight(m_viewPort.rect.height);

        m_hScrollRect = _newObj.GetComponent<ScrollRectCell>();
        m_hScrollRect.SetParentScrollRect(m_vScrollRect);
        // The first callback cancels any running move or auto swipe; the second snaps to a slide
        // when the user lets go.
        m_hScrollRect.SetAction((__data) => { StopAmi(); }, (__data) =>
        {
            // Snaps only while x lies between 0 and viewport width minus content width; past
            // either end it just resumes auto swiping.
            if (m_hScrollRect.content.anchoredPosition.x < 0 && m_hScrollRect.content.anchoredPosition.x > m_viewPort.rect.width - m_hScrollRect.content.rect.width)
            {
                // Rounds to the nearest slide: width 400 and x = -520 give floor(1.3 + 0.5) = 1.
                int _targetInx = (int)Mathf.Floor(-m_hScrollRect.content.anchoredPosition.x / m_viewPort.rect.width + 0.5f);
                // If rounding lands back on the current slide, a negative delta.x still advances
                // one slide and a positive one goes back one, so a short swipe still changes
                // slides.
                if (__data.delta.x < 0 && _targetInx < GetImageLoopCount() - 1 && m_preInx == _targetInx)
                {
                    _targetInx++;
                }
                else if (__data.delta.x > 0 && _targetInx > 0 && m_preInx == _targetInx)
                {
                    _targetInx--;
                }

                if (m_preInx != _targetInx)
                {
                    StartCoroutine(ChangeIndex(_targetInx));
                }
                // Runs even when the index is unchanged, easing back onto the current slide.
                m_moveTo = StartCoroutine(MoveToNear(_targetInx));
            }
            else
            {
                m_autoSwp.doing = StartCoroutine(AutoSwp());
            }
        });

        // Base images are added at the end of the frame, after which m_init lets PushImage add at
        // once.
        StartCoroutine(AddImageNext());
        //autoswp
        m_autoSwp.doing = StartCoroutine(AutoSwp());
    }

    void Update()
    {
        if (!m_auto)
        {
            return;
        }

        float[] _saveBuff = new float[3] { m_viewPort.rect.width, m_viewPort.rect.height, GetImageLoopCount() };
        if (Tools.IsSaveBuffDiffButIgnoreSmall(_saveBuff, m_saveBuff))
        {            
            RectTransform _content = m_hScrollRect.content;
            m_hScrollRect.GetComponent<ScrollWaptContent>().SetHeight(_saveBuff[1]);
            for (int i = 0; i < _content.childCount; i++)
            {
                // Every slide takes the new viewport width, and the content spans width times loop
                // count, e.g. 400 wide with 3 images and 2 copies gives 2000.
                _content.GetChild(i).GetComponent<ItemSwiperList>().SetMonoWidth(_saveBuff[0]);
            }
            _content.sizeDelta = new Vector2(_saveBuff[0] * _saveBuff[2], _content.sizeDelta.y);

            // With no slide chosen yet, the nearest slide is clamped to 1..count-2 so an end copy
            // is never recorded.
            if (m_preInx == -1)
            {
                int _targetInx = (int)Mathf.Floor(-_content.anchoredPosition.x / m_viewPort.rect.width + 0.5f);
                int _count = GetImageLoopCount();
                _targetInx = _targetInx < 1 ? 1 : _targetInx;
                _targetInx = _targetInx > _count - 2 ? _count - 2 : _targetInx;
                // ChangeIndex sets m_preInx before its first yield and StartCoroutine runs that
                // far at once, so the position below uses the new index.
                StartCoroutine(ChangeIndex(_targetInx));
            }
            // Places the current slide in the viewport, e.g. slide 2 at width 400 sits at x =
            // -800.
            float _toX = -m_preInx * m_viewPort.rect.width;
            _content.anchoredPosition = new Vector2(_toX, _content.anchoredPosition.y);
            m_saveBuff = _saveBuff;
        }
    }

    //private

    void Awake()
    {
        m_hScrollRect = null;
        m_imagesDyn = new List<Texture2D>();

        // Starts at zeros, so the first snapshot is compared against an empty layout.
        m_saveBuff = new float[3];
        m_preInx = -1;
    }

    //use

    public int GetBaseCount()
    {
        return m_imagesBase.Length;
    }

    public int GetDynCount()
    {
        return m_imagesDyn.Count;
    }

    /// <summary>
    /// Real slides only; GetImageLoopCount adds the two end copies.
    /// </summary>
    public int GetImageCount()
    {
        return m_imagesBase.Length + m_imagesDyn.Count;
    }

    public void SwitchToNext()
    {
        // The target may be an end copy: from the last real slide count-2 it becomes count-1,
        // which MoveToNear reaches and then snaps back to slide 1.
        int _targetInx = m_preInx + 1;
        int _count = GetImageLoopCount();
        _targetInx = _targetInx < 0 ? _count - 1 : _targetInx;
        _targetInx = _targetInx > _count - 1 ? 0 : _targetInx;

        StopAmi();

        StartCoroutine(ChangeIndex(_targetInx)); 
        m_moveTo = StartCoroutine(MoveToNear(_targetInx));
    }

    public void SwitchToPrev()
    {
        // From slide 1 the target becomes 0, the copy of the last slide.
        int _targetInx = m_preInx - 1;
        int _count = GetImageLoopCount();
        _targetInx = _targetInx < 0 ? _count - 1 : _targetInx;
        _targetInx = _targetInx > _count - 1 ? 0 : _targetInx;

        StopAmi();

        StartCoroutine(ChangeIndex(_targetInx));
        m_moveTo = StartCoroutine(MoveToNear(_targetInx));
    }

    public void PushImage(Texture2D __image = null)
    {
        // Until the base images are in the scroll area, the add waits until the end of the frame.
        if(!m_init)
        {
            StartCoroutine(PushImageNext(__image));
        }
        else
        {
            PushImageImmediately(__image);
        }        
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

    IEnumerator PushImageNext(Texture2D __image)
    {
        yield return new WaitForEndOfFrame();
        PushImageImmediately(__image);
    }

    IEnumerator AddImageNext()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < m_imagesBase.Length; i++)
        {
            AddImage(m_imagesBase[i]);
        }
        // From here PushImage adds at once instead of deferring.
        m_init = true;
    }

    IEnumerator MoveToNear(int __inx)
    {
        // Eases toward the slide at __inx, moving a third of the remaining distance each frame
        // for at most 50 frames. Once a step would be under one unit it jumps to the wrapped real
        // slide instead, so arriving on an end copy lands on the slide it mirrors. Example: width
        // 400 and __inx = count-1 end at x = -400, not -(count-1)*400.
        int _maxDo = 50;
        int _count = GetImageLoopCount();
        int _realInx = __inx;
        _realInx = _realInx < 1 ? _count - 2 : _realInx;
        _realInx = _realInx > _count - 2 ? 1 : _realInx;
        float _target = -__inx * m_viewPort.rect.width;
        float _targetReal = -_realInx * m_viewPort.rect.width;
        // Cancels the scroll area's own movement so it does not fight the easing.
        m_hScrollRect.StopMovement();
        while (m_hScrollRect.content.anchoredPosition.x != _target && _maxDo > 0)
        {
            float _tempX = _targetReal;
            if (m_hScrollRect.content.anchoredPosition.x < _target)
            {
                _tempX = _target - m_hScrollRect.content.anchoredPosition.x;
                _tempX = _tempX < 1 ? 0 : _tempX / 3;
                if (_tempX < 1)
                {
                    _tempX = _targetReal;
                    _maxDo = 0;
                }
                else
                {
                    _tempX = m_hScrollRect.content.anchoredPosition.x + _tempX;
                    _maxDo--;
                }
            }
            else
            {
                _tempX = m_hScrollRect.content.anchoredPosition.x - _target;
                _tempX = _tempX < 1 ? 0 : _tempX / 3;
                if (_tempX < 1)
                {
                    _tempX = _targetReal;
                    _maxDo = 0;
                }
                else
                {
                    _tempX = m_hScrollRect.content.anchoredPosition.x - _tempX;
                    _maxDo--;
                }
            }
            m_hScrollRect.content.anchoredPosition = new Vector2(_tempX, m_hScrollRect.content.anchoredPosition.y);
            yield return new WaitForEndOfFrame();
        }

        // Reached only when the easing ends on its own; a move cancelled by StopAmi does not
        // restart auto swiping here.
        m_autoSwp.doing = StartCoroutine(AutoSwp());
    }

    IEnumerator AutoSwp()
    {
        // With enable false the coroutine ends at once and no further auto move is scheduled.
        if(m_autoSwp.enable)
        {
            yield return new WaitForSeconds(m_autoSwp.time);
            // Transition.Left steps back, any other value forward. The wrap keeps 0..count-1, so
            // end copies can be targets: with 3 images (count 5), slide 3 stepping right targets
            // 4, eases there, snaps to slide 1, and ChangeIndex records 1.
            int _targetInx = m_autoSwp.transition == Transition.Left ? m_preInx - 1 : m_preInx + 1;
            int _count = GetImageLoopCount();
            _targetInx = _targetInx < 0 ? _count - 1 : _targetInx;
            _targetInx = _targetInx > _count - 1 ? 0 : _targetInx;

            StartCoroutine(ChangeIndex(_targetInx));
            m_moveTo = StartCoroutine(MoveToNear(_targetInx));
        }
    }

    IEnumerator ChangeIndex(int __inx)
    {
        int _count = GetImageLoopCount();
        // A count of 2 means no images, only the two copy slots, so nothing is recorded or
        // reported.
        if(_count == 2)
        {
            yield break;
        }
        int _inx = __inx;
        // Maps end copies to the slides they mirror: 0 becomes count-2, count-1 becomes 1.
        _inx = _inx < 1 ? _count - 2 : _inx;
        _inx = _inx > _count - 2 ? 1 : _inx;
        m_preInx = _inx;
        // m_preInx is set at once, but the callback runs only after the frame ends.
        yield return new WaitForEndOfFrame();
        m_actionChange?.Invoke(m_hScrollRect.content.GetChild(_inx).gameObject, _inx);
    }

    void PushImageImmediately(Texture2D __image)
    {
        m_imagesDyn.Add(__image);
        AddImage(__image);
    }

    void AddImage(Texture2D __image)
    {
        RectTransform _container = m_hScrollRect.content;
        // The first image fills three slots: itself and both end copies.
        if(_container.childCount == 0)
        {
            BuildAnImage(__image, _container);
            BuildAnImage(__image, _container);
            BuildAnImage(__image, _container);
            return;
        }

        // Later images go just before the trailing copy, and child 0 is reloaded to mirror the new
        // last slide: children A,A,A become A,A,B,A, then child 0 shows B.
        BuildAnImage(__image, _container).SetSiblingIndex(_container.childCount - 2);
        _container.GetChild(0).GetComponent<ItemSwiperList>().LoadImage(__image);
    }

    RectTransform BuildAnImage(Texture2D __image, RectTransform __parent)
    {
        GameObject _newImage = Instantiate(Resources.Load<GameObject>("Extra/Items/SwiperList"), __parent);
        ItemSwiperList _item = _newImage.GetComponent<ItemSwiperList>();
        // Each slide is as wide as the viewport, matching the mapping x = -index * width.
        _item.SetMonoWidth(m_viewPort.rect.width);
        _item.LoadImage(__image);
        return _newImage.GetComponent<RectTransform>();
    }

    //tool

    public int GetImageLoopCount()
    {
        return m_imagesBase.Length + m_imagesDyn.Count + 2;
    }

    void StopAmi()
    {
        if (m_moveTo != null)
        {
            StopCoroutine(m_moveTo);
        }
        if (m_autoSwp.doing != null)
        {
            StopCoroutine(m_autoSwp.doing);
        }
    }

    //system

    public enum Transition
    {
        Left,
        Right
    }

    /// <summary>
    /// Auto swipe settings edited in the Inspector; doing is hidden and set at runtime.
    /// </summary>
    [System.Serializable]
    public struct AutoSwpStr
    {
        public bool         enable;
        public float        time;
        public Transition   transition;
        [HideInInspector]
        public Coroutine    doing;
    }
}
