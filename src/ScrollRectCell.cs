/*
 * A scroll rect nested inside another one that fixes each drag's direction on its first noticeable
 * move. Horizontal drags scroll this rect and fire the begin and end callbacks, while vertical
 * drags are forwarded to the parent. Begin and end drag events always go to both rects, so the
 * parent can start and finish its own gesture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System;

public class ScrollRectCell : ScrollRect
{
	//上级滑块
	public ScrollRect m_parent;
	private Vector2 m_pos;
	//0,等待拖动方向
	//1,横向拖动
	//2,纵向拖动
	private int m_type;
	private Action<PointerEventData> m_beginAction;
	private Action<PointerEventData> m_endAction;

	//设置事件
	public void SetAction( Action<PointerEventData> __beginAction, Action<PointerEventData> __endAction )
	{
		m_beginAction = __beginAction;
		m_endAction = __endAction;
	}

	//开始拖动
	public override void OnBeginDrag( PointerEventData __data )
	{
		m_pos = __data.position;
		m_type = 0;
		base.OnBeginDrag( __data );
		if( m_parent != null )
			m_parent.OnBeginDrag( __data );
	}
	//拖动进行
	public override void OnDrag( PointerEventData __data )
	{
		// Direction is fixed once per gesture. A move of 5 pixels across and 2 down from the start
		// picks horizontal, a total under 1 pixel waits for the next event, and a tie goes to the
		// parent.
		if( m_type == 0 )
		{
			Vector2 _posNext = __data.position;
			float _distanceX = Mathf.Abs( _posNext.x - m_pos.x );
			float _distanceY = Mathf.Abs( _posNext.y - m_pos.y );
			//移动的根本没动
			if( ( _distanceX + _distanceY ) < 1 )
				return;
			//横向
			if( _distanceX > _distanceY )
			{
				m_type = 1;
				if( m_beginAction != null )
					m_beginAction( __data );
				base.OnDrag( __data );
			}//纵向
			else
			{
				m_type = 2;
				if( m_parent != null )
					m_parent.OnDrag( __data );
			}
		}
		else if( m_type == 1 )
			base.OnDrag( __data );
		else if( m_type == 2 )
		{
			if( m_parent != null )
				m_parent.OnDrag( __data );
		}
	}
	//拖动完成
	public override void OnEndDrag( PointerEventData __data )
	{
		// The end callback fires only for a horizontal drag, which is the only case where the
		// begin callback fired.
		if( m_type == 1 )
		{
			if( m_endAction != null )
				m_endAction( __data );
		}
		m_type = 0;
		base.OnEndDrag( __data );
		if( m_parent != null )
			m_parent.OnEndDrag( __data );
	}

	//设置父
	public void SetParentScrollRect( ScrollRect __parent ){ m_parent = __parent; }
}
