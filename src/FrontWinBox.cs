using UnityEngine;
using UnityEngine.UI;

public class FrontWinBox : MonoBehaviour
{
    public Text m_money;
    public Text m_timer;

    // Start is called before the first frame update
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The same Tools.FixNumber call with 3 shapes the value before display.
    /// </summary>
    public void SetValue(float __value){
        m_money.text = "+" + Tools.FixNumber(__value, 3) + "金币";
    }

    /// <summary>
    /// This only shows the number; counting it down is left to the caller.
    /// </summary>
    public void SetTime(int __time){
        m_timer.text = __time + "s后自动下一题";
    }
}
