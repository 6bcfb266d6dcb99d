/*
 * Builds the invite page: it sets the nav title, shows a banner ad, wires the share, task and
 * hongbao buttons, and requests the page data in one batched Post. The Post callback hands each
 * result to an Analysis method, which fills the gold, detail and child-count texts and stores the
 * share lists. The share buttons stay inert until their list has been parsed and its init flag is
 * set. Update tints the banner whenever front, message or alert bars appear, and the hongbao flow
 * plays an ad, posts, then reloads the gold values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PageChildren : MonoBehaviourEx
{
    /// <summary>
    /// Pairs a share button with its server list; init stays false until the list is parsed, and
    /// the click handler only shows a toast until then.
    /// </summary>
    [System.Serializable]
    public struct ShareStr
    {
        public Button target;
		[HideInInspector]
		public DecodeJson[] item;
		[HideInInspector]
		public bool init;
    }
    public ShareStr m_shareLink;
    public ShareStr m_sharePic;
    public Button m_task;
    public Button m_hongbao;
    public Text m_gold;
    public Text m_detail;
    public Text m_childrenGold;
    public Text m_childrenCount;
    /// <summary>
    /// Banner state: callback stays null until an ad loads, and mark holds the last tint sent, so
    /// Update calls Mark only when the tint changes.
    /// </summary>
    public struct BannerAdStr
    {
        public Tools.IAdsBannerHander callback;
        public bool isShow;
        public Color mark;
    }
    private BannerAdStr m_bannerAd;
	void Start ()
    {
		ControllerTopNav.SetTitle("邀请");
        // Passes true so the first load starts at once; retries after a failure wait one second.
        StartCoroutine(LoadBannerAd(true));
        m_shareLink.target.onClick.AddListener(delegate () {
			if(!m_shareLink.init){
				ControllerToast.Show("数据加载中，请稍后", 1.5f);
				return;
			}
			ControllerFrontBar.Show("ShareArrayBox", 0.0f, delegate(GameObject __obj){
				FrontShareArrayBox boxScript = __obj.GetComponent<FrontShareArrayBox>();
				// One DatStr per stored item, in list order, copying its id, title and detail for
				// the box.
				FrontShareArrayBox.DatStr[] dats = new FrontShareArrayBox.DatStr[m_shareLink.item.Length];
				for(int i=0; i<m_shareLink.item.Length; i++){
					dats[i].id = m_shareLink.item[i].Get<string>("id");
					dats[i].title = m_shareLink.item[i].Get<string>("title");
					dats[i].detail = m_shareLink.item[i].Get<string>("detail");
				}
				boxScript.SetImageIds(dats);
				boxScript.SetImageAction(delegate(ItemShareArrayBoxList __imageItem){
					ControllerFrontBar.Hide();
					OpenShare(__imageItem.ID, __imageItem.GetTitle(), __imageItem.GetDetail(), __imageItem.GetPic());
				});
			}, null, true);
		});
        m_sharePic.target.onClick.AddListener(delegate () {
			if(!m_sharePic.init){
				ControllerToast.Show("数据加载中，请稍后", 1.5f);
				return;
			}
			// Hides the loaded banner before pushing the ShareLink page; GetPicItem returns null
			// when no stored item has id "1".
			m_bannerAd.callback?.TryHide();
			ControllerMain.PushCanvas("ShareLink", delegate(MonoBehaviourEx __mono){
				((PageShareLink)__mono).SetID("1");
				((PageShareLink)__mono).SetShareListData(GetPicItem("1"));
			}, PageBack);
		});
        m_task.onClick.AddListener(delegate () {
            ControllerBottomNav.SwitchTo("TaskList");
        });
        m_hongbao.onClick.AddListener(delegate () {
            ControllerFrontBar.Show("HongbaoBox", 0.0f, delegate(GameObject __obj){
                FrontHongbaoBox boxScript = __obj.GetComponent<FrontHongbaoBox>();
                boxScript.SetHongbaoAction(delegate(){
                    // The first delegate runs the reward post; the third shows the "no video
                    // available" toast.
                    ControllerMain.MulLoadExamAd(delegate(){
                        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
                        LitJson.JsonData sendData = JsonDataBuilder.DynGetDataSendHongbao();
                        // Result index 1 is GetMineAdmin because it is second in the lazy-type
                        // array; its GetMineAdmin buffer was cleared just before the post.
                        Post(new JsonDataBuilder.LazyType[]{JsonDataBuilder.LazyType.Dyn, JsonDataBuilder.LazyType.GetMineAdmin}, new LitJson.JsonData[]{sendData}, delegate(DecodeJson[] __json){
                            AnalysisMineReloadData(__json[1]);
                        }, PostType.Comd);
                    }, null, delegate(){
                        ControllerToast.Show("很抱歉，目前暂时没有任何视频", 1.5f);
                    });
                });
            }, null, true);
        });
        BeginPostMessage();
    }
    void Update()
    {
        if(m_bannerAd.callback != null)
        {
            // Starts fully transparent and blends in the colour of each visible bar; with no bars
            // shown it stays equal to the initial mark, so Mark is not called.
            Color color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            if (ControllerFrontBar.IsShow())
            {
                color = Tools.ColorBlend(color, ControllerFrontBar.GetBoxColor());
            }
            if (ControllerMessageBar.IsShow())
            {
                color = Tools.ColorBlend(color, ControllerMessageBar.GetBoxColor());
            }
            if (ControllerAlertBar.IsShow())
            {
                color = Tools.ColorBlend(color, ControllerAlertBar.GetBoxColor());
            }
            if (!color.Equals(m_bannerAd.mark))
            {
                m_bannerAd.mark = color;
                m_bannerAd.callback.Mark(Tools.ColorToArray255(color));
            }
        }
    }
    void Awake()
    {
		// Resets the flags before Start registers handlers, so a click before the data arrives
		// shows the loading toast.
		m_sharePic.init = false;
		m_shareLink.init = false;
		m_bannerAd.isShow = false;
    }
    void OnDestroy()
    {
        // Hides the banner when the page is destroyed, if one was ever loaded.
        m_bannerAd.callback?.TryHide();
    }
    private IEnumerator LoadBannerAd(bool __first = false)
    {
        if(!__first)
        {
            // Only retries pass false, so the one-second wait throttles repeated failed loads.
            yield return new WaitForSeconds(1.0f);
        }
        ControllerMain.MulLoadBannerAd(delegate() {
            StartCoroutine(LoadBannerAd(false));
        }, delegate(Tools.IAdsBannerHander __callback) {
            m_bannerAd.callback = __callback;
            // Y offset is -(tag height + 192) converted from canvas units to screen pixels, minus
            // 1; e.g. tag 100, screen 1920, scaler 1280 gives -292*1.5 = -438, then -439.
            m_bannerAd.callback.TryShow((int)(-1.0f * (ControllerNavagationBar.GetTagHeight()+192.0f)*Screen.height/ControllerMain.GetScalerHeight())-1, 0, 1, null);
            m_bannerAd.isShow = true;
            m_bannerAd.mark = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        });
    }
    private IEnumerator PageBack(GameObject __obj)
    {
        // Back callback for the pushed ShareLink page; it only waits until the end of the frame.
        yield return new WaitForEndOfFrame();
    }
    private void AnalysisChildrenRewardData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        // The "text" field is itself decoded again; entry 0 is parsed as int and entries 1 to 4 as
        // floats, so a non-numeric entry throws.
        DecodeJson decode = DecodeJson.Begin(__json.Get<string>("text"));
        SetDetail(int.Parse(decode.Get<string>(0)), float.Parse(decode.Get<string>(1)), float.Parse(decode.Get<string>(2)), float.Parse(decode.Get<string>(3)), float.Parse(decode.Get<string>(4)));
    }

    private void AnalysisMineChildrenData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        DecodeJson rootItem0 = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        // Uses the first row's _sum_id as the child count; SetMessage shows "0" when it is null.
        SetMessage(rootItem0.Get<string>("_sum_id"));
    }
    private void AnalysisShareListPicData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
		DecodeJson rootList = __json.Get<DecodeJson>("list");
		int listLength = rootList.GetCount();
		// An empty list gives a zero-length array yet still sets init, so the button opens with no
		// items.
		m_sharePic.item = new DecodeJson[rootList.GetCount()];
		m_sharePic.init = true;
		for(int index=0; index<listLength; index++)
		{
			m_sharePic.item[index] = rootList.Get<DecodeJson>(index);
		}
    }
    private void AnalysisShareListLinkData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
		DecodeJson rootList = __json.Get<DecodeJson>("list");
		int listLength = rootList.GetCount();
		// Same as the picture list: sized from the list count and marked ready.
		m_shareLink.item = new DecodeJson[rootList.GetCount()];
		m_shareLink.init = true;
		for(int index=0; index<listLength; index++)
		{
			m_shareLink.item[index] = rootList.Get<DecodeJson>(index);
		}
    }
    private void AnalysisMineReloadData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        DecodeJson rootItem0 = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        ControllerFrontBar.Hide();
        // Rounds hongbao_money with FixNumber to 3, then clears the gold note buffer and reloads
        // the mine data to refresh the gold texts.
        ControllerToast.Show("恭喜获得"+Tools.FixNumber(float.Parse(rootItem0.Get<string>("hongbao_money")), 3)+"金币", 1.5f);
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetGoldLookNoteListBase, JsonDataBuilder.CleanType.Max);
        ReloadMine();
    }

    private void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }
        DecodeJson rootItem0 = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        m_gold.text = "我的金币："+Tools.FixNumber(float.Parse(rootItem0.Get<string>("money")), 3);
        m_childrenGold.text = Tools.FixNumber(float.Parse(rootItem0.Get<string>("children_money_join")), 3)+"邀请币";
    }
    private void ReloadMine()
    {
        // Fetches only GetMineAdmin, whose buffer was cleared by the hongbao flow, so
        // AnalysisMineData shows the new values.
        Post(new JsonDataBuilder.LazyType[]{JsonDataBuilder.LazyType.GetMineAdmin}, null, delegate(DecodeJson[] __json){
            AnalysisMineData(__json[0]);
        }, PostType.Base);
    }
    private void BeginPostMessage()
    {
        // Callback indexes follow the order of the lazy-type array: 0 reward rules, 1 children, 2
        // picture list, 3 link list, 4 mine data.
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetChildrenRewardInFile, JsonDataBuilder.LazyType.GetMineChildren, JsonDataBuilder.LazyType.GetShareListPic, JsonDataBuilder.LazyType.GetShareListLink, JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.LazyType.GetMineActive }, null, delegate(DecodeJson[] __json) {
            AnalysisChildrenRewardData(__json[0]);
            AnalysisMineChildrenData(__json[1]);
            AnalysisShareListPicData(__json[2]);
            AnalysisShareListLinkData(__json[3]);
            AnalysisMineData(__json[4]);
        }, PostType.Base);
    }
    private void SetDetail(int __ray1, float __ray2, float __ray3, float __ray4, float __ray5)
    {
        // __ray2 is rounded and then multiplied by 100 for the percent, e.g. 0.05 shows as 5; the
        // size-20 tag sets the height of the gap between the two rules.
        m_detail.text = "1、每邀请"+__ray1+"名好友进入平台，并至少答对1题，每题收入提升"+ Tools.FixNumber(__ray2, 3) * 100 +"%金币。<size=20>\n\n</size>2、您每邀请1名好友进入平台，并至少答对20题，您可获得"+__ray3+"邀请币奖励。好友每邀请1名好友进入平台，并至少答对20题，您又可获得"+__ray4+"邀请币奖励。好友邀请的好友每邀请1名好友进入平台，并至少答对20题，您还可获得"+ __ray5 + "邀请币奖励。";
    }
	private DecodeJson GetPicItem(string __id)
	{
		// Linear search by id; returns the first match or null, and needs the list to have been
		// parsed first.
		for(int i=0; i<m_sharePic.item.Length; i++)
		{
			if(m_sharePic.item[i].Get<string>("id") == __id)
			{
				return m_sharePic.item[i];
			}
		}
		return null;
	}

	private DecodeJson GetLinkItem(string __id)
	{
        // Same search over the link list.
        for(int i=0; i<m_shareLink.item.Length; i++)
        {
            if(m_shareLink.item[i].Get<string>("id") == __id)
            {
                return m_shareLink.item[i];
            }
        }
        return null;
	}
	
	private void OpenShare(string __id, string __title, string __detail, Texture2D __icon)
	{
        // Both actions share a URL built from the "note" page with the item id; the
        // SetWeixinCirAction handler passes 1 and the SetWeixinFriAction handler passes 0, and
        // each then hides the box.
        ControllerFrontBar.Show("ShareBox", 0.0f, delegate(GameObject __obj){
            FrontShareBox boxScript = __obj.GetComponent<FrontShareBox>();
            boxScript.SetWeixinCirAction(delegate(){
                WeixinShareWeb(1, __title, __detail, ConfigMain.GetAutoPageUrl("note", "&id="+__id), __icon, null);
                ControllerFrontBar.Hide();
            });
            boxScript.SetWeixinFriAction(delegate(){
                WeixinShareWeb(0, __title, __detail, ConfigMain.GetAutoPageUrl("note", "&id="+__id), __icon, null);
                ControllerFrontBar.Hide();
            });
        }, null, true);
	}
	
    private void SetMessage(string __count)
    {
        m_childrenCount.text = (__count==null?"0":__count)+"人";
    }
}
