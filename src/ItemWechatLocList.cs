using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 微信位置列表栏。
/// </summary>
public class ItemWechatLocList : MonoBehaviour
{
	/// <summary>
	/// 数据字符串。
	/// </summary>
	[System.Serializable]
	public struct DatStr
	{
		/// <summary>
		/// value shows the trimmed text, while sour keeps the full string returned by the getters.
		/// </summary>
		public Text value;
		[HideInInspector]
		public string sour;
	}

	public Text m_timer;
	public DatStr m_name;
	public DatStr m_detail;
	public Text m_address;
	public RawImage m_head;
	public RawImage m_icon;
	private string m_sid; //用户ID

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }
	//经度
	public string Longitude{ get; set; }
	//纬度
	public string Latitude{ get; set; }

	/// <summary>
	/// 设置昵称。
	/// </summary>
	/// <param name="__name">昵称</param>
	public void SetName (string __name)
	{
		m_name.sour = __name;
		// The visible name is cut to 12; GetName returns the untrimmed one.
		m_name.value.text = Tools.FixString (m_name.sour, 12);
	}

	/// <summary>
	/// 获取昵称。
	/// </summary>
	/// <returns>昵称</returns>
	public string GetName ()
	{
		return m_name.sour;
	}

	/// <summary>
	/// 设置介绍。
	/// </summary>
	/// <param name="__detail">介绍</param>
	public void SetDetail (string __detail)
	{
		m_detail.sour = __detail;
		// The visible detail is cut to 32; GetDetail returns the untrimmed one.
		m_detail.value.text = Tools.FixString (m_detail.sour, 32);
	}

	/// <summary>
	/// 获取介绍。
	/// </summary>
	/// <returns>The detail.</returns>
	public string GetDetail ()
	{
		return m_detail.sour;
	}

	/// <summary>
	/// 设置地址。
	/// </summary>
	/// <param name="__address">地址</param>
	public void SetAddress (string __address)
	{
		// An empty address shows a waiting note, and GetAddress then returns that note rather than
		// "".
		m_address.text = (__address == "") ? ("等待对方打开链接") : (__address);
	}

	/// <summary>
	/// 获取地址。
	/// </summary>
	/// <returns>地址</returns>
	public string GetAddress ()
	{
		return m_address.text;
	}

	/// <summary>
	/// 设置时间。
	/// </summary>
	/// <param name="__timeStampStr">时间戳</param>
	public void SetTime (string __timeStampStr)
	{
		// An empty stamp leaves the time blank, so GetTime returns "".
		m_timer.text = (__timeStampStr == "") ? ("") : (string.Format ("{0:yyyy-MM-dd HH:mm:ss}", Tools.TimeStringToDay (__timeStampStr))); 
	}

	/// <summary>
	/// 获取时间。
	/// </summary>
	/// <returns>时间</returns>
	public string GetTime ()
	{
		return m_timer.text;
	}

	/// <summary>
	/// 设置用户ID。
	/// </summary>
	/// <param name="__sid">类型</param>
	public void SetSid (string __sid)
	{
		m_sid = __sid;
		// Sid "1" loads Resources Image/Hongbao; any other value loads Image/Photo.
		m_icon.texture = Resources.Load <Texture2D> ("Image/" + (m_sid == "1" ? ("Hongbao") : ("Photo")));
	}

	/// <summary>
	/// 获取类型。
	/// </summary>
	/// <returns>类型</returns>
	public string GetSid ()
	{
		return m_sid;
	}

	/// <summary>
	/// 加载头像。
	/// </summary>
	/// <param name="__id">头像</param>
	public void SetHead (string __id)
	{
		// Asynchronous: GetHead returns the previous texture, possibly null, until the download
		// callback runs.
		StartCoroutine (HttpLoad. DynImage (ConfigMain.GetWebDataFile (__id + "/head.jpg"), delegate(Texture __texture) {
			m_head.texture = __texture;
		}, 3600));
	}

	/// <summary>
	/// 获取头像图像。
	/// </summary>
	/// <returns>头像图像</returns>
	public Texture GetHead ()
	{
		return m_head.texture;
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetAction (System.Action <ItemWechatLocList> __action)
	{
		// Each call adds another listener to the row's Button.
		GetComponent<Button> ().onClick.AddListener (delegate {
			__action (this);
		});
	}
}
