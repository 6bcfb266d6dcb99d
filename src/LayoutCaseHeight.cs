/*
 * Each frame while m_auto is set, moves this rect's anchored y to minus its own height times
 * m_rat, writing only when Tools.IsSaveBuffDiffButIgnoreSmall reports a change from m_saveBuff.
 * EditorKeepRat applies it once, regardless of m_auto.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutCaseHeight : MonoBehaviour// y = this.height * m_rat
{
	public bool m_auto = false;
	public float m_rat = 0;// 범위 비율
	float m_saveBuff = 0;

	void Start()
	{ Update(); }

	void Update()
	{
		if(m_auto == false)
			return;

		RectTransform tag = GetComponent<RectTransform>();
		// Height 400 with m_rat 0.25 gives y -100; any positive ratio places it at or below zero.
		float buff = -tag.rect.height * m_rat;
		if(Tools.IsSaveBuffDiffButIgnoreSmall(buff, m_saveBuff) == true)
		{
			tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, buff);
			m_saveBuff = buff;
		}
	}

	public void EditorKeepRat()
	{
		RectTransform tag = GetComponent<RectTransform>();
		tag.anchoredPosition = new Vector2(tag.anchoredPosition.x, -tag.rect.height * m_rat);
	}

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetRat(float __rat)
	{ m_rat = __rat; }
}
