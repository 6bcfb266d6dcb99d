using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 登录类型列表项。
/// </summary>
public class ItemLoginTypeList : MonoBehaviour
{
	public Text m_title;
	public RawImage m_image;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置菜单名。
	/// </summary>
	/// <param name="__title">标题</param>
	public void SetTitle (string __title)
	{
		m_title.text = __title;
	}

	/// <summary>
	/// 清除边框。
	/// </summary>
	public void ClearBorder ()
	{
		GetComponent<WithBorder> ().SetBorderEnable (false); 
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action<ItemLoginTypeList> __action)
	{
		// The listener is on the Button of the row root; each call adds another one.
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}

	/// <summary>
	/// 加载图像。
	/// </summary>
	/// <param name="__image">图像</param>
	public void LoadPic (Texture __image)
	{
		m_image.texture = __image; 
	}

	/// <summary>
	/// 设置颜色。
	/// </summary>
	/// <param name="__color">颜色</param>
	public void SetPicColor (Color __color)
	{
		// The colour multiplies the texture, so white keeps the picture unchanged and other
		// colours tint it.
		m_image.color = __color; 
	}
}
