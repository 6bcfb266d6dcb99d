using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 联系人列表项。
/// </summary>
public class ItemLinkManList : MonoBehaviour
{
	public Text m_message;
	public GameObject m_flag;
	public Button m_edit;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置消息。
	/// </summary>
	/// <param name="__phone">电话</param>
	/// <param name="__name">昵称</param>
	public void SetMessage (string __phone, string __name)
	{
		// Shown as the phone, followed by the name in brackets.
		m_message.text = __phone + "(" + __name + ")";
	}

	/// <summary>
	/// 设置是否删除。
	/// </summary>
	/// <param name="__flag">是否删除</param>
	public void SetFlag (bool __flag)
	{
		// Only toggles the delete marker; the row itself is not removed here.
		m_flag.SetActive (__flag); 
	}

	/// <summary>
	/// 设置编辑事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetEditAction (System.Action<ItemLinkManList> __action)
	{
		// The listener goes on the edit button, not the row; repeated calls add more listeners.
		m_edit.onClick.AddListener (delegate {
			__action (this);
		});
	}
}
