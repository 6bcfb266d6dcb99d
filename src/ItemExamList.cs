using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 试题查看列表项。
/// </summary>
public class ItemExamList : MonoBehaviour
{
	public Text m_title; //菜单名

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	public bool IsTick{ get; set; }

	/// <summary>
	/// 设置菜单名。
	/// </summary>
	/// <param name="__title">标题</param>
	public void SetTitle (string __title)
	{
		m_title.text = __title; 
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action<ItemExamList> __action)
	{
		// Each call adds another listener, so the callback fires once for every SetAction call.
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}

	/// <summary>
	/// 显示标记。
	/// </summary>
	/// <param name="__fail">If set to <c>true</c> failing score.</param>
	public void ShowTick (bool __fail = false)
	{
		Image menuBg = GetComponent<Image> ();
		// IsTick takes priority over __fail. With neither set, the colour is left as it was, not
		// reset.
		if (IsTick) {
			menuBg.color = new Color (0.247f, 0.9098f, 0.247f);
		} else {
			if (__fail) {
				menuBg.color = new Color (0.9098f, 0.247f, 0.247f);
			}
		}
	}
}
