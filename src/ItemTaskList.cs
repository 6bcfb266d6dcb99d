/*
 * Drives one task row. The setters fill in the text, price and picture, and SetType sets the
 * install state. The submit button calls the caller's handler only while the task is not marked
 * finished. UpdateProgress grows a bar over the install button. At 100 it greys the button, labels
 * it installed, runs the finish callback and clears a busy flag shared by all rows.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 任务列表项。
/// </summary>
public class ItemTaskList : MonoBehaviour
{
	/// <summary>
	/// 安装结构体。
	/// </summary>
	[System.Serializable]
	public struct InstallStr
	{
		public Text name;
		public RectTransform pross;
		public Image background;
		/// <summary>
		/// This is the click guard. SetType sets it from its argument, and UpdateProgress sets it
		/// to true on every call.
		/// </summary>
		[HideInInspector]
		public bool finish;
	}

	public Text m_title;
	public Text m_detail;
	public Button m_submit;
	public RawImage m_pic;
	public Text m_cost;
	public InstallStr m_install;
	public System.Action <ItemTaskList> m_finishAction;
	/// <summary>
	/// Because it is static, one flag spans every task row; this class only ever resets it to
	/// false, on completion.
	/// </summary>
	public static bool m_busy = false;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public string ID{ get; set; }

	/// <summary>
	/// 设置标题。
	/// </summary>
	/// <param name="__title">标题</param>
	public void SetTitle (string __title)
	{
		m_title.text = __title;
	}

	/// <summary>
	/// 设置详情。
	/// </summary>
	/// <param name="__detail">详情</param>
	public void SetDetail (string __detail)
	{
		m_detail.text = __detail;
	}

	/// <summary>
	/// 设置类型。
	/// </summary>
	/// <param name="__finish">已经安装</param>
	public void SetType (bool __finish)
	{
		m_install.finish = __finish;
		if (m_install.finish) {
			m_install.background.color = new Color (0.5f, 0.5f, 0.5f);
			m_install.name.text = "已安装";
		} else {
			m_install.background.color = ConfigMain.GetDefaultMainColor (3);
			m_install.name.text = "安装";
		}
	}

	/// <summary>
	/// 设置事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetSubmitAction (System.Action<ItemTaskList> __action)
	{
		m_submit.onClick.AddListener (delegate {
			// The check runs at click time, not at registration, so a later SetType or progress
			// update changes whether clicks get through.
			if (!m_install.finish) {
				__action (this);
			}
		});
	}

	/// <summary>
	/// 设置安装完成事件。
	/// </summary>
	/// <param name="__action">事件</param>
	public void SetFinishAction (System.Action<ItemTaskList> __action)
	{
		m_finishAction = __action;
	}

	/// <summary>
	/// 加载图片。
	/// </summary>
	/// <param name="__id">任务ID</param>
	public void LoadPic (string __id)
	{
		StartCoroutine (HttpLoad. DynImage (ConfigMain.GetWebOtherFile ("temp_task/" + __id + "/title/c/01.jpg"), __texture => {
			m_pic.texture = __texture;
		}, 3600));
	}

	/// <summary>
	/// 设置价格。
	/// </summary>
	/// <param name="__value">价格</param>
	public void SetValue (float __value)
	{
		m_cost.text = "+" + Tools.FixNumber (__value, 3) + "金币";
	}

	/// <summary>
	/// 更新进度。
	/// </summary>
	/// <param name="__progress">进度</param>
	public void UpdateProgress (int __progress)
	{
		m_install.finish = true;
		if (__progress < 100) {
			// The bar width is that share of the button background's width: a 300-wide background
			// at 40 gives a 120-wide bar.
			float width = m_install.background.GetComponent<RectTransform> ().rect.width * __progress / 100f;
			m_install.pross.sizeDelta = new Vector2 (width, m_install.pross.sizeDelta.y);
		} else {
			m_install.background.color = new Color (0.5f, 0.5f, 0.5f);
			m_install.name.text = "已安装";
			m_install.pross.sizeDelta = new Vector2 (0, m_install.pross.sizeDelta.y);
			if (m_finishAction != null) {
				m_finishAction (this);
			}
			m_busy = false;
		}
	}
}
