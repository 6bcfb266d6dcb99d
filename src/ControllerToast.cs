/*
 * Shows a short message that hides itself after a delay and then runs an optional callback. Each
 * Show stops the pending auto-hide coroutine before starting a new one, so only the latest
 * message's timer and callback take effect. Hide stops the timer as well, so a manual hide skips
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class ControllerToast : MonoBehaviour
{
    public Text m_message;

    private static ControllerToast m_instance;
    private Action m_action;
    /// <summary>
    /// Holds the running timer so that a new Show or a Hide can stop it.
    /// </summary>
    private Coroutine m_autoHide;

    // Start is called before the first frame update
    void Start()
    {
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

    public static void Show(string __message, float __time = 1.5f, Action __action = null){
        if(m_instance.m_autoHide != null){
            m_instance.StopCoroutine(m_instance.m_autoHide);
        }

        m_instance.m_message.text = __message;
        m_instance.m_action = __action;

        m_instance.gameObject.SetActive(true);
        m_instance.m_autoHide = m_instance.StartCoroutine(m_instance.AutoHide(__time));
    }

    public static void Hide(){
        if(m_instance.m_autoHide != null){
            m_instance.StopCoroutine(m_instance.m_autoHide);
        }

        m_instance.gameObject.SetActive(false);
    }

    IEnumerator AutoHide(float __time){
        yield return new WaitForSeconds(__time);

        m_instance.gameObject.SetActive(false);
        // The callback runs after the toast is deactivated, so it already sees the toast hidden.
        m_instance.m_action?.Invoke();
    }
}
