using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分享活动盒子数组列表项。
/// </summary>
public class ItemShareArrayBoxList : MonoBehaviour
{
	/// <summary>
	/// 数据字符串。
	/// </summary>
	[System.Serializable]
	public struct DatStr
	{
		/// <summary>
		/// text shows the trimmed copy, while value keeps the full string for the getters.
		/// </summary>
		public Text text;
		[HideInInspector]
		public string value;
	}

	public DatStr m_title; //标题
	public DatStr m_detail; //介绍
	public RawImage m_image; //图片

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 加载图片。
	/// </summary>
	/// <param name="__id">文章ID</param>
	public void LoadPic (string __id)
	{
		// The picture path is temp_share/<id>/title/c/01.jpg. The texture arrives later through
		// the coroutine.
		StartCoroutine (HttpLoad. DynImage (ConfigMain.GetWebOtherFile ("temp_share/" + __id + "/title/c/01.jpg"), __texture => {
			m_image.texture = __texture;
		}, 3600));
	}

	/// <summary>
	/// 设置标题。
	/// </summary>
	/// <param name="__title">标题</param>
	public void SetTitle (string __title)
	{
		// The visible title is cut to 8; the full text is kept in value.
		m_title.text.text = Tools.FixString (__title, 8);
		m_title.value = __title;
	}

	/// <summary>
	/// 获取标题。
	/// </summary>
	/// <returns>标题</returns>
	public string GetTitle ()
	{
		return m_title.value;
	}

	/// <summary>
	/// 设置介绍。
	/// </summary>
	/// <param name="__detail">介绍</param>
	public void SetDetail (string __detail)
	{
		// The visible detail is cut to 32; the full text is kept in value.
		m_detail.text.text = Tools.FixString (__detail, 32);
		m_detail.value = __detail;
	}

	/// <summary>
	/// 获取介绍。
	/// </summary>
	/// <returns>介绍</returns>
	public string GetDetail ()
	{
		return m_detail.value;
	}

	/// <summary>
	/// 获取图片。
	/// </summary>
	/// <returns>图片</returns>
	public Texture2D GetPic ()
	{
		// Null when no texture has loaded yet or it is not a Texture2D.
		return m_image.texture as Texture2D;
	}
		
	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action<ItemShareArrayBoxList> __action)
	{
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}
}
