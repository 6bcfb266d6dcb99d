/*
 * Keeps a bottom-anchored bar and tells ControllerBottomNav and ControllerInputBar how much room
 * it takes. Show, Hide and SetTagHeight each end by passing GetTagHeight to both of them.
 * GetTagHeight returns 0 while the bar is inactive, so hiding drops their bottom padding to zero.
 * Awake registers the single instance and starts the bar hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ControllerNavagationBar : MonoBehaviour
{
    private static ControllerNavagationBar m_instance;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {        
    }

    void Awake()
    {
        m_instance = this;

        gameObject.SetActive(false);
    }

    public static void Show(){
        m_instance.gameObject.SetActive(true);

        // The height is read after SetActive, so Show reports the real height and Hide reports 0.
        var height = GetTagHeight();
        ControllerBottomNav.SetPaddingBottom(height);
        ControllerInputBar.SetPaddingBottom(height);
    }

    public static void Hide(){
        m_instance.gameObject.SetActive(false);

        var height = GetTagHeight();
        ControllerBottomNav.SetPaddingBottom(height);
        ControllerInputBar.SetPaddingBottom(height);
    }

    /// <summary>
    /// Stretches the bar across the bottom edge and makes it __height tall. For example, 80 gives
    /// offsetMax.y 80, so the rect spans y 0 to 80 above the bottom.
    /// </summary>
    public static void SetTagHeight(float __height){
        var rect = m_instance.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0,0);
        rect.anchorMax = new Vector2(1,0);
        rect.pivot = new Vector2(0.5f,0);
        rect.offsetMin = new Vector2(0,0);
        rect.offsetMax = new Vector2(0,__height); 

        var height = GetTagHeight();
        ControllerBottomNav.SetPaddingBottom(height);
        ControllerInputBar.SetPaddingBottom(height);
    }

    public static float GetTagHeight(){
        if(m_instance.gameObject.activeSelf){
            var rect = m_instance.GetComponent<RectTransform>();
            return rect.rect.height;
        }else{
            return 0;
        }
    }
}
