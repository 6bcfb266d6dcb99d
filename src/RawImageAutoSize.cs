/*
 * Keeps a RawImage at its texture's aspect ratio, using m_rat as the threshold. A ratio at or
 * above m_rat gets full-height anchors and a derived width; a lower ratio gets full-width anchors
 * and a derived height. With m_auto this runs in Start and again in Update only when
 * Tools.IsSaveBuffDiffButIgnoreSmall reports a change in ratio or rect size. EditorKeepSize
 * applies the same rule on demand, and a missing texture counts as ratio 1.
 */
using UnityEngine.UI.ProceduralImage;
using UnityEngine;
using UnityEngine.UI;

public class RawImageAutoSize : MonoBehaviour
{
	public bool   m_auto;
	public float  m_rat ;

	private float[] m_saveBuff ;
	/*===================================================Unity=====================================================*/
	void Start()
	{
		Update();
	}

	void Update()
	{
		if( !m_auto )
		{
			return;
		}
		var _rect     = GetComponent<RectTransform>();
		var _image    = GetComponent<RawImage>();
		float[] _current = new float[3]{ _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f),
									_rect.rect.width,
									_rect.rect.height };
		if( Tools.IsSaveBuffDiffButIgnoreSmall( _current, m_saveBuff ) )
		{
			if( _current[0] >= m_rat )
			{
				SetWidth( _current[0] );
			}
			else
			{
				SetHeight( _current[0] );
			}
			m_saveBuff = _current;
		}
	}

	void Awake()
	{
		m_saveBuff = new float[3] { 0, 0, 0 };
		// A non-positive m_rat falls back to 1, as in SetRat.
		m_rat      = m_rat <= 0 ? 1 : m_rat ;
	}
	/*==================================================Public=====================================================*/
	public void EditorKeepSize()
	{
		var _image    = GetComponent<RawImage>();
		float _rat    = _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f);
		if( _rat >= m_rat )
		{
			SetWidth( _rat );
		}
		else
		{
			SetHeight( _rat );
		}
	}

	public void SetAuto( bool __auto )
	{
		m_auto = __auto;
	}

	public void SetRat( float __rat )
	{
		m_rat = __rat <= 0 ? 1 : __rat ;
	}

	public float GetRat()
	{
		return m_rat;
	}
	/*==================================================private====================================================*/
	// rat > 0
	private void SetWidth( float __rat )
	{
		var _rect = GetComponent<RectTransform>();
		// Zeroing sizeDelta before the anchors change makes the rect span its parent's height, so
		// rect.height below is that height; height 300 and ratio 2 give width 600.
		_rect.sizeDelta = new Vector2( 0, 0 );
		_rect.anchorMin = new Vector2( 0.5f, 0.0f );
		_rect.anchorMax = new Vector2( 0.5f, 1.0f );
		_rect.sizeDelta = new Vector2( _rect.rect.height * __rat, _rect.sizeDelta.y );
	}

	// rat > 0
	private void SetHeight( float __rat )
	{
		var _rect = GetComponent<RectTransform>();
		// In the same way, the rect spans the parent's width first; width 400 and ratio 0.5 give
		// height 800.
		_rect.sizeDelta = new Vector2( 0, 0 );
		_rect.anchorMin = new Vector2( 0.0f, 0.5f );
		_rect.anchorMax = new Vector2( 1.0f, 0.5f );
		_rect.sizeDelta = new Vector2( _rect.sizeDelta.x, _rect.rect.width / __rat );
	}
}
