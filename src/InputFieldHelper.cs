/*
 * Drives an InputField from pointer events through a click-state machine: a press still held after
 * one second fires m_longTouch, a press that becomes a drag is forwarded to m_scrollRect, and a
 * release starts editing. Editing state is static and shared by every instance, so one field edits
 * at a time, and StopEditingProgam ends it and restores the viewport. An edit saves the viewport
 * offset and drops the field's pivot to its bottom. The branch marked Android opens a native
 * input, waits for the visible frame to shrink, shows ControllerInputBar, scrolls, then hands over
 * text and style.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class InputFieldHelper : MonoBehaviour,
UnityEngine.EventSystems.IPointerDownHandler,
UnityEngine.EventSystems.IPointerUpHandler,
UnityEngine.EventSystems.IBeginDragHandler,
UnityEngine.EventSystems.IDragHandler,
UnityEngine.EventSystems.IEndDragHandler
{
	public ScrollRect m_scrollRect = null;// 插入drag기능

	/// <summary>
	/// Compared with Screen.height minus the visible display frame height; Android editing polls
	/// until that difference exceeds it, and the bar height is measured from it.
	/// </summary>
	static int m_baseDisRectHeight = 0;
	/// <summary>
	/// Bumped each time editing starts; Android UI-thread callbacks act only while their captured
	/// id still equals it, so callbacks from an earlier edit do nothing.
	/// </summary>
	static int m_editAuto = 0;
	/// <summary>
	/// The instance being edited, shared by all; StopEditingProgam works on it rather than on
	/// whichever instance calls.
	/// </summary>
	static InputFieldHelper m_target = null;
	/// <summary>
	/// Handle StopEditingProgam stops; BeginEditingProgam replaces it with the Android coroutine.
	/// </summary>
	Coroutine m_progAmi = null;
	Vector2 m_preVec = Vector2.zero;// 저장시 scroll rect 포지션 저장
	System.Action m_longTouch = null;
	Coroutine m_longTouchAmi = null;
	/// <summary>
	/// Free goes to Down on press; Down goes to Drag on drag start, to Edit on release, or to Free
	/// after a one-second hold; Drag returns to Free on drag end, and StopEditingProgam sets the
	/// edited field back to Free.
	/// </summary>
	ClickState m_clickState = ClickState.Free;
	enum ClickState
	{
		Free,
		Drag,
		Down,
		Edit,
	}

	enum EditState
	{
		Idle,
		ReadyEdit,
		Edit,
	}

	void Awake()
	{
		m_clickState = ClickState.Free;
		m_longTouchAmi = null;
		m_longTouch = null;
		m_progAmi = null;
		m_preVec = Vector2.zero;
	}

	void Start()
	{
		InputField _input = GetComponent<InputField>();
		// In the branches marked Windows and Android the field is made non-interactable, so
		// editing there starts from OnPointerUp; the Mac branch keeps the field and ends editing
		// when Unity's own edit ends.
		_input.shouldHideMobileInput = true;
		Tools.PlatformCall
		(
			() =>// Windows
			{
				_input.interactable = false;
			},
			() =>// Android
			{
				_input.interactable = false;
			},
			() =>// Mac
			{
				_input.onEndEdit.AddListener((string __text) => { StopEditingProgam(); ControllerInputBar.Hide(); });
			}
		);
	}

	void Update()
	{ }

	public static void SetBaseDisRectHeight(int __height)
	{ m_baseDisRectHeight = __height; }

	public static int GetBaseDisRectHeight()
	{ return m_baseDisRectHeight; }

	public static void StopEditingProgam()
	{
		if(m_target == null)
			return;

		if(m_target.m_progAmi != null)
			m_target.StopCoroutine(m_target.m_progAmi);// 도중에 다른 키보드 입력을 처리하지 못하도록 막는다

		// Undoes the bar-height shrink ScrollTo applied, using the offset saved before it.
		if(m_target.m_scrollRect != null)// STOP
			m_target.m_scrollRect.viewport.GetComponent<RectTransform>().offsetMin = m_target.m_preVec;// 복원한당

		m_target.m_clickState = ClickState.Free;
		m_target = null;
	}

	public void SetScrollRect(ScrollRect __scrollRect)
	{ m_scrollRect = __scrollRect; }

	public void OnBeginDrag(PointerEventData __data)
	{
		// A drag counts only after a press; it cancels the long-touch timer and hands the drag to
		// the scroll view.
		if(m_clickState == ClickState.Down)
		{
			m_clickState = ClickState.Drag;
			StopLongTouch();
			m_scrollRect?.OnBeginDrag(__data);
		}
	}

	public void OnDrag(PointerEventData __data)
	{
		if(m_clickState == ClickState.Drag)
			m_scrollRect?.OnDrag(__data);
	}

	public void OnEndDrag(PointerEventData __data)
	{
		if(m_clickState == ClickState.Drag)
		{
			m_clickState = ClickState.Free;
			m_scrollRect?.OnEndDrag(__data);
		}
	}

	public void OnPointerDown(PointerEventData __data)
	{
		// Presses are ignored unless the state is Free, so a field in Drag or Edit does not
		// restart the timer.
		if(m_clickState == ClickState.Free)
		{
			m_clickState = ClickState.Down;
			m_longTouchAmi = StartCoroutine(TouchDown());
		}
	}

	public void OnPointerUp(PointerEventData __data)
	{
		if(m_clickState == ClickState.Down)
		{
			m_clickState = ClickState.Edit;
			StopLongTouch();
			// Ends whatever field m_target holds, which can be this one, before this one registers
			// itself; since m_clickState is set first, a repeated edit on this same field is reset
			// to Free by that call.
			StopEditingProgam();
			m_progAmi = StartCoroutine(BeginEditingProgam());
		}
	}

	IEnumerator TouchDown()
	{
		// Fires only if nothing moved the state away from Down during the second; m_longTouch may
		// be null, and then nothing runs.
		yield return new WaitForSeconds(1);
		if(m_clickState == ClickState.Down)
		{
			m_clickState = ClickState.Free;
			m_longTouch?.Invoke();
		}
	}

	IEnumerator ScrollTo()
	{
		if(m_scrollRect != null)
		{
			// Caps the animation at 50 frames, since the exact float comparison below might never
			// match.
			int _maxDo = 50;

			// Input tool bar의 범위만큼 제외하여 UI 스크롤 영역 조절
			RectTransform _viewTag = m_scrollRect.viewport.GetComponent<RectTransform>();
			// Raises the viewport's bottom edge by the bar height so content above the bar stays
			// scrollable.
			_viewTag.offsetMin = new Vector2(_viewTag.offsetMin.x, _viewTag.offsetMin.y + ControllerInputBar.GetHeight());

			// 마구잡이로 튀는 현상 제거
			m_scrollRect.StopMovement();

			float _tag = ControllerInputBar.CastTag(GetComponent<RectTransform>());
			// Target y is the content's current y plus ControllerInputBar.CastTag's value for this
			// field.
			float _target = m_scrollRect.content.anchoredPosition.y + _tag;// ScrollViewEditing에서의 위치를 타 작업자가 Scroll한 만큼 이동된 위치값에 연산하여 같은 위치를 만든다
			while(m_scrollRect.content.anchoredPosition.y != _target && 0 < _maxDo)
			{
				float _dst = _target;
				// Below target, each frame moves a third of the remaining gap and snaps once the
				// gap is under 3; at or above target it snaps at once. From 0 toward 90: 30, 50,
				// 63.3, and so on.
				if(m_scrollRect.content.anchoredPosition.y < _target)
				{
					_dst = _target - m_scrollRect.content.anchoredPosition.y;
					_dst = _dst < 1 ? 1 : _dst / 3;
					_dst = _dst < 1 ? _target : m_scrollRect.content.anchoredPosition.y + _dst;
				}

				m_scrollRect.content.anchoredPosition = new Vector2(m_scrollRect.content.anchoredPosition.x, _dst);
				--_maxDo;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	IEnumerator BeginEditingProgam()
	{
		// New edit id, captured for the Android callbacks.
		++m_editAuto;
		int _id = m_editAuto;

		// 입력 설정
		m_target = this;

		// UI 스크롤 저장
		if(m_scrollRect != null)
		{
			// 키보드를 누르기 전에 저장하여 이동된 스크롤 상황도 최대 값으로 돌아간다
			RectTransform _viewTag = m_scrollRect.viewport.GetComponent<RectTransform>();
			// Saved before ScrollTo changes the viewport, so StopEditingProgam returns it to this
			// state.
			m_preVec = _viewTag.offsetMin;// 저장
		}

		// InputField의 피벗을 하단으로 두어 콘텐츠 페이지를 상단으로 끌어올린다. 단 UI 스크롤 영역이 축소된 상황에서 더 이상 끌어올릴 공간이 없을 때만 입력창을 상단으로 끌어올림
		RectTransform tag = GetComponent<RectTransform>();
		tag.pivot = new Vector2(tag.pivot.x, 0);

		// Waits a frame so the pivot change is laid out before the platform work starts.
		yield return new WaitForEndOfFrame();

		Tools.PlatformCall
		(
			() => { },// Windows
			() => { m_progAmi = StartCoroutine(BeginEditingProgamInAndroid(_id)); },// Android; StopEditingProgam stops it
			() => { StartCoroutine(BeginEditingProgamInPC()); }// Mac
		);
	}

	IEnumerator BeginEditingProgamInAndroid(int __id)
	{
		Screen.fullScreen = true;// resize screen : false, but is use
		bool _waitFor = false;
		
		yield return new WaitForEndOfFrame();
		
		using(AndroidJavaClass _unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
		{
			AndroidJavaObject _unityActivity = _unity.GetStatic<AndroidJavaObject>("currentActivity");
			// EditText을 하나 만들어서 버튼기능 갖고있음
			// 버튼시 누른 글자를 text로 보낸다
			// 보낸 text를 SetText로 UnityEditText에 보낸다
			_waitFor = true;
			_unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(
				() =>
				{
					if(__id == m_editAuto)
					{
						_unityActivity.Call("ShowInput");
						_unityActivity.Call<AndroidJavaObject>("getWindow").Call("clearFlags", 512);// state hide nav
						_waitFor = false;
					}
				}
			));
			// Waits frame by frame until the UI-thread callback clears _waitFor; a callback whose
			// id is stale never clears it.
			while(_waitFor == true)
				yield return new WaitForEndOfFrame();

			int _maxCount = 100;
			int _height = m_baseDisRectHeight;
			AndroidJavaObject mUnityPlayer = _unityActivity.Get<AndroidJavaObject>("mUnityPlayer");
			AndroidJavaObject _unityView = mUnityPlayer.Call<AndroidJavaObject>("getView");
			using(AndroidJavaObject _rct = new AndroidJavaObject("android.graphics.Rect"))
			{
				// Polls up to 100 frames until Screen.height minus the visible frame height
				// exceeds m_baseDisRectHeight.
				while(_height <= m_baseDisRectHeight && 0 < _maxCount)
				{
					_unityView.Call("getWindowVisibleDisplayFrame", _rct);
					_height = Screen.height - _rct.Call<int>("height");
					--_maxCount;
					yield return new WaitForEndOfFrame();
				}

				// Converts the pixel gap to scaler units, then subtracts the navigation bar:
				// screen 2000 px, scaler height 1000, measured 900, base 100 gives 800 * 1000 /
				// 2000 = 400, minus the bar height.
				ControllerInputBar.Show((_height - m_baseDisRectHeight)
					* ControllerMain.GetScalerHeight() / Screen.height
					- ControllerNavagationBar.GetTagHeight());

				// wait for resize font size
				yield return ScrollTo();

				// Read after ScrollTo finishes, so the screen rect sent below matches the field's
				// scrolled position.
				InputField _input = GetComponent<InputField>();
				float[] _rect = Tools.RectToScreenRect(_input.textComponent.GetComponent<RectTransform>());
				Text _hintText = _input.placeholder.GetComponent<Text>();
				string _text = _input.text;
				string _hint = _hintText.text;

				// 키보드 명령
				_unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(
					() => 
					{
						if(__id == m_editAuto)
						{
							// Skipped if a newer edit has started; font size is divided by the
							// scaler height before it is sent.
							_unityActivity.Call(
							"SetInputMessage",
							_text,// 값 초기화될 text
							_hint,// hint
							_input.textComponent.fontSize / ControllerMain.GetScalerHeight(),// font size
							Tools.ColorToArray255(_input.textComponent.color),// color text
							Tools.ColorToArray255(_hintText.color),// color hint
							new int[] { 255, 255, 255, 0 },// background
							_rect,// float
							CastToAndroidAlign(_input.textComponent.alignment),// int
							CastToAndroidType(_input.lineType),// int
							_input.characterLimit// int
							);
						}
					}
				));
				// Text and placeholder are blanked only after being captured for the native input
				// above.
				_input.text = "";
				_hintText.text = "";

				// 메뉴바에 현행 입력정보 표시
				ControllerInputBar.Auto(this, _hint);
			}
		}
	}

	IEnumerator BeginEditingProgamInPC()
	{
		// Shows the bar with 0 and scrolls the field into place, with no native input.
		ControllerInputBar.Show(0);// ScrollRect CastTag
		yield return ScrollTo();
	}

	void StopLongTouch()
	{
		if(m_longTouchAmi != null)
			StopCoroutine(m_longTouchAmi);
	}

	/// <summary>
	/// Maps each of the nine TextAnchor values to the integer SetInputMessage receives; anything
	/// else gets MiddleCenter's value, 17.
	/// </summary>
	int CastToAndroidAlign(TextAnchor __anchor)
	{
		switch(__anchor)
		{
			case TextAnchor.LowerCenter:
			return 81;
			case TextAnchor.LowerLeft:
			return 83;
			case TextAnchor.LowerRight:
			return 85;
			case TextAnchor.MiddleCenter:
			return 17;
			case TextAnchor.MiddleLeft:
			return 19;
			case TextAnchor.MiddleRight:
			return 21;
			case TextAnchor.UpperCenter:
			return 49;
			case TextAnchor.UpperLeft:
			return 51;
			case TextAnchor.UpperRight:
			return 53;
			default:
			return 17;
		}
	}

	/// <summary>
	/// Both multi-line modes send 1; single line and any other value send 0.
	/// </summary>
	int CastToAndroidType(InputField.LineType __lineType)
	{
		switch(__lineType)
		{
			case InputField.LineType.SingleLine:
			return 0;
			case InputField.LineType.MultiLineSubmit:
			return 1;
			case InputField.LineType.MultiLineNewline:
			return 1;
			default:
			return 0;
		}
	}
}
