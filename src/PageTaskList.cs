/*
 * Task page that requests the user's record, an extra task entry and a page of tasks, builds one
 * list item per task, and loads more pages when the scroll view reaches its bottom. Task data
 * waits in m_jsonMul until both the user record and the extra-task response have arrived, because
 * building items needs the done-task IDs and the extra entry. Tapping an item's submit starts a
 * download whose progress reaches that item through UpdateHelper, and finishing a task posts its
 * ID and rebuilds the list. A reward button plays an ad, posts a claim and refreshes the gold
 * display.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;

public class PageTaskList : MonoBehaviourEx
{
    public Button m_task;
    public Button m_hongbao;
    public Text m_gold;
    public GameObject m_taskList;
    public ScrollRectHelper m_scrollRectHelper;

    /// <summary>
    /// Single shared progress receiver; OnTaskDown points it at whichever item started the latest
    /// download.
    /// </summary>
    UpdateHelper m_updateHelper;

    /// <summary>
    /// Holds the latest user and extra-task responses; it is a struct field, so assigning its
    /// members updates this stored copy directly.
    /// </summary>
    MulAnalysisStr m_jsonMul;

    /// <summary>
    /// Pager state for OnBottomFlush; it is reset on each full reload and advanced by the number of
    /// rows added.
    /// </summary>
    XPageHelper m_xPageHelper;

    void Start()
    {
        ControllerTopNav.SetTitle("任务");

        m_task.onClick.AddListener(() =>
        {
            ControllerBottomNav.SwitchTo("TaskList");
        });

        m_hongbao.onClick.AddListener(() =>
        {
            // Reward flow: after the ad finishes, the GetMineAdmin buffer is cleared and the claim
            // is posted together with a fresh GetMineAdmin request. Result 1 is that refreshed
            // record, so the toast can report the new reward. The last callback handles the case
            // where there is no ad to show.
            ControllerFrontBar.Show("HongbaoBox", 0, (__obj) =>
            {
                __obj.GetComponent<FrontHongbaoBox>().SetHongbaoAction(() =>
                {
                    ControllerMain.MulLoadExamAd(() =>
                    {
                        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);

                        JsonData data = JsonDataBuilder.DynGetDataSendHongbao();

                        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.Dyn, JsonDataBuilder.LazyType.GetMineAdmin }, new JsonData[] { data }, (__json) =>
                        {
                            AnalysisMineReloadData(__json[1]);
                        }, PostType.Comd);
                    }, null, () =>
                    {
                        ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                    });
                });
            },
            null, true, 0.3f);
        });

        // Reaching the scroll bottom fetches the next page through OnBottomFlush.
        m_scrollRectHelper.SetToBottom(OnBottomFlush);

        BeginPostMessage();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Awake runs before Start, so the pager and progress helper exist before BeginPostMessage
    /// sends its first request.
    /// </summary>
    void Awake()
    {
        m_updateHelper = new UpdateHelper();

        m_xPageHelper = new XPageHelper(JsonDataBuilder.GetTaskListBaseCount, 0);
    }

    /// <summary>
    /// Polls once per frame until both m_jsonMul fields are set, then runs the callback; it keeps
    /// waiting for as long as either field stays null.
    /// </summary>
    IEnumerator WairForJsonMul(Action __cb)
    {
        while (m_jsonMul.mine == null || m_jsonMul.wkd == null)
        {
            yield return new WaitForEndOfFrame();
        }

        __cb();
    }

    /// <summary>
    /// Builds one task item under m_taskList. The download URL joins the host, web_no, web_version
    /// and ".apk", so web_no "a1" with web_version "2" ends in "a12.apk". __finish goes to SetType
    /// to mark the item done.
    /// </summary>
    void AddTastListItem(string __id, string __title, string __detail, float __value, string __webNo, string __webVersion, bool __finish)
    {
        RectTransform parent = m_taskList.GetComponent<RectTransform>();

        ItemTaskList it = Instantiate(Resources.Load<GameObject>("Items/TaskList"),
            parent
            ).GetComponent<ItemTaskList>();

        it.ID = __id;

        it.SetTitle(__title);

        it.SetDetail(__detail);

        it.SetValue(__value);

        it.SetSubmitAction((__target) =>
        {
            OnTaskDown(__target, "https://downloads.example/" + __webNo + __webVersion + ".apk");
        });

        it.SetFinishAction(OnTaskFinish);

        it.SetType(__finish);

        it.LoadPic(__id);
    }

    /// <summary>
    /// Same as AddTastListItem except for the download host in the URL; it is used only for the
    /// extra entry taken from the wkd response.
    /// </summary>
    void AddTastListItem_WKD(string __id, string __title, string __detail, float __value, string __webNo, string __webVersion, bool __finish)
    {
        RectTransform parent = m_taskList.GetComponent<RectTransform>();

        ItemTaskList it = Instantiate(Resources.Load<GameObject>("Items/TaskList"),
            parent
            ).GetComponent<ItemTaskList>();

        it.ID = __id;

        it.SetTitle(__title);

        it.SetDetail(__detail);

        it.SetValue(__value);

        it.SetSubmitAction((__target) =>
        {
            OnTaskDown(__target, "https://files.example/" + __webNo + __webVersion + ".apk");
        });

        it.SetFinishAction(OnTaskFinish);

        it.SetType(__finish);

        it.LoadPic(__id);
    }

    #region 接口请求解析
    /// <summary>
    /// Handles the refreshed user record returned after a reward claim: it closes the reward box,
    /// toasts hongbao_money at three decimals, clears the GetGoldLookNoteListBase buffer, then
    /// reloads the user record so the gold text updates.
    /// </summary>
    void AnalysisMineReloadData(DecodeJson __json)
    {
        if (__json == null) { return; }

        DecodeJson list = __json.Get<DecodeJson>("list");
        DecodeJson mine = list.Get<DecodeJson>(0);

        ControllerFrontBar.Hide();
        ControllerToast.Show("恭喜获得" + Tools.FixNumber(float.Parse(mine.Get<string>("hongbao_money")), 3) + "金币");

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetGoldLookNoteListBase,
            JsonDataBuilder.CleanType.Max);
        ReloadMine();
    }

    /// <summary>
    /// Defers item building until both user and extra-task data are present. The reload callbacks
    /// set them just before calling this, so it waits only when one of those responses was null.
    /// </summary>
    void AnalysisTaskListData(DecodeJson __json, bool __first = false)
    {
        if (__json == null) { return; }

        if (m_jsonMul.mine != null && m_jsonMul.wkd != null)
        {
            AnalysisTaskListDataA(__json, __first);
        }
        else
        {
            StartCoroutine(
                WairForJsonMul(() =>
                {
                    AnalysisTaskListDataA(__json, __first);
                })
            );
        }
    }

    void AnalysisTaskListDataA(DecodeJson __json, bool __first = false)
    {
        if (__json == null) { return; }

        DecodeJson list = __json.Get<DecodeJson>("list");

        DecodeJson mine = m_jsonMul.mine.Get<DecodeJson>("list").Get<DecodeJson>(0);

        DecodeJson littleTask = m_jsonMul.wkd.Get<DecodeJson>("list").Get<DecodeJson>(0);

        // done_task_ids is a '|'-joined list; "3|7" gives ["3","7"], so the items with ids "3" and
        // "7" are shown finished.
        List<string> doneTaskIDs = new List<string>(mine.Get<string>("done_task_ids").Split('|'));

        int count = list.GetCount();

        // A first page clears the existing items and resets the pager before any new items are
        // added.
        if (__first) 
        { 
            CleanTaskList();

            m_xPageHelper.Reset();
        }

        // The extra entry is added only on a first page and only when is_kim is "Y", which keeps
        // it at the top of the list.
        if (__first && mine.Get<string>("is_kim") == "Y")
        {
            string id = littleTask.Get<string>("id");

            AddTastListItem_WKD(id,
                littleTask.Get<string>("title"),
                littleTask.Get<string>("detail"),
                float.Parse(littleTask.Get<string>("cost")),
                littleTask.Get<string>("web_no"),
                littleTask.Get<string>("web_version"),
                doneTaskIDs.Contains(id));
        }
        
        // An empty page adds nothing and leaves the pager unchanged, so the next bottom scroll
        // asks for the same page again.
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                DecodeJson jsonSingle = list.Get<DecodeJson>(i);

                string id = jsonSingle.Get<string>("id");

                AddTastListItem(id,
                    jsonSingle.Get<string>("title"),
                    jsonSingle.Get<string>("detail"),
                    float.Parse(jsonSingle.Get<string>("cost")),
                    jsonSingle.Get<string>("web_no"),
                    jsonSingle.Get<string>("web_version"),
                    doneTaskIDs.Contains(id));
            }

            m_scrollRectHelper.FastStart(true);

            m_xPageHelper.Next(count);
        }
    }

    /// <summary>
    /// Only stores the response; items are built later in AnalysisTaskListDataA.
    /// </summary>
    void AnalysisTaskListWKDData(DecodeJson __json)
    {
        if (__json == null) { return; }

        m_jsonMul.wkd = __json;
    }

    /// <summary>
    /// Reply to a finished task: clears the GetTaskListBase buffer and rebuilds the whole list, so
    /// done_task_ids is read again.
    /// </summary>
    void AnalysisSendTaskData(DecodeJson __json)
    {
        if (__json == null) { return; }

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetTaskListBase,
            JsonDataBuilder.CleanType.Max);
        ReloadTaskList();
    }

    /// <summary>
    /// Writes the gold text with money at three decimals, then stores the response so pending
    /// task-list builds can proceed.
    /// </summary>
    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null) { return; }

        DecodeJson list = __json.Get<DecodeJson>("list");
        DecodeJson mine = list.Get<DecodeJson>(0);

        m_gold.text = "我的金币：" + Tools.FixNumber(float.Parse(mine.Get<string>("money")), 3);

        m_jsonMul.mine = __json;
    }
    #endregion

    void AddTaskListItem(string __id, string __title, string __detail)
    {
        RectTransform parent = m_taskList.GetComponent<RectTransform>();

        ItemMailList it = Instantiate(Resources.Load<GameObject>("Items/TaskList"),
            parent
            ).GetComponent<ItemMailList>();

        it.ID = __id;

        it.SetTitle(__title);

        it.SetDetail(__detail);
    }

    void CleanTaskList()
    {
        // Destroy is deferred to the end of the frame, so childCount stays stable while this loop
        // runs.
        for (int i = 0; i < m_taskList.transform.childCount; i++)
        {
            Destroy(m_taskList.transform.GetChild(i).gameObject);
        }
    }

    #region 请求轮
    void ReloadTaskList()
    {
        // Results are read by position: 0 is the user record, 1 the extra task and 2 the task
        // page. Running AnalysisMineData and AnalysisTaskListWKDData first lets the list build
        // without waiting.
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.LazyType.GetTaskListBaseWKD,  JsonDataBuilder.LazyType.GetTaskListBase}, null, (__json) =>
        {
            AnalysisMineData(__json[0]);
            AnalysisTaskListWKDData(__json[1]);
            AnalysisTaskListData(__json[2], true);
        }, PostType.Base);
    }

    void ReloadMine()
    {
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetMineAdmin }, null, (__json) =>
        {
            AnalysisMineData(__json[0]);
        }, PostType.Base);
    }

    void BeginPostMessage()
    {
        // Reads the same three results as ReloadTaskList, with GetMineActive added as a fourth
        // request.
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.LazyType.GetTaskListBaseWKD , JsonDataBuilder.LazyType.GetTaskListBase, JsonDataBuilder.LazyType.GetMineActive }, null, (__json) =>
        {
            AnalysisMineData(__json[0]);
            AnalysisTaskListWKDData(__json[1]);
            AnalysisTaskListData(__json[2], true);
        }, PostType.Base);
    }
    #endregion

    #region 事件侦听
    void OnBottomFlush()
    {
        // The pager supplies the position of the next page to request.
        JsonData data = JsonDataBuilder.DynGetTaskList(m_xPageHelper);

        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.Dyn }, new JsonData[] { data }, (__json) =>
        {
            AnalysisTaskListData(__json[0]);
        }, PostType.Base);
    }

    void OnTaskDown(ItemTaskList __target, string __url)
    {
        // ItemTaskList.m_busy is static, so only one download runs at a time across all items; a
        // second tap shows a toast and returns.
        if (ItemTaskList.m_busy)
        {
            ControllerToast.Show("下载中，请稍后");
            return;
        }

        ItemTaskList.m_busy = true;

        // Sends progress from this download to __target through the proxy.
        m_updateHelper.SetTarget(__target);

        Tools.UpdateVersionInLocal(__url, m_updateHelper);
    }

    void OnTaskFinish(ItemTaskList __target)
    {
        // Posts the item's ID; the reply triggers a full list reload through AnalysisSendTaskData.
        JsonData data = JsonDataBuilder.DynGetDataSendTask(__target.ID);

        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.Dyn }, new JsonData[] { data }, (__json) =>
        {
            AnalysisSendTaskData(__json[0]);
        }, PostType.Comd);
    }
    #endregion
    /// <summary>
    /// Proxy for the named Android interface; the Java side calls OnProgress and OnError by name,
    /// so their signatures must match that interface.
    /// </summary>
    class UpdateHelper : AndroidJavaProxy
    {
        ItemTaskList m_target;
        public string LocalUrl { get; set; }

        public UpdateHelper() : base("com.ixtevia.localupdate.ILocalUpdateProgress") { }

        public void SetTarget(ItemTaskList __target)
        {
            m_target = __target;
        }

        public void OnProgress(int __progress)
        {
            // SetTarget must run before progress arrives; the target is the item from the most
            // recent OnTaskDown.
            m_target.UpdateProgress(__progress);
        }
        public void OnError(string __error)
        {

        }
    }


    /// <summary>
    /// Starts with both fields null until the two responses arrive.
    /// </summary>
    struct MulAnalysisStr
    {
        public DecodeJson mine;
        public DecodeJson wkd;
    }
}
