/*
 * Extends the UI button with two optional timers that start on pointer down: a long-press timer
 * and a long-drag timer. Either one sets m_enable once its delay has passed. Until then, drags go
 * to the optional ScrollRect and cancel both timers, so a quick swipe scrolls the list and does
 * not arm the button. After a timer fires, drags go to the long-drag callbacks instead. Releasing
 * the pointer stops the timers, and the click is swallowed if a timer fired or a drag began.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;

public class ButtonLong : Button, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public ScrollRect m_scrollRect;
	/// <summary>
	/// Set by OnBeginDrag and cleared on each press; its only use is to suppress the click that
	/// follows a drag.
	/// </summary>
	private bool m_drag;
	/// <summary>
	/// True once either timer has elapsed during the current press; it switches drag routing from
	/// the scroll rect to the long-drag callbacks.
	/// </summary>
	private bool m_enable;
	//长按计时
	private TouchStr m_longTouch;
	//长拖计时
	private DragStr m_longDrag;

	//设置滑块
	public void SetScrollRect( ScrollRect __scrollRect ){ m_scrollRect = __scrollRect; }
	public ScrollRect GetScrollRect(){ return m_scrollRect; }
	//设置长按
	public void LongTouchAction( Action<PointerEventData> __actionBegin, Action<PointerEventData> __actionEnd, float __time )
	{
		m_longTouch.actionBegin = __actionBegin;
		m_longTouch.actionEnd = __actionEnd;
		m_longTouch.sec = __time;
	}
	//设置长拖
	public void LongDragAction( Action<PointerEventData> __actionBegin, Action<PointerEventData> __actionDrag, Action<PointerEventData> __actionEnd, float __time )
	{
		m_longDrag.actionBegin = __actionBegin;
		m_longDrag.actionDrag = __actionDrag;
		m_longDrag.actionEnd = __actionEnd;
		m_longDrag.sec = __time;
	}
	//按钮按下
	public override void OnPointerDown( PointerEventData __data )
	{
		base.OnPointerDown( __data );
		m_enable = false;
		m_drag = false;
		// A timer starts only when its begin callback is set, so with neither setter called
		// m_enable stays false and the button acts as a plain button.
		if( m_longTouch.actionBegin != null )
			m_longTouch.iem = StartCoroutine( TouchDown(__data) );
		if( m_longDrag.actionBegin != null )
			m_longDrag.iem = StartCoroutine( DragDown(__data) );
	}
	//按钮抬起
	public override void OnPointerUp( PointerEventData __data )
	{
		base.OnPointerUp( __data );
		// The timers are stopped on release so a long press cannot start for a touch that has
		// already ended; released before any timer fired, nothing more runs.
		StopAllLongIEM();
		// The drag timer also sets m_enable, so the long-touch end callback can run after a long
		// drag even though no long-touch begin callback fired.
		if( m_enable == false )
		{
			return;
		}
		if( m_longTouch.actionEnd != null )
			m_longTouch.actionEnd( __data );
	}
	//按钮点击
	public override void OnPointerClick( PointerEventData __data )
	{
		if( m_enable || m_drag )
			return;
		base.OnPointerClick( __data );
	}
	//开始拖动
	public void OnBeginDrag( PointerEventData __data )
	{
		// A drag that starts before any timer fires counts as a scroll, and stopping the timers
		// here keeps the press from turning long partway through the scroll.
		if( m_enable == false )
		{
			if( m_scrollRect != null )
				m_scrollRect.OnBeginDrag( __data );
			StopAllLongIEM();
		}
		else
		{
			if( m_longDrag.actionBegin != null )
				m_longDrag.actionBegin( __data );
		}
		m_drag = true;
	}
	//拖动着
	public void OnDrag( PointerEventData __data )
	{
		if( m_enable == false )
		{
			if( m_scrollRect != null )
				m_scrollRect.OnDrag( __data );
		}
		else
		{
			if( m_longDrag.actionDrag != null )
				m_longDrag.actionDrag( __data );
		}
	}
	//拖动完成
	public void OnEndDrag( PointerEventData __data )
	{
		if( m_enable == false )
		{
			if( m_scrollRect != null )
				m_scrollRect.OnEndDrag( __data );
		}
		else
		{
			if( m_longDrag.actionEnd != null )
				m_longDrag.actionEnd( __data );
		}
	}

	//长按计时
	private IEnumerator TouchDown( PointerEventData __data )
	{
		yield return new WaitForSeconds( m_longTouch.sec );
		if( m_longTouch.actionBegin != null )
			m_longTouch.actionBegin( __data );
		// Set after the callback, so actionBegin still sees m_enable as false.
		m_enable = true;
	}
	//拖动计时
	private IEnumerator DragDown( PointerEventData __data )
	{
		yield return new WaitForSeconds( m_longDrag.sec );
		m_enable = true;
	}
	private void StopAllLongIEM()
	{
		if( m_longTouch.iem != null )
			StopCoroutine( m_longTouch.iem );
		if( m_longDrag.iem != null )
			StopCoroutine( m_longDrag.iem );
	}

	//*******************************************

	struct TouchStr
	{
		public Action<PointerEventData> actionBegin;
		public Action<PointerEventData> actionEnd;
		public float sec;
		public Coroutine iem;
	}

	struct DragStr
	{
		public Action<PointerEventData> actionBegin;
		public Action<PointerEventData> actionDrag;
		public Action<PointerEventData> actionEnd;
		public float sec;
		public Coroutine iem;
	}
}
