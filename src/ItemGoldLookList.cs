using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 金币查看列表项。
/// </summary>
public class ItemGoldLookList : MonoBehaviour
{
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
	public void SetTitle (string __title)
	{
		m_title.text = __title; 
	}

	/// <summary>
	/// 设置发布时间。
	/// </summary>
	/// <param name="__timeStampStr">时间戳</param>
	public void SetTime (string __timeStampStr)
	{
		// 24-hour time, taken from the stamp string.
		m_time.text = string.Format ("{0:yyyy-MM-dd HH:mm:ss}", Tools.TimeStringToDay (__timeStampStr)); 
	}

	/// <summary>
	/// 设置金额。
	/// </summary>
	/// <param name="__value">价格</param>
	/// <param name="__lit">小数位数</param>
	public void SetValue (float __value, int __lit = 2)
	{
		// Only positive values get a "+"; zero and negatives are shown as FixNumber formats them.
		// __lit defaults to two decimal places.
		m_value.text = (__value > 0 ? "+" : "") + Tools.FixNumber (__value, __lit); 
	}

	/// <summary>
	/// 清除边框。
	/// </summary>
	public void ClearBorder ()
	{
		GetComponent<WithBorder> ().SetBorderEnable (false); 
	}
}
