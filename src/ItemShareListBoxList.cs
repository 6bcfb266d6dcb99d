/*
 * Shows one share entry as a clickable picture: LoadPic fetches an article's title image over HTTP
 * by its ID, and SetAction passes clicks on the entry to the caller's handler.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分享活动列表盒子列表项。
/// </summary>
public class ItemShareListBoxList : MonoBehaviour
{
	public RawImage m_image; //图像

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置图像。
	/// </summary>
	/// <param name="__id">文章ID</param>
	public void LoadPic (string __id)
	{
		// The texture is set later, when the download coroutine calls back, so the entry can
		// appear before its picture.
		StartCoroutine (HttpLoad. DynImage (ConfigMain.GetWebOtherFile ("temp_share/" + __id + "/title/c/01.jpg"), __texture => {
			m_image.texture = __texture;
		}, 3600));
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action<ItemShareListBoxList> __action)
	{
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}
}
