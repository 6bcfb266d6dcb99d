/*
 * Shows one modal alert bar with a message and a submit button, reached through static methods on
 * the single instance that Awake registers. Show can store a check that decides, on submit,
 * whether the bar closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControllerAlertBar : MonoBehaviour
{
    public Text m_message;
    public Button m_submit;
    private static ControllerAlertBar m_instance;

    private Func<bool> m_action;

    void Start()
    {
        m_submit.onClick.AddListener(() =>
        {
            if (m_action != null)
            {
                // A check that returns false keeps the bar open. With no check, the bar always
                // closes.
                if (m_action()) Hide();
            }
            else
            {
                Hide();
            }
        });
    }

    void Update()
    {
    }

    private void Awake()
    {
        m_instance = this;
        // Because Awake hides the object, Start and its click listener run only when the first
        // Show activates it.
        gameObject.SetActive(false);
    }

    public static void Show(string __message, Func<bool> __action = null)
    {
        m_instance.m_message.text = __message;
        m_instance.m_action = __action;
        m_instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        m_instance.gameObject.SetActive(false);
    }

    public static bool IsShow()
    {
        return m_instance.gameObject.activeSelf;
    }

    public static Color GetBoxColor()
    {
        return m_instance.GetComponent<Image>().color;
    }
}
