/*
 * Adds pull-past-the-edge triggers to a vertical ScrollRect and passes drag events to a parent
 * ScrollRect. While m_auto is on, each value change arms the bottom or top trigger (enType 0 to 1)
 * when the content is pulled past an edge by more than m_happenHeight or m_tappenHeight, and the
 * pull is clamped by m_tb. When the drag ends, an armed trigger runs its action and goes to -1.
 * With autoNext, Continue returns it to 0 after m_waitFor seconds; otherwise FastStart must be
 * called. Drags also go to m_parent and to its own ScrollRectHelper, if it has one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollRectHelper : MonoBehaviour, IBeginDragHandler
	, IEventSystemHandler
	, IDragHandler
	, IEndDragHandler
{
	private struct MasterStr	// enType : -1 means disable ,  0 means need check waiting for next call , 1 means execute
	{
		/// <summary>
		/// When set, scrolling back into range before release disarms the trigger (1 back to 0).
		/// </summary>
		public bool      cancle;
		/// <summary>
		/// When set, the trigger re-enables itself m_waitFor seconds after firing.
		/// </summary>
		public bool      autoNext;
		public Action    action;
		public int       enType;

	}

	public ScrollRect m_parent;
	public bool       m_auto;
	public float      m_happenHeight;
	public float      m_tappenHeight;
	public float      m_waitFor;
	public Vector2    m_tb;		// x : too big when scrolling the scroll;  y : scroll the scroll a little back because of the m_tb.x's adjusting.

	private MasterStr m_bottom;
	private MasterStr m_top;
	/*===================================================Unity=====================================================*/
	void Start()
	{
		var _scrollRect = GetComponent<ScrollRect>();
		_scrollRect.onValueChanged.AddListener(delegate (Vector2 __pos) {
			if( !m_auto )
			{
				return;
			}
			// Scroll range; content 1000 and viewport 600 give 400, so with m_happenHeight 50 the
			// bottom arms once y passes 450, and only when the content is taller than the
			// viewport.
			float _viewDistense = _scrollRect.content.rect.height - _scrollRect.viewport.rect.height;
			if( _viewDistense < (_scrollRect.content.anchoredPosition.y - m_happenHeight) && _viewDistense > 0 )
			{
				m_bottom.enType = m_bottom.enType == 0 ? 1 : m_bottom.enType;
			}
			else if( (_scrollRect.content.anchoredPosition.y + m_tappenHeight) < 0 )
			{
				m_top.enType = m_top.enType == 0 ? 1 : m_top.enType;
			}
			else
			{
				// Only one trigger is disarmed per change, bottom first.
				if( m_bottom.cancle && m_bottom.enType == 1 )
				{
					m_bottom.enType = 0;
				}
				else if( m_top.cancle && m_top.enType == 1 )
				{
					m_top.enType = 0;
				}
			}
			// A content shorter than the viewport counts as range 0; y is then kept between
			// -m_tb.x and the range plus m_tb.y.
			_viewDistense = _viewDistense < 0 ? 0 : _viewDistense;
			if( _scrollRect.content.anchoredPosition.y < -m_tb.x )
			{
				_scrollRect.content.anchoredPosition = new Vector2( _scrollRect.content.anchoredPosition.x, -m_tb.x );
			}
			else if( _scrollRect.content.anchoredPosition.y > _viewDistense + m_tb.y )
			{
				_scrollRect.content.anchoredPosition = new Vector2( _scrollRect.content.anchoredPosition.x, _viewDistense + m_tb.y );
			}
		});
	}

	void Update()
	{
	}

	void Awake()
	{
		m_bottom.enType = 0;
		m_top.enType = 0;
	}
	/*=================================================Interface===================================================*/
	public void OnBeginDrag( PointerEventData __data )
	{
		if( m_parent != null )
		{
			m_parent.OnBeginDrag( __data );
			m_parent.GetComponent<ScrollRectHelper>()?.OnBeginDrag( __data );
		}
	}

	public void OnDrag( PointerEventData __data )
	{
		if( m_parent != null )
		{
			m_parent.OnDrag( __data );
			m_parent.GetComponent<ScrollRectHelper>()?.OnDrag( __data );
		}
	}

	public void OnEndDrag( PointerEventData __data )
	{
		if( m_parent != null )
		{
			m_parent.OnEndDrag( __data );
			m_parent.GetComponent<ScrollRectHelper>()?.OnEndDrag( __data );
		}
		// At most one trigger fires per drag end, bottom first.
		if( m_bottom.enType == 1 )
		{
			m_bottom.action?.Invoke();
			m_bottom.enType = -1;
			if( m_bottom.autoNext )
			{
				Continue( true );
			}
		}
		else if( m_top.enType == 1 )
		{
			m_top.action?.Invoke();
			m_top.enType = -1;
			if( m_top.autoNext )
			{
				Continue( false );
			}
		}
	}
	/*==================================================Public==================================================*/
	public void SetToBottom( Action __action, bool __canCancle = false, bool __autoNext = false )
	{
		m_bottom.action   = __action;
		m_bottom.cancle   = __canCancle;
		m_bottom.autoNext = __autoNext;
	}

	public void SetToTop( Action __action, bool __canCancle = true, bool __autoNext = true )
	{
		m_top.action   = __action;
		m_top.cancle   = __canCancle;
		m_top.autoNext = __autoNext;
	}

	public void FastStop( bool __isBottom = true )
	{
		if( __isBottom )
		{
			m_bottom.enType = -1;
		}
		else
		{
			m_top.enType = -1;
		}
	}

	public void FastStart( bool __isBottom = true)
	{
		if( __isBottom )
		{
			m_bottom.enType = 0;
		}
		else
		{
			m_top.enType = 0;
		}
	}

	public void Continue( bool __isBottom = true )
	{
		StartCoroutine( ContinueNext( __isBottom ) );
	}
	/*=================================================private==================================================*/
	private IEnumerator ContinueNext( bool __isBottom )
	{
		yield return new WaitForSeconds( m_waitFor );
		// Returns the trigger to 0 rather than 1, so it fires again only after another pull past
		// the edge.
		FastStart( __isBottom );
	}
}
