/*
 * Builds a bottom tab bar and keeps one tab selected at a time. Start creates five menu items from
 * a Resources prefab under m_menuList. Each item's click goes to the private SwitchTo, while
 * callers use the static SwitchTo. Both versions clear the old item, highlight the new one, store
 * its id in m_preType and have ControllerMain.LoadCanvas load the canvas with that id. Awake hides
 * the bar and clears its state. BeginTo must set a start tab before Show will make the bar
 * visible. SetPaddingBottom places the bar above a padding strip, and the height getters report
 * what it takes up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControllerBottomNav : MonoBehaviour
{
    public GameObject m_menuList;
    public GameObject m_background;
    /// <summary>
    /// Set in Awake, and every static method goes through it, so none can be called before this
    /// object has woken.
    /// </summary>
    static ControllerBottomNav m_instance;
    /// <summary>
    /// Id of the selected tab. It starts empty, and an id equal to it makes both SwitchTo versions
    /// return early, so tapping the current tab does not reload its canvas.
    /// </summary>
    string m_preType;

    public GameObject m_padding;

    /// <summary>
    /// Tab to select when Start first runs; Show keeps the bar hidden while this is empty.
    /// </summary>
    string m_beginType;

    /*  
     *  ================================ Unity Func ================================
     */

    void Start()
    {
        //  顯示區域

        AddMenuListItem("Exam", "答题", Resources.Load<Texture2D>("Image/BottomNav/1"));
        AddMenuListItem("TaskList", "任务", Resources.Load<Texture2D>("Image/BottomNav/2"));
        AddMenuListItem("Vip", "会员", Resources.Load<Texture2D>("Image/BottomNav/3"));
        AddMenuListItem("Children", "邀请", Resources.Load<Texture2D>("Image/BottomNav/4"));
        AddMenuListItem("Mine", "我的", Resources.Load<Texture2D>("Image/BottomNav/5"));


        // Start runs only when the object is first activated, which happens through Show after
        // BeginTo, so this selects the tab passed to BeginTo.
        SwitchTo(m_beginType);
    }

    void Update()
    {

    }

    void Awake()
    {
        //  初始化

        m_instance = this;
        m_preType = "";
        m_beginType = "";
        // Keeps the bar hidden and delays Start until Show activates it.
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        m_instance.gameObject.SetActive(m_instance.m_beginType!="");
    }

    public static void Hide()
    {
        m_instance.gameObject.SetActive(false);
    }

    public static void SetBackgroundEnable(bool __isEn)
    {
        m_instance.m_background.SetActive(__isEn);
    }

    public static void BeginTo(string __type)
    {
        m_instance.m_beginType = __type;
    }

    public static void SwitchTo(string __type, Action<MonoBehaviourEx> __onCanvasAction = null)
    {
        // An early return here also skips __onCanvasAction, so the callback does not run when that
        // canvas is already selected.
        if (__type == m_instance.m_preType) return;

        ItemBottomNavMenuList old = m_instance.GetItem(m_instance.m_preType);
        // GetItem returns null when nothing matches, as on the first switch while m_preType is
        // still empty.
        old?.SetEnable(false);
        ItemBottomNavMenuList newer = m_instance.GetItem(__type);
        newer?.SetEnable(true);

        m_instance.m_preType = __type;
        ControllerMain.LoadCanvas(__type,__onCanvasAction);
    }

    public static void SetPaddingBottom(float __padding)
    {
        RectTransform myRT = m_instance.GetComponent<RectTransform>();
        // Height is read from sizeDelta before the anchors change, and the top offset below adds
        // it back. For example, padding 40 and height 120 put the bar at 40..160 above the bottom
        // of its parent.
        float allheight = myRT.sizeDelta.y;

        myRT.anchorMin = new Vector2(0, 0);
        myRT.anchorMax = new Vector2(1, 0);
        myRT.pivot = new Vector2(0.5f, 0.0f);
        myRT.offsetMin = new Vector2(0, __padding);
        myRT.offsetMax = new Vector2(0, __padding + allheight);

        // The padding strip hangs from its parent's bottom edge, from -__padding up to 0.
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

        // Example: a 120 high bar with a 40 strip gives 160, and gives 40 when the bar is hidden.
        return (m_instance.gameObject.activeSelf ? myRT.rect.height : 0) + paddingRT.rect.height;
    }

    public static float GetHeight()
    {
        return m_instance.gameObject.activeSelf ?
            m_instance.GetComponent<RectTransform>().rect.height : 0;
    }

    /*  
     *  ================================ 內部邏輯 ================================
     */

    void AddMenuListItem(string __id, string __value, Texture2D __icon)
    {
        RectTransform parentRT = m_menuList.GetComponent<RectTransform>();

        GameObject profab = Resources.Load<GameObject>("Items/BottomNavMenuList");

        ItemBottomNavMenuList item = Instantiate(profab, parentRT).GetComponent<ItemBottomNavMenuList>();
        item.ID = __id;
        item.SetValue(__value);
        item.LoadIcon(__icon);
        // The click routes to the instance SwitchTo, which passes no canvas callback.
        item.SetAction((ItemBottomNavMenuList __target) =>
        {

            SwitchTo(__target);
        });   
    }

    void SwitchTo(ItemBottomNavMenuList __target)
    {
        if (__target.ID == m_preType) return;

        ItemBottomNavMenuList old = GetItem(m_preType);
        old?.SetEnable(false);
        __target.SetEnable(true);
        m_preType = __target.ID;
        ControllerMain.LoadCanvas(__target.ID);
    }

    /// <summary>
    /// Linear scan over m_menuList's children that returns the first item whose ID matches __type,
    /// or null.
    /// </summary>
    ItemBottomNavMenuList GetItem(string __type)
    {
        for (int i = 0; i < m_menuList.transform.childCount; i++)
        {
            ItemBottomNavMenuList item = m_menuList.transform.GetChild(i).GetComponent<ItemBottomNavMenuList>();
            if (item.ID == __type)
                return item;
        }
        return null;
    }
}
