using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

using LitJson;
using System.Collections.Generic;

public class PageCashJoin : MonoBehaviourEx
    , PageMineSetting.IPageMineSetting
    , PageProcurator.IPageProcurator
{
    public interface IPageCashJoin
    {
        void CashJoinOnCash();
    }

    [System.Serializable]
    public struct MoneyStr
    {
        public Text text;
        [HideInInspector]
        public float value;
    }
    public MoneyStr m_money;

    public GameObject m_cashList;

    int m_cashCount;

    string m_loginType;

    void Start()
    {
        ControllerTopNav.SetTitle("提现");
        ControllerMain.SetTopMenu("提现记录", () =>
        {
            ControllerMain.PushCanvas("CashJoinLook", null, PageBack);
        }, ConfigMain.GetDefaultMainColor(0, 1));
        BeginPostMessage();
    }

    void Update()
    {

    }

    void Awake()
    {
        m_cashCount = 0;
    }

    public void MineSettingOnClear()
    {
        BeginPostMessage();
    }

    public void MineSettingOnBlink()
    {
        ReloadMine();
    }

    public void ProcuratorOnBuy()
    {
        ReloadMine();
    }

    /// ///////////////////////////////////////////////////////////////////////

    IEnumerator PageBack(GameObject __obj)
    {
        yield return new WaitForEndOfFrame();
    }

    /// ///////////////////////////////////////////////////////////////////////

    void AddCashListItem(string __id, float __value, string __exName = "")
    {
        var back = m_cashList.GetComponent<RectTransform>();
        var item = Instantiate(Resources.Load<GameObject>("Items/CashList"), back).
            GetComponent<ItemCashList>();
        item.ID = __id;
        item.SetValue(__value);
        item.SetExtra(__exName);
        item.SetAction((ItemCashList target) => {
            DoCash(target.ID, target.GetValue());
        });
    }

    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        var _info = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        SetMoney(float.Parse(_info.Get<string>("money_join")));

        m_loginType = _info.Get<DecodeJson>("_g").Get<string>("type");
    }

    void AnalysisCashJoinCaseHappendData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        var _info = __json.Get<DecodeJson>("list");
        m_cashCount = _info.Get<int>("count_id");
    }

    void AnalysisCashJoinListData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        var _info = DecodeJson.Begin(__json.Get<string>("text"));
        int count = _info.GetCount();
        CleanCashList();
        for (int i = 0; i < count; i++)
        {
            AddCashListItem((i+1).ToString(), float.Parse(_info.Get<string>(i)));
        }
    }

    void AnalysisCashJoinNoteAddData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetCashJoinCaseHappend,
            JsonDataBuilder.CleanType.Max);

        var allSub =
            ControllerMain.GetInterfaceBackData<IPageCashJoin>();
        foreach (var i in allSub)
        {
            i.CashJoinOnCash();
        }

        ControllerToast.Show("提现完成，等待审核", 1.5f);
        ReloadCash();
    }

    void DoCash(string __id,  float __cost)
    {
        if(__cost > m_money.value)
        {
            ControllerToast.Show("您的邀请币不足", 1.5f); return;
        }

        if(m_cashCount >= 1)
        {
            ControllerToast.Show("48小时内最多提现1次", 1.5f); return;
        }

        ControllerMessageBar.Show("是否确定提现" + __cost + "元？", ()=>{
            var req = JsonDataBuilder.DynGetCashJoinNoteAdd(
                            "1", __cost);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisCashJoinNoteAddData(__json[0]);
            }, PostType.Comd);

            return true;
        });
    }

    /// ///////////////////////////////////////////////////////////////////////

    public void SetMoney(float __value)
    {
        m_money.value = Tools.FixNumber(__value, 3);
        m_money.text.text = "我的邀请币：<size=65><color=#FF0000FF><b>" + m_money.value.ToString() + "</b></color></size>";
    }

    void ReloadMine()
    {
        Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin }, null, (DecodeJson[] __json)=>{
            AnalysisMineData(__json[0]);
        });
    }

    void ReloadCash()
    {
        Post(
            new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin, 
             JsonDataBuilder.LazyType.GetCashJoinCaseHappend },
            null, 
            (DecodeJson[] __json)=>{
                AnalysisMineData(__json[0]);
                AnalysisCashJoinCaseHappendData(__json[1]);
            });
    }

    void BeginPostMessage()
    {
        Post(
            new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin, 
             JsonDataBuilder.LazyType.GetCashJoinCaseHappend,
             JsonDataBuilder.LazyType.GetCashJoinInFile },
            null, 
            (DecodeJson[] __json)=>{
                AnalysisMineData(__json[0]);
                AnalysisCashJoinCaseHappendData(__json[1]);
                AnalysisCashJoinListData(__json[2]);
            });
    }

    void CleanCashList()
    {
        for(int i=0;i<m_cashList.transform.childCount;i++)
        {
            Destroy(m_cashList.transform.GetChild(i).gameObject);
        }
    }
}
