/*
 * Each frame while m_auto is set and m_target exists, sets this rect's height to the target's
 * height plus its own anchored y plus m_baseHeight, clamped at zero. EditorFlexHeight does the
 * same once, regardless of m_auto.
 */
using UnityEngine;

public class FlexHeight : MonoBehaviour// 부모의 높이대로 점유함
{
	public bool m_auto = false;
	public RectTransform m_target = null;// 대상
	public float m_baseHeight = 0;// 기본 높이
	float m_saveBuff = 0;

	void Start()
	{ Update(); }

	void Update()
	{
		if(m_target == null || m_auto == false)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		// Target 800 tall, own y -100, base 0 gives 700; own y -900 gives -100, which is written
		// as 0.
		float height = m_target.rect.height + tag.anchoredPosition.y + m_baseHeight;
		
		if(Tools.IsSaveBuffDiffButIgnoreSmall(height, m_saveBuff) == true)
		{
			tag.sizeDelta = new Vector2(tag.sizeDelta.x, 0 < height ? height : 0);
			// Stores the unclamped value, not the clamped size that was written.
			m_saveBuff = height;
		}
	}

	public void EditorFlexHeight()
	{
		if(m_target == null)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		float height = m_target.rect.height + tag.anchoredPosition.y + m_baseHeight;
		height = 0 < height ? height : 0;
		tag.sizeDelta = new Vector2(tag.sizeDelta.x, height);
	}

	public void SetTarget(RectTransform __target)
	{ m_target = __target; }

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetBaseHeight(float __baseHeight)
	{ m_baseHeight = __baseHeight; }
}
