/*
 * Scales the ProceduralImage border width once at Start by the scaler height divided by the screen
 * height.
 */
using UnityEngine.UI.ProceduralImage;
using UnityEngine;
using UnityEngine.UI;

public class ProceduralImageHelper : MonoBehaviour
{
	void Start()
	{
		var _image = GetComponent<ProceduralImage>();
		_image.BorderWidth = ControllerMain.GetScalerHeight() / Screen.height * _image.BorderWidth ;
	}

	void Update()
	{
	}
}
