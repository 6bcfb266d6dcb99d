using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

using LitJson;
using System.Collections.Generic;

public class PageCash : MonoBehaviourEx
    , PageMineSetting.IPageMineSetting
    , PageProcurator.IPageProcurator
{
    public interface IPageCash
    {
        void CashOnCash();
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
    int m_childrenCount; 

    string m_loginType;

    bool m_isVip;

    void Start()
    {
        ControllerTopNav.SetTitle("提现");
        ControllerMain.SetTopMenu("提现记录", () =>
        {
            ControllerMain.PushCanvas("CashLook", null, PageBack);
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

    struct MulAnalysisStr
    {
        public DecodeJson baseLimit;
        public DecodeJson setCount;
    }
    MulAnalysisStr m_jsonMul;

    IEnumerator PageBack(GameObject __obj)
    {
        yield return new WaitForEndOfFrame();
    }

    IEnumerator WairForJsonMul(System.Action __cb)
    {
        while(m_jsonMul.setCount == null || m_jsonMul.baseLimit == null)
        { 
            yield return new WaitForEndOfFrame();
        }
        __cb();
    }

    /// ///////////////////////////////////////////////////////////////////////

    void AddCashListItem(string __id, float __value, int __cashCount, int __limit, string __exName = "")
    {
        var back = m_cashList.GetComponent<RectTransform>();
        var item = Instantiate(Resources.Load<GameObject>("Items/CashList"), back).
            GetComponent<ItemCashList>();
        item.ID = __id;
        item.CashCount = __cashCount;
        item.LimitCount = __limit;
        item.SetValue(__value);
        item.SetExtra(__exName);
        item.SetAction((ItemCashList target) => {
            DoCash(target);
        });
    }

    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        var _info = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        SetMoney(float.Parse(_info.Get<string>("money")));

        m_loginType = _info.Get<DecodeJson>("_g").Get<string>("type");
        m_isVip = _info.Get<string>("is_vip") == "Y";
    }

    void AnalysisCashSetCaseHappendData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        var _info = __json.Get<DecodeJson>("list");
        m_cashCount = _info.Get<int>("count_id");
    }

    void AnalysisCashListData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        if (m_jsonMul.setCount != null && m_jsonMul.baseLimit != null)
        {
            AnalysisCashListDataA(__json);
        }
        else
        { 
            StartCoroutine(WairForJsonMul(()=>{
                AnalysisCashListDataA(__json);
            }));
        }
    }

    void AnalysisCashListDataA(DecodeJson __json)
    {
        var _info = DecodeJson.Begin(__json.Get<string>("text"));
        var _infoCase = m_jsonMul.setCount.Get<DecodeJson>("list");
        var _infoLimit = DecodeJson.Begin(m_jsonMul.baseLimit.Get<string>("text"));
        int count = _info.GetCount();
        CleanCashList();
        for (int i = 0; i < count; i++)
        {
            int limitCount = 0;
            var cost = float.Parse(_info.Get<string>(i));
            int.TryParse(_infoLimit.Get<string>(i), out limitCount);
            var countCase = _infoCase.Get<int>("count_id_"+cost);
            if (i != 0)
            {
                AddCashListItem((i+1).ToString(), cost, countCase, limitCount);
            }
        }
    }

    void AnalysisCashSetCaseNewsDoneData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        m_jsonMul.setCount = __json;
    }
    
    void AnalysisCashSetLimitData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        
        m_jsonMul.baseLimit= __json;
    }

    void AnalysisCashSetNoteAddData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetCashSetCaseHappend,
            JsonDataBuilder.CleanType.Max);

        var allSub =
            ControllerMain.GetInterfaceBackData<IPageCash>();
        foreach (var i in allSub)
        {
            i.CashOnCash();
        }

        ControllerToast.Show("提现完成，等待审核", 1.5f);
        ReloadCash();
    }

    void AnalysisMineChildrenData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        var _info = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        m_childrenCount = int.Parse(_info.Get<string>("_sum_id"));
    }

    void DoCash(ItemCashList __target)
    {
        float _cost = __target.GetValue();
        if(_cost > m_money.value)
        {
            ControllerToast.Show("您的金币不足", 1.5f); return;
        }

        if(m_cashCount >= 1)
        {
            ControllerToast.Show("48小时内最多提现1次", 1.5f); return;
        }

        if(__target.ID == "1" && __target.CashCount >= __target.LimitCount)
        {
            ControllerToast.Show("您已经参与过该新人专享福利了", 1.5f); return;
        }

        if (__target.ID != "1" && __target.CashCount >= __target.LimitCount)
        {
            ControllerAlertBar.Show("该挡位提现次数已耗尽，请尝试更高额度的提现，无次数限制");
            return;
        }

        if (__target.ID != "1" && !m_isVip && m_childrenCount < 10)
        {
            ControllerAlertBar.Show("邀请10人下线或充值会员才有提现权限", ()=>{
                ControllerBottomNav.SwitchTo("Children");
                return true;
            }); return;
        }

        if (__target.ID != "1" && !m_isVip)
        {
            ControllerAlertBar.Show("充值会员才有提现权限", ()=>{
                ControllerBottomNav.SwitchTo("Vip");
                return true;
            }); return;
        }

        ControllerMessageBar.Show("是否确定提现" + _cost + "元？", ()=>{
            var req = JsonDataBuilder.DynGetCashSetNoteAdd(
                            __target.ID == "1" ? "1" : "2", 
                            _cost);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisCashSetNoteAddData(__json[0]);
            }, PostType.Comd);

            return true;
        });
    }

    /// ///////////////////////////////////////////////////////////////////////

    public void SetMoney(float __value)
    {
        m_money.value = Tools.FixNumber(__value, 3);
        m_money.text.text = "我的金币：<size=65><color=#FF0000FF><b>" + m_money.value.ToString() + "</b></color></size>";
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
             JsonDataBuilder.LazyType.GetCashSetCaseHappend },
            null, 
            (DecodeJson[] __json)=>{
                AnalysisMineData(__json[0]);
                AnalysisCashSetCaseHappendData(__json[1]);
            });
    }

    void BeginPostMessage()
    {
        Post(
            new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin, 
             JsonDataBuilder.LazyType.GetCashSetCaseHappend,
             JsonDataBuilder.LazyType.GetCashInFile,
             JsonDataBuilder.LazyType.GetCashSetCaseNewsDone,
             JsonDataBuilder.LazyType.GetMineChildren,
             JsonDataBuilder.LazyType.GetCashLimitInFile
            },
            null, 
            (DecodeJson[] __json)=>{
                AnalysisMineData(__json[0]);
                AnalysisCashSetCaseHappendData(__json[1]);
                AnalysisCashListData(__json[2]);
                AnalysisCashSetCaseNewsDoneData(__json[3]);
                AnalysisMineChildrenData(__json[4]);
                AnalysisCashSetLimitData(__json[5]);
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
