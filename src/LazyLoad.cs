/*
 * Calls a load callback for each registered object whose RectTransform overlaps the visible band
 * of this object's ScrollRect, but only once scrolling or list changes have settled. A scroll
 * event sets m_try to 1, and a change in the list count since the last check also starts the
 * count. Update then moves m_try to 2 and counts up for m_lazy frames before it runs ScrollUpdate
 * and resets m_try to 0. SetLoad supplies the callback, and nothing runs until StartTask is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LazyLoad : MonoBehaviour
{
	/// <summary>
	/// Extra frames to wait once m_try reaches 2; with 3, the frames at m_try 2, 3 and 4 only
	/// increment it, and the check runs when m_try is 5.
	/// </summary>
	public int     m_lazy;

	private List<GameObject>   m_list;
	private int    m_try;
	private int    m_preCount;
	private bool   m_enable;
	private Action<GameObject> m_action;

	/*===================================================Unity=====================================================*/
	void Start()
	{
		var _scrollRect = GetComponent<ScrollRect>();
		_scrollRect.onValueChanged.AddListener(delegate (Vector2 __pos) {
			m_try = 1;
		});
	}

	void Update()
	{
		if( !m_enable )
		{
			return;
		}
		if( m_try >= 2 )
		{
			if( (m_try - 2) < m_lazy )
			{
				++m_try;
				return;
			}
			ScrollUpdate();
			m_try = 0;
		}
		else if( m_try == 1 || m_list.Count != m_preCount )
		{
			m_try = 2;
		}
	}

	void Awake()
	{
		m_try    = 0;
		m_enable = false;
		m_list   = new List<GameObject>();
		m_preCount = 0;
	}
	/*==================================================Public=====================================================*/
	public void SetLoad( Action<GameObject> __action )
	{
		m_action = __action;
	}

	public void StartTask()
	{
		m_enable = true;
	}

	public void StopTask()
	{
		m_enable = false;
	}

	public void Add( GameObject __obj )
	{
		m_list.Add( __obj );
	}

	public void Del( GameObject __obj )
	{
		// Removal is put off to the end of the frame, so an object deleted now is still in the
		// list for any check in this frame.
		StartCoroutine( DelNext( __obj ) );
	}
	/*==================================================private====================================================*/
	private void ScrollUpdate()
	{
		var _scrollRect = GetComponent<ScrollRect>();
		// Storing the count lets Update notice later additions or removals and schedule another
		// pass.
		m_preCount = m_list.Count;
		for( int i = 0 ; i < m_list.Count ; ++i )
		{
			var _rect = m_list[i]?.GetComponent<RectTransform>();
			if( !_rect )
			{
				continue;
			}
			var _viewHeight = ControllerMain.GetScalerHeight() ;
			var _target = _scrollRect.viewport.InverseTransformPoint( _rect.position );
			var _distance = _rect.rect.height / 2 ;
			var _up = _target.y + _distance ;
			var _down = _target.y - _distance ;
			// An item counts as visible when its vertical span overlaps the band from 0 down to
			// -_viewHeight in the viewport's local coordinates; items wholly above or below are
			// skipped.
			if( _up > -_viewHeight && _down < 0 )
			{
				m_action?.Invoke( m_list[i] );
			}
		}
	}

	private IEnumerator DelNext( GameObject __obj )
	{
		yield return new WaitForEndOfFrame();
		m_list.Remove( __obj );
	}
}
