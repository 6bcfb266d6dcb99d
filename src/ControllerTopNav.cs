/*
 * Runs the top navigation bar: its title, two back buttons, an optional menu and a visual style,
 * with a history that is saved per level and restored on back. Push records the current back
 * coroutine, title, menu presence and style on four parallel stacks. Pop starts the saved
 * coroutine and restores the others, and Copy duplicates the top entries. The shown menu lives
 * under a full-size cell, saved menus are parked in an inactive buffer, and anything to discard
 * passes through an inactive clear holder before being destroyed. SetPaddingTop keeps the bar
 * below the status strip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class ControllerTopNav : MonoBehaviour
{
    [Serializable]
    public struct TitleStr{
        public Text value;
        /// <summary>
        /// Earlier titles, one per Push, which Pop restores.
        /// </summary>
        public Stack<string> valueList;
    }

    [Serializable]
    public struct BackStr
    {
        public GameObject target;
        public Button submit;
        public RawImage icon;

    }

    [Serializable]
    public struct ButtonStr{
        public BackStr backA;
        public BackStr backB;
        /// <summary>
        /// Back coroutines, one per Push. Pop starts the top one with the object it was given, and
        /// a null entry is skipped.
        /// </summary>
        public Stack<Func<GameObject, IEnumerator>> actionList;
    }

    [Serializable]
    public struct MenuStr{
        public RectTransform target;
        /// <summary>
        /// One flag per Push that records whether a menu was showing. A true flag matches one menu
        /// parked in buffer.
        /// </summary>
        public Stack<bool> enList;
        [HideInInspector]
        public RectTransform buffer;
        [HideInInspector]
        public RectTransform clear;
        [HideInInspector]
        public RectTransform cell;
    }

    /// <summary>
    /// Visual styles applied by SwitchType. Normal shows the background and backA. The two NoBar
    /// styles make the bar color transparent and show backB with a white or black icon. Hide shows
    /// neither back button.
    /// </summary>
    public enum Transition{
        Normal,
        NoBarLight,
        NoBarDark,
        Hide,
    }

    [Serializable]
    public struct TypeStr{
        public GameObject background;
        public Image canvas;
        public Stack<Transition> typeList;
        [HideInInspector]
        public Transition type; 
    }

    public TitleStr m_title;
    public ButtonStr m_button;
    public MenuStr m_menu;
    public TypeStr m_type;
    /// <summary>
    /// A strip sized by SetPaddingTop that fills the space taken by the status bar.
    /// </summary>
    public GameObject m_padding;

    public class BackData
    {
        public object Dat;
    }

    private static ControllerTopNav m_instance;
    /// <summary>
    /// Set by Hide and cleared by Show; HideNext checks it at the end of the frame.
    /// </summary>
    private bool m_hiding;

    // Start is called before the first frame update
    void Start()
    {
        m_button.backA.submit.onClick.AddListener(()=>{
            ControllerMain.PopCanvas();
        });
        m_button.backB.submit.onClick.AddListener(()=>{
            ControllerMain.PopCanvas();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
 
    void Awake()
    {
        m_instance = this;


        // Every Awake starts all four history stacks empty.
        m_title.valueList = new Stack<string>();

        m_menu.enList = new Stack<bool>();

        m_button.actionList = new Stack<Func<GameObject, IEnumerator>>();

        m_type.typeList = new Stack<Transition>();

        // buffer and clear are inactive children of target, so any menu moved into them is hidden.
        m_menu.buffer = new GameObject().AddComponent<RectTransform>();
        m_menu.buffer.gameObject.SetActive(false);
        m_menu.buffer.SetParent(m_menu.target, false);

        m_menu.clear = new GameObject().AddComponent<RectTransform>();
        m_menu.clear.gameObject.SetActive(false);
        m_menu.clear.SetParent(m_menu.target, false);


        // cell stretches over target with zero offsets, so the shown menu fills the whole menu
        // area.
        m_menu.cell = new GameObject().AddComponent<RectTransform>();
        m_menu.cell.SetParent(m_menu.target, false);
        m_menu.cell.anchorMin = new Vector2(0,0);
        m_menu.cell.anchorMax = new Vector2(1,1);
        m_menu.cell.offsetMin = new Vector2(0,0);
        m_menu.cell.offsetMax = new Vector2(0,0);


        gameObject.SetActive(false);
    }

    public static void SetTitle(string __title){
        m_instance.m_title.value.text = Tools.FixString(__title, 10);
    }

    public static void Show(){
        m_instance.m_hiding = false;
        m_instance.gameObject.SetActive(true);
    }

    public static void Hide(){
        // Hiding waits until the end of the frame, so code later in this frame still sees the bar
        // active, and a Show later in this frame calls it off.
        m_instance.m_hiding = true;
        m_instance.StartCoroutine(m_instance.HideNext());
    }

    public static void SetMenu(RectTransform __menu, Action __action = null){
        var menu = m_instance.m_menu;


        // clear
        for(var i = 0; i < menu.cell.childCount; i++){
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable through this loop. The old menu stays beside the new one until then.
            Destroy(menu.cell.GetChild(i).gameObject);
        }


        __menu.SetParent(menu.cell, false);


        // The callback runs after the new menu is attached under cell.
        if(__action != null){
            __action();
        }
    }

    public static void SetXType(Transition __type = Transition.Normal){
        m_instance.m_type.type = __type;
        m_instance.SwitchType(__type);
    }

    public static void SetXTypeTemp(Transition __type){
        m_instance.SwitchType(__type);
    }

    public static Color GetBarColor(){
        return m_instance.m_type.canvas.color;
    }

    public static void SetPaddingTop(float __padding){
        var rect = m_instance.GetComponent<RectTransform>();
        // Read before the anchors change. sizeDelta.y equals the bar height only while both y
        // anchors coincide, which this method makes true.
        var height = rect.sizeDelta.y;
        rect.anchorMin = new Vector2(0,1);
        rect.anchorMax = new Vector2(1,1);
        rect.pivot = new Vector2(0.5f,1);
        // For example, with a height of 100 and a padding of 40, the bar spans from 40 to 140
        // below the parent's top edge.
        rect.offsetMin = new Vector2(0,-__padding - height);
        rect.offsetMax = new Vector2(0,-__padding);


        var rectPadding = m_instance.m_padding.GetComponent<RectTransform>();
        rectPadding.anchorMin = new Vector2(0,1);
        rectPadding.anchorMax = new Vector2(1,1);
        rectPadding.pivot = new Vector2(0.5f,0);
        rectPadding.offsetMin = new Vector2(0,0);
        // m_padding spans from its parent's top edge to __padding above it.
        rectPadding.offsetMax = new Vector2(0,__padding); 
    }

    /// <summary>
    /// For Normal and unlisted styles, returns the bar height (counted only while active) plus the
    /// padding. The other styles return only the padding, so content can run under a transparent or
    /// absent bar. For example, a bar of 100 with a padding of 40 gives 140 for Normal and 40 for
    /// NoBarLight.
    /// </summary>
    public static float GetTagHeight(){
        var rect = m_instance.GetComponent<RectTransform>();
        var rectPadding = m_instance.m_padding.GetComponent<RectTransform>();

        switch(m_instance.m_type.type){
            case Transition.Normal:
                return (m_instance.gameObject.activeSelf ? rect.rect.height : 0) + rectPadding.rect.height;
            case Transition.NoBarLight:
                return rectPadding.rect.height;
            case Transition.NoBarDark:
                return rectPadding.rect.height;
            case Transition.Hide:
                return rectPadding.rect.height;
            default:
                return (m_instance.gameObject.activeSelf ? rect.rect.height : 0) + rectPadding.rect.height;
        }
    }

    /// <summary>
    /// Returns the bar alone, without the padding and whatever the style.
    /// </summary>
    public static float GetHeight(){
        if(m_instance.gameObject.activeSelf){
            var rect = m_instance.GetComponent<RectTransform>();
            return rect.rect.height;
        }else{
            return 0;
        }
    }

    public static void Push(Func<GameObject, IEnumerator> __action){
        m_instance.m_button.actionList.Push(__action);
        m_instance.m_title.valueList.Push(m_instance.m_title.value.text);
        // GetMenuEnable also moves the current menu out of cell into buffer. After Push the bar
        // shows no menu until SetMenu adds one.
        m_instance.m_menu.enList.Push(m_instance.GetMenuEnable());
        m_instance.m_type.typeList.Push(m_instance.m_type.type);
    }

    // Pop Back
    public static void Pop(GameObject __obj){
        // Back Action
       if(m_instance.m_button.actionList.Count > 0){
            var func = m_instance.m_button.actionList.Pop();
            if(func != null){
                m_instance.StartCoroutine(func(__obj));
            }
        }

        // Title Reset
        if(m_instance.m_title.valueList.Count > 0){
            m_instance.m_title.value.text = m_instance.m_title.valueList.Pop();
        }


        // Menu Reset
        if(m_instance.m_menu.enList.Count > 0){
            // A true flag brings back the most recently parked menu. A false flag only empties
            // cell.
            m_instance.SetMenuEnable(m_instance.m_menu.enList.Pop());
        }

        if(m_instance.m_type.typeList.Count > 0){
            // Goes through SetXType, so m_type.type is updated along with the look.
            SetXType(m_instance.m_type.typeList.Pop());
        }
    }

    public static void Copy(){
        if(m_instance.m_button.actionList.Count > 0){
            var func = m_instance.m_button.actionList.Pop();
            // Pushing the popped entry twice leaves two copies, so a following Pop restores the
            // same state and keeps one copy.
            m_instance.m_button.actionList.Push(func);
            m_instance.m_button.actionList.Push(func);
        }

        if(m_instance.m_title.valueList.Count > 0){
            var title = m_instance.m_title.valueList.Pop();
            m_instance.m_title.valueList.Push(title);
            m_instance.m_title.valueList.Push(title);
        }

        if(m_instance.m_menu.enList.Count > 0){
            var en = m_instance.m_menu.enList.Pop();
            m_instance.m_menu.enList.Push(en);
            // The copy gets false because buffer holds only one parked menu for this level.
            // Popping the extra level therefore empties cell without taking that menu.
            m_instance.m_menu.enList.Push(false);
        }

        if(m_instance.m_type.typeList.Count > 0){
            var type = m_instance.m_type.typeList.Pop();
            m_instance.m_type.typeList.Push(type);
            m_instance.m_type.typeList.Push(type);
        }
    }

    public static void Clean(){
        m_instance.m_button.actionList.Clear();
        m_instance.m_title.valueList.Clear();
        m_instance.m_menu.enList.Clear();
        m_instance.m_type.typeList.Clear();

        var count_buffer = m_instance.m_menu.buffer.childCount;
        // SetParent removes the child from this list at once, so index 0 is always the next child.
        // The count is taken before the loop because childCount shrinks.
        for(var i = 0; i < count_buffer; i++){
            m_instance.m_menu.buffer.GetChild(0).SetParent(m_instance.m_menu.clear);
        }

        var count_cell = m_instance.m_menu.cell.childCount;
        for(var i = 0; i < count_cell; i++){
            m_instance.m_menu.cell.GetChild(0).SetParent(m_instance.m_menu.clear);
        }


        // Destroy is deferred to the end of the frame, so walking clear by index reaches every
        // child.
        for(var i = 0; i < m_instance.m_menu.clear.childCount; i++){
            Destroy(m_instance.m_menu.clear.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Reports whether a menu is showing and parks the first child of cell in buffer. Any further
    /// children go to clear and are destroyed. For example, with two children the first is parked,
    /// the second is destroyed, and the method returns true.
    /// </summary>
    bool GetMenuEnable(){
        var count = m_menu.cell.childCount;
        var b = count > 0;

        for(var i = 0; i < count; i++){
            // Always index 0, because each SetParent shifts the remaining children down by one.
            m_menu.cell.GetChild(0).SetParent(i == 0 ? m_menu.buffer : m_menu.clear);
        }

        for(var i = 0; i < m_menu.clear.childCount; i++){
            Destroy(m_menu.clear.GetChild(i).gameObject);
        }

        return b;
    }

    /// <summary>
    /// Discards whatever is in cell. For true, it then moves the last child of buffer back into
    /// cell; SetParent appends, so that child is the most recently parked one. The buffer thus
    /// behaves as a stack in step with enList.
    /// </summary>
    void SetMenuEnable(bool __enable){
        // Clean Up
        var count_cell = m_menu.cell.childCount;
        for(var i = 0; i < count_cell; i++){
            m_menu.cell.GetChild(0).SetParent(m_menu.clear);
        }
        for(var i = 0; i < m_menu.clear.childCount; i++){
            Destroy(m_menu.clear.GetChild(i).gameObject);
        }


        // Enable false return
        if(__enable == false){
            return;
        }


        // Enable Last
        var count_buffer = m_menu.buffer.childCount;
        var last = count_buffer - 1;

        // With nothing parked there is no menu to restore, even when the flag was true.
        if(last < 0){
            return;
        }

        m_menu.buffer.GetChild(last).SetParent(m_menu.cell);
    }

    void SwitchType(Transition __type){
        switch(__type){
            case Transition.Normal:
                m_type.background.SetActive(true);
                m_type.canvas.color = new Color(1, 1, 1, 1);
                m_button.backA.target.SetActive(true);
                m_button.backB.target.SetActive(false);
                break;
            case Transition.NoBarLight:
                m_type.background.SetActive(false);
                m_type.canvas.color = new Color(1, 1, 1, 0);
                m_button.backA.target.SetActive(false);
                m_button.backB.target.SetActive(true);
                m_button.backB.icon.color = new Color(1, 1, 1, 1);
                break;
            case Transition.NoBarDark:
                m_type.background.SetActive(false);
                m_type.canvas.color = new Color(1, 1, 1, 0);
                m_button.backA.target.SetActive(false);
                m_button.backB.target.SetActive(true);
                m_button.backB.icon.color = new Color(0, 0, 0, 1);
                break;
            case Transition.Hide:
                m_type.background.SetActive(false);
                m_type.canvas.color = new Color(1, 1, 1, 0);
                m_button.backA.target.SetActive(false);
                m_button.backB.target.SetActive(false);
                break;
            // Unlisted values look the same as Normal.
            default:
                m_type.background.SetActive(true);
                m_type.canvas.color = new Color(1, 1, 1, 1);
                m_button.backA.target.SetActive(true);
                m_button.backB.target.SetActive(false);
                break;
        }
    }

    IEnumerator HideNext() {
        yield return new WaitForEndOfFrame();
        if(!m_hiding){
            yield break;
        }

        // The title is cleared along with the hiding, so a later Show displays an empty title
        // until SetTitle is called.
        m_title.value.text = "";
        gameObject.SetActive(false);
    }
}
