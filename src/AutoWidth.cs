/*
 * Works like the height sizer but on the x axis. Each frame while m_auto is set, it widens this
 * rect to reach the point one target width right of the target's pivot, plus m_baseWidth. The
 * target is m_target, or the last child when m_target is null and m_targetIn is on. The width is
 * written only when Tools.IsSaveBuffDiffButIgnoreSmall reports a change from m_saveBuff.
 * EditorKeepWidth applies the same width once, ignoring m_auto and the change check.
 */
using UnityEngine;

public class AutoWidth : MonoBehaviour// 넓이를 이 오브젝트로부터 유도함
{
	public bool m_auto = false;
	public bool m_targetIn = false;
	public RectTransform m_target = null;// 대상
	public float m_baseWidth = 0;// 기본 넓이
	float m_saveBuff = 0;

	void Start()
	{ Update(); }

	void Update()
	{
		if(m_auto == false)
			return;

		RectTransform targetTag = null;
		if(m_target != null)
			targetTag = m_target;
		else if(m_targetIn == true && 0 < transform.childCount)
		{
			targetTag = transform.GetChild(transform.childCount - 1).GetComponent<RectTransform>();
			// Skips the frame when the previous sibling's anchored x minus the last child's is
			// zero or more, e.g. both sitting at x 0.
			if(1 < transform.childCount && 0 <= transform.GetChild(transform.childCount - 2).GetComponent<RectTransform>().anchoredPosition.x - targetTag.anchoredPosition.x)
				return;
		}
		if(targetTag == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		// A point landing at local x 250 in this rect with m_baseWidth 10 gives width 260.
		float width = tag.InverseTransformPoint(targetTag.TransformPoint(targetTag.rect.width, 0, 0)).x + m_baseWidth;
		if(Tools.IsSaveBuffDiffButIgnoreSmall(width, m_saveBuff) == true)
		{
			tag.sizeDelta = new Vector2(width, tag.sizeDelta.y);
			m_saveBuff = width;
		}
	}

	public void EditorKeepWidth()
	{
		RectTransform targetTag = null;
		if(m_target != null)
			targetTag = m_target;
		else if(m_targetIn == true && 0 < transform.childCount)
			targetTag = transform.GetChild(transform.childCount - 1).GetComponent<RectTransform>();
		if(targetTag == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		tag.sizeDelta = new Vector2(tag.InverseTransformPoint(targetTag.TransformPoint(targetTag.rect.width, 0, 0)).x + m_baseWidth, tag.sizeDelta.y);
	}

	public void SetTarget(RectTransform __target)
	{ m_target = __target; }

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetBaseWidth(float __baseWidth)
	{ m_baseWidth = __baseWidth; }
}
