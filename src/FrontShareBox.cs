using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontShareBox : MonoBehaviour
{
    public Button m_weixinFri;
    public Button m_weixinCir;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {        
    }

    /// <summary>
    /// Each call adds another listener, and one click runs every registered action.
    /// </summary>
    public void SetWeixinFriAction(Action __action){
        m_weixinFri.onClick.AddListener(()=>{
            __action();
        });
    }

    /// <summary>
    /// Adds a listener like SetWeixinFriAction does.
    /// </summary>
    public void SetWeixinCirAction(Action __action){
        m_weixinCir.onClick.AddListener(()=>{
            __action();
        });
    }
}
