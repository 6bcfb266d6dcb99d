using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 总监列表。
/// </summary>
public class ItemProcuratorList : MonoBehaviour
{
	public Text m_name; //昵称
	public Text m_money; //总监广告主余额
	public RawImage m_head; //头像

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置昵称。
	/// </summary>
	/// <param name="__name">昵称</param>
	public void SetName (string __name)
	{
		// The name is cut to 12 by FixString.
		m_name.text = Tools.FixString (__name, 12);
	}
	/// <summary>
	/// 设置余额。
	/// </summary>
	/// <param name="__money">额度</param>
	public void SetMoney (float __money)
	{
		// Three decimal places, then the yuan suffix.
		m_money.text = Tools.FixNumber (__money, 3) + "元";
	}

	/// <summary>
	/// 设置头像。
	/// </summary>
	/// <param name="__id">用户ID</param>
	public void SetHead (string __id)
	{
		// Loads "<id>/head.jpg" asynchronously. m_head keeps its previous texture until the
		// download callback runs.
		StartCoroutine (HttpLoad. DynImage (ConfigMain.GetWebDataFile (__id + "/head.jpg"), delegate(Texture __texture) {
			m_head.texture = __texture;
		}, 3600));
	}
}
