using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 现金账单查看列表项。
/// </summary>
public class ItemCashLookList : MonoBehaviour
{
	/// <summary>
	/// Needs Rich Text enabled on m_title, because SetTitle appends a size tag.
	/// </summary>
	public Text m_title; //菜单名
	public Text m_time; //发布时间
	public Text m_value; //金额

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
	/// <param name="__oState">状态</param>
	public void SetTitle (string __title, string __oState)
	{
		// The state label is shown inside a smaller bracketed tag. Any code other than A, B or C
		// gives empty brackets "[]".
		m_title.text = __title + "<size=40>[" + GetStateName (__oState) + "]</size>"; 
	}

	/// <summary>
	/// 设置发布时间。
	/// </summary>
	/// <param name="__timeStampStr">时间戳</param>
	public void SetTime (string __timeStampStr)
	{
		m_time.text = string.Format ("{0:yyyy-MM-dd HH:mm:ss}", Tools.TimeStringToDay (__timeStampStr)); 
	}

	/// <summary>
	/// 设置金额。
	/// </summary>
	/// <param name="__value">价格</param>
	public void SetValue (float __value)
	{
		// The amount is given three decimal places by FixNumber, then the yuan suffix.
		m_value.text = Tools.FixNumber (__value, 3) + "元"; 
	}

	/// <summary>
	/// 清除边框。
	/// </summary>
	public void ClearBorder ()
	{
		GetComponent<WithBorder> ().SetBorderEnable (false); 
	}

	/// <summary>
	/// 获取状态名。
	/// </summary>
	/// <returns>The state name.</returns>
	/// <param name="__oState">O state.</param>
	private string GetStateName (string __oState)
	{
		// Only codes A, B and C have a label.
		switch (__oState) {
		case "A":
			return "待放款";
		case "B":
			return "已放款";
		case "C":
			return "已驳回";
		default:
			return "";
		}
	}
}
