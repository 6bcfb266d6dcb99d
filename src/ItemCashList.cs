using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Holds one cash option. It keeps a rounded amount shown with both the 元 and 金币 suffixes, an
/// optional extra badge, and id and count properties set by callers.
/// </summary>
public class ItemCashList : MonoBehaviour
{
    [Serializable]
    public struct ExStr{
        public Text text;
        public GameObject target;
    }

    public Text m_value;
    public Text m_detail;
    public ExStr m_extra;

    private float m_dat;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public string ID {get; set;}

    public int CashCount {get; set;}

    public int LimitCount {get; set;}

    public void SetValue(float __value){
        // GetValue returns this rounded result from Tools.FixNumber, the same value shown in both
        // texts.
        m_dat = Tools.FixNumber(__value, 2);
        m_value.text = m_dat + "元";
        m_detail.text = m_dat + "金币";
    }

    public float GetValue(){
        return m_dat;
    }

    public void SetExtra(string __value){
        // An empty string hides the badge; the text is set in either case.
        m_extra.target.SetActive(__value != "");
        m_extra.text.text = __value;
    }

    /// <summary>
    /// Every call adds another listener, and each click passes this item to the callback.
    /// </summary>
    public void SetAction(Action<ItemCashList> __aciton){
        var btn = GetComponent<Button>();
        btn.onClick.AddListener(() => {
            __aciton(this);
        });
    }
}
