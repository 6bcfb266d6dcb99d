/*
 * Stretches a RawImage across its parent's height, anchored at the left edge, and sets its width
 * from the texture's aspect ratio. When that width falls short of m_rayWidth, the image is moved
 * right by half the shortfall so it sits centred in a band of that width. Update repeats this
 * under m_auto, but only when the ratio or height changes. EditorKeepWidth does the same once, and
 * a missing texture counts as ratio 1.
 */
using UnityEngine.UI.ProceduralImage;
using UnityEngine;
using UnityEngine.UI;

public class RawImageMonoWidth : MonoBehaviour
{
	public float  m_rayWidth ;
	public bool   m_auto ;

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
		float[] _current = new float[2]{    _image.texture == null ? 1 : _image.texture.width  / (_image.texture.height * 1.0f),
										_rect.rect.height };
		if( Tools.IsSaveBuffDiffButIgnoreSmall( _current, m_saveBuff ) )
		{
			// Left-edge anchors with zero offsets make the rect span the parent height before the
			// new width is applied.
			_rect.anchorMin      = new Vector2(  0.0f, 0.0f );
			_rect.anchorMax      = new Vector2(  0.0f, 1.0f );
			_rect.offsetMin      = new Vector2(  0.0f, 0.0f );
			_rect.offsetMax      = new Vector2(  0.0f, 0.0f );
			_rect.pivot          = new Vector2(  0.0f, 0.5f );
			float _rayHeight     = _rect.rect.height ;
			// Height 300 and ratio 0.5 give a width of 150.
			float _width         = _rayHeight * _current[0] ;
			if( _width < m_rayWidth )
			{
				// With m_rayWidth 250 and a width of 150, the image moves right 50 from its
				// current position.
				_rect.anchoredPosition = new Vector2( _rect.anchoredPosition.x + ( m_rayWidth - _width )/2 , _rect.anchoredPosition.y );
			}
			_rect.sizeDelta		 = new Vector2( _width, _rect.sizeDelta.y );
			m_saveBuff = _current;
		}
	}

	void Awake()
	{
		// Two entries, for the ratio and the height compared in Update.
		m_saveBuff = new float[2] { 0, 0 };
	}
	/*==================================================Public=====================================================*/
	public void SetAuto( bool __auto )
	{
		m_auto = __auto;
	}

	public void SetRayWidth( float __width )
	{
		m_rayWidth = __width;
	}

	public void EditorKeepWidth()
	{
		var _rect     = GetComponent<RectTransform>();
		var _image    = GetComponent<RawImage>();
		float  _ratio = _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f);
		_rect.anchorMin      = new Vector2(  0.0f, 0.0f );
		_rect.anchorMax      = new Vector2(  0.0f, 1.0f );
		_rect.offsetMin      = new Vector2(  0.0f, 0.0f );
		_rect.offsetMax      = new Vector2(  0.0f, 0.0f );
		_rect.pivot          = new Vector2(  0.0f, 0.5f );
		float _rayHeight     = _rect.rect.height ;
		float _width         = _rayHeight * _ratio ;
		if( _width < m_rayWidth )
		{
			_rect.anchoredPosition = new Vector2( _rect.anchoredPosition.x + ( m_rayWidth - _width )/2 , _rect.anchoredPosition.y );
		}
		_rect.sizeDelta		 = new Vector2( _width, _rect.sizeDelta.y );
	}
	/*==================================================private====================================================*/
}
