  /*
   * Shows the account's login methods and lets the user bind WeChat or a phone, or log out of a
   * WeChat session. Start and every reload post a GetMineAdmin request, and AnalysisMineData
   * rebuilds the list from the "_g" object of the first reply entry. Binding WeChat fetches the
   * WeChat profile, posts it as a command, then calls admin_fastLogin. The guid it returns, like
   * the one from logout's LocalLogin, is split on '^' into three parts, set as the current account
   * and saved to the "guid" file. After an account change the page reloads and notifies every
   * registered IPageMineSetting.
   */
  using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// Account binding page: lists WeChat, phone and local login entries from the GetMineAdmin reply and
/// offers logout only for a WeChat session.
/// </summary>
public class PageMineSetting : MonoBehaviourEx, PageCheckPhone.IPageCheckPhone
{
  /// <summary>
  /// Listeners are found through ControllerMain.GetInterfaceBackData: MineSettingOnClear runs after
  /// the session moves to another account, MineSettingOnBlink after WeChat is bound to the current
  /// one.
  /// </summary>
  public interface IPageMineSetting{
      void MineSettingOnClear();
      void MineSettingOnBlink();
  }

    [Serializable]
    public struct LogoutStr{
        /// <summary>
        /// Block that AnalysisMineData shows only for a "weixin" login type.
        /// </summary>
        public GameObject target;
        public Button submit;
    }


    /// <summary>
    /// Parent of the login entries; its children are destroyed and re-created on each GetMineAdmin
    /// reply.
    /// </summary>
    public GameObject m_loginList;
    public LogoutStr m_logout;

  /// <summary>
  /// Cached from the last GetMineAdmin reply; an empty wx_appid or my_phone means that method is
  /// not bound.
  /// </summary>
  private string m_loginType;
  private string m_weixinAppId;
  private string m_myPhone;

  // Use this for initialization
  void Start()
  {

        ControllerTopNav.SetTitle("绑定账户");

        // Logout asks for confirmation first; on confirm LocalLogin yields a guid string that
        // TestLocalGuid applies.
        m_logout.submit.onClick.AddListener(delegate(){
            ControllerMessageBar.Show("是否确定退出该账户？",delegate(){
                LocalLogin(delegate(string __guid){
                    TestLocalGuid(__guid);
                });
                return true;
            },null,"温馨提示");
            
            
        });

        BeginPostMessage();
  }

  // Update is called once per frame
  void Update()
  {

  }



    /// <summary>
    /// Implements PageCheckPhone.IPageCheckPhone by reloading the account data so the phone entry
    /// is rebuilt from a fresh reply.
    /// </summary>
    public void CheckPhoneLink(){
        ReloadMine();
    }








  /// <summary>
  /// Back callback handed to PushCanvas; it only waits for the end of the frame.
  /// </summary>
  private IEnumerator PageBack(GameObject __obj){
    yield return new WaitForEndOfFrame();
  }

  /// <summary>
  /// Instantiates one LoginTypeList prefab under m_loginList; __id picks the icon at
  /// Image/LoginType/&lt;id&gt; and the tint, and a disabled entry is grey (0.5, 0.5, 0.5). Tapping
  /// acts only when __actionEn is set: "A" starts WeChat binding, "C" opens CheckPhone, and any
  /// other ID such as "Z" does nothing. __firstOne removes the border of the top entry.
  /// </summary>
  private void AddLoginListItem(string __id,string __title,bool __enable,bool __actionEn = false,bool __firstOne = false){
    RectTransform list = m_loginList.GetComponent<RectTransform>();
    GameObject item = Instantiate(Resources.Load<GameObject>("Items/LoginTypeList"),list);
    ItemLoginTypeList script = item.GetComponent<ItemLoginTypeList>();

    script.ID = __id;
    script.SetTitle(__title);
    script.LoadPic(Resources.Load<Texture2D>("Image/LoginType/" + __id));
    script.SetPicColor(__enable ? GetColor(__id) : new Color(.5f,.5f,.5f));
    if(__actionEn){
      script.SetAction(delegate(ItemLoginTypeList __target){
        switch (__target.ID){
          // 微信
          case "A":
            WeixinGetData(AnalysisWeixinGetData);
            break;
          // 手机
          case "C":
            ControllerMain.PushCanvas("CheckPhone",null,PageBack);
            break;
        }
      });
    }

    if(__firstOne){
      script.ClearBorder();
    }
  }

