/*
 * Shows the player's submitted quiz questions as a paged list and opens the page for adding a
 * question. BeginPostMessage loads the first page, which clears the list and resets paging. Each
 * later page is requested when the scroll view reaches the bottom and is appended, and the page
 * helper advances by the number of rows received.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageExamSender : MonoBehaviourEx
{

    public Button m_sender;
    public GameObject m_keyList;
    private XPageHelper m_xPageHelper = null;
    void Start()
    {
        // The bottom-reached callback requests the next page through the shared page helper; the
        // appended results do not clear the list.
        ControllerTopNav.SetTitle("我来出题");
        var scroll = GetComponent<ScrollRectHelper>();
        scroll.SetToBottom(delegate {
                var json = JsonDataBuilder.DynGetMineExamSenderList(m_xPageHelper);
                Post(
                    new JsonDataBuilder.LazyType[] {
                        JsonDataBuilder.LazyType.Dyn,
                    },
                    new LitJson.JsonData[] { 
                        json
                    },
                    delegate(DecodeJson[] __json) {
                        AnalysisMineExamSenderListData(__json[0]);
                    }
                );
            }, 
            false, false
        );

        m_sender.onClick.AddListener(delegate {
            // Opens the add-question canvas; PageBack is the coroutine passed for the return path.
            ControllerMain.PushCanvas("ExamSenderAdd", null, PageBack);
        });

        BeginPostMessage();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void Awake()
    {
        // Paging size comes from the base count of the submitted-question list.
        m_xPageHelper = new XPageHelper(JsonDataBuilder.GetMineExamSenderListBaseCount, 0);
    }
    /// <summary>
    /// Waits one frame and does nothing more.
    /// </summary>
    IEnumerator PageBack(GameObject __obj)
    {
        yield return new WaitForEndOfFrame();
    }
    void AddKeyListItem(string __id, string __title, bool __isVerify, bool __isUp, int __failCount, float __failReward)
    {
        var contentsRect = m_keyList.GetComponent<RectTransform>();
        var go = Instantiate(Resources.Load<GameObject>("Items/ExamSenderList"), contentsRect);
        var itemScript = go.GetComponent<ItemExamSenderList>();
        itemScript.ID = __id;

        itemScript.SetTitle(__title, __isVerify, __isUp);
        itemScript.SetDetail(__failCount, __failReward);
    }
    /// <summary>
    /// __first marks the initial load. It clears existing rows and resets paging before adding,
    /// while later pages append. An empty page changes nothing and does not advance paging.
    /// </summary>
    void AnalysisMineExamSenderListData(DecodeJson __json, bool __first = false)
    {
        if (__json == null) {
            return;
        }
        var retData = __json.Get<DecodeJson>("list");
        var rc = retData.GetCount();
        if (__first) {
            CleanKeyList();
            m_xPageHelper.Reset();
        }
        if (rc > 0) {
            for (int i = 0; i < rc; i ++) {
                var item = retData.Get<DecodeJson>(i);
                AddKeyListItem(
                    item.Get<string>("id"),
                    item.Get<string>("title"),
                    item.Get<string>("is_verify") == "Y",
                    item.Get<string>("is_up") == "Y",
                    int.Parse(item.Get<string>("fail_count")),
                    float.Parse(item.Get<string>("fail_reward"))
                );
            }
            // After a non-empty page the scroll helper is restarted and paging advances by the
            // rows received.
            GetComponent<ScrollRectHelper>().FastStart(true);
            m_xPageHelper.Next(rc);
        }
    }
    void BeginPostMessage()
    {
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.GetMineExamSenderListBase,
            },
            null,
            delegate(DecodeJson[] __json) {
                AnalysisMineExamSenderListData(__json[0], true);
            }
        );
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the index loop sees a stable childCount.
    /// </summary>
    void CleanKeyList()
    {
        for (int i = 0; i < m_keyList.transform.childCount; i++) {
            Destroy(m_keyList.transform.GetChild(i).gameObject);
        }
    }
}
