/*
 * Keeps a static reference to one object holding a Text component, so any code can show or hide
 * it, clear its text or append strings and numbers to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerDebug : MonoBehaviour
{
    static ControllerDebug m_instance;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void Awake()
    {
        m_instance = this;
    }

    public static void Show()
    { 
        m_instance.gameObject.SetActive(true); 
    }

    public static void Hide()
    {
        m_instance.gameObject.SetActive(false);
    }

    public static void Append(string __message)
    {
        // Appends with no separator or newline, so callers must add their own line breaks.
        m_instance.GetComponent<Text>().text += __message;
    }

    public static void Append(int __message)
    {
        m_instance.GetComponent<Text>().text += __message.ToString();
    }

    public static void Append(float __message)
    {
        m_instance.GetComponent<Text>().text += __message.ToString();
    }

    public static void Clear()
    {
        m_instance.GetComponent<Text>().text = "";
    }
}