  /// <summary>
  /// A null profile stops binding here. The four profile fields are posted as one command, and its
  /// first reply is passed on together with the original profile so the same fields can be sent
  /// again.
  /// </summary>
  private void AnalysisWeixinGetData(DecodeJson __json){
    if(__json == null){
      return;
    }

    JsonData __dat = JsonDataBuilder.DynGetDataBlink(__json.Get<string>("openid"),__json.Get<string>("unionid"),
      __json.Get<string>("nickname"),__json.Get<string>("headimgurl"));
    
    // The one-element LazyType array holds a default value, paired with the single JsonData
    // payload at the same index.
    Post(new JsonDataBuilder.LazyType[1],new JsonData[]{
        __dat,
    }, delegate(DecodeJson[] __jsonA){
        AnalysisWeixinGetDataA(__jsonA[0],__json);
    },MonoBehaviourEx.PostType.Comd);

  }

  /// <summary>
  /// Runs only if the bind command replied; shows the load bar, posts the same four WeChat fields
  /// to admin_fastLogin and hides the bar when the request returns. A reply GetVisibleJson cannot
  /// read gives null and nothing further happens.
  /// </summary>
  private void AnalysisWeixinGetDataA(DecodeJson __json,DecodeJson __jsonWeixin){
    if(__json == null){
      return;
    }

    ControllerLoadBar.Show();

    JsonData __dat = DynGetWxLogin(__jsonWeixin.Get<string>("openid"),__jsonWeixin.Get<string>("unionid"),
        __jsonWeixin.Get<string>("nickname"),__jsonWeixin.Get<string>("headimgurl"));

        StartCoroutine(HttpLoad.DynPost(ControllerMain.GetPostUrl("admin_fastLogin"),ControllerMain.BuildPostData(__dat),delegate(UnityWebRequest __request) {
                ControllerLoadBar.Hide();
                DecodeJson __jsonLogin = Tools.GetVisibleJson(__request.downloadHandler.text);
                if(__jsonLogin != null){
                  TestWeixinGuid(__jsonLogin.Get<string>("guid"));
                }
            })
        );
  }



  private void AnalysisMineData(DecodeJson __json){
    if(__json != null){
      // Assumes the reply has a "list" whose entry 0 holds a "_g" object with type, wx_appid and
      // my_phone.
      DecodeJson __account = __json.Get<DecodeJson>("list").Get<DecodeJson>(0).Get<DecodeJson>("_g");

      // Destroy takes effect only at the end of the frame, so childCount stays the same during the
      // loop and every old child is reached.
      for(int i = 0;i < m_loginList.transform.childCount;i++){
        Destroy(m_loginList.transform.GetChild(i).gameObject);
      }

      m_loginType = __account.Get<string>("type");
      m_weixinAppId = __account.Get<string>("wx_appid");
      m_myPhone = __account.Get<string>("my_phone");

      // Entries are always added in the order A, C, Z. WeChat is enabled when bound and tappable
      // only when unbound, so only an unbound WeChat can be bound from here.
      if(m_weixinAppId != ""){
        //微信
        AddLoginListItem("A","微信登录",true,false,true);
      }else{
        //微信
        AddLoginListItem("A","微信(未绑定)",false,true,true);
      }
      // Same rule for the phone: my_phone "" gives the unbound title, a grey icon and a tappable
      // entry; any other value gives an enabled entry that does nothing on tap.
      AddLoginListItem("C",m_myPhone != "" ? "手机登录" : "手机(未绑定)",m_myPhone != "",m_myPhone == "");

      // The local entry is never tappable; only its title and the logout block depend on whether
      // the session is a WeChat login.
      if(m_loginType == "weixin"){
        //本机
        AddLoginListItem("Z","本机(已绑定)",true,false);

        m_logout.target.SetActive(true);
      }else{
        //本机
        AddLoginListItem("Z","本机登录",true,false);

        m_logout.target.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Expects a guid of the form a^b^c; any other part count is ignored without a message. On
  /// success it clears all JsonDataBuilder buffers before setting and saving the new guid, then
  /// reloads, tells listeners to clear, loads the new head image and shows a toast.
  /// </summary>
  private void TestLocalGuid(string __guid){
    string[] __guidArr = __guid.Split('^');
    if(__guidArr.Length == 3){
      JsonDataBuilder.CleanBuffer();
      ControllerMain.SetGuidInGameBegin(__guidArr[0],__guidArr[1],__guidArr[2]);
      Tools.SaveFile("guid",__guid);

      BeginPostMessage();
      

      foreach(IPageMineSetting __item in ControllerMain.GetInterfaceBackData<IPageMineSetting>()){
          __item.MineSettingOnClear();
      }

      // Requests <guid id>/head.jpg for the new account with no callback.
      StartCoroutine(HttpLoad.DynImage(ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),null));

      // On Android only, the delegate runs on the activity's UI thread and writes the new guid
      // into the "guid" field of DynGetDataLocationTpl().
      if (Application.platform == RuntimePlatform.Android){

        StartCoroutine(TencentMapShowWaitForResult(delegate(){
          using (AndroidJavaClass playerClass = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer())){
            playerClass.GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", new AndroidJavaRunnable(() => {
                DynGetDataLocationTpl()["guid"] = ControllerMain.GetGuid();
            }));
          }
        },30));
        
      }




