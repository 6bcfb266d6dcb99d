/*
 * VIP page that shows the user's gold, benefit text built from six reward rates, and a buy button
 * priced from the VIP list. A banner ad loads at start and retries every second after a failure.
 * While it is shown, the banner is sent the combined colour of any open overlay bars whenever that
 * colour changes, and it is hidden when the page is destroyed. Buying either opens the settings
 * page for local logins or creates an order, requests payment parameters, runs the payment and
 * reloads the user record on success.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;
using System;

public class PageVip : MonoBehaviourEx
{
    public RectTransform m_top;
    public RectTransform m_title;
    public BuyStr m_buy;
    public Button m_task;
    public Button m_hongbao;
    public Text m_gold;
    public Text m_detail;

    /// <summary>
    /// Banner handle and the last colour sent to it; Update does nothing while callback is null.
    /// </summary>
    BannerAdStr m_bannerAd;

    /// <summary>
    /// Set by AnalysisMineData and null until the first user record arrives, so an early buy tap
    /// takes the order path.
    /// </summary>
    string m_loginType;

    void Start()
    {
        ControllerTopNav.SetTitle("会员");

        StartCoroutine(LoadBannerAd(true));

        m_task.onClick.AddListener(() =>
        {
            ControllerBottomNav.SwitchTo("TaskList");
        });

        m_hongbao.onClick.AddListener(() =>
        {
            // Same reward flow as the task page: result 1 of the claim post is the refreshed user
            // record.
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

        // A local login opens MineSetting; any other login creates an order, and its reply starts
        // the payment steps.
        m_buy.target.onClick.AddListener(() =>
        {
            if (m_loginType == "local")
            {
                ControllerMain.PushCanvas("MineSetting", null, PageBack);
            }
            else
            {
                JsonData data = JsonDataBuilder.DynGetVipNoteAdd();

                Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.Dyn }, new JsonData[] { data }, (__json) =>
                {
                    AnalysisVipNoteAddData(__json[0]);
                }, PostType.Comd);
            }
        });

        BeginPostMessage();
    }

    void Update()
    {
        // Starting from transparent, blends in the colour of each open overlay bar. Mark is called
        // only when the result differs from the last colour sent, and it receives the colour as a
        // 0–255 array.
        if (m_bannerAd.callback != null)
        {
            Color newColor = new Color(0, 0, 0, 0);

            if (ControllerFrontBar.IsShow())
            {
                newColor = Tools.ColorBlend(newColor, ControllerFrontBar.GetBoxColor());
            }

            if (ControllerMessageBar.IsShow())
            {
                newColor = Tools.ColorBlend(newColor, ControllerMessageBar.GetBoxColor());
            }

            if (ControllerAlertBar.IsShow())
            {
                newColor = Tools.ColorBlend(newColor, ControllerAlertBar.GetBoxColor());
            }

            if (!newColor.Equals(m_bannerAd.mark))
            {
                m_bannerAd.mark = newColor;

                m_bannerAd.callback.Mark(Tools.ColorToArray255(newColor));
            }
        }
    }

    void Awake()
    {
        m_bannerAd.isShow = false;
    }

    void OnDestroy()
    {
        if (m_bannerAd.callback != null)
        {
            m_bannerAd.callback.TryHide();
        }
    }

    /// <summary>
    /// The first call loads at once. The failure callback restarts this coroutine without __first,
    /// so each retry waits one second, and retries continue until a load succeeds.
    /// </summary>
    IEnumerator LoadBannerAd(bool __first=false)
    {
        if (!__first)
        {
            yield return new WaitForSeconds(1);
        }

        ControllerMain.MulLoadBannerAd(() =>
        {
            StartCoroutine(LoadBannerAd());
        },
        
        (__callback) =>
        {
            m_bannerAd.callback = __callback;
            // The offset converts canvas units to pixels: with tag height 0, Screen.height 1920
            // and scaler height 1280, (0+50+142)*1920/1280 = 288, which gives -288 - 1 = -289.
            m_bannerAd.callback.TryShow((int)(-1f * (ControllerNavagationBar.GetTagHeight() + 50 + 142) * Screen.height / ControllerMain.GetScalerHeight()) - 1);
            m_bannerAd.isShow = true;
            // Resets the last sent colour to transparent, so Update sends Mark only once an
            // overlay changes the blend.
            m_bannerAd.mark = new Color(0, 0, 0, 0);
        });
    }

    /// <summary>
    /// Callback for PushCanvas; it waits to the end of the frame and does nothing else.
    /// </summary>
    IEnumerator PageBack(GameObject __obj)
    {
        yield return new WaitForEndOfFrame();
    }

    #region 接口请求解析
    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null) { return; }

        DecodeJson list = __json.Get<DecodeJson>("list");
        DecodeJson mine = list.Get<DecodeJson>(0);

        // The login type decides which path the buy button takes in Start.
        m_loginType = mine.Get<DecodeJson>("_g").Get<string>("type");

        m_gold.text = "我的金币：" + Tools.FixNumber(float.Parse(mine.Get<string>("money")), 3);

        // A VIP user has the buy button hidden, and the title layout is anchored to m_top instead
        // of the button.
        if (mine.Get<string>("is_vip") == "Y")
        {
            m_buy.target.gameObject.SetActive(false);
            m_title.GetComponent<LayoutToBottom>().SetTarget(m_top);
        }
        else
        {
            m_buy.target.gameObject.SetActive(true);
            m_title.GetComponent<LayoutToBottom>().SetTarget(m_buy.target.GetComponent<RectTransform>());
        }
    }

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

    void AnalysisVipRewardData(DecodeJson __json)
    {
        if (__json == null) { return; }

        // The text field itself holds a JSON array; its six strings are parsed as floats and
        // passed in order, with index 0 going to __ray1.
        DecodeJson body = DecodeJson.Begin(__json.Get<string>("text"));

        SetDetail(
            float.Parse(body.Get<string>(0)),
            float.Parse(body.Get<string>(1)),
            float.Parse(body.Get<string>(2)),
            float.Parse(body.Get<string>(3)),
            float.Parse(body.Get<string>(4)),
            float.Parse(body.Get<string>(5)));
    }

    void AnalysisVipNoteAddData(DecodeJson __json)
    {
        if (__json == null) { return; }

        // The oid from the order response identifies that order in the payment request.
        JsonData data = JsonDataBuilder.DynGetWechatPay("temp_vip", new string[] { __json.Get<string>("oid") });
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.Dyn }, new JsonData[] { data }, (__jsonA) =>
        {
            AnalysisWechatPayData(__jsonA[0], __json);
        }, PostType.Base);
    }

    void AnalysisWechatPayData(DecodeJson __json, DecodeJson __jsonNoteAdd)
    {
        if (__json == null) { return; }

        // Only a successful payment calls FinishBuy; a failure does nothing here.
        WeixinPay(__json, (bool __success) =>
        {
            if (__success)
            {
                FinishBuy();
            }
        });
    }

    void AnalysisVipListKeyData(DecodeJson __json)
    {
        if (__json == null) { return; }

        DecodeJson list = __json.Get<DecodeJson>("list");
        DecodeJson vip = list.Get<DecodeJson>(0);

        // The price label uses cost from the first VIP list row.
        m_buy.text.text = vip.Get<string>("cost") + "元充值成会员";
    }
    #endregion

    #region 请求轮
    void ReloadMine()
    {
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetMineAdmin }, null, (__json) =>
        {
            AnalysisMineData(__json[0]);
        }, PostType.Base);
    }

    void BeginPostMessage()
    {
        // Results are read by position: 0 is the reward rates, 1 the user record and 2 the VIP
        // list.
        Post(new JsonDataBuilder.LazyType[] { JsonDataBuilder.LazyType.GetVipRewardInFile, JsonDataBuilder.LazyType.GetMineAdmin , JsonDataBuilder.LazyType.GetVipListKey, JsonDataBuilder.LazyType.GetMineActive }, null, (__json) =>
        {
            AnalysisVipRewardData(__json[0]);
            AnalysisMineData(__json[1]);
            AnalysisVipListKeyData(__json[2]);
        }, PostType.Base);
    }
    #endregion

    /// <summary>
    /// __ray1 and __ray4 to __ray6 are fractions shown as percentages, so 0.15 becomes 15 before
    /// one-decimal formatting. __ray2 and __ray3 are shown as given, and size-20 line breaks space
    /// the six entries.
    /// </summary>
    void SetDetail(float __ray1, float __ray2, float __ray3, float __ray4, float __ray5 , float __ray6)
    {
        m_detail.text =
            "1、金币无条件提现权限。" + "<size=20>\n\n</size>" +
            "2、出题的权利，给其他用户出题，其他用户回答错误，您可获得" + __ray2 + "金币奖励。" + "<size=20>\n\n</size>" +
            "3、邀请币奖励比普通用户多" + Tools.FixNumber(__ray1 * 100, 1) + "%。" + "<size=20>\n\n</size>" +
            "4、参与平台分红的权利，平台每天每1000个用户流量，您可分红奖励" + __ray3 + "金币。" + "<size=20>\n\n</size>" +
            "5、邀请的下级充值会员可获得相应提成，直接下级充值会员您可提成充值金额的" + Tools.FixNumber(__ray4 * 100, 1) + "%金币，二级下级充值提" + Tools.FixNumber(__ray5 * 100, 1) + "%金币，三级下级充值提" + Tools.FixNumber(__ray6 * 100, 1) + "%金币。" + "<size=20>\n\n</size>" +
            "6、尊贵的会员标识。";
    }

    void FinishBuy()
    {
        // Clears the buffered GetMineAdmin result before ReloadMine requests it again, so the
        // refreshed record drives the buy button.
        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetMineAdmin,
            JsonDataBuilder.CleanType.Max);
        ControllerToast.Show("开通会员完成");
        ReloadMine();
    }

    #region 数据结构
    public struct BannerAdStr
    {
        public Tools.IAdsBannerHander callback;
        public bool isShow;
        public Color mark;
    }

    /// <summary>
    /// Serializable so both fields can be assigned in the Unity inspector.
    /// </summary>
    [Serializable]
    public struct BuyStr
    {
        public Button target;
        public Text text;
    }
    #endregion
}
