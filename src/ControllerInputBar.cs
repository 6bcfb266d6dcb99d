/*
 * Positions an input bar above a bottom padding strip and handles the end of keyboard input. Show
 * opens the bar to a given height above the strip, and Hide collapses it to zero height. CastTag
 * reports how far a target needs to rise to clear the bar's top. Auto starts HideNext. On Android,
 * HideNext polls the native view's visible frame each frame until the keyboard drops to a base
 * height. It then copies the activity's input message into the field and runs a hide step on the
 * Android UI thread. Finally it stops editing and hides the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControllerInputBar : MonoBehaviour
{
    public GameObject m_padding;
    static ControllerInputBar m_instance;

    void Start()
    {

    }

    void Update()
    {

    }

    void Awake()
    {
        m_instance = this;
        gameObject.SetActive(false);
    }

    public static void Show(float __height)
    {
        m_instance.gameObject.SetActive(true);

        RectTransform csRT = m_instance.GetComponent<RectTransform>();
        RectTransform paddingRT = m_instance.m_padding.GetComponent<RectTransform>();

        // Example: a 40 high strip and __height 300 place the bar from 40 to 340 above its anchor.
        csRT.offsetMin = new Vector2(0, paddingRT.rect.height+0);
        csRT.offsetMax = new Vector2(0, paddingRT.rect.height+__height);
    }

    public static void Hide()
    {
        m_instance.gameObject.SetActive(false);

        RectTransform csRT = m_instance.GetComponent<RectTransform>();
        RectTransform paddingRT = m_instance.m_padding.GetComponent<RectTransform>();

        csRT.offsetMin = new Vector2(0, paddingRT.rect.height);
        csRT.offsetMax = new Vector2(0, paddingRT.rect.height);
    }

    public static void SetPaddingBottom(float __padding)
    {
        RectTransform csRT = m_instance.GetComponent<RectTransform>();

        csRT.anchorMin = new Vector2(0, 0);
        csRT.anchorMax = new Vector2(1, 0);
        csRT.pivot = new Vector2(0.5f, 0.0f);
        csRT.offsetMin = new Vector2(0, __padding);
        // Equal offsets leave the bar with zero height until Show opens it.
        csRT.offsetMax = new Vector2(0, __padding);

        RectTransform paddingRT = m_instance.m_padding.GetComponent<RectTransform>();
        paddingRT.anchorMin = new Vector2(0, 0);
        paddingRT.anchorMax = new Vector2(1, 0);
        paddingRT.pivot = new Vector2(0.5f, 1f);
        paddingRT.offsetMin = new Vector2(0, -__padding);
        paddingRT.offsetMax = new Vector2(0, 0);
    }

    public static float GetTagHeight()
    {
        RectTransform myRT = m_instance.GetComponent<RectTransform>();
        RectTransform paddingRT = m_instance.m_padding.GetComponent<RectTransform>();

        return myRT.rect.height+ paddingRT.rect.height;
    }

    public static float GetHeight()
    {
        return m_instance.GetComponent<RectTransform>().rect.height;
    }

    public static float CastTag(RectTransform __target)
    {
        RectTransform csRT = m_instance.GetComponent<RectTransform>();
        Vector3 tag= __target.TransformPoint(new Vector3(0, 0, 0));
        // The target's origin is converted into the bar's local space, and the bar height is
        // subtracted. With the bottom pivot that SetPaddingBottom sets, the result is the target's
        // distance above the bar's top.
        float height = csRT.InverseTransformPoint(tag).y - GetHeight();

        // A result below 15 returns the lift needed to leave a gap of 15. Example: local y 100
        // with bar height 120 gives -20, so it returns 35.
        return height > 15 ? 0 : -height + 15;
    }

    public static void Auto(InputFieldHelper __target,string __hint)
    {
        m_instance.StartCoroutine(m_instance.HideNext(__target,__hint));
    }

    IEnumerator HideNext(InputFieldHelper __target,string __hint)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Cleared by the runnable on the Android UI thread; the coroutine yields each frame
            // until that happens.
            bool waitFor = false;

             using (AndroidJavaClass unity = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
             {
                 AndroidJavaObject unityActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                 AndroidJavaObject unityPlay = unityActivity.Get<AndroidJavaObject>("mUnityPlayer");
                 AndroidJavaObject unityView = unityPlay.Call<AndroidJavaObject>("getView");
                 using(AndroidJavaObject rct = new AndroidJavaObject("android.graphics.Rect"))
                 {
                     float keyboardHeight = 0;
                     do
                     {
                         // Yields before each reading so the frame is measured after at least one
                         // frame has passed.
                         yield return new WaitForEndOfFrame();
                         unityView.Call("getWindowVisibleDisplayFrame", rct);
                         // Keyboard height is taken as the screen height minus the visible frame
                         // height. The loop ends once it is at or below GetBaseDisRectHeight.
                         keyboardHeight = Screen.height - rct.Call<int>("height");
                     } while (keyboardHeight > InputFieldHelper.GetBaseDisRectHeight());

                     // A null target skips copying text and hint, but the keyboard is still
                     // hidden.
                     if (__target!=null)
                     {
                         InputField input = __target.GetComponent<InputField>();
                         input.text = unityActivity.Call<string>("GetInputMessage");
                         input.placeholder.GetComponent<Text>().text = __hint;
                     }
                 }
                 waitFor = true;
                 unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                 {
                     unityActivity.Call("HideInput");
                     AndroidJavaObject window = unityActivity.Call<AndroidJavaObject>("getWindow");
                     Screen.fullScreen = false;
                     window.Call("addFlags", 0x00000200);
                     waitFor = false;
                 }));

                 while (waitFor)
                 {
                     yield return new WaitForEndOfFrame();
                 }
            }
            // Runs only on Android, after the UI-thread step has finished.
            InputFieldHelper.StopEditingProgam();
        }

        // Runs on every platform and, off Android, happens at once.
        Hide();
    }
}
