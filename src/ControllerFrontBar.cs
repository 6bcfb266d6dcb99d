/*
 * Shows one prefab panel at a time over a clickable backdrop. Show first calls Hide and then
 * builds the Resources prefab "Front/"+name under m_box. AutoHeight sizes the box to fit the
 * panel, and the optional callback fills in the panel. Show also sets the backdrop alpha and
 * toggles the frame image. The object's Button sends backdrop clicks to TryHide, which asks
 * m_action whether to close. Hide destroys every child of the box and deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControllerFrontBar : MonoBehaviour
{
    public RectTransform m_box;
    public Image m_image;

    static ControllerFrontBar m_instance;


    /// <summary>
    /// Backdrop-click predicate. When it is null any click closes the panel; otherwise the panel
    /// closes only when it returns true.
    /// </summary>
    Func<bool> m_action;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate ()
        {
            TryHide();
        });
    }

    void Update()
    {
        
    }

    void Awake()
    {
        m_instance = this;
        gameObject.SetActive(false);
    }

    public static Color GetBoxColor()
    {
        // Includes the alpha set by the last Show.
        return m_instance.GetComponent<Image>().color;
    }

    /// <summary>  
    /// 顯示前方介面。  
    /// </summary>  
    /// <param name="__profab">前方介面名稱。</param>  
    /// <param name="__baseHeight">自訂前方介面高度。<para>預設： 0 </para>
    /// <para>若值不為0，則最大高度由此決定。</para></param>  
    /// <param name="__action">前方介面可控制功能 (如輸入文字)。<para>預設： null</para></param>  
    /// <param name="__actionBackground">點擊背景是否隱藏前方介面。<para>預設： null</para></param> 
    /// <param name="__box">背景半透明是否顯示白框。<para>預設： true</para></param>  
    /// <param name="__alpha">背景半透明顯示透明度。<para>預設： 0.3f</para></param>  
    public static void Show(string __profab,
        float __baseHeight = 0,
        Action<GameObject> __action = null,
        Func<bool> __actionBackground = null,
        bool __box = true,
        float __alpha = 0.3f)
    {
        // Clears any previous panel and resets AutoHeight, so only one panel exists under m_box.
        Hide();

        GameObject profab = Resources.Load<GameObject>("Front/" + __profab);
        GameObject panel = Instantiate(profab, m_instance.m_box);

        AutoHeight autoHeight = m_instance.m_box.GetComponent<AutoHeight>();
        Image image = m_instance.GetComponent<Image>();

        autoHeight.SetBaseHeight(__baseHeight);
        autoHeight.SetTarget(panel.GetComponent<RectTransform>());

        //  運行
        __action?.Invoke(panel);

        //  背景透明度
        image.color = new Color(
            image.color.r, image.color.g, image.color.b, __alpha);

        //  啟動
        m_instance.gameObject.SetActive(true);

        //  設置環境
        m_instance.m_action = __actionBackground;

        //  白框
        m_instance.m_image.enabled = __box;
    }

    /// <summary>  
    /// 隱藏前方介面。  
    /// </summary> 
    public static void Hide()
    {
        AutoHeight autoHeight = m_instance.m_box.GetComponent<AutoHeight>();

        autoHeight.SetBaseHeight(0);
        autoHeight.SetTarget(null);

        // Destroy takes effect after the frame, so the child count stays fixed during this index
        // loop.
        for (int i = 0; i < m_instance.m_box.childCount; i++)
        {
            Destroy(m_instance.m_box.GetChild(i).gameObject);
        }

        //  backbround 停止
        m_instance.gameObject.SetActive(false);
    }

    /// <summary>  
    /// 點選 FrontBar 的空白處後嘗試隱藏。  
    /// </summary> 
    public static void TryHide()
    {
        if (m_instance.m_action != null)
        {
            if (m_instance.m_action.Invoke())
            {
                Hide();
            }
        }
        else
        {
            Hide();
        }
    }

    public static bool IsShow()
    {
        return m_instance.gameObject.activeSelf;
    }
}
