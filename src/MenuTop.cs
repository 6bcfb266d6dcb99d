/*
 * Menu label component: SetName sets the text and colour of the Text component, and SetAction
 * wires a click callback on the Button, both on this GameObject.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class MenuTop : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void SetName(string __name, Color __color)
    {
        Text text = GetComponent<Text>();
        text.text = __name;
        text.color = __color;
    }

    /// <summary>
    /// Each call adds another listener and earlier ones stay, so repeated calls run every action.
    /// </summary>
    public void SetAction(Action __aciton)
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            __aciton();
        });
    }
}
