using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 试题出题者查看列表项。
/// </summary>
public class ItemExamSenderList : MonoBehaviour
{
	public Text m_title; //菜单名
	public Text m_detail; //介绍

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
	/// <param name="__isVerify">是否审核中</param>
	/// <param name="__isUp">是否在售</param>
	public void SetTitle (string __title, bool __isVerify, bool __isUp)
	{
		// The title is cut to 16 by FixString before the status tag is appended.
		string title = Tools.FixString (__title, 16);
		// Under review outranks on or off sale, so __isUp is ignored while __isVerify is true.
		if (__isVerify) {
			m_title.text = title + "[审核中]"; 
		} else {
			if (__isUp) {
				m_title.text = title + "[已上架]"; 
			} else {
				m_title.text = title + "[已下架]"; 
			}
		}
	}

	/// <summary>
	/// 设置介绍。
	/// </summary>
	/// <param name="__failCount">答错人数</param>
	/// <param name="__failReward">赚的金币</param>
	public void SetDetail (int __failCount, float __failReward)
	{
		m_detail.text = "共计" + __failCount + "人答错\n\n" + "共计收入" + Tools.FixNumber (__failReward, 3) + "金币"; 
	}
}
