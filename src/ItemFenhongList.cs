using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分红查看列表项。
/// </summary>
public class ItemFenhongList : MonoBehaviour
{
	public Text m_title; //菜单名
	public Text m_count; //平台活跃量
	public Text m_reward; //价格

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
	/// <param name="__dayTime">标题</param>
	public void SetTitle (System.DateTime __dayTime)
	{
		// Date only, in yyyy-MM-dd form, followed by the activity label.
		m_title.text = string.Format ("{0:yyyy-MM-dd}", __dayTime) + "平台活跃量"; 
	}

	/// <summary>
	/// 设置平台活跃量。
	/// </summary>
	/// <param name="__count">平台活跃量</param>
	public void SetCount (int __count)
	{
		m_count.text = __count.ToString (); 
	}

	/// <summary>
	/// 设置分红价格。
	/// </summary>
	/// <param name="__reward">价格</param>
	/// <param name="__en">是否启用</param>
	public void SetReward (float __reward, bool __en)
	{
		// When disabled, __reward is ignored. A note is shown instead, saying counting starts from
		// the member registration day.
		if (__en) {
			m_reward.text = "您当日的分红为：" + Tools.FixNumber (__reward, 3) + "金币"; 
		} else {
			m_reward.text = "注册会员日开始统计分红"; 	
		}
	}

	/// <summary>
	/// 清除边框。
	/// </summary>
	public void ClearBorder ()
	{
		GetComponent<WithBorder> ().SetBorderEnable (false); 
	}
}
