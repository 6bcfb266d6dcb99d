/*
 * Wraps the RawImage in m_picture: LoadImage sets its texture, GetLookTarget returns its
 * RectTransform, and SetMonoWidth forwards a width to a RawImageMonoWidth component that must be
 * on that same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSwiperList : MonoBehaviour// 이미지 리스트 콘텐츠 사진 하나가 미리보기 정보와 연결함
{
	public RawImage m_picture = null;

	void Start()
	{ }

	void Update()
	{ }

	public void SetMonoWidth(float __width)
	{ m_picture.GetComponent<RawImageMonoWidth>().SetRayWidth(__width); }

	public void LoadImage(Texture __image)
	{ m_picture.texture = __image; }

	public RectTransform GetLookTarget()
	{ return m_picture.GetComponent<RectTransform>(); }
}
