/*
 * Each frame while m_auto is set, sizes the GridLayoutGroup cells on this object so that
 * constraintCount columns, with padding and spacing, fill the rect width. Cell height is width /
 * m_whRat, or the current cell height when m_whRat is zero or less. Awake seeds m_saveBuff before
 * Start's first pass uses it. EditorKeepCell does the same once, regardless of m_auto.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridFixable : MonoBehaviour// 부모의 사이즈 상황에 따라 그 크기가 변하는 자식의 크기를 조절한다
{
	public bool m_auto = false;
	public float m_whRat = 0;// 세로 가로 비율, 0이면 개별 비율 무시
	float[] m_saveBuff = null;

	void Start()
	{ Update(); }

	void Update()
	{
		if(m_auto == false)
			return;

		// 부모의 비율을 따라가는 자식의 사이즈를 조절한다
		RectTransform tag = GetComponent<RectTransform>();
		
		// Only width and ratio are compared, so a change of the rect's height alone does not
		// recompute the cells.
		float[] buff = new float[] { tag.rect.width, m_whRat };
		if(Tools.IsSaveBuffDiffButIgnoreSmall(buff, m_saveBuff) == true)
		{
			GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
			// Width 1000, padding 20 and 20, spacing 10, count 3 gives (1000 - 40 - 20) / 3 =
			// 313.3; m_whRat 1.5 then gives height 208.9.
			float width = (tag.rect.width - grid.padding.left - grid.padding.right - grid.spacing.x * (grid.constraintCount - 1)) / grid.constraintCount;
			float height = m_whRat <= 0 ? grid.cellSize.y : width / m_whRat;
			grid.cellSize = new Vector2(width, height);
			m_saveBuff = buff;
		}
	}

	void Awake()
	{ m_saveBuff = new float[] { 0, 0 }; }

	public void EditorKeepCell()
	{
		RectTransform tag = GetComponent<RectTransform>();
		GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
		float width = (tag.rect.width - grid.padding.left - grid.padding.right - grid.spacing.x * (grid.constraintCount - 1)) / grid.constraintCount;
		float height = m_whRat <= 0 ? grid.cellSize.y : width / m_whRat;
		grid.cellSize = new Vector2(width, height);
	}

	public void SetAuto(bool __auto)
	{ m_auto = __auto; }

	public void SetWHRat(float __whRat)
	{ m_whRat = __whRat; }
}
