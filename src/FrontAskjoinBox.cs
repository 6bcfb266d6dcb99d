using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontAskjoinBox : MonoBehaviour
{
    public Button m_goto;
    public Text m_title;

    // Start is called before the first frame update
    void Start(){
    }

    // Update is called once per frame
    void Update(){
    }

    public void SetTitle(string __title){
        m_title.text = __title;
    }

    /// <summary>
    /// Each call adds another listener, so after two calls one click runs both actions.
    /// </summary>
    public void SetGotoAction(Action __action){
        m_goto.onClick.AddListener(()=>{
            __action();
        });
    }
}
