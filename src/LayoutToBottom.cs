/*
 * Each frame while m_auto is set and m_target exists, sets this rect's anchored y to the target's
 * anchored y minus the target's height minus m_faraway. It writes only when
 * Tools.IsSaveBuffDiffButIgnoreSmall reports a change from m_saveBuff. EditorKeepBottom does it
 * once, regardless of m_auto.
 */
using UnityEngine;

public class LayoutToBottom : MonoBehaviour// 형제가 담당하는 조건에 따라 실시간으로 형제 아래에 붙는다
{
	public bool m_auto = false;
	public RectTransform m_target = null;// 대상
	public float m_faraway = 0;// distance에서 거리값을 뺀 만큼 더 붙인다
	float m_saveBuff = 0;

	void Start()
	{ Update(); }

	void Update()
	{
		if(m_target == null || m_auto == false)
			return;

		// Target at y -50, 200 tall, m_faraway 10 gives -260; a negative m_faraway moves it back
		// up into the target's span.
		float yPos = m_target.anchoredPosition.y - m_target.rect.height - m_faraway;
		if(Tools.IsSaveBuffDiffButIgnoreSmall(yPos, m_saveBuff) == true)
		{
			RectTransform tag = GetComponent<RectTransform>();
			tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, yPos);
			m_saveBuff = yPos;
		}
	}

	public void EditorKeepBottom()
	{
		if(m_target == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, m_target.anchoredPosition.y - m_target.rect.height - m_faraway);
	}

	public void SetTarget(RectTransform __target)
	{ m_target = __target; }

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetFaraway(float __faraway)
	{ m_faraway = __faraway; }
}
