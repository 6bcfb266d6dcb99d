/*
 * Keeps one instance in a static field and hides it in Awake, so callers can show or hide it and
 * ask whether it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerLoadBar : MonoBehaviour
{
    public Text m_text;
    static ControllerLoadBar m_instance;

    void Start()
    {

    }

    void Update()
    {
    }

    void Awake()
    {
        m_instance = this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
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
}
