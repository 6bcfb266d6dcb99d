/*
 * Each frame while m_auto is set, stretches this rect's height down to a point below a target
 * rect, plus m_baseHeight. The target is m_target, or the last child when m_target is null and
 * m_targetIn is on. The new height is written only when Tools.IsSaveBuffDiffButIgnoreSmall reports
 * it differs from m_saveBuff. With m_float on, the rect is also moved up by however much its
 * height exceeds m_floatHeight, counted from the y saved in Start. EditorKeepHeight applies the
 * bare height once, ignoring m_auto, the change check and the float shift.
 */
using UnityEngine;

public class AutoHeight : MonoBehaviour// 높이를 이 오브젝트로부터 유도함
{
	public bool m_auto = false;
	public bool m_targetIn = false;
	public bool m_float = false;
	public RectTransform m_target = null;// 대상
	public float m_baseHeight = 0;// 기본 높이
	public float m_floatHeight = 0;// floating contorl height
	/// <summary>
	/// Last height written to sizeDelta; each frame's new height is compared against it.
	/// </summary>
	float m_saveBuff = 0;
	/// <summary>
	/// Anchored y captured once at Start; floating offsets are added to it rather than to the
	/// current y, so repeated shifts never pile up.
	/// </summary>
	float m_baseY = 0;

	void Start()
	{
		RectTransform tag = GetComponent<RectTransform>();
		m_baseY = tag.anchoredPosition.y;
		Update();
	}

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
			// With two or more children, the frame is skipped when the previous sibling's anchored
			// y minus the last child's is zero or less; both at y -40 gives 0, so nothing changes.
			if(1 < transform.childCount && 0 >= transform.GetChild(transform.childCount - 2).GetComponent<RectTransform>().anchoredPosition.y - targetTag.anchoredPosition.y)
				return;
		}
		if(targetTag == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		// Maps the point rect.height below the target's pivot into this rect's local space and
		// negates its y; a point landing at local y -300 with m_baseHeight 20 gives height 320.
		float height = -tag.InverseTransformPoint(targetTag.TransformPoint(0, -targetTag.rect.height, 0)).y + m_baseHeight;
		if(Tools.IsSaveBuffDiffButIgnoreSmall(height, m_saveBuff) == true)
		{
			tag.sizeDelta = new Vector2(tag.sizeDelta.x, height);

			if(m_float == true)
			{
				// Once taller than m_floatHeight, shifts up by the excess, else sits at base y. Base y
				// 0, height 500, float height 400 gives y 100.
				if(m_floatHeight < tag.rect.height)
					tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, m_baseY + tag.rect.height - m_floatHeight);
				else
					tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, m_baseY);
			}

			m_saveBuff = height;
		}
	}

	public void EditorKeepHeight()
	{
		RectTransform targetTag = null;
		if(m_target != null)
			targetTag = m_target;
		else if(m_targetIn == true && 0 < transform.childCount)
			targetTag = transform.GetChild(transform.childCount - 1).GetComponent<RectTransform>();
		if(targetTag == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		tag.sizeDelta = new Vector2(tag.sizeDelta.x, -tag.InverseTransformPoint(targetTag.TransformPoint(0, -targetTag.rect.height, 0)).y + m_baseHeight);
	}

	public void SetTarget(RectTransform __target)
	{ m_target = __target; }

	public void SetTargetIn(bool __targetIn)
	{ m_targetIn = __targetIn; }

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetBaseHeight(float __baseHeight)
	{ m_baseHeight = __baseHeight; }
}