      ControllerToast.Show("退出账户成功", 1.5f, null);
    }
  }

  /// <summary>
  /// Compares the first guid part with the current account id. If they differ, the WeChat belongs
  /// to another account and nothing changes until the user confirms the switch; then it does what a
  /// logout does and notifies MineSettingOnClear. If they match, WeChat was bound to this account.
  /// </summary>
  private void TestWeixinGuid(string __guid){
    string[] __guidArr = __guid.Split('^');
    if(__guidArr.Length == 3){
        if(__guidArr[0] != ControllerMain.GetMyGuidID()){
            ControllerMessageBar.Show("该微信已被其他账户绑定，是否切换至该微信账户？",delegate(){
                JsonDataBuilder.CleanBuffer();
                ControllerMain.SetGuidInGameBegin(__guidArr[0],__guidArr[1],__guidArr[2]);
                Tools.SaveFile("guid",__guid);

                BeginPostMessage();
                foreach(IPageMineSetting __item in ControllerMain.GetInterfaceBackData<IPageMineSetting>()){
                    __item.MineSettingOnClear();
                }

                ControllerToast.Show("切换账户成功", 1.5f, null);

                StartCoroutine(HttpLoad.DynImage(ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),null));

                if (Application.platform == RuntimePlatform.Android){

                    StartCoroutine(TencentMapShowWaitForResult(delegate(){
                        using (AndroidJavaClass playerClass = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer())){
                            playerClass.GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", new AndroidJavaRunnable(() => {
                                DynGetDataLocationTpl()["guid"] = ControllerMain.GetGuid();
                            }));
                        }
                    },30));

                }



            return true;},null,"温馨提示");
        }else{
            // The account stays the same, so only the GetMineAdmin buffer is dropped before the
            // reload, and listeners get MineSettingOnBlink instead of MineSettingOnClear.
            JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin);
            ControllerMain.SetGuidInGameBegin(__guidArr[0],__guidArr[1],__guidArr[2]);
            Tools.SaveFile("guid",__guid);

            BeginPostMessage();
            foreach(IPageMineSetting __item in ControllerMain.GetInterfaceBackData<IPageMineSetting>()){
                __item.MineSettingOnBlink();
            }

            ControllerToast.Show("绑定微信成功", 1.5f, null);

            StartCoroutine(HttpLoad.DynImage(ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),null));

            if (Application.platform == RuntimePlatform.Android){

                StartCoroutine(TencentMapShowWaitForResult(delegate(){
                    using (AndroidJavaClass playerClass = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer())){
                        playerClass.GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", new AndroidJavaRunnable(() => {
                            DynGetDataLocationTpl()["guid"] = ControllerMain.GetGuid();
                        }));
                    }
                },30));

            }

        }
    }
  }



  /// <summary>
  /// Same request and handler as BeginPostMessage: GetMineAdmin with its first reply passed to
  /// AnalysisMineData.
  /// </summary>
  private void ReloadMine(){
      Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetMineAdmin,
    }, null,delegate(DecodeJson[] __json) {
        AnalysisMineData(__json[0]);
    });
  }

  private void BeginPostMessage(){
      Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetMineAdmin,
    }, null,delegate(DecodeJson[] __json) {
        AnalysisMineData(__json[0]);
    });
  }






  /// <summary>
  /// Each hex component is divided by 0xff to give the 0..1 range Color uses, e.g. 0xcb / 0xff ≈
  /// 0.796. Unknown IDs fall back to ConfigMain's default main colour.
  /// </summary>
  private Color GetColor(string __id){
    switch(__id){
      //微信
      case "A":
        return new Color(1f * 0x01 / 0xff,1f * 0xcb / 0xff,1f * 0x65 / 0xff);
      //手机
      case "C":
        return new Color(1f,1f * 0xbe / 0xff,1f * 0x5b / 0xff);
      //本机
      case "Z":
        return new Color(1f * 0x01 / 0xff,1f * 0x78 / 0xff,1f * 0xcb / 0xff);
      default:
        return ConfigMain.GetDefaultMainColor();
    }
  }
}
