using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 红包列表项。
/// </summary>
public class ItemHongbaoList : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action<ItemHongbaoList> __action)
	{
		// The callback receives this row. Each call adds another listener, so calling twice fires
		// twice.
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}
}
