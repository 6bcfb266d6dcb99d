  /*
   * Shows the partner page as either a purchase panel with its price or, for an existing partner,
   * a paged list of the user's children and what each earned. BeginPostMessage requests
   * GetMineAdmin and GetChildrenRewardInFile together. The is_procurator flag chooses the panel,
   * and the two reward rates fill the detail text. Buying creates a note, requests WeChat pay for
   * its oid and, on success, drops the cached account data, notifies IPageProcurator listeners and
   * reloads. Reaching the bottom of the scroll posts the next page through m_xPageHelper.
   */
  using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;

public class PageProcurator : MonoBehaviourEx,PageMineSetting.IPageMineSetting
{
  /// <summary>
  /// Listeners, found through ControllerMain.GetInterfaceBackData, are called from FinishBuy after
  /// a successful payment.
  /// </summary>
  public interface IPageProcurator{
      void ProcuratorOnBuy();
  }

  /// <summary>
  /// target is the purchase panel and text its price label, filled from GetChongzhiList.
  /// </summary>
  [Serializable]
  public struct SubmitStr{
    public GameObject target;
    public Button submit;
    public Text text;
  }

    [Serializable]
    public struct ChildrenStr{
        /// <summary>
        /// target is the children panel and list the parent of its rows.
        /// </summary>
        public GameObject target;
        public GameObject list;
    }

    public Text m_detail;
    public SubmitStr m_submit;
    public ChildrenStr m_children;
    /// <summary>
    /// Follows whichever panel is visible; LoadChongzhi and LoadChildren retarget it.
    /// </summary>
    public AutoHeight m_canvas;

    /// <summary>
    /// Paging state, built in Awake so it exists before Start's scroll handler can use it.
    /// </summary>
    private XPageHelper m_xPageHelper;

  private string m_loginType;

  // Use this for initialization
  void Start () {
        ControllerTopNav.SetTitle("城市合伙人");

        m_submit.submit.onClick.AddListener(delegate(){
            // With login type "local" the button opens MineSetting and nothing is bought.
            if(m_loginType == "local"){
                ControllerMain.PushCanvas("MineSetting",null,PageBack);
                return;
            }


            ControllerMessageBar.Show("是否确定开通城市合伙人？",delegate(){
                    JsonData __postData = JsonDataBuilder.DynGetChongzhiNoteAdd();

                    Post(new JsonDataBuilder.LazyType[1], new JsonData[]{
                            __postData,
                    },delegate(DecodeJson[] __json) {
                        AnalysisChongzhiNoteAddData(__json[0]);
                    },MonoBehaviourEx.PostType.Comd);

                return true;},null,"温馨提示");
        });

    // At the bottom of the scroll, the next page is built from m_xPageHelper and appended with
    // first = false, so the existing rows stay.
    GetComponent<ScrollRectHelper>().SetToBottom(delegate(){
      JsonData __postData = JsonDataBuilder.DynGetMineChildrenList(m_xPageHelper);

      Post(new JsonDataBuilder.LazyType[1], new JsonData[]{
        __postData,
      }, delegate(DecodeJson[] __json) {
        AnalysisMineChildrenListData(__json[0],false);
      },MonoBehaviourEx.PostType.Base);
    },false,false);
    BeginPostMessage();
  }
  
  // Update is called once per frame
  void Update () {
    
  }


    void Awake()
    {
        // Page size is GetMineChildrenListBaseCount.
        m_xPageHelper = new XPageHelper(JsonDataBuilder.GetMineChildrenListBaseCount,0);
    }








  /// <summary>
  /// After an account switch everything, including the reward text, is reloaded; after a WeChat
  /// bind only the account data is.
  /// </summary>
  public void MineSettingOnClear(){
    BeginPostMessage();
  }
  public void MineSettingOnBlink(){
    ReloadMine();
  }

  private IEnumerator PageBack(GameObject __obj){
    yield return new WaitForEndOfFrame();
  }

