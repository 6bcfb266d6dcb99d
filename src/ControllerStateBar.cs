/*
 * Keeps a top-anchored strip. Its height, or 0 while hidden, goes to
 * ControllerTopNav.SetPaddingTop whenever the strip is shown, hidden or resized, so the top
 * navigation sits directly below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerStateBar : MonoBehaviour
{
    private static ControllerStateBar m_instance;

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

        ControllerTopNav.SetPaddingTop(GetTagHeight());
    }

    public static void Hide(){
        m_instance.gameObject.SetActive(false);

        ControllerTopNav.SetPaddingTop(GetTagHeight());
    }

    /// <summary>
    /// The strip grows downward from the top edge: offsetMin.y is -__height and offsetMax.y is 0.
    /// For example, 50 spans from 50 below the top up to the top.
    /// </summary>
    public static void SetTagHeight(float __height){
        var rect = m_instance.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0,1);
        rect.anchorMax = new Vector2(1,1);
        rect.pivot = new Vector2(0.5f,1);
        rect.offsetMin = new Vector2(0,-__height);
        rect.offsetMax = new Vector2(0,0); 

        ControllerTopNav.SetPaddingTop(GetTagHeight());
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
