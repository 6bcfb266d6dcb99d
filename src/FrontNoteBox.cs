/*
 * Wires three buttons at Start. Note and OK run the callbacks stored by SetNoteAction and
 * SetOKAction, and Cancel quits the application. The callbacks are read at click time, so setting
 * them after Start still works, and an unset one does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontNoteBox : MonoBehaviour
{
    public Button m_ok;
    public Button m_cancle;
    public Button m_note;

    private Action m_okAction;
    private Action m_noteAction;

    // Start is called before the first frame update
    void Start()
    {
        m_note.onClick.AddListener(() =>{
            m_noteAction?.Invoke();
        });

        m_cancle.onClick.AddListener(() =>{
            // In the Unity Editor this call has no effect.
            Application.Quit();
        });

        m_ok.onClick.AddListener(() =>{
            m_okAction?.Invoke();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetOKAction(Action __action){
        m_okAction = __action;
    }

    public void SetNoteAction(Action __action){
        m_noteAction = __action;
    }
}
