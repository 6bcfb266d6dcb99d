/*
 * Stretches a RawImage across its parent's width, anchored at the top, and sets its height from
 * the texture's aspect ratio. When that height falls short of m_rayHeight, the image is moved down
 * by half the shortfall so it sits centred in a band of that height. Update repeats this under
 * m_auto, but only when the ratio or width changes. EditorKeepHeight does the same once, and a
 * missing texture counts as ratio 1.
 */
using UnityEngine.UI.ProceduralImage;
using UnityEngine;
using UnityEngine.UI;

public class RawImageMonoHeight : MonoBehaviour
{
	public float  m_rayHeight ;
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
										_rect.rect.width };
		if( Tools.IsSaveBuffDiffButIgnoreSmall( _current, m_saveBuff ) )
		{
			// Top-edge anchors with zero offsets make the rect span the parent width before the
			// new height is applied.
			_rect.anchorMin      = new Vector2(  0.0f, 1.0f );
			_rect.anchorMax      = new Vector2(  1.0f, 1.0f );
			_rect.offsetMin      = new Vector2(  0.0f, 0.0f );
			_rect.offsetMax      = new Vector2(  0.0f, 0.0f );
			_rect.pivot          = new Vector2(  0.5f, 1.0f );
			float _rayWidth      = _rect.rect.width ;
			// Width 400 and ratio 2 give a height of 200.
			float _height        = _rayWidth  / _current[0] ;
			if( _height < m_rayHeight )
			{
				// With m_rayHeight 300 and a height of 200, the image moves down 50 from its
				// current position.
				_rect.anchoredPosition = new Vector2( _rect.anchoredPosition.x, _rect.anchoredPosition.y - ( m_rayHeight - _height)/2 );
			}
			_rect.sizeDelta		 = new Vector2( _rect.sizeDelta.x, _height );
			m_saveBuff = _current;
		}
	}

	void Awake()
	{
		// Two entries, for the ratio and the width compared in Update.
		m_saveBuff = new float[2] { 0, 0 };
	}
	/*==================================================Public=====================================================*/
	public void SetAuto( bool __auto )
	{
		m_auto = __auto;
	}

	public void SetRayHeight( float __height )
	{
		m_rayHeight = __height;
	}

	public void EditorKeepHeight()
	{
		var _rect     = GetComponent<RectTransform>();
		var _image    = GetComponent<RawImage>();
		float  _ratio = _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f);
		_rect.anchorMin      = new Vector2(  0.0f, 1.0f );
		_rect.anchorMax      = new Vector2(  1.0f, 1.0f );
		_rect.offsetMin      = new Vector2(  0.0f, 0.0f );
		_rect.offsetMax      = new Vector2(  0.0f, 0.0f );
		_rect.pivot          = new Vector2(  0.5f, 1.0f );
		float _rayWidth      = _rect.rect.width ;
		float _height        = _rayWidth  / _ratio ;
		if( _height < m_rayHeight )
		{
			_rect.anchoredPosition = new Vector2( _rect.anchoredPosition.x, _rect.anchoredPosition.y - ( m_rayHeight - _height)/2 );
		}
		_rect.sizeDelta		 = new Vector2( _rect.sizeDelta.x, _height );
	}
	/*==================================================private====================================================*/
}
