/*
 * Sets the height of its ScrollRect's content rect and leaves the width as it was.
 */
using UnityEngine.UI;
using UnityEngine;

public class ScrollWaptContent : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}

	public void SetHeight( float __height )
	{
		var _rect = GetComponent<ScrollRect>().content;
		_rect.sizeDelta = new Vector2( _rect.sizeDelta.x, __height );
	}
}
