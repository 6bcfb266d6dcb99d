using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using LitJson;

public class PageGoldLook : MonoBehaviourEx
{
    public GameObject m_lookList;
    public GameObject m_empty;

    XPageHelper m_xPageHelper;

    void Start()
    {
        ControllerTopNav.SetTitle("金币记录");
        GetComponent<ScrollRectHelper>().SetToBottom(()=>{
            var req = JsonDataBuilder.DynGetGoldLookNoteList(
                m_xPageHelper
            );
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisGoldLookNoteListData(__json[0]);
            });
        }, false, false);
        BeginPostMessage();
    }

    void Update()
    {

    }

    void Awake()
    {
        m_xPageHelper = new XPageHelper(JsonDataBuilder.GetGoldLookNoteListBaseCount, 0);
    }

    /// ///////////////////////////////////////////////////////////////////////
    
    void AddLookListItem(string __id, 
                        string __title, 
                        string __timeStamp,
                        float __value, bool __firstOne = false)
    {
        var back = m_lookList.GetComponent<RectTransform>();
        var item = Instantiate(Resources.Load<GameObject>("Items/GoldLookList"), back).
            GetComponent<ItemGoldLookList>();
        item.ID = __id;
        item.SetTitle(__title);
        item.SetTime(__timeStamp);
        item.SetValue(__value, 3);
        if(__firstOne) { item.ClearBorder(); }
    }

    void AnalysisGoldLookNoteListData(DecodeJson __json, bool __first=false)
    {
        if (__json == null)
        {
            return;
        }
        var _info = __json.Get<DecodeJson>("list");
        var count = _info.GetCount();

        if(__first)
        {
            CleanLookList(); m_xPageHelper.Reset();
            m_empty.SetActive(count == 0);
        }

        if(count > 0)
        { 
            for (int i = 0; i < count; i++)
            {
                var one = _info.Get<DecodeJson>(i);
                var code = int.Parse(one.Get<string>("temp_goldlook_id"));
                AddLookListItem(one.Get<string>("oid"),
                                ConfigMain.GetGoldLookName(code), 
                                one.Get<string>("create_time"), 
                                ConfigMain.GetGoldLookAbc(code) * float.Parse(one.Get<string>("cost")),
                                i == 0 & __first);
            }

            GetComponent<ScrollRectHelper>().FastStart();
            m_xPageHelper.Next(count);
        }
    }

    void BeginPostMessage()
    {
        Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetGoldLookNoteListBase }, null, (DecodeJson[] __json)=>{
            AnalysisGoldLookNoteListData(__json[0], true);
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
