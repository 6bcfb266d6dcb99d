/*
 * Shows one VIP plan. SetCost prints the price, an original price worked out from a discount
 * fraction, and a discount label. SetEnable swaps the text and border colours and shows the frame
 * and tick for the chosen plan. SetAction passes clicks to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// VIP列表项。
/// </summary>
public class ItemVipMenuList : MonoBehaviour
{
	public Text m_cost; //金额
	public Text m_baseCost; //基础价格
	public Text m_detail; //详情
	public Text m_format; //折扣文字
	public GameObject m_tick; //对勾
	public GameObject m_box; //边框

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置价格。
	/// </summary>
	/// <param name="__cost">价格</param>
	/// <param name="__ray">折扣</param>
	public void SetCost (float __cost, float __ray)
	{
		m_cost.text = "<b>" + string.Format ("{0:N2}", Tools.FixNumber (__cost, 3)) + "元</b>";
		// The original price undoes the discount: a cost of 60 with a ray of 0.6 gives 100.
		m_baseCost.text = "原价" + string.Format ("{0:N2}", Tools.FixNumber (__cost / __ray, 3));
		// The fraction times ten makes the label, so 0.8 reads as 8折.
		m_format.text = __ray * 10 + "折";
	}

	/// <summary>
	/// 设置内容。
	/// </summary>
	/// <param name="__detail">介绍</param>
	public void SetDetail (string __detail)
	{
		m_detail.text = __detail;
	}

	/// <summary>
	/// 设置是否可用。
	/// </summary>
	/// <param name="__enable">是否可用</param>
	public void SetEnable (bool __enable)
	{
		WithBorder baseCostWith = m_baseCost.GetComponent<WithBorder> ();
		if (__enable) {
			m_cost.color = ConfigMain.GetDefaultMainColor (1);
			m_detail.color = ConfigMain.GetDefaultMainColor (1);
			baseCostWith.SetBorderColor (1);
		} else {
			m_cost.color = ConfigMain.GetDefaultMainColor (100);
			m_detail.color = ConfigMain.GetDefaultMainColor (100);
			baseCostWith.SetBorderColor (100);
		}
		// The frame and tick follow the enable flag, so only enabled rows show them.
		m_box.SetActive (__enable);
		m_tick.SetActive (__enable);
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__aciton">事件</param>
	public void SetAction (System.Action <ItemVipMenuList> __aciton)
	{
		GetComponent<Button> ().onClick.AddListener (delegate {
			__aciton (this);
		});
	}
}
