using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontWechatLocBox : MonoBehaviour
{
    public InputField m_name;
    public InputField m_detail;
    public Button m_submit;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Both fields are read at click time, so the action gets whatever text is there then.
    /// </summary>
    public void SetSubmitAction(Action<string, string> __action){
        m_submit.onClick.AddListener(()=>{
            __action(m_name.text, m_detail.text);
        });
    }
}
