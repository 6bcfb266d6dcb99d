/*
 * Shows one modal message with OK and Cancel buttons through static calls on the single instance
 * that Awake registers. Show stores the text and two optional callbacks. Each button runs its
 * callback and hides the bar only when the callback returns true; with no callback it hides at
 * once. Every static member reads m_instance, so Awake must have run before any of them is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class ControllerMessageBar : MonoBehaviour
{
    public Text m_message;
    public Button m_submitOK;
    public Button m_submitCancle;

    private static ControllerMessageBar m_instance;
    /// <summary>
    /// Return true to close the bar, or false to keep it open, for example after a failed check.
    /// </summary>
    private Func<bool> m_actionOK;
    private Func<bool> m_actionCancle;

    // Start is called before the first frame update
    void Start()
    {
        m_submitOK.onClick.AddListener(()=>{
            if(m_actionOK != null){
                if(m_actionOK()){
                    Hide();
                }
            }else{
                Hide();
            }
        });

        m_submitCancle.onClick.AddListener(()=>{
            if(m_actionCancle != null){
                if(m_actionCancle()){
                    Hide();
                }
            }else{
                Hide();
            }
        });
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

    public static void Show(string __message, Func<bool> __actionOK = null, Func<bool> __actionCancle = null, string __title = "温馨提示"){
        m_instance.m_message.text = __message;

        // Each Show replaces both callbacks, so a call that passes none clears the ones from an
        // earlier Show.
        m_instance.m_actionOK = __actionOK;
        m_instance.m_actionCancle = __actionCancle;

        m_instance.gameObject.SetActive(true);
    }

    public static void Hide(){
        m_instance.gameObject.SetActive(false);
    }

    public static bool IsShow(){
        return m_instance.gameObject.activeSelf;
    }

    /// <summary>
    /// Needs an Image on the bar's own GameObject.
    /// </summary>
    public static Color GetBoxColor(){
        return m_instance.GetComponent<Image>().color;
    }
}
