/*
 * Builds a horizontally paged picture viewer inside a vertical ScrollRect. At Start it
 * instantiates a content prefab and links its ScrollRectCell to m_vScrollRect; at frame end it
 * adds one item per base texture and then sets m_init. When a drag ends, the content snaps to the
 * nearest page, or one page further in the drag direction when the nearest page is the current
 * one. A new page is reported through the SetChange callback. Page i sits at x = -i times the
 * viewport width. Until m_init is set, PushImage, ReplaceImage and SwitchTo wait for frame end.
 * With m_auto, Update resizes items and content when the viewport size or image count changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class PictureLook : MonoBehaviour
{
	public bool            m_auto;
	public ScrollRect      m_vScrollRect;
	public RectTransform   m_viewPort;
	public Texture2D[]     m_imagesBase;

	private ScrollRectCell m_hScrollRect;
	private List<Texture2D> m_imagesDyn;
	private bool           m_init;
	private Coroutine      m_moveTo;
	private float[]        m_saveBuff;	// rect.width rect.height count
	/// <summary>
	/// Current page index. It is -1 until ChangeIndex first sets it, and Update uses -1 to derive
	/// the starting page from the content position.
	/// </summary>
	private int            m_preInx;

	private Action<GameObject,int> m_actionChange;
	/*===================================================Unity=====================================================*/
	void Start()
	{
		var _rect    = GetComponent<RectTransform>();
		var _content = Instantiate( Resources.Load<GameObject>( "Extra/ScrollWaptContent"), _rect );
		// As first sibling the content is drawn behind this object's other children.
		_content.transform.SetAsFirstSibling();
		_content.GetComponent<ScrollWaptContent>().SetHeight( m_viewPort.rect.height );
		m_hScrollRect = _content.GetComponent<ScrollRectCell>();
		m_hScrollRect.SetParentScrollRect( m_vScrollRect );
		m_hScrollRect.SetAction( delegate( PointerEventData __data ) {
			// Stops any running snap, so a new drag is not pulled back by MoveToNear.
			StopAmi();
		}, delegate( PointerEventData __data ) {
			Vector2 _checkPos = m_hScrollRect.content.anchoredPosition;
			// Snaps only while the content lies strictly between its first and last page
			// positions; with viewport width 400 and 3 images (content width 1200), x must be
			// between -800 and 0.
			if( _checkPos.x < 0 && _checkPos.x > m_viewPort.rect.width - m_hScrollRect.content.rect.width )
			{
				// Rounds to the nearest page: x = -500 with width 400 gives floor(1.25 + 0.5) = 1.
				int _inx = (int)Mathf.Floor( (-m_hScrollRect.content.anchoredPosition.x / m_viewPort.rect.width) + 0.5f );
				// If rounding lands on the current page, a leftward drag (negative delta) still
				// moves one page on and a rightward drag one page back, staying within 0 and the
				// last index.
				if( __data.delta.x < 0 && _inx < (GetImageCount() - 1) && m_preInx == _inx )
				{
					++_inx;
				}
				else if( __data.delta.x > 0 && _inx > 0 && m_preInx == _inx )
				{
					--_inx;
				}
				if( m_preInx != _inx )
				{
					StartCoroutine( ChangeIndex( _inx ) );
				}
				// Kept in m_moveTo so StopAmi can cancel it.
				m_moveTo = StartCoroutine( MoveToNear( _inx ) );
			}
		});

		StartCoroutine( AddImageNext() );
	}

	void Update()
	{
		if( m_auto )
		{
			float[] _current = new float[3]{  	m_viewPort.rect.width,
										m_viewPort.rect.height,
										GetImageCount() };
			if( Tools.IsSaveBuffDiffButIgnoreSmall( _current, m_saveBuff ) )
			{
				RectTransform _content = m_hScrollRect.content;
				m_hScrollRect.GetComponent<ScrollWaptContent>().SetHeight( _current[1] );
				for( int i = 0 ; i < _content.childCount ; ++i )
				{
					_content.GetChild( i ).GetComponent<ItemPictureLookList>().SetMonoHeight( _current[1] );
				}
				// Content width is the viewport width times the image count, e.g. 400 times 3 =
				// 1200.
				_content.sizeDelta = new Vector2( _current[0] * _current[2], _content.sizeDelta.y );
				// ChangeIndex sets m_preInx before its first yield, so the offset below already
				// uses the new index; with no images it leaves m_preInx at -1.
				if( m_preInx == -1 )
				{
					int _index = (int)Mathf.Floor( (-_content.anchoredPosition.x / m_viewPort.rect.width) + 0.5f );
					StartCoroutine( ChangeIndex( _index ) );
				}
				float _offset = -m_preInx * m_viewPort.rect.width;
				_content.anchoredPosition = new Vector2( _offset, _content.anchoredPosition.y );
				m_saveBuff = _current;
			}
		}
	}

	void Awake()
	{
		m_hScrollRect   = null;
		m_imagesDyn     = new List<Texture2D>();
		m_saveBuff      = new float[3];
		m_preInx        = -1;
	}
	/*==================================================Public=====================================================*/
	public int GetBaseCount()
	{
		return m_imagesBase.Length;
	}

	public int GetDynCount()
	{
		return m_imagesDyn.Count;
	}

	public int GetImageCount()
	{
		return m_imagesBase.Length + m_imagesDyn.Count ;
	}

	/// <summary>
	/// Until the base images are in the content, the work waits until frame end.
	/// </summary>
	public void PushImage( Texture2D __image = null )
	{
		if( !m_init )
		{
			StartCoroutine( PushImageNext( __image ) );
		}
		else
		{
			PushImageImmediately( __image );
		}
	}

	public void ReplaceImage( Texture2D __image, int __inx )
	{
		if( !m_init )
		{
			StartCoroutine( ReplaceImageNext( __image, __inx ) );
		}
		else
		{
			ReplaceImageImmediately( __image, __inx );
		}
	}

	public void SwitchTo( int __inx )
	{
		if( !m_init )
		{
			StartCoroutine( SwitchToNext( __inx ) );
		}
		else
		{
			SwitchToImmediately( __inx );
		}
	}

	public void SetChange( Action<GameObject,int> __action )		// call back the target and the index
	{
		m_actionChange = __action;
	}

	public void SetAuto( bool __auto )
	{
		m_auto = __auto;
	}
	/*==================================================private====================================================*/
	// when switch picture is low then others, this maybe useful
	private IEnumerator SwitchToNext( int __inx )
	{
		yield return new WaitForEndOfFrame();
		SwitchToImmediately( __inx );
	}

	private IEnumerator PushImageNext( Texture2D __image )
	{
		yield return new WaitForEndOfFrame();
		PushImageImmediately( __image );
	}

	private IEnumerator ReplaceImageNext( Texture2D __image, int __inx )
	{
		yield return new WaitForEndOfFrame();
		ReplaceImageImmediately( __image, __inx );
	}

	private IEnumerator AddImageNext()
	{
		yield return new WaitForEndOfFrame();
		int _length = m_imagesBase.Length;
		for( int i = 0 ; i < _length ; ++i )
		{
			AddImage( m_imagesBase[i] );
		}
		m_init = true;
	}

	private IEnumerator MoveToNear( int __inx )
	{
		// Caps the snap at 50 frames, so the content can stop short of the target.
		int _maxDo = 50;
		float _target = -__inx * m_viewPort.rect.width;
		m_hScrollRect.StopMovement();
		while( m_hScrollRect.content.anchoredPosition.x != _target && _maxDo > 0 )
		{
			float _xPos = _target;
			if( m_hScrollRect.content.anchoredPosition.x < _target )
			{
				_xPos  = _target - m_hScrollRect.content.anchoredPosition.x;
				// Each frame covers a third of the remaining gap and jumps to the target once the
				// gap is under 3; a gap of 90 moves 30, then 20, then about 13.3, and so on.
				_xPos  = _xPos < 1 ? 0 : _xPos / 3;
				_xPos  = _xPos < 1 ? _target : m_hScrollRect.content.anchoredPosition.x + _xPos;
			}
			else
			{
				_xPos  = m_hScrollRect.content.anchoredPosition.x - _target;
				_xPos  = _xPos < 1 ? 0 : _xPos / 3;
				_xPos  = _xPos < 1 ? _target : m_hScrollRect.content.anchoredPosition.x - _xPos;
			}
			m_hScrollRect.content.anchoredPosition = new Vector2( _xPos, m_hScrollRect.content.anchoredPosition.y );
			--_maxDo;
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator ChangeIndex( int __inx )
	{
		int _imageCount = GetImageCount();
		if( _imageCount == 0)
		{
			yield break;
		}
		int _inx = __inx;
		// Out-of-range indices wrap: -1 becomes the last index, and one past the last becomes 0.
		_inx = _inx < 0 ? _imageCount - 1 : _inx;
		_inx = _inx > _imageCount - 1 ? 0 : _inx;
		// The index is stored before the frame-end wait, but the callback fires after it, with the
		// content child at that index.
		m_preInx = _inx;
		yield return new WaitForEndOfFrame();
		m_actionChange?.Invoke( m_hScrollRect.content.GetChild( _inx ).gameObject, _inx );
	}

	private void PushImageImmediately( Texture2D __image )
	{
		// The texture is also kept in m_imagesDyn, so GetImageCount includes it.
		m_imagesDyn.Add( __image );
		AddImage( __image );
	}

	private void ReplaceImageImmediately( Texture2D __image, int __inx )
	{
		if( __inx < 0 || __inx >= GetImageCount() )
		{
			return;
		}
		// The index addresses the content's child directly; out-of-range indices were rejected
		// above.
		m_hScrollRect.content.GetChild( __inx ).GetComponent<ItemPictureLookList>().LoadImage( __image );
	}

	private void SwitchToImmediately( int __inx )
	{
		if( __inx < 0 || __inx >= GetImageCount() )
		{
			return;
		}
		var _content = m_hScrollRect.content;
		float _offset = -__inx * m_viewPort.rect.width;
		// Jumps straight to the page with no animation, unlike the drag snap.
		_content.anchoredPosition = new Vector2( _offset, _content.anchoredPosition.y );
		if( m_preInx != __inx )
		{
			StartCoroutine( ChangeIndex( __inx ) );
		}
	}

	private void AddImage( Texture2D __image )
	{
		var _content = m_hScrollRect.content;
		var _obj= Instantiate( Resources.Load<GameObject>( "Extra/Items/PictureLookList" ), _content );
		var _script = _obj.GetComponent<ItemPictureLookList>();
		// Each item gets the viewport height when it is created; Update reapplies the height later
		// if the viewport changes.
		_script.SetMonoHeight( m_viewPort.rect.height );
		_script.LoadImage( __image );
	}

	private void StopAmi()
	{
		if( m_moveTo != null )
		{
			StopCoroutine( m_moveTo );
		}
	}
}
