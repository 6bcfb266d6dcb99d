/*
 * Runs the quiz page: it loads the player's account, reward and quiz configuration, computes the
 * current question's coin reward, shows a shuffled answer list with a countdown, and reports each
 * outcome to the server. BeginPostMessage fills the two m_jsonMul configs, and AnalysisMineData
 * waits for both before computing the reward. It then fetches the question and starts the SecPass
 * timer. A click, a timeout or a restored record opens a win or lose box. Resolving that box calls
 * ReloadNext, which reports the result and reloads the account, so the cycle starts again. A
 * bottom banner ad is loaded with retries and tinted to match any overlay shown above it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PageExam : MonoBehaviourEx
{
    /// <summary>
    /// Banner ad state; mark holds the last overlay tint sent to the banner, so Update only
    /// forwards a colour when it changes.
    /// </summary>
    public struct BannerAdStr
    {
        public Tools.IAdsBannerHander callback;
        public bool isShow;
        public Color mark;
    }
    /// <summary>
    /// Inspector-bound quiz widgets plus hidden runtime state shared by the timers, the answer
    /// clicks and the saved-record restore.
    /// </summary>
    [System.Serializable]
    public struct ExamStr
    {
        public Text title;
        public Text letCount;
        public Text askCount;
        public Text exMessage;
        public Text comb;
        public Text timeBox;
        public GameObject list;
        /// <summary>
        /// id is the current question's id, sent back to the server by ReloadNext.
        /// </summary>
        [HideInInspector]
        public int id;
        [HideInInspector]
        public float money;
        /// <summary>
        /// Coroutine of a running WinNext countdown; a non-null value tells an answer click that a
        /// result box should be shown again rather than a new answer recorded.
        /// </summary>
        [HideInInspector]
        public Coroutine ami;
        /// <summary>
        /// Coroutine of the SecPass answer timer; it is stopped before a restart and when a result
        /// is reported, so only one timer decrements passSec.
        /// </summary>
        [HideInInspector]
        public Coroutine passSecAmi;
        /// <summary>
        /// Seconds left on the current result countdown, decremented by WinNext.
        /// </summary>
        [HideInInspector]
        public int time;
        /// <summary>
        /// Result state: 0 means none pending, 1 means the lose box is up, 2 means the win
        /// countdown is running; item creation and answer clicks branch on it.
        /// </summary>
        [HideInInspector]
        public int type;
        [HideInInspector]
        public int passSec;
    }
    /// <summary>
    /// Reward and quiz config responses; both must be non-null before the reward can be computed.
    /// </summary>
    private struct MulAnalysisStr
    {
        public DecodeJson reward;
        public DecodeJson exam;
    }
    /// <summary>
    /// Static, so the count of reported answers carries across page instances; an ad is requested
    /// once it passes 8.
    /// </summary>
    static private int m_examMovie = 0;
    /// <summary>
    /// Static, so the invite box is shown only on the first reward computation per app run, not on
    /// every visit.
    /// </summary>
    static private bool m_fitstIn = true;
    public Button m_mute;
    public Button m_task;
    public Button m_hongbao;
    public Text m_gold;
    public ExamStr m_exam;
    private XPageHelper m_xPageHelper = null;
    private MulAnalysisStr m_jsonMul;
    private BannerAdStr m_bannerAd;
    /// <summary>
    /// Wires the buttons, starts the banner load, then sends the initial batch request.
    /// </summary>
    void Start()
    {
        ControllerTopNav.SetTitle("答题");
        StartCoroutine(LoadBannerAd(true));
        m_task.onClick.AddListener(delegate {
            ControllerBottomNav.SwitchTo("TaskList");
        });
        // The red-packet flow: show the box, play an ad, and only after the ad completes clear the
        // cached account data. It then posts the red-packet request together with a fresh account
        // fetch, so index 1 holds the updated account.
        m_hongbao.onClick.AddListener(delegate {
            ControllerFrontBar.Show("HongbaoBox", 0, delegate(GameObject __obj) {
                    __obj.GetComponent<FrontHongbaoBox>().SetHongbaoAction(delegate {
                        ControllerMain.MulLoadExamAd(delegate {
                            JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
                            var json = JsonDataBuilder.DynGetDataSendHongbao();
                            Post(
                                new JsonDataBuilder.LazyType[] {
                                    JsonDataBuilder.LazyType.Dyn,
                                    JsonDataBuilder.LazyType.GetMineAdmin,
                                },
                                new LitJson.JsonData[] { 
                                    json
                                },
                                delegate(DecodeJson[] __json) {
                                    AnalysisMineReloadData(__json[1]);
                                },
                                PostType.Comd
                            );
                        }, null, delegate() {
                            ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                        });
                    });
                },
                null,
                true
            );
        });
        // Toggles the page's AudioSource mute and swaps the button icon to match the new state.
        m_mute.onClick.AddListener(delegate {
            var rawimage = m_mute.GetComponent<RawImage>();
            var audioSource = GetComponent<AudioSource>();
            if (audioSource.mute) {
                rawimage.texture = Resources.Load<Texture2D>("Image/music_on");
                audioSource.mute = false;
            } else {
                rawimage.texture = Resources.Load<Texture2D>("Image/music_off");
                audioSource.mute = true;
            }
        });
        BeginPostMessage();
    }

    // Update is called once per frame
    void Update()
    {
        // Blends the box colours of every visible front, message and alert bar into one tint,
        // starting from fully transparent, so the native banner can be darkened like the rest of
        // the screen.
        if (m_bannerAd.callback != null) {
            Color markColor = new Color(0, 0, 0, 0);
            if (ControllerFrontBar.IsShow()) {
                markColor = Tools.ColorBlend(markColor, ControllerFrontBar.GetBoxColor());
            }
            if (ControllerMessageBar.IsShow()) {
                markColor = Tools.ColorBlend(markColor, ControllerMessageBar.GetBoxColor());
            }
            if (ControllerAlertBar.IsShow()) {
                markColor = Tools.ColorBlend(markColor, ControllerAlertBar.GetBoxColor());
            }
            // Comparing with the stored mark keeps the banner call to frame changes only, not
            // every frame.
            if (!markColor.Equals(m_bannerAd.mark)) {
                m_bannerAd.mark = markColor;
                m_bannerAd.callback.Mark(Tools.ColorToArray255(markColor));
            }
        }
    }
    void Awake()
    {
        // Defaults before the config arrives; passSec is overwritten from the quiz config in
        // AnalysisMineDataA.
        m_xPageHelper = new XPageHelper(1, 0);
        m_exam.ami = null;
        m_exam.time = 0;
        m_exam.type = 0;
        m_exam.passSec = 12;
        m_exam.passSecAmi = null;
        m_bannerAd.isShow = false;
    }

    void OnDestroy()
    {
        if (m_bannerAd.callback != null) {
            m_bannerAd.callback.TryHide();
        }
    }
    /// <summary>
    /// Requests a banner. The failure callback restarts this coroutine with a one-second delay, so
    /// loading is retried until one succeeds; only the first attempt skips the delay.
    /// </summary>
    IEnumerator LoadBannerAd(bool __first = false)
    {
        if (!__first) {
            yield return new WaitForSeconds(1f);
        }
        ControllerMain.MulLoadBannerAd(delegate {
            StartCoroutine(LoadBannerAd(false));
        },
        delegate(Tools.IAdsBannerHander __callback) {
            m_bannerAd.callback = __callback;
            // The vertical offset is the nav-bar tag height plus 192 reference units, scaled from
            // the canvas reference height to screen pixels, negated and shifted by one pixel.
            m_bannerAd.callback.TryShow((int)(-Screen.height * (ControllerNavagationBar.GetTagHeight() + 192) / ControllerMain.GetScalerHeight()) - 1, 0, 1);
            m_bannerAd.isShow = true;
            m_bannerAd.mark = new Color(0, 0, 0, 0);
        });
    }
    /// <summary>
    /// Polls once per frame until both config responses are stored, then runs the callback; if
    /// either never arrives it keeps polling.
    /// </summary>
    IEnumerator WairForJsonMul(System.Action __cb)
    {
        while (m_jsonMul.reward == null || m_jsonMul.exam == null)
        {
            yield return new WaitForEndOfFrame();
        }
        
        __cb();
    }
    /// <summary>
    /// Counts the result box down one second at a time, then closes it. It clears the pending
    /// state, writes a resolved record ("Y,0", whose zero timestamp is far enough in the past that
    /// nothing is restored) and reports a correct answer.
    /// </summary>
    IEnumerator WinNext(int __time, FrontWinBox __frontWinBox)
    {
        m_exam.time = __time;
        while (m_exam.time > 0) {
            if (__frontWinBox != null) {
                __frontWinBox.SetTime(m_exam.time);
            }
            yield return new WaitForSeconds(1f);
            m_exam.time --;
        }
        ControllerFrontBar.Hide();
        m_exam.ami = null;
        m_exam.type = 0;
        Tools.SaveFile("game_exam", "Y,0");
        ReloadNext("Y");
    }
    /// <summary>
    /// Answer timer: each second it decrements passSec only while no front bar is open, so time
    /// spent in a box is not counted. From 12 it shows 11 down to 0, and the next decrement to -1
    /// ends the loop.
    /// </summary>
    IEnumerator SecPass()
    {
        while (true) {
            yield return new WaitForSeconds(1f);
            if (!ControllerFrontBar.IsShow()) {
                m_exam.passSec --;
                if (m_exam.passSec < 0) {
                    break;
                } else {
                    m_exam.timeBox.text = m_exam.passSec.ToString();
                }
            }
        }
        // On timeout the lose box offers two ways on: watching an ad reports the answer as "C" and
        // saves "Y,0", while skipping reports it as "N" and saves "N,0". Both clear the pending
        // state first.
        ControllerFrontBar.Show("LoseBox", 0, delegate(GameObject obj) {
            var item = obj.GetComponent<FrontLoseBox>();
            item.SetMovieAction(delegate {
                ControllerMain.MulLoadExamAd(delegate {
                    ControllerFrontBar.Hide();
                    m_exam.ami = null;
                    m_exam.type = 0;
                    Tools.SaveFile("game_exam", "Y,0");
                    ReloadNext("C");
                }, null, delegate() {
                    ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                });
            });
            item.SetNextAction(delegate {
                ControllerFrontBar.Hide();
                m_exam.ami = null;
                m_exam.type = 0;
                Tools.SaveFile("game_exam", "N,0");
                ReloadNext("N");
            });
        },
        delegate() {
            return false;
        }, false, 0.8f);
    }
    /// <summary>
    /// Creates one answer row; __id is the option's index in the question detail, __tick marks the
    /// correct option.
    /// </summary>
    void AddExoptionListItem(string __id, string __title, bool __tick)
    {
        var contentsRect = m_exam.list.GetComponent<RectTransform>();
        var go = Instantiate(Resources.Load<GameObject>("Items/ExamList"), contentsRect);
        var itemScript = go.GetComponent<ItemExamList>();
        itemScript.ID = __id;
        itemScript.IsTick = __tick;

        itemScript.SetTitle(__title);
        itemScript.SetAction(delegate(ItemExamList __target) {
            // A stored countdown means a result is already pending, so the click stops it and
            // shows the matching box again instead of recording a new answer.
            if (m_exam.ami != null) {
                StopCoroutine(m_exam.ami);
                if (m_exam.type == 1) {
                    ControllerFrontBar.Show("LoseBox", 0, delegate(GameObject obj) {
                        var item = obj.GetComponent<FrontLoseBox>();
                        item.SetMovieAction(delegate {
                            ControllerMain.MulLoadExamAd(delegate {
                                ControllerFrontBar.Hide();
                                m_exam.ami = null;
                                m_exam.type = 0;
                                Tools.SaveFile("game_exam", "Y,0");
                                ReloadNext("C");
                            }, null, delegate() {
                                ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                            });
                        });
                        item.SetNextAction(delegate {
                            ControllerFrontBar.Hide();
                            m_exam.ami = null;
                            m_exam.type = 0;
                            Tools.SaveFile("game_exam", "N,0");
                            ReloadNext("N");
                        });
                    },
                    delegate() {
                        return false;
                    }, false, 0.8f);
                } else {
                    // The restarted WinNext resumes from the remaining m_exam.time rather than a
                    // fresh count.
                    ControllerFrontBar.Show("WinBox", 0, delegate(GameObject obj) {
                        var item = obj.GetComponent<FrontWinBox>();
                        item.SetValue(m_exam.money);
                        m_exam.ami = StartCoroutine(WinNext(m_exam.time, item));
                    },
                    delegate() {
                        return false;
                    }, false, 0.8f);
                }
            } else {
                // Seconds since a fixed reference instant in local time; the restore code uses the
                // same formula, so only the difference between the two values matters.
                System.DateTime time1 = new System.DateTime(1970, 1, 1, 8, 0, 0);
				System.DateTime time2 = System.DateTime.Now;
				int sec = System.Convert.ToInt32((time2 - time1).TotalSeconds);
                // The record is saved before any box opens, so a restart of the page can restore
                // the result: "Y," or "N," followed by the click time.
                Tools.SaveFile("game_exam", (__target.IsTick ? "Y," : "N,") + sec.ToString());
                // Wrong answer: every row gets ShowTick(false), the lose box opens and type
                // becomes 1 from inside its callback.
                if (!__target.IsTick) {
                    for (int i = 0; i < m_exam.list.transform.childCount; i++) {
                        m_exam.list.transform.GetChild(i).GetComponent<ItemExamList>().ShowTick(false);
                    }
                    ControllerFrontBar.Show("LoseBox", 0, delegate(GameObject obj) {
                        var item = obj.GetComponent<FrontLoseBox>();
                        item.SetMovieAction(delegate {
                            ControllerMain.MulLoadExamAd(delegate {
                                ControllerFrontBar.Hide();
                                m_exam.ami = null;
                                m_exam.type = 0;
                                Tools.SaveFile("game_exam", "Y,0");
                                ReloadNext("C");
                            }, null, delegate() {
                                ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                            });
                        });
                        item.SetNextAction(delegate {
                            ControllerFrontBar.Hide();
                            m_exam.ami = null;
                            m_exam.type = 0;
                            Tools.SaveFile("game_exam", "N,0");
                            ReloadNext("N");
                        });
                        m_exam.type = 1;
                    }, 
                    delegate() {
                        return false;
                    }, false, 0.8f);
                } else {
                    // Correct answer: only the chosen row gets ShowTick(false), and a 3-second
                    // WinNext countdown starts inside the win box callback, which also sets type
                    // to 2.
                    __target.ShowTick(false);
                    ControllerFrontBar.Show("WinBox", 0, delegate(GameObject obj) {
                        var item = obj.GetComponent<FrontWinBox>();
                        item.SetValue(m_exam.money);
                        m_exam.type = 2;
                        m_exam.ami = StartCoroutine(WinNext(3, item));
                    }, 
                    delegate() {
                        return false;
                    }, false, 0.8f);
                }
            }
        });
        // A restored result sets type before the rows are built, so rows created while a result is
        // pending also get ShowTick(false).
        if (m_exam.type > 0) {
            itemScript.ShowTick(false);
        }
    }

    /// <summary>
    /// Reads the latest version from the first entry of the embedded "text" JSON and, if it differs
    /// from the configured version, prompts for an update; on Android the prompt opens the download
    /// page on the activity's UI thread.
    /// </summary>
    void AnalysisVersionData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        string last_ver = DecodeJson.Begin(__json.Get<string>("text")).Get<string>(0);
        if (!last_ver.Equals(ConfigMain.GetVersion())) {
            ControllerMessageBar.Show("检测到新版本V" + last_ver + "，请尽快更新体验。", delegate {
                if (Application.platform == RuntimePlatform.Android) {
                    using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
                    {
                        AndroidJavaObject _unityActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                        _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                            using (AndroidJavaClass cls_hotTask = new AndroidJavaClass(ConfigMain.GetPacketName("opensomehot", "HotTask")))
                            {
                                cls_hotTask.CallStatic("OpenWeb", _unityActivity, ConfigMain.GetWebRoot() + ConfigMain.GetModName() + ".php?autoPageInJump=download");
                            }
                        }));
                    }
                }
                return true;
            }, null, "温馨提示");
        }
    }
    /// <summary>
    /// Handles the server's reply to a reported answer. It counts answers toward the next ad, then
    /// clears the cached reward list and account data so ReloadMine fetches fresh values.
    /// </summary>
    void AnalysisSendExamData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        // The counter rises from 0 to 9 over nine answers, so the tenth reply requests an ad; the
        // counter resets only when the ad succeeds, so failed loads retry on the next answer.
        if (m_examMovie > 8) {
            ControllerMain.MulLoadExamAd(delegate {
                m_examMovie = 0;
            }, null, delegate() {
                ControllerToast.Show("很抱歉，目前暂时没有任何视频");
            });
        } else {
            m_examMovie ++;
        }
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetGoldLookNoteListBase, JsonDataBuilder.CleanType.Max);
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
        ReloadMine();
    }
    void AnalysisChildrenRewardData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        m_jsonMul.reward = __json;
    }
    void AnalysisExamData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        m_jsonMul.exam = __json;
    }
    /// <summary>
    /// Shows the red-packet amount from the refreshed account and reloads it again.
    /// </summary>
    void AnalysisMineReloadData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        var retData = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        ControllerFrontBar.Hide();
        ControllerToast.Show("恭喜获得" + 
            Tools.FixNumber(float.Parse(retData.Get<string>("hongbao_money")), 3) +
            "金币"
        );
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetGoldLookNoteListBase, JsonDataBuilder.CleanType.Max);
        ReloadMine();
    }
    /// <summary>
    /// Takes the AnalysisMineDataA path at once if both configs are stored, otherwise defers it
    /// through WairForJsonMul. On first load the account is handled before the configs are stored
    /// in the same callback, so it is always deferred.
    /// </summary>
    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }

        if (m_jsonMul.reward != null && m_jsonMul.exam != null) {
            AnalysisMineDataA(__json);
        } else {
            StartCoroutine(WairForJsonMul(delegate {
                AnalysisMineDataA(__json);
            }));
        }
    }
    /// <summary>
    /// Computes the reward shown for the next question and fills every label. It also fetches the
    /// question and restarts the answer timer. The quiz config is indexed: 0 start bounty, 1 base
    /// bounty, 2 answer seconds, 3 streak cap, 4 tier multiplier, 5 tier sizes.
    /// </summary>
    void AnalysisMineDataA(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        var retData = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        var rewardData = DecodeJson.Begin(m_jsonMul.reward.Get<string>("text"));
        var examData = DecodeJson.Begin(m_jsonMul.exam.Get<string>("text"));
        var startBounty = float.Parse(examData.Get<string>(0));
        var expBounty = float.Parse(examData.Get<string>(1));
        var expBountyX = float.Parse(examData.Get<string>(4));
        var baseInjoin = int.Parse(rewardData.Get<string>(0));
        var examShare = int.Parse(retData.Get<string>("exam_share"));
        // Displayed question number, one past the count the server returns.
        var examCount = int.Parse(retData.Get<string>("exam_count")) + 1;
        var examWinCount = int.Parse(retData.Get<string>("exam_win_count"));
        // Invites still needed for the next step: with baseInjoin 5 and exam_share 7, 7 % 5 = 2
        // and 3 more are needed. A zero baseInjoin throws DivideByZeroException.
        var injoinLess = baseInjoin - (examShare % baseInjoin);
        // Streak bonus count, capped by config entry 3.
        var comb = Mathf.Min(int.Parse(retData.Get<string>("exam_comb")), int.Parse(examData.Get<string>(3)));

        // 计算当前bounty
        int tierSum = 0;
        // Example with tiers "10|20", base 1, multiplier 0.5, question 35: the first tier ends at
        // sum 10 and the second at 30; neither exceeds 35, so the base halves twice to 0.25.
        int tierSize = 0;
        foreach (var tier in examData.Get<string>(5).Split('|')) {
            // A non-numeric entry is skipped, but TryParse sets tierSize to 0; if that entry is last,
            // the tail step does not run.
            if (int.TryParse(tier, out tierSize)) {
                tierSum += tierSize;
                if (examCount < tierSum) {
                    break;
                } else {
                    expBounty *= expBountyX;
                }
            }
        }
        // Past the last tier, the multiplier applies once per full extra tier of the last size,
        // using integer division: for question 35, (35 - 30) / 20 = 0 gives no change, while
        // question 55 gives 1, so 0.125.
        if (tierSize > 0 && examCount > tierSum) {
            expBounty *= Mathf.Pow(expBountyX, (float)((examCount - tierSum) / tierSize));
        }
        // Floors the bounty at 0.001 so repeated multipliers below one never push it to zero.
        expBounty = Mathf.Max(0.001f, expBounty);

        var bountyPromote = Tools.FixNumber(float.Parse(rewardData.Get<string>(1)), 3);
        m_gold.text = "我的金币：" + Tools.FixNumber(float.Parse(retData.Get<string>("money")), 3).ToString();
        // Reward = (1 + promote) raised to the number of completed invite steps, times the tiered
        // bounty, plus the streak bonus. Example: promote 0.1, share 7, baseInjoin 5 gives 1.1 ^
        // 1, so 1.1 * 0.25 plus comb * startBounty, rounded to three places.
        m_exam.money = Tools.FixNumber(
            Mathf.Pow(bountyPromote + 1, (examShare / baseInjoin)) * expBounty + comb * startBounty,
            3
        );
        m_exam.letCount.text = "第" + examCount + "题" + 
            " <size=45>(本题奖励" + m_exam.money + "金币)</size>";
        m_exam.askCount.text = "答对题目数：" + examWinCount;
        m_exam.exMessage.text = "再邀请" + injoinLess + "人，每题金币奖励提升" + (bountyPromote * 100) + "%";
        m_exam.comb.text = "连对X" + comb + "（每连对一题可增加" + startBounty + "金币奖励）";
        // The answer time comes from config entry 2 and replaces the default set in Awake.
        m_exam.passSec = int.Parse(examData.Get<string>(2));
        m_exam.timeBox.text = m_exam.passSec.ToString();

        SetParent(retData.Get<string>("parent_guid_id"), retData.Get<string>("parent_guid_id_will"));
        GetNextExoption(int.Parse(retData.Get<string>("exam_id")));
        if (m_exam.passSecAmi != null) {
            StopCoroutine(m_exam.passSecAmi);
        }
        // Stops any running timer before starting a new one, so two SecPass loops never decrement
        // passSec together.
        m_exam.passSecAmi = StartCoroutine(SecPass());
        if (m_fitstIn) {
            ControllerFrontBar.Show("AskjoinBox", 0, delegate(GameObject obj) {
                var item = obj.GetComponent<FrontAskjoinBox>();
                item.SetTitle("每邀请1名玩家，奖励" + Tools.FixNumber(float.Parse(rewardData.Get<string>(2)), 3) + "元");
                item.SetGotoAction(
                    delegate {
                        ControllerBottomNav.SwitchTo("Children");
                        ControllerFrontBar.Hide();
                    }
                );
            },
            delegate() {
                return true;
            }, false, 0.3f);
            m_fitstIn = false;
        }
    }
    /// <summary>
    /// Shows a fetched question: clears the old rows, restores a pending result from the saved
    /// record, then adds the options in shuffled order.
    /// </summary>
    void AnalysisExoptionListData(DecodeJson __json)
    {
        if (__json == null) {
            return;
        }
        var retData = __json.Get<DecodeJson>("list");
        // An empty page resets paging and requests again from id 0.
        if (retData.GetCount() == 0) {
            m_xPageHelper.Reset();
            GetNextExoption(0);
        } else {
            var exam = retData.Get<DecodeJson>(0);
            CleanExoptionList();
            m_exam.id = int.Parse(exam.Get<string>("id"));
            m_exam.title.text = exam.Get<string>("title");

            // Restores a result recorded before the page was left: a wrong answer stays pending
            // for 86400 seconds, a correct one for 3. Example: "Y,1000" read at 1001 gives time 3
            // - 1 = 2, so the win box resumes with 2 seconds.
            var tmpStr = Tools.ReadFile("game_exam");
            if (tmpStr != null) {
                System.DateTime time1 = new System.DateTime(1970, 1, 1, 8, 0, 0);
                System.DateTime time2 = System.DateTime.Now;
                int sec = System.Convert.ToInt32((time2 - time1).TotalSeconds);
                var examRecord = tmpStr.Split(',');
                // Records without exactly one comma are ignored.
                if (examRecord.Length == 2) {
                    var s = (examRecord[0] == "Y" ? 2 : 1);
                    m_exam.time = ((s == 1) ? 86400 : 3) - (sec - int.Parse(examRecord[1]));
                    if (m_exam.time > 0) {
                        m_exam.type = s;
                        if (m_exam.type == 1) {
                            ControllerFrontBar.Show("LoseBox", 0, delegate(GameObject obj) {
                                var item = obj.GetComponent<FrontLoseBox>();
                                item.SetMovieAction(delegate {
                                    ControllerMain.MulLoadExamAd(delegate {
                                        ControllerFrontBar.Hide();
                                        m_exam.ami = null;
                                        m_exam.type = 0;
                                        Tools.SaveFile("game_exam", "Y,0");
                                        ReloadNext("C");
                                    }, null, delegate() {
                                        ControllerToast.Show("很抱歉，目前暂时没有任何视频");
                                    });
                                });
                                item.SetNextAction(delegate {
                                    ControllerFrontBar.Hide();
                                    m_exam.ami = null;
                                    m_exam.type = 0;
                                    Tools.SaveFile("game_exam", "N,0");
                                    ReloadNext("N");
                                });
                            }, 
                            delegate() {
                                return false;
                            }, false, 0.8f);
                        } else {
                            ControllerFrontBar.Show("WinBox", 0, delegate(GameObject obj) {
                                var item = obj.GetComponent<FrontWinBox>();
                                item.SetValue(m_exam.money);
                                m_exam.ami = StartCoroutine(WinNext(m_exam.time, item));
                            }, 
                            delegate() {
                                return false;
                            }, false, 0.8f);
                        }
                    }
                }
            }
            var detailData = DecodeJson.Begin(exam.Get<string>("detail"));
            var s_list = new int[detailData.GetCount()];
            for (int i = 0; i < detailData.GetCount(); i++) {
                s_list[i] = i;
            }
            // Shuffles only the display order; each row keeps its original index as its id.
            Tools.RandSortArray(s_list);
            for (int i = 0; i < s_list.Length; i++) {
                var item = detailData.Get<DecodeJson>(s_list[i]);
                AddExoptionListItem(
                    s_list[i].ToString(),
                    item.Get<string>("t"),
                    item.Get<string>("c") == "Y"
                );
            }
        }
    }
    /// <summary>
    /// Requests the question list after __id, using the page helper for paging.
    /// </summary>
    void GetNextExoption(int __id)
    {
        LitJson.JsonData json = JsonDataBuilder.DynGetExoptionList(m_xPageHelper, __id);
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.Dyn,
            },
            new LitJson.JsonData[] { 
                json
            },
            delegate(DecodeJson[] __json) {
                AnalysisExoptionListData(__json[0]);
            }
        );
    }
    /// <summary>
    /// Requests a random question list and feeds it to the same handler as GetNextExoption.
    /// </summary>
    void GetRandExoption()
    {
        LitJson.JsonData json = JsonDataBuilder.DynGetExoptionRandList();
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.Dyn,
            },
            new LitJson.JsonData[] {
                json
            },
            delegate(DecodeJson[] __json) {
                AnalysisExoptionListData(__json[0]);
            }
        );
    }
    /// <summary>
    /// Stops the answer timer, then reports the answer for the current question with the given key.
    /// AnalysisSendExamData handles the reply and reloads the account, which leads on to the next
    /// question.
    /// </summary>
    void ReloadNext(string __key)
    {
        if (m_exam.passSecAmi != null) {
            StopCoroutine(m_exam.passSecAmi);
        }
        var json = JsonDataBuilder.DynGetDataSendExam(m_exam.id.ToString(), __key);
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.Dyn,
            },
            new LitJson.JsonData[] {
                json
            },
            delegate(DecodeJson[] __json) {
                AnalysisSendExamData(__json[0]);
            },
            PostType.Comd
        );
    }
    /// <summary>
    /// Refetches the account; with the cache cleared beforehand this returns fresh data for
    /// AnalysisMineData.
    /// </summary>
    void ReloadMine()
    {
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.GetMineAdmin
            },
            null,
            delegate(DecodeJson[] __json) {
                AnalysisMineData(__json[0]);
            }
        );
    }
    /// <summary>
    /// Initial batch of seven requests, the last two built from the dynamic JSON. Only results 0 to
    /// 3 are handled here, and their order matters because AnalysisMineData depends on the configs
    /// stored from 1 and 2.
    /// </summary>
    void BeginPostMessage()
    {
        var json = JsonDataBuilder.DynGetHeadReBuild();
        var json1 = JsonDataBuilder.DynGetDataFenhong();
        Post(
            new JsonDataBuilder.LazyType[] {
                JsonDataBuilder.LazyType.GetMineAdmin,
                JsonDataBuilder.LazyType.GetChildrenRewardInFile,
                JsonDataBuilder.LazyType.GetExamInFile,
                JsonDataBuilder.LazyType.GetVersionInFile,
                JsonDataBuilder.LazyType.GetMineActive,

                JsonDataBuilder.LazyType.Dyn,
                JsonDataBuilder.LazyType.Dyn,
            },
            new LitJson.JsonData[] { 
                json,
                json1,
            },
            delegate(DecodeJson[] __json) {
                AnalysisMineData(__json[0]);
                AnalysisChildrenRewardData(__json[1]);
                AnalysisExamData(__json[2]);
                AnalysisVersionData(__json[3]);
            }
        );
    }
    /// <summary>
    /// Sends the set-parent request only when a pending parent exists ("0" means none) and no
    /// parent is set yet; the reply is not handled.
    /// </summary>
    void SetParent(string __parentGuidID, string __parentGuidIDWill)
    {
        if (__parentGuidIDWill != "0" && __parentGuidID == "0") {
            LitJson.JsonData json = JsonDataBuilder.DynGetDataSetParent();
            Post(
                new JsonDataBuilder.LazyType[] {
                    JsonDataBuilder.LazyType.Dyn,
                },
                new LitJson.JsonData[] { 
                    json
                }
            );
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays stable while this index
    /// loop runs.
    /// </summary>
    void CleanExoptionList()
    {
        for (int i = 0; i < m_exam.list.transform.childCount; i++) {
            Destroy(m_exam.list.transform.GetChild(i).gameObject);
        }
    }
}
