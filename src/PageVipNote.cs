/*
 * Agreement page whose only work is setting the top navigation title on start.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class PageVipNote : MonoBehaviourEx
{
    void Start()
    {
        ControllerTopNav.SetTitle("会员服务协议");
    }

    void Update()
    {
        
    }
}
