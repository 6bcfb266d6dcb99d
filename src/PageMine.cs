using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;

public class PageMine : MonoBehaviourEx,
	PageMail.IPageMail,
	PageMineSetting.IPageMineSetting,
	PageCheckPhone.IPageCheckPhone,
	PageCash.IPageCash,
	PageCashJoin.IPageCashJoin {

	class UpdateHelper : AndroidJavaProxy {
		private ItemTaskList m_target;
		public string LocalUrl{get;set;}
		public UpdateHelper():base("com.ixtevia.localupdate.ILocalUpdateProgress"){

		}
		public void SetTarget(ItemTaskList __target){
			m_target=__target;
		}
		public void OnProgress(int __progress){
			m_target.UpdateProgress(__progress);
		}
		public void OnError(string __error){

		}
	}

	[Serializable]
	public struct DatStr {
		public Button cash;
		public Button look;
		public Text text;
		[HideInInspector]
		public float value;
	}

	[Serializable]
	public struct Dat2Str {
		public Button cash;
		public Text text;
		[HideInInspector]
		public float value;
	}

	[Serializable]
	public struct TaskStr {
		public Button more;
		public GameObject list;
	}

	[Serializable]
	public struct MailStr{
		public Button submit;
		public GameObject alert;
		public Text count;
	}

	[Serializable]
	public struct LoginStr{
		public AutoHeight canvas;
		public GameObject target;
		[HideInInspector]
		public string value;
		public Button submit;
	}

	[Serializable]
	public struct VipStr{
		public Button submit;
		public GameObject a;
		public GameObject b;
		public GameObject mark;
		public Text name;
		public Text endTime;
		[HideInInspector]
		public bool isVip;
	}

	public Button m_login;
	public RawImage m_head;
	public GameObject m_vip;
	public GameObject m_menuList;
	public Text m_name;
	public DatStr m_gold;
	public Dat2Str m_money;
	public TaskStr m_taskList;
	public MailStr m_mail;

	private UpdateHelper m_updateHelper;
	private struct MulAnalysisStr {
		public DecodeJson mine;
	}

	private MulAnalysisStr m_jsonMul;
	private bool m_isVip;

	public Button m_note;

	void Start () {
		ControllerTopNav.SetTitle("我的");
		AddMenuList1Item("children","邀请好友");
		AddMenuList1Item("fenhong","平台分红");
		AddMenuList1Item("makeExam","我来出题");
		AddMenuList1Item("askme","意见反馈");
		AddMenuList1Item("exit","注销退出");
		SetHead();
		m_taskList.more.onClick.AddListener(()=>{
			ControllerBottomNav.SwitchTo("TaskList");
		});
		m_gold.cash.onClick.AddListener(()=>{
			ControllerMain.PushCanvas("Cash",null,PageBack);
		});
		m_gold.look.onClick.AddListener(()=>{
			ControllerMain.PushCanvas("GoldLook",null,PageBack);
		});
		m_money.cash.onClick.AddListener(()=>{
			ControllerMain.PushCanvas("CashJoin",null,PageBack);
		});
		m_note.onClick.AddListener(()=>{
			ControllerMain.PushCanvas("Note",null,PageBack);
		});
		m_mail.submit.onClick.AddListener(()=>{
			ControllerMain.PushCanvas("Mail",null,PageBack);
		});
		m_login.onClick.AddListener(()=>{
			WeixinGetData(AnalysisWeixinGetData);
		});
		BeginPostMessage();
	}

	void Update () {
	}

	void Awake(){
		m_updateHelper=new UpdateHelper();
		m_isVip=false;
	}

	public void MailOnRead(){
		ReloadMine();
	}

	public void MineSettingOnClear(){
		SetHead();
		BeginPostMessage();
	}
	public void MineSettingOnBlink(){
		SetHead();
		ReloadMine();
	}
	public void CheckPhoneLink(){
		ReloadMine();
	}
	public void CashOnCash(){
		ReloadMine();
	}
	public void CashJoinOnCash(){
		ReloadMine();
	}

	IEnumerator WairForJsonMul(Action __cb){
		while(m_jsonMul.mine==null){
			yield return new WaitForEndOfFrame();
		}
		__cb();
	}

	IEnumerator PageBack(GameObject __obj){
		yield return new WaitForEndOfFrame();
	}

	void AddMenuList1Item(string __id,string __name){
		RectTransform p=m_menuList.GetComponent<RectTransform>();
		GameObject g=Instantiate(Resources.Load<GameObject>("Items/MenuList"),p);
		ItemMenuList l=g.GetComponent<ItemMenuList>();
		l.ID=__id;
		l.SetTitle(__name);
		Texture2D _texture=Resources.Load<Texture2D>("Image/MenuList/"+__id);
		l.LoadPic(_texture);
		l.SetAction(__target => {
			switch(__target.ID){
				case "askme":
				ControllerMain.PushCanvas("Kefu",null,PageBack);
				break;
				case "children":
				ControllerBottomNav.SwitchTo("Children");
				break;
				case "fenhong":
				if(m_isVip){
					ControllerMain.PushCanvas("Fenhong",null,PageBack);
				}else{
					ControllerAlertBar.Show("充值会员才有分红的权限",()=>{
						ControllerBottomNav.SwitchTo("Vip");
						return true;
					});
				}
				break;
				case "makeExam":
				if(m_isVip){
					ControllerMain.PushCanvas("ExamSender",null,PageBack);
				}else{
					ControllerAlertBar.Show("充值会员才有出题的权限",()=>{
						ControllerBottomNav.SwitchTo("Vip");
						return true;
					});
				}
				break;
				case "exit":
				Application.Quit();
				break;
			}
		});
	}

	void AddTastListItem(string __id,string __title,string __detail,float __value,string __webNo,string __webVersion,bool __finish){
		RectTransform p=m_taskList.list.GetComponent<RectTransform>();
		GameObject g=Instantiate(Resources.Load<GameObject>("Items/TaskList"),p);
		ItemTaskList l=g.GetComponent<ItemTaskList>();
		l.ID=__id;
		l.SetTitle(__title);
		l.SetDetail(__detail);
		l.SetValue(__value);
		l.SetSubmitAction(__target=>{
			m_updateHelper.SetTarget(__target);		
			Tools.UpdateVersionInLocal("http://downloads.example/"+__webNo+__webVersion+".apk", m_updateHelper);
		});
		l.SetFinishAction(__target=>{
			JsonData _jsonGetter=JsonDataBuilder.DynGetDataSendTask(__target.ID);
			Post(
				new JsonDataBuilder.LazyType[1],
				new JsonData[]{_jsonGetter},
				__json=>{
					AnalysisSendTaskData(__json[0]);
				},
				MonoBehaviourEx.PostType.Comd
			);
		});
		l.SetType(__finish);
		l.LoadPic(__id);
	}

	void AnalysisWeixinGetData(DecodeJson __json){
		if(__json==null){
			return;
		}
		JsonData _jsonGetter=JsonDataBuilder.DynGetDataBlink(
			__json.Get<string>("openid"),
			__json.Get<string>("unionid"),
			__json.Get<string>("nickname"),
			__json.Get<string>("headimgurl")
		);
		Post(
			new JsonDataBuilder.LazyType[1],
			new JsonData[]{_jsonGetter},
			__jsonA=>{
				AnalysisWeixinGetDataA(__jsonA[0],__json);
			},
			MonoBehaviourEx.PostType.Comd
		);
	}

	void AnalysisWeixinGetDataA(DecodeJson __json,DecodeJson __jsonWeixin){
		if(__json==null){
			return;
		}
		ControllerLoadBar.Show();
		JsonData _jsonGetter = DynGetWxLogin(
			__jsonWeixin.Get<string>("openid"),
			__jsonWeixin.Get<string>("unionid"),
			__jsonWeixin.Get<string>("nickname"),
			__jsonWeixin.Get<string>("headimgurl")
		);
		StartCoroutine(
			HttpLoad.DynPost(
				ControllerMain.GetPostUrl("admin_fastLogin"),
				ControllerMain.BuildPostData(_jsonGetter),
				delegate(UnityWebRequest _obj) {
					ControllerLoadBar.Hide();
					DecodeJson _jsonAnalysis=Tools.GetVisibleJson(_obj.downloadHandler.text);
					if(_jsonAnalysis!=null){
						TestWeixinGuid(_jsonAnalysis.Get<string>("guid"));
					}
				})
		);
	}

	void TestWeixinGuid(string __guid){
		string[] _guidArr = __guid.Split('^');
		if(_guidArr.Length==3){
			if(_guidArr[0]!=ControllerMain.GetMyGuidID()){
				ControllerMessageBar.Show(
					"该微信已被其他账户绑定，是否切换至该微信账户？",
					() => {
						JsonDataBuilder.CleanBuffer();
						ControllerMain.SetGuidInGameBegin(_guidArr[0],_guidArr[1],_guidArr[2]);
						Tools.SaveFile("guid",__guid);
						BeginPostMessage();
						ControllerToast.Show("切换账户成功", 1.5f);
						StartCoroutine(
							HttpLoad.DynImage(
								ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),
								null
							)
						);
						return true;
					},
					null,
					"温馨提示"
				);
				return;
			}
			JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
			ControllerMain.SetGuidInGameBegin(_guidArr[0],_guidArr[1],_guidArr[2]);
			Tools.SaveFile("guid",__guid);
			BeginPostMessage();
			ControllerToast.Show("绑定微信成功", 1.5f);
			JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetGoldLookNoteListBase, JsonDataBuilder.CleanType.Mid);
			StartCoroutine(
				HttpLoad.DynImage(
					ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),
					null
				)
			);
		}
	}

	void AnalysisSendTaskData(DecodeJson __json){
		if(__json==null){
			return;
		}
		JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetTaskListTop, JsonDataBuilder.CleanType.Max);
		ReloadTaskTop();
	}

	void AnalysisMineData(DecodeJson __json){
		if(__json==null){
			return;
		}
		DecodeJson _mineItem=__json.Get<DecodeJson>("list").Get<DecodeJson>(0);
		DecodeJson _mineItemG=_mineItem.Get<DecodeJson>("_g");
		SetName(_mineItem.Get<string>("name"));
		SetGold(float.Parse(_mineItem.Get<string>("money")));
		SetMoney(float.Parse(_mineItem.Get<string>("money_join")));
		m_isVip=_mineItem.Get<string>("is_vip")=="Y";
		m_vip.SetActive(m_isVip);
		m_jsonMul.mine=__json;
	}

	void AnalysisTaskListTopData(DecodeJson __json){
		if(__json==null){
			return;
		}
		if(m_jsonMul.mine==null){
			StartCoroutine(WairForJsonMul(()=>{
				AnalysisTaskListTopDataA(__json);
			}));
			return;
		}
		AnalysisTaskListTopDataA(__json);
	}

	void AnalysisTaskListTopDataA(DecodeJson __json){
		if(__json==null){
			return;
		}
		DecodeJson _jsons=__json.Get<DecodeJson>("list");
		DecodeJson _mineItem=m_jsonMul.mine.Get<DecodeJson>("list").Get<DecodeJson>(0);
		CleanTaskList();
		int _jsonCount=_jsons.GetCount();
		List<string> _done_task_ids=new List<string>(_mineItem.Get<string>("done_task_ids").Split('|'));
		for(int i=0;i<_jsonCount;i++){
			DecodeJson _json=_jsons.Get<DecodeJson>(i);
			string _json_id=_json.Get<string>("id");
			AddTastListItem(_json_id,
				_json.Get<string>("title"),
				_json.Get<string>("detail"),
				float.Parse(_json.Get<string>("cost")),
				_json.Get<string>("web_no"),
				_json.Get<string>("web_version"),
				_done_task_ids.Contains(_json_id));
		}
	}

	void AnalysisSysLetterListNewsData(DecodeJson __json){
		if(__json==null){
			return;
		}
		DecodeJson _jsons=__json.Get<DecodeJson>("list");
		DecodeJson _json=_jsons.Get<DecodeJson>(0);
	}

	void SetHead(){
		StartCoroutine(
		HttpLoad.DynImage(
			ConfigMain.GetWebDataFile(ControllerMain.GetMyGuidID() + "/head.jpg"),
			__texture => {
				m_head.texture=__texture;
			},
			3600
		));
	}

	void SetGold(float __value){
		m_gold.value=Tools.FixNumber(__value,3);
		m_gold.text.text="我的金币："+m_gold.value;
	}
	void SetMoney(float __value){
		m_money.value=Tools.FixNumber(__value,3);
		m_money.text.text="我的邀请币："+m_money.value;
	}
	void SetName(string __name){
		string _name=Tools.FixString(__name,16);
		m_name.text = "<b>" + _name + "</b> <size=40>ID:" + Tools.GetDexTo36Dex(int.Parse(ControllerMain.GetMyGuidID())).PadLeft(6, '0') + "</size>";
	}

	void CleanTaskList(){
		int _count=m_taskList.list.transform.childCount;
		for(int i=0;i<_count;i++){
			Destroy(m_taskList.list.transform.GetChild(i).gameObject);
		}
	}

	void ReadLetterCount(string __sid){
		JsonData _jsonGetter=JsonDataBuilder.DynGetSysLetterListNews(__sid);
		Post(
			new JsonDataBuilder.LazyType[1],
			new JsonData[]{_jsonGetter},
			__json=>{
				AnalysisSysLetterListNewsData(__json[0]);
			},
			MonoBehaviourEx.PostType.Base
		);			
	}

	void ReloadMine(){
		Post(
			new JsonDataBuilder.LazyType[]{
				JsonDataBuilder.LazyType.GetMineAdmin
			},
			null,
			__json=>{
				AnalysisMineData(__json[0]);
			},
			MonoBehaviourEx.PostType.Base
		);
	}

	void ReloadTaskTop(){
		Post(
			new JsonDataBuilder.LazyType[]{
				JsonDataBuilder.LazyType.GetMineAdmin,
				JsonDataBuilder.LazyType.GetTaskListTop

			},
			null,
			__json=>{
				AnalysisMineData(__json[0]);
				AnalysisTaskListTopData(__json[1]);
			},
			MonoBehaviourEx.PostType.Base
		);
	}

	void BeginPostMessage(){
		Post(
			new JsonDataBuilder.LazyType[]{
				JsonDataBuilder.LazyType.GetMineAdmin,
				JsonDataBuilder.LazyType.GetTaskListTop,
				JsonDataBuilder.LazyType.GetMineActive
			},
			null,
			__json=>{
				AnalysisMineData(__json[0]);
				AnalysisTaskListTopData(__json[1]);
			},
			MonoBehaviourEx.PostType.Base
		);
	}
}
