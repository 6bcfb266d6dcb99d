/*
 * Wraps the RawImage in m_picture: LoadImage sets its texture, GetLookTarget returns its
 * RectTransform, and SetMonoHeight forwards a height to a RawImageMonoHeight component that must
 * be on that same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPictureLookList : MonoBehaviour// 이미지 리스트 콘텐츠 사진 하나가 미리보기 정보와 연결함
{
	public RawImage m_picture = null;

	void Start()
	{ }

	void Update()
	{ }

	public void SetMonoHeight(float __height)
	{ m_picture.GetComponent<RawImageMonoHeight>().SetRayHeight(__height); }

	public void LoadImage(Texture __image)
	{ m_picture.texture = __image; }

	public RectTransform GetLookTarget()
	{ return m_picture.GetComponent<RectTransform>(); }
}
