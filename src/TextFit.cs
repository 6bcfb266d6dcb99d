/*
 * Keeps listed punctuation marks from starting a line of a UI Text by inserting line breaks before
 * them. When m_auto is set, Try runs every frame and refits when the rect width changes, or with
 * m_dyn the text length. RefillText then loops, letting the text regenerate each frame and calling
 * TryFitText until no line begins with a listed mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextFit : MonoBehaviour
{
    public bool				m_auto;
    public bool             m_dyn;
    string                  m_symbolArr;
    float[]                 m_saveBuff;
    bool                    m_busy;

    void Start()
    {
        Try();
    }

    void Update()
    {
        Try();
    }

    void Awake()
    {
        // The marks that may not begin a line.
        m_symbolArr = "）》”，。、？！：；";
        m_saveBuff = new float[2];
        m_busy = false;
    }

    //use

    public void Fit()
    {
        StartCoroutine(RefillText());
    }

    public void SetAuto(bool __auto)
    {
        m_auto = __auto;
    }

    //help

    IEnumerator RefillText()
    {
        // m_busy keeps Try from starting a second refit while this one runs.
        m_busy = true;
        Text _text = GetComponent<Text>();
        // Removes every CRLF, both breaks inserted earlier and any already in the text, so fitting
        // starts from the unbroken string.
        _text.text = _text.text.Replace("\r\n", "");
        // Waits so the generator's line data matches the stripped text.
        yield return new WaitForEndOfFrame();
        string _newText = "";
        while (TryFitText(_text, out _newText))
        {
            _text.text = _newText;
            yield return new WaitForEndOfFrame();
        }       
        if(m_dyn)
        {
            // Stores the length after the inserted breaks, so the next check does not treat them
            // as a text change.
            m_saveBuff[1] = _text.text.Length;
        }
        m_busy = false;
    }

    bool TryFitText(Text __text, out string __newText)
    {
        __newText = __text.text;
        if(__newText == "")
        {
            return false;
        }

        IList<UILineInfo> _arr = __text.cachedTextGenerator.lines;
        for (int i = 0; i < _arr.Count; i++)
        {
            // A mark that opens the text has nothing before it to break at.
            if (_arr[i].startCharIdx > 0 && m_symbolArr.Contains(__newText[_arr[i].startCharIdx].ToString()))
            {
                // If the previous character is also a mark, the break goes two back; otherwise one
                // back, carrying that character down with the mark. Example: a comma starting a
                // line at 10 after a letter at 9 gets the break at 9.
                if (m_symbolArr.Contains(__newText[_arr[i].startCharIdx - 1].ToString()))
                {
                    __newText = __newText.Insert(_arr[i].startCharIdx - 2, "\r\n");
                }
                else
                {
                    __newText = __newText.Insert(_arr[i].startCharIdx - 1, "\r\n");
                }
                // One break per call; the caller waits for relayout before checking again.
                return true;
            }
        }
        return false;
    }

    //external

    void Try()
    {
        if(!m_auto || m_busy)
        {
            return;
        }

        int _len = 0;
        // Without m_dyn the length stays 0, so only width changes trigger a refit.
        if(m_dyn)
        {
            _len = GetComponent<Text>().text.Length;
        }

        RectTransform _transform = GetComponent<RectTransform>();
        float[] _saveBuff = new float[2] { _transform.rect.width, _len };
        if (Tools.IsSaveBuffDiffButIgnoreSmall(_saveBuff, m_saveBuff))
        {
            StartCoroutine(RefillText());
            m_saveBuff = _saveBuff;
        }
    }
}
