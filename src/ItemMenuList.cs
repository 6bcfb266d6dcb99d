using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 菜单列表项。
/// </summary>
public class ItemMenuList : MonoBehaviour
{
	public Text m_title; //菜单名
	public RawImage m_image; //菜单图像
	public Button m_button; //菜单按钮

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
	/// 设置事件。
	/// </summary>
	/// <param name="__aciton">事件</param>
	public void SetAction (System.Action <ItemMenuList> __aciton)
	{
		// Hooks m_button rather than a Button on the row root. Every call adds another listener.
		m_button.onClick.AddListener (delegate {
			__aciton (this);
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
}
