/*
 * In Awake, optionally resets every ColorBlock state of a Button, InputField, Toggle or Dropdown
 * on the same GameObject to white. It also fills Text, Image, RawImage, UIGradient or
 * ProceduralImage colors from ConfigMain for each enabled ColorStr entry. Each entry passes inx
 * and 1 - xap to ConfigMain, so xap 0 passes 1 and xap 0.3 passes 0.7. The Get...Def methods
 * return the same values on demand, whether or not the entry is enabled. Every enabled flag
 * expects its component on this GameObject; a missing one makes that access fail in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class GlobalState : MonoBehaviour
{
	/// <summary>
	/// One themed-color setting: en turns it on in Awake, inx is passed unchanged and xap is
	/// subtracted from 1 before passing.
	/// </summary>
	[System.Serializable]
	public struct ColorStr
	{
		public bool en;
		public int inx;
		public float xap;
	}

	public bool m_buttonDef = false;
	public bool m_inputDef = false;
	public bool m_toggleDef = false;
	public bool m_dropdownDef = false;
	public ColorStr m_imageColorDef = new ColorStr();
	public ColorStr m_rawImageColorDef = new ColorStr();
	public ColorStr m_textColorDef = new ColorStr();
	public ColorStr m_gradientDef = new ColorStr();
	public ColorStr m_proceduralDef = new ColorStr();

	void Start()
	{ }

	void Update()
	{ }

	void Awake()
	{
		// Runs in Awake, so the tints are already set before any Start on the object runs.
		if(m_buttonDef == true)
		{
			Button tag = GetComponent<Button>();
			// ColorBlock is a struct, so it is copied, edited and assigned back; changes to the
			// copy take effect only through that assignment.
			ColorBlock colors = tag.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = Color.white;
			colors.pressedColor = Color.white;
			colors.selectedColor = Color.white;
			colors.disabledColor = Color.white;
			tag.colors = colors;
		}

		if(m_inputDef == true)
		{
			// Typed as Selectable, the base class that owns colors, so the same edit block serves
			// InputField, Toggle and Dropdown.
			Selectable tag = GetComponent<InputField>();
			ColorBlock colors = tag.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = Color.white;
			colors.pressedColor = Color.white;
			colors.selectedColor = Color.white;
			colors.disabledColor = Color.white;
			tag.colors = colors;
		}

		if(m_toggleDef == true)
		{
			Selectable tag = GetComponent<Toggle>();
			ColorBlock colors = tag.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = Color.white;
			colors.pressedColor = Color.white;
			colors.selectedColor = Color.white;
			colors.disabledColor = Color.white;
			tag.colors = colors;
		}

		if(m_dropdownDef == true)
		{
			Selectable tag = GetComponent<Dropdown>();
			ColorBlock colors = tag.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = Color.white;
			colors.pressedColor = Color.white;
			colors.selectedColor = Color.white;
			colors.disabledColor = Color.white;
			tag.colors = colors;
		}

		if(m_textColorDef.en == true)
			GetComponent<Text>().color = ConfigMain.GetDefaultMainColor(m_textColorDef.inx, 1 - m_textColorDef.xap);

		if(m_imageColorDef.en == true)
			GetComponent<Image>().color = ConfigMain.GetDefaultMainColor(m_imageColorDef.inx, 1 - m_imageColorDef.xap);

		if(m_rawImageColorDef.en == true)
			GetComponent<RawImage>().color = ConfigMain.GetDefaultMainColor(m_rawImageColorDef.inx, 1 - m_rawImageColorDef.xap);

		if(m_gradientDef.en == true)
			GetComponent<UIGradient>().gradient = ConfigMain.GetDefaultMainGradient(m_gradientDef.inx, 1 - m_gradientDef.xap);

		if(m_proceduralDef.en == true)
			GetComponent<ProceduralImage>().color = ConfigMain.GetDefaultMainColor(m_proceduralDef.inx, 1 - m_proceduralDef.xap);
	}

	public Color GetImageColorDef()
	{ return ConfigMain.GetDefaultMainColor(m_imageColorDef.inx, 1 - m_imageColorDef.xap); }

	public Color GetRawImageColorDef()
	{ return ConfigMain.GetDefaultMainColor(m_rawImageColorDef.inx, 1 - m_rawImageColorDef.xap); }

	public Color GetTextColorDef()
	{ return ConfigMain.GetDefaultMainColor(m_textColorDef.inx, 1 - m_textColorDef.xap); }

	public Gradient GetGradientDef()
	{ return ConfigMain.GetDefaultMainGradient(m_gradientDef.inx, 1 - m_gradientDef.xap); }

	public Color GetProceduralColorDef()
	{ return ConfigMain.GetDefaultMainColor(m_proceduralDef.inx, 1 - m_proceduralDef.xap); }
}
