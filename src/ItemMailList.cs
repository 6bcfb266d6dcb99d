using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 消息列表项。
/// </summary>
public class ItemMailList : MonoBehaviour
{
	public Text m_title;
	public Text m_detail;
	public Text m_time;
	public GameObject m_new;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置标题。
	/// </summary>
	/// <param name="__title">标题</param>
	public void SetTitle (string __title)
	{
		// The title is cut to 10 by FixString, while the detail is shown in full.
		m_title.text = Tools.FixString (__title, 10); 
	}

	/// <summary>
	/// 设置详情。
	/// </summary>
	/// <param name="__detail">详情</param>
	public void SetDetail (string __detail)
	{
		m_detail.text = __detail;
	}

	/// <summary>
	/// 设置时间。
	/// </summary>
	/// <param name="__timeStampStr">时间戳</param>
	public void SetTime (string __timeStampStr)
	{
		// 24-hour format, taken from the stamp string.
		m_time.text = string.Format ("{0:yyyy-MM-dd HH:mm:ss}", Tools.TimeStringToDay (__timeStampStr));
	}
		
	/// <summary>
	/// 设置是否需要标记。
	/// </summary>
	/// <param name="__enable">是否启用</param>
	public void SetNewEnable (bool __enable)
	{
		// Toggles the new-message badge only; nothing else on the row changes.
		m_new.SetActive (__enable); 
	}

	/// <summary>
	/// 清除边框。
	/// </summary>
	public void ClearBorder ()
	{
		GetComponent<WithBorder> ().SetBorderEnable (false); 
	}
}
