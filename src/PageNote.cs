using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// Privacy policy and service agreement page; it only sets the title.
/// </summary>
public class PageNote : MonoBehaviourEx {
  // Use this for initialization
  void Start () {
    ControllerTopNav.SetTitle("隐私政策与服务协议");
  }
  
  // Update is called once per frame
  void Update () {
    
  }
}
