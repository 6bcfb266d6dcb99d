using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using LitJson;

public class PageFenhong : MonoBehaviourEx
{
    public GameObject m_lookList;

    const int m_dayCount = 7;

    float m_reward;
    System.DateTime m_startDay;

    void Start()
    {
        ControllerTopNav.SetTitle("平台分红");
        BeginPostMessage();
    }

    void Update()
    {

    }

    void Awake()
    {
        m_reward = 0;
        m_startDay = System.DateTime.Today;
    }

    /// ///////////////////////////////////////////////////////////////////////
    
    void AddLookListItem(string __id, 
                        System.DateTime __dayTime, 
                        int __count,
                        float __reward, bool __en, bool __firstOne = false)
    {
        var back = m_lookList.GetComponent<RectTransform>();
        var item = Instantiate(Resources.Load<GameObject>("Items/FenhongList"), back).
            GetComponent<ItemFenhongList>();
        item.ID = __id;
        item.SetTitle(__dayTime);
        item.SetCount(__count);
        item.SetReward(__reward, __en);
        if(__firstOne) { item.ClearBorder(); }
    }

    void AnalysisVipRewardData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        //平台每天每1000个用户流量，分红奖励 [2] 金币
        var _info = DecodeJson.Begin(__json.Get<string>("text"));
        m_reward = float.Parse(_info.Get<string>(2));
    }

    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        //注册日开始统计分红
        var _info = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        m_startDay = Tools.TimeStringToDay(_info.Get<string>("create_time")).Date;
    }

    void AnalysisActiveCountData(DecodeJson[] __json)
    {
        if (__json[2] == null)
        {
            return;
        }
        CleanLookList();
        for (int i = 0; i < m_dayCount; i++)
        {
            var day = System.DateTime.Today.AddDays(-i);
            var count = __json[2 + i].Get<DecodeJson>("list").Get<int>("count_id");
            AddLookListItem(Tools.DayToyTimeString(day),
                            day,
                            count,
                            count / 1000f * m_reward,
                            day >= m_startDay,
                            i == 0);
        }
    }

    void BeginPostMessage()
    {
        var types = new JsonDataBuilder.LazyType[2 + m_dayCount];
        types[0] = JsonDataBuilder.LazyType.GetVipRewardInFile;
        types[1] = JsonDataBuilder.LazyType.GetMineAdmin;
        var reqs = new JsonData[m_dayCount];
        for (int i = 0; i < m_dayCount; i++)
        {
            var day = System.DateTime.Today.AddDays(-i);
            types[2 + i] = JsonDataBuilder.LazyType.Dyn;
            reqs[i] = JsonDataBuilder.DynGetActiveCount(day, day.AddDays(1));
        }
        Post(types, reqs, (DecodeJson[] __json)=>{
            AnalysisVipRewardData(__json[0]);
            AnalysisMineData(__json[1]);
            AnalysisActiveCountData(__json);
        });
    }

    void CleanLookList()
    {
        for(int i=0;i<m_lookList.transform.childCount;i++)
        {
            Destroy(m_lookList.transform.GetChild(i).gameObject);
        }
    }
}
