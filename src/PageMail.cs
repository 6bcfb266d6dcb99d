using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PageMail : MonoBehaviourEx {
	public interface IPageMail {
		void MailOnRead();
	}

	public GameObject m_mailList;
	public GameObject m_empty;

	private XPageHelper m_xPageHelper;

	private struct MulAnalysisStr {
		public DecodeJson mine;
	}

	private MulAnalysisStr m_jsonMul;

	void Start () {
		ControllerTopNav.SetTitle("站内信");
		GetComponent<ScrollRectHelper>().SetToBottom(()=>{
			JsonData jsonAnalysis=JsonDataBuilder.DynGetSysLetterList(m_xPageHelper);
			Post(
				new JsonDataBuilder.LazyType[1],
				new JsonData[]{jsonAnalysis},
				__json=>{
					AnalysisSysLetterListData(__json[0]);
				},
				MonoBehaviourEx.PostType.Base
			);
		},false,false);
		BeginPostMessage();
	}

	void Update () {
	}

	void Awake(){
		m_xPageHelper = new XPageHelper(JsonDataBuilder.GetSysLetterListBaseCount);
	}

	IEnumerator WairForJsonMul(Action __cb){
		while(m_jsonMul.mine==null){
			yield return new WaitForEndOfFrame();
		}
		__cb();
	}

	void AddMailListItem(string __id,string __title,string __detail,string __timeStamp,bool __isNew,bool __firstOne=false){
		RectTransform p=m_mailList.GetComponent<RectTransform>();
		GameObject g=Instantiate(Resources.Load<GameObject>("Items/MailList"),p);
		ItemMailList l=g.GetComponent<ItemMailList>();
		l.ID=__id;
		l.SetTitle(__title);
		l.SetDetail(__detail);
		l.SetTime(__timeStamp);
		l.SetNewEnable(__isNew);
		if(__firstOne){
			l.ClearBorder();
		}
	}

	void AnalysisDataSysLetterReadData(DecodeJson __json){
		if(__json==null){
			return;
		}
		JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
		IPageMail[] _iPageArr=ControllerMain.GetInterfaceBackData<IPageMail>().ToArray();
		foreach(IPageMail _iPage in _iPageArr){
			_iPage.MailOnRead();
		}
	}

	void AnalysisMineData(DecodeJson __json){
		if(__json==null){
			return;
		}
		m_jsonMul.mine=__json;
	}

	void AnalysisSysLetterListData(DecodeJson __json,bool __first=false){
		if(__json==null){
			return;
		}
		if(m_jsonMul.mine==null){
			StartCoroutine(WairForJsonMul(()=>{
				AnalysisSysLetterListDataA(__json,__first);
			}));
			return;
		}
		AnalysisSysLetterListDataA(__json,__first);
	}

	void AnalysisSysLetterListDataA(DecodeJson __json,bool __first=false){
		DecodeJson _mineItem=m_jsonMul.mine.Get<DecodeJson>("list").Get<DecodeJson>(0);
		DecodeJson _jsons=__json.Get<DecodeJson>("list");
		int _jsonCount=_jsons.GetCount();
		string _sid=_mineItem.Get<string>("read_sysletter_id");
		if(__first){
			CleanMailList();
			m_xPageHelper.Reset();
			m_empty.SetActive(_jsonCount==0);
			if(_jsonCount>0){
				string _nextID=_jsons.Get<DecodeJson>(0).Get<string>("id");
				if(_sid!=_nextID){
					//标记已读
					ReadMailFinish(_nextID);
				}
			}
		}
		if(_jsonCount>0){
			for(int i=0;i<_jsonCount;i++){
				DecodeJson _json=_jsons.Get<DecodeJson>(i);
				string _json_id=_json.Get<string>("id");
				AddMailListItem(_json_id,
				_json.Get<string>("title"),
				_json.Get<string>("detail"),
				_json.Get<string>("create_time"),
				int.Parse(_sid)<int.Parse(_json_id),
				(i==0)&__first);
			}
			GetComponent<ScrollRectHelper>().FastStart(true);
			m_xPageHelper.Next(_jsonCount);
		}
	}

	void ReadMailFinish(string __inx){
		JsonData _jsonGetter=JsonDataBuilder.DynGetDataSysLetterRead(__inx);
		Post(
			new JsonDataBuilder.LazyType[1],
			new JsonData[]{_jsonGetter},
			__json=>{
				AnalysisDataSysLetterReadData(__json[0]);
			},
			MonoBehaviourEx.PostType.Base
		);
	}

	void CleanMailList(){
		int _count=m_mailList.transform.childCount;
		for(int i=0;i<_count;i++){
			Destroy(m_mailList.transform.GetChild(i).gameObject);
		}
	}

	void BeginPostMessage(){
		Post(
			new JsonDataBuilder.LazyType[]{
				JsonDataBuilder.LazyType.GetMineAdmin,
				JsonDataBuilder.LazyType.GetSysLetterListBase
			},
			null,
			__json=>{
				AnalysisMineData(__json[0]);
				AnalysisSysLetterListData(__json[1], true);
			},
			MonoBehaviourEx.PostType.Base
		);
	}
}
