using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontVipBox : MonoBehaviour
{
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
    /// Each call adds another listener, and one click runs all of them.
    /// </summary>
    public void SetSubmitAction(Action __action){
        m_submit.onClick.AddListener(()=>{
            __action();
        });
    }
}
