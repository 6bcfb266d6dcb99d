/*
 * Holds one bottom navigation entry with a label, an icon and an id. SetEnable colors the label
 * with the main color from ConfigMain when selected, and otherwise with the default text color
 * from a GlobalState on the label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemBottomNavMenuList : MonoBehaviour
{
    public Text m_value;
    public RawImage m_icon;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public string ID {get; set;}

    public void SetValue(string __value){
        m_value.text = __value;
    }

    public void LoadIcon(Texture __texture){
        m_icon.texture = __texture;
    }

    public void SetEnable(bool __enable){
        if(__enable){
            m_value.color = ConfigMain.GetDefaultMainColor();
        }else{
            // The label must carry GlobalState for the unselected color.
            var gv = m_value.GetComponent<GlobalState>();
            m_value.color = gv.GetTextColorDef();
        }
    }

    /// <summary>
    /// Every call adds another listener, so calling it twice runs both callbacks on each click. The
    /// callback receives this entry.
    /// </summary>
    public void SetAction(Action<ItemBottomNavMenuList> __aciton){
        var btn = GetComponent<Button>();
        btn.onClick.AddListener(() => {
            __aciton(this);
        });
    }
}
