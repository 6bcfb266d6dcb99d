using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 好友列表项。
/// </summary>
public class ItemFriendList : MonoBehaviour
{
	public Text m_name;
	public Text m_address;
	public Text m_time;
	public LoveStr m_love;
	public GameObject m_import;
	public Button m_close;
	private bool m_enable; //是否启用

	void Start ()
	{
	}

	void Update ()
	{
	}

	/// <summary>
	/// Rows start disabled, so clicks report false until SetAddress receives a non-empty address.
	/// </summary>
	void Awake  ()
	{
		m_enable = false; 
	}

	public string ID{ get; set; }

	public string Uid{ get; set; }

	/// <summary>
	/// 设置昵称。
	/// </summary>
	/// <param name="__name">昵称</param>
	public void SetName (string __name)
	{
		m_name.text = __name;
	}

	/// <summary>
	/// 获取昵称。
	/// </summary>
	/// <returns>昵称</returns>
	public string GetName ()
	{
		return m_name.text;
	}

	/// <summary>
	/// 设置位置。
	/// </summary>
	/// <param name="__address">位置</param>
	public void SetAddress (string __address)
	{
		// An empty address means the other side has not accepted yet. The row stays disabled and
		// shows a waiting note.
		if (__address != "") {
			m_enable = true; 
			m_address.text = __address;
		} else {
			m_enable = false; 
			m_address.text = "等待对方通过请求，目前暂时无法获取位置";
		}
	}

	/// <summary>
	/// 设置时间。
	/// </summary>
	/// <param name="__timeStampStr">时间戳</param>
	public void SetTimer (string __timeStampStr)
	{
		// An empty timestamp shows the current local time instead.
		m_time.text = string.Format ("{0:yyyy-MM-dd HH:mm:ss}", __timeStampStr == "" ? System.DateTime.Now : Tools.TimeStringToDay (__timeStampStr));
	}

	/// <summary>
	/// 设置关注状态。
	/// </summary>
	/// <param name="__isKey">是否加关心</param>
	public void SetImport (bool __isKey)
	{
		if (__isKey) {
			m_love.value.text = "取消我最关心的人";
			m_import.SetActive (true);
		} else {
			m_love.value.text = "设为我最关心的人";
			m_import.SetActive (false);
		}
	}

	/// <summary>
	/// 获取关注状态。
	/// </summary>
	/// <returns><c>true</c>, if import was gotten, <c>false</c> otherwise.</returns>
	public bool GetImport ()
	{
		// Reads the flag object's own active state, so it reflects the last SetImport call.
		return m_import.activeSelf;
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action <ItemFriendList, bool> __action)
	{
		GetComponent<Button> ().onClick.AddListener (delegate {
			// The flag passed on click is true only with an address set and a Uid other than "0".
			__action (this, m_enable && Uid != "0");
		});
	}

	/// <summary>
	/// 设置关心按钮事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetLoveAction (System.Action <ItemFriendList> __action)
	{
		// Hooks the care button inside m_love; repeated calls add more listeners.
		m_love.target.onClick.AddListener (delegate {
			__action (this);
		});
	}

	/// <summary>
	/// 设置关闭按钮事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetCloseAction (System.Action <ItemFriendList> __action)
	{
		m_close.onClick.AddListener (delegate {
			__action (this);
		});
	}

	/// <summary>
	/// 关心按钮信息。
	/// </summary>
	[System.Serializable]
	public struct LoveStr
	{
		public Button target;
		public Text value;
	}
}
