/*
 * Sizes a RawImage to fit inside the m_rect box while keeping its texture's aspect ratio. With
 * m_auto, Start and Update recompute it whenever the ratio or the box changes.
 */
using UnityEngine.UI.ProceduralImage;
using UnityEngine;
using UnityEngine.UI;

public class RawImageFitInBox : MonoBehaviour
{
	public bool   m_auto;
	public Vector2  m_rect ;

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
		var _image   = GetComponent<RawImage>();
		float[] _current = new float[3]{ _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f),
										m_rect.x, m_rect.y };
		if( Tools.IsSaveBuffDiffButIgnoreSmall( _current, m_saveBuff ) )
		{
			float _boxRat = m_rect.x / m_rect.y;
			// A texture relatively wider than the box fills the box width; otherwise it fills the
			// box height. For a 400 by 300 box, a 2:1 texture gives 400 by 200 and a 1:2 texture
			// gives 150 by 300.
			GetComponent<RectTransform>().sizeDelta = _current[0] >= _boxRat ?
														new Vector2( m_rect.x, m_rect.x / _current[0] ) :
														new Vector2( m_rect.y * _current[0], m_rect.y );
			m_saveBuff = _current;
		}
	}

	void Awake()
	{
		m_saveBuff = new float[3] { 0, 0, 0 };
	}
	/*==================================================Public=====================================================*/
	public void EditorKeepFitIn()
	{
		var _image   = GetComponent<RawImage>();
		// Without a texture this leaves the size untouched, whereas Update treats that case as
		// ratio 1.
		if( _image.texture == null )
		{
			return;
		}
		float _boxRat = m_rect.x / m_rect.y;
		float _imageRat = _image.texture == null ? 1 : _image.texture.width / (_image.texture.height * 1.0f);
		GetComponent<RectTransform>().sizeDelta = _imageRat >= _boxRat ?
													new Vector2( m_rect.x, m_rect.x / _imageRat ) :
													new Vector2( m_rect.y * _imageRat, m_rect.y );
	}

	public void SetAuto( bool __auto )
	{
		m_auto = __auto;
	}

	public void SetRect( Vector2 __rect )
	{
		m_rect = __rect;
	}
	/*==================================================private====================================================*/
}
