using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 位置信息设置列表项。
/// </summary>
public class ItemLocSettingList : MonoBehaviour
{
	public Text m_title; //菜单名
	public Text m_detail; //介绍
	public Button m_submit; //发表按钮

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
	/// 设置介绍。
	/// </summary>
	/// <param name="__detail">介绍</param>
	public void SetDetail (string __detail)
	{
		m_detail.text = __detail;
	}

	/// <summary>
	/// 设置发表事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetSubmitAction (System.Action<ItemLocSettingList> __action)
	{
		// Only the submit button is wired, so taps elsewhere on the row do nothing here. Each call
		// adds one more listener.
		m_submit.onClick.AddListener (delegate {
			__action (this);
		});
	}
}