  /// <summary>
  /// Shows the purchase panel, hides the list and asks for the price list.
  /// </summary>
  private void LoadChongzhi(){
    m_submit.target.SetActive(true);
    m_children.target.SetActive(false);


    m_canvas.SetTarget(m_submit.target.GetComponent<RectTransform>());

    Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetChongzhiList,
    }, null,delegate(DecodeJson[] __json) {
        AnalysisChongzhiListData(__json[0]);
    });

  }

  /// <summary>
  /// Requests the first page; first = true clears old rows and resets paging before the new rows
  /// are added.
  /// </summary>
  private void LoadChildren(){
    m_submit.target.SetActive(false);
    m_children.target.SetActive(true);

    m_canvas.SetTarget(m_children.target.GetComponent<RectTransform>());

    Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetMineChildrenListBase,
    }, null,delegate(DecodeJson[] __json) {
        AnalysisMineChildrenListData(__json[0],true);
    });
  }

  private void AddChildrenListItem(string __id,string __name,float __money){
    RectTransform list = m_children.list.GetComponent<RectTransform>();
    GameObject item = Instantiate(Resources.Load<GameObject>("Items/ProcuratorList"),list);
    ItemProcuratorList script = item.GetComponent<ItemProcuratorList>();

    script.ID = __id;
    script.SetName(__name);
    script.SetHead(__id);
    script.SetMoney(__money);
  }


  private void AnalysisMineData(DecodeJson __json){
    if(__json == null){
      return;
    }

    DecodeJson __mine = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);

    m_loginType = __mine.Get<DecodeJson>("_g").Get<string>("type");

    // Only "N" shows the purchase panel; any other value shows the children list.
    if(__mine.Get<string>("is_procurator") == "N"){
        LoadChongzhi();
    }else{
      LoadChildren();
    }
  }

  private void AnalysisChongzhiListData(DecodeJson __json){
    if(__json == null){
      return;
    }

    DecodeJson __item = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
    // With cost "99" the label reads "99元成为永久城市合伙人".
    m_submit.text.text = __item.Get<string>("cost") + "元成为永久城市合伙人";
  }

  private void AnalysisChongzhiNoteAddData(DecodeJson __json){
    if(__json == null){
      return;
    }
        
    // The new note's oid is the only item sent with "temp_chongzhi" to request WeChat pay.
    JsonData __dat = JsonDataBuilder.DynGetWechatPay("temp_chongzhi",new string[]{__json.Get<string>("oid")});

        Post(new JsonDataBuilder.LazyType[1], new JsonData[]{
            __dat,
        }, delegate(DecodeJson[] __jsonA){
            AnalysisWechatPayData(__jsonA[0],__json);
        },MonoBehaviourEx.PostType.Base);
  }

  private void AnalysisWechatPayData(DecodeJson __json,DecodeJson __jsonNoteAdd){
    if(__json == null){
      return;
    }


    // A false result does nothing, so the page stays on the purchase panel.
    WeixinPay(__json,delegate(bool __success) {
        if(__success)
        FinishBuy();
    });
  }

  /// <summary>
  /// Rows are appended in reply order; gold_parent_all goes through float.Parse, which throws on a
  /// non-numeric string. m_xPageHelper advances by the row count only when rows came back, so an
  /// empty page leaves it unchanged.
  /// </summary>
  private void AnalysisMineChildrenListData(DecodeJson __json,bool __first = false){
    if(__json == null){
      return;
    }

    DecodeJson __list = __json.Get<DecodeJson>("list");

    int __count = __list.GetCount();

    if(__first){
      CleanChildrenList();
      m_xPageHelper.Reset();
    }
    
    if(__count > 0){
      for(int i = 0;i < __count;i++){
        DecodeJson __item = __list.Get<DecodeJson>(i);
        AddChildrenListItem(__item.Get<string>("guid_id"),__item.Get<string>("name"),
          float.Parse(__item.Get<string>("gold_parent_all")));
      }

      GetComponent<ScrollRectHelper>().FastStart(true);
      
            
        m_xPageHelper.Next(__count);
    }
  }

    private void AnalysisChildrenRewardData(DecodeJson __json){
      if(__json == null){
        return;
      }

      // "text" holds a JSON array string whose items 0 and 1 are the two reward rates.
      DecodeJson __list = DecodeJson.Begin(__json.Get<string>("text"));
      SetDetail(float.Parse(__list.Get<string>(0)),float.Parse(__list.Get<string>(1)));
    }


    private void ReloadMine(){
      Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetMineAdmin
    }, null,delegate(DecodeJson[] __json) {
        AnalysisMineData(__json[0]);
    });
  }

    private void BeginPostMessage(){
        Post(new JsonDataBuilder.LazyType[]{
        JsonDataBuilder.LazyType.GetMineAdmin,
        JsonDataBuilder.LazyType.GetChildrenRewardInFile
    }, null,delegate(DecodeJson[] __json) {
        AnalysisMineData(__json[0]);

        AnalysisChildrenRewardData(__json[1]);
    });
  }

  private void FinishBuy(){
    
        // The GetMineAdmin buffer is cleared before listeners run and before ReloadMine requests
        // it again.
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin);
        
        foreach(IPageProcurator __item in ControllerMain.GetInterfaceBackData<IPageProcurator>())
          __item.ProcuratorOnBuy();

        ReloadMine();
  }

    private void CleanChildrenList(){
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // runs.
        for(int i = 0;i < m_children.list.transform.childCount;i++){
            Destroy(m_children.list.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Rates arrive as fractions and are multiplied by 100 for the percent text, e.g. 0.05 becomes
    /// 5 before Tools.FixNumber formats it.
    /// </summary>
    private void SetDetail(float __ray1,float __ray2){
      m_detail.text = "1、成为城市合伙人后，您发展的合伙人充值会员或成为城市合伙人，您都能获得充值金额的"
        + Tools.FixNumber(__ray1 * 100,3) + "%提成。<size=20>\n\n</size>2、成为城市合伙人后，您的合伙人发展的会员或城市合伙人，您都能获得充值金额的"
        + Tools.FixNumber(__ray2 * 100,3) + "%提成。<size=20>\n\n</size>3、成为城市合伙人后，您提现无限制，每日最高可提现200元。";
    }
}
