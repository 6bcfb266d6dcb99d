/*
 * Builds the JSON request objects the client sends to its server and keeps a time-stamped cache of
 * decoded replies, keyed by LazyType. Every builder returns the same envelope: a "server" name
 * plus a "data" payload. Init registers one CacheEntry per cacheable type, pairing a private
 * builder with a lifetime in seconds, and two SaveEntry records whose merged data is tied to one
 * cached source each. TryGetData returns the builder's request once an entry's age passes its
 * lifetime; while the entry is still fresh it returns the game_null request and sets the ref type
 * to Null. IsNewBuffer and SaveBuffer accept a reply by copying ReadyTime into FinishTime, and
 * CleanBuffer resets those stamps, cascading to related entries. The public Dyn* builders make
 * uncached one-off requests, many of them paged through an XPageHelper.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;


//json数据构造器
public class JsonDataBuilder {
	//定义--------------------------------------------------------------------
	//可能要取的数据种类
	public enum LazyType{
		/// <summary>
		/// Dyn and Null never get a CacheEntry. Every method that indexes the cache map returns
		/// early for them, except GetReadyTime.
		/// </summary>
		Dyn								= 0,	//手段触发
		GetMineAdmin					= 1,	//获得我的 admin
		GetMineActive					= 2,	//激活
		GetMineChildren					= 4,	//获得我的 子集数量
		//
		GetMineChildrenListBase			= 5,	//我的 子集上限15个
		//
		GetChildrenRewardInFile			= 10,	//追加下线的奖励
		/// <summary>
		/// Each *InFile type asks for one server-side file through GetInFile, and Init gives all
		/// seven a lifetime of 86400 seconds.
		/// </summary>
		GetVersionInFile				= 11,	//安卓升级
		GetExamInFile					= 12,	//考号入口
		GetCashInFile					= 13,	//提现帮助
		GetCashJoinInFile				= 14,	//提现当天帮助
		GetCashLimitInFile				= 15,	//提现周期
		GetVipRewardInFile				= 16,	//vip下线提成
		//
		GetShareListPic					= 30,	//分享列表 pic
		/// <summary>
		/// The share, recharge and vip-key types build fixed, unpaged queries. Their replies are
		/// held for a day, except GetTaskListTop, which is held for 600 seconds.
		/// </summary>
		GetShareListLink				= 31,	//分享列表 link
		GetChongzhiList					= 32,	//渠道充值
		GetVipListKey					= 33,	//亲友专享
		GetTaskListTop					= 34,	//后期任务 置顶
		//
		GetSysLetterListBase			= 60,	//pic取上限15个
		/// <summary>
		/// The *Base types fetch only page 0, with a row count taken from the matching *BaseCount
		/// constant below, such as GetTaskListBaseCount.
		/// </summary>
		GetTaskListBase					= 61,	//后期任务
		GetTaskListBaseWKD				= 62,	//后期WKD任务
		GetMineExamSenderListBase		= 63,	//考号列表-我的 上限15个
		//
		GetLinkManNoteListBase			= 100,	//联系人列表 最新5个
		/// <summary>
		/// These note-list types filter by the current user's guid. Lifetimes run from 30 seconds
		/// for GetFriendNoteListBase up to 86400 seconds for GetLinkManNoteListBase.
		/// </summary>
		GetWechatLocNoteListBase		= 101,	//查看历史 上限15个
		GetCashSetNoteListBase			= 102,	//申请提现 上限50个
		GetFriendNoteListBase			= 103,	//高级纸飞机 上限10个
		GetFriendNoteListTopBase		= 104,	//高级纸飞机 置顶
		GetGoldLookNoteListBase			= 105,	//私访千门 上限30个
		GetCashJoinNoteListBase			= 106,	//提现 上限50个
		//
		GetCashSetCaseHappend			= 200,	//提现案件 进行中
		GetCashSetCaseNewsDone			= 201,	//提现案件 新完成
		GetCashJoinCaseHappend			= 202,	//提现案件 进行中
		//
		Null							= 9999,	//空数据
	}
	//缓存清理方式
	public enum CleanType{
		/// <summary>
		/// Only One is tested in CleanBuffer. Max and Mid both take the cascading branch, so the
		/// two behave the same.
		/// </summary>
		One								= -1,	//干掉自己
		Max								= 0,
		Mid								= 1,
	}
	//保存的数据种类（针对额外合并操作）
	public enum SaveType{
		/// <summary>
		/// No is the guard value. TryGetSaffer returns null for it, and SaveSaffer ignores it,
		/// before the save map is touched.
		/// </summary>
		No		= 0,
		/// <summary>
		/// In Init each of these two types is bound to exactly one LazyType source.
		/// </summary>
		FriendNoteListUserList			= 1,
		FriendNoteListTopUserList		= 2,
	}




	//数据
	//底表数据数量
	public const int GetMineChildrenListBaseCount		= 15;
	/// <summary>
	/// Each constant is the "count" sent by the private *Base builder of the same name.
	/// GetFriendNoteListBaseCount serves both the plain and the pinned friend lists.
	/// </summary>
	public const int GetSysLetterListBaseCount			= 15;
	public const int GetGoldLookNoteListBaseCount		= 30;
	public const int GetCashSetNoteListBaseCount		= 50;
	public const int GetCashJoinNoteListBaseCount		= 50;
	public const int GetWechatLocNoteListBaseCount		= 15;
	public const int GetLinkManNoteListBaseCount		= 5;
	public const int GetFriendNoteListBaseCount			= 10;
	public const int GetTaskListBaseCount				= 12;
	public const int GetMineExamSenderListBaseCount		= 15;
	//数据缓存Map
	private static Dictionary<LazyType, CacheEntry> m_lazyDic	= new Dictionary<LazyType, CacheEntry>();
	//数据保存Map
	private static Dictionary<SaveType, SaveEntry> m_saveDic	= new Dictionary<SaveType, SaveEntry>();

	//缓存对象
	private class CacheEntry{
		/// <summary>
		/// Stays null until SaveBuffer stores a reply. CleanBuffer resets it to null.
		/// </summary>
		public DecodeJson Data{get; set;}
		/// <summary>
		/// Unix-style seconds at the moment TryGetData last built a refresh request for this entry.
		/// GetReadyTime also exposes it to the case builders as their time anchor.
		/// </summary>
		public int ReadyTime {get; set;}
		/// <summary>
		/// Copied from ReadyTime when a reply is accepted. A value of 0 marks the entry as empty or
		/// cleaned, and that makes the next TryGetData refresh.
		/// </summary>
		public int FinishTime {get; set;}
		/// <summary>
		/// Lifetime in seconds. TryGetData refreshes only when now minus FinishTime is strictly
		/// greater than this value.
		/// </summary>
		public int UpdateTime {get; set;}
		/// <summary>
		/// Builds the request for this entry. It runs lazily inside TryGetData, so values such as
		/// the current guid are read at refresh time, not in Init.
		/// </summary>
		public Func<LazyType, JsonData> action {get; set;}
		public CacheEntry(Func<LazyType, JsonData> __action, int __updateTime = 3600){
			Data = null;
			ReadyTime = 0;
			FinishTime = 0;
			action = __action;
			UpdateTime = __updateTime;
		}
	}
	//保存对象
	private class SaveEntry{
		public class Source{
			/// <summary>
			/// Names the cache entry this saved data was derived from.
			/// </summary>
			public LazyType LazyType {get; set;}
			/// <summary>
			/// Snapshot of that cache entry's FinishTime, taken by SaveSaffer and by a matching
			/// IsNewBuffer. The saved data counts as valid only while the two still agree.
			/// </summary>
			public int FinishTime {get; set;}
			public Source(LazyType __lazyType){
				LazyType = __lazyType;
				FinishTime = 0;
			}
		}
		/// <summary>
		/// Merged data kept beside the caches. It stays valid only while its source types keep the
		/// FinishTime stored in each Source.
		/// </summary>
		public DecodeJson Data {get; set;}
		/// <summary>
		/// One Source per LazyType passed to the constructor. Duplicates in the arguments are kept
		/// as separate Source items.
		/// </summary>
		public List<Source> Sources {get; set;}
		/// <summary>
		/// With no types given, Sources is empty, so TryGetSaffer's loop finds no mismatch and
		/// returns Data unchanged.
		/// </summary>
		public SaveEntry(params LazyType[] __lazyTypes){
			Data = null;
			Sources = new List<Source>();
			foreach(var __unit in __lazyTypes){
				Sources.Add(new Source(__unit));
			}
		}
	}




	//初始化数据
	public static void Init(){
		//初始化 缓存器
		m_lazyDic.Add(LazyType.GetMineAdmin					, new CacheEntry(GetMineAdmin, 300));
		// Dictionary.Add throws ArgumentException on a duplicate key, so Init must run once only,
		// and before any lookup below. The second argument is the lifetime in seconds; when it is
		// left out, CacheEntry uses 3600.
		m_lazyDic.Add(LazyType.GetMineActive				, new CacheEntry(GetMineActive, 300));
		// No lifetime is given here, so this entry lives 3600 seconds. GetMineAdmin and
		// GetMineActive above use 300.
		m_lazyDic.Add(LazyType.GetMineChildren				, new CacheEntry(GetMineChildren));
		m_lazyDic.Add(LazyType.GetMineChildrenListBase		, new CacheEntry(GetMineChildrenListBase));
		//
		m_lazyDic.Add(LazyType.GetChildrenRewardInFile		, new CacheEntry(GetChildrenRewardInFile, 86400));
		m_lazyDic.Add(LazyType.GetVersionInFile				, new CacheEntry(GetVersionInFile, 86400));
		m_lazyDic.Add(LazyType.GetExamInFile				, new CacheEntry(GetExamInFile, 86400));
		m_lazyDic.Add(LazyType.GetCashInFile				, new CacheEntry(GetCashInFile, 86400));
		m_lazyDic.Add(LazyType.GetCashJoinInFile			, new CacheEntry(GetCashJoinInFile, 86400));
		m_lazyDic.Add(LazyType.GetCashLimitInFile			, new CacheEntry(GetCashLimitInFile, 86400));
		m_lazyDic.Add(LazyType.GetVipRewardInFile			, new CacheEntry(GetVipRewardInFile, 86400));
		//
		m_lazyDic.Add(LazyType.GetShareListPic				, new CacheEntry(GetShareListPic, 86400));
		m_lazyDic.Add(LazyType.GetShareListLink				, new CacheEntry(GetShareListLink, 86400));
		m_lazyDic.Add(LazyType.GetChongzhiList				, new CacheEntry(GetChongzhiList, 86400));
		m_lazyDic.Add(LazyType.GetVipListKey				, new CacheEntry(GetVipListKey, 86400));
		// At 600 seconds the pinned task list is refreshed ten minutes after its last accepted
		// reply, even though its query orders by RAND().
		m_lazyDic.Add(LazyType.GetTaskListTop				, new CacheEntry(GetTaskListTop, 600));
		//
		m_lazyDic.Add(LazyType.GetSysLetterListBase			, new CacheEntry(GetSysLetterListBase));
		m_lazyDic.Add(LazyType.GetTaskListBase				, new CacheEntry(GetTaskListBase, 600));
		m_lazyDic.Add(LazyType.GetTaskListBaseWKD			, new CacheEntry(GetTaskListBaseWKD, 600));
		m_lazyDic.Add(LazyType.GetMineExamSenderListBase	, new CacheEntry(GetMineExamSenderListBase, 600));
		//
		m_lazyDic.Add(LazyType.GetLinkManNoteListBase		, new CacheEntry(GetLinkManNoteListBase, 86400));
		// 60 seconds is one of the shortest lifetimes here; only GetFriendNoteListBase, at 30
		// seconds, is shorter.
		m_lazyDic.Add(LazyType.GetWechatLocNoteListBase		, new CacheEntry(GetWechatLocNoteListBase, 60));
		m_lazyDic.Add(LazyType.GetCashSetNoteListBase		, new CacheEntry(GetCashSetNoteListBase, 300));
		m_lazyDic.Add(LazyType.GetCashJoinNoteListBase		, new CacheEntry(GetCashJoinNoteListBase, 300));
		m_lazyDic.Add(LazyType.GetGoldLookNoteListBase		, new CacheEntry(GetGoldLookNoteListBase, 300));
		m_lazyDic.Add(LazyType.GetFriendNoteListBase		, new CacheEntry(GetFriendNoteListBase, 30));
		// The plain friend list uses 30 seconds and the pinned list 600, yet CleanBuffer clears
		// each whenever the other is cleaned through the cascading branch.
		m_lazyDic.Add(LazyType.GetFriendNoteListTopBase		, new CacheEntry(GetFriendNoteListTopBase, 600));
		//
		m_lazyDic.Add(LazyType.GetCashSetCaseHappend		, new CacheEntry(GetCashSetCaseHappend));
		m_lazyDic.Add(LazyType.GetCashSetCaseNewsDone		, new CacheEntry(GetCashSetCaseNewsDone));
		m_lazyDic.Add(LazyType.GetCashJoinCaseHappend		, new CacheEntry(GetCashJoinCaseHappend));
		//初始化 存储器
		m_saveDic.Add(SaveType.FriendNoteListUserList		, new SaveEntry(
			LazyType.GetFriendNoteListBase
		));
		// Each save entry watches the single cache type it was built from, so TryGetSaffer checks
		// only that type's FinishTime.
		m_saveDic.Add(SaveType.FriendNoteListTopUserList	, new SaveEntry(
			LazyType.GetFriendNoteListTopBase
		));
	}




	//获取刷新时间
	public static int GetReadyTime(LazyType __type){
		// The type must have an entry from Init. There is no Dyn/Null guard here, and the
		// dictionary indexer throws KeyNotFoundException for types it does not hold.
		return m_lazyDic[__type].ReadyTime;
	}
	//尝试获取缓存数据
	public static DecodeJson TryGetBuffer(LazyType __type){
		// Dyn and Null have no cache entry, so they are answered before the dictionary lookup.
		if (__type == LazyType.Dyn || __type == LazyType.Null)
			return null;
		// Returns whatever was last stored, however old. Age is checked only in TryGetData, never
		// here.
		return m_lazyDic[__type].Data;
	}
	//尝试获取存储数据
	public static DecodeJson TryGetSaffer(SaveType __type){
		if (__type == SaveType.No)
			return null;
		// The entry is fetched by indexer, so any SaveType other than No must have been added in
		// Init.
		var __saver = m_saveDic[__type];
		bool __boolJudge = true;
		// The saved data is valid only if every source still has the FinishTime it had when the
		// data was saved. For example, with a snapshot of 5000, a cache at 5000 passes, while a
		// clean (0) or a newer accept (5600) makes the method return null.
		foreach(var __unit in __saver.Sources){
			if (m_lazyDic[__unit.LazyType].FinishTime != __unit.FinishTime){
				__boolJudge = false;
				break;
			}
		}
		if (__boolJudge == false)
			return null;
		return __saver.Data;
	}
	//清理缓存数据
	public static void CleanBuffer(LazyType __type, CleanType __clean = CleanType.Max){
		// Dyn and Null have no entry to clear.
		if (__type == LazyType.Dyn || __type == LazyType.Null)
			return;
		//满足特殊情况
		if (__clean == CleanType.One){
			//清理自身
			var __entry = m_lazyDic[__type];
			// Clearing only this entry leaves ReadyTime as it is. Only Data and FinishTime drive
			// the next refresh.
			__entry.Data = null;
			// With FinishTime at 0, now minus 0 exceeds any lifetime used here, so the next
			// TryGetData for this type builds a fresh request.
			__entry.FinishTime = 0;
		}else{
			//满足查找关系
			switch(__type){
			// Related entries are cleared first, through the same default branch, so the chain can
			// cascade. Cleaning GetCashSetCaseHappend clears GetMineAdmin, then
			// GetCashSetNoteListBase, then itself: three entries in all.
			case LazyType.GetCashSetNoteListBase : CleanBuffer(LazyType.GetMineAdmin); break;
			case LazyType.GetCashJoinNoteListBase : CleanBuffer(LazyType.GetMineAdmin); break;
			case LazyType.GetCashSetCaseHappend : CleanBuffer(LazyType.GetCashSetNoteListBase); break;
			case LazyType.GetCashJoinCaseHappend : CleanBuffer(LazyType.GetCashJoinNoteListBase); break;
			// The two friend lists clear each other with One. If either used the cascading branch
			// here, each call would recurse into the other without end.
			case LazyType.GetFriendNoteListBase : CleanBuffer(LazyType.GetFriendNoteListTopBase, CleanType.One); break;
			case LazyType.GetFriendNoteListTopBase : CleanBuffer(LazyType.GetFriendNoteListBase, CleanType.One); break;
			// The task types reach their partners with One, so clearing GetTaskListTop touches
			// exactly four entries: GetMineAdmin, GetTaskListBase, GetTaskListBaseWKD and itself.
			case LazyType.GetTaskListTop :
				CleanBuffer(LazyType.GetMineAdmin, CleanType.One);
				CleanBuffer(LazyType.GetTaskListBase, CleanType.One);
				CleanBuffer(LazyType.GetTaskListBaseWKD, CleanType.One);
				break;
			// GetTaskListBase clears GetTaskListTop but not GetTaskListBaseWKD, so the WKD list
			// keeps its data when the base list alone is cleaned.
			case LazyType.GetTaskListBase :
				CleanBuffer(LazyType.GetMineAdmin, CleanType.One);
				CleanBuffer(LazyType.GetTaskListTop, CleanType.One);
				break;
			}
			//递归 Type=CleanType.One
			CleanBuffer(__type, CleanType.One);
		}
	}
	//清理所有缓存数据
	public static void CleanBuffer(){
		// Resets every cache entry without any cascade. The save entries are left alone, but their
		// snapshots no longer match a cache stamp of 0, unless the saved data was itself stored
		// while its source stamp was 0.
		foreach(KeyValuePair<LazyType, CacheEntry> __data in m_lazyDic){
			__data.Value.Data = null;
			__data.Value.FinishTime = 0;
		}
	}
	//缓存数据
	public static void SaveBuffer(LazyType __type, DecodeJson __dat){
		// Dyn and Null replies are not cached at all.
		if (__type == LazyType.Dyn || __type == LazyType.Null)
			return;
		var __entry = m_lazyDic[__type];
		__entry.Data = __dat;
		// The freshness stamp is the time the request was built (ReadyTime), not the time the
		// reply arrives. The lifetime therefore runs from when TryGetData issued the refresh.
		__entry.FinishTime = __entry.ReadyTime;
	}
	//存储数据
	public static void SaveSaffer(SaveType __type, DecodeJson __dat){
		if (__type == SaveType.No)
			return;
		// Call this only after the sources' SaveBuffer. The snapshot below copies the cache stamps
		// as they are now, so a SaveBuffer made afterwards changes a stamp and makes TryGetSaffer
		// return null.
		var __saver = m_saveDic[__type];
		__saver.Data = __dat;
		foreach(var __unit in __saver.Sources){
			// Records each source's current FinishTime so that TryGetSaffer can later detect a
			// refresh or a clean of that source.
			__unit.FinishTime = m_lazyDic[__unit.LazyType].FinishTime;
		}
	}
	//判断缓存是否不同
	public static bool IsNewBuffer(LazyType __type, DecodeJson __dat){
		// Dyn and Null replies are never reported as new.
		if (__type == LazyType.Dyn || __type == LazyType.Null)
			return false;
		// An empty entry treats any reply as new.
		if (m_lazyDic[__type].Data == null)
			return true;
		var __entry = m_lazyDic[__type];
		// A differing reply returns true and leaves the entry untouched; storing it is left to
		// SaveBuffer.
		if (__entry.Data.IsSame(__dat) == false)
			return true;
		// An identical reply still renews the freshness stamp, so the entry's lifetime restarts
		// without the data being replaced.
		__entry.FinishTime = __entry.ReadyTime;
		// Save entries fed by this type get the same renewed stamp. Without this, an unchanged
		// reply would still cause TryGetSaffer to return null for their saved data.
		foreach(var __unit in m_saveDic){
			foreach(var __unit2 in __unit.Value.Sources){
				if (__unit2.LazyType == __type)
					__unit2.FinishTime = __entry.FinishTime;
			}
		}
		// Returns false only after the stamps have been renewed.
		return false;
	}




	//获取 Json数据
	public static JsonData TryGetData(ref LazyType __type){
		// Dyn and Null have no builder, so the caller gets null and not a request.
		if (__type == LazyType.Dyn || __type == LazyType.Null)
			return null;
		//获取系统时间（秒）
		System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 8, 0, 0);
		// Current time in whole seconds, measured from the fixed base DateTime built on the line
		// above, taken against local DateTime.Now. The same scale is stored in ReadyTime and
		// FinishTime.
		int __nowTime = Convert.ToInt32((System.DateTime.Now - dt1970).TotalSeconds);
		//比较当前时间和定时完成时间，超过定时就刷新
		var __entry = m_lazyDic[__type];
		// Strict comparison. With FinishTime 1000 and UpdateTime 300, now 1300 gives 300, which is
		// not greater, so the cache is kept; at now 1301 the entry refreshes. A cleaned entry
		// (FinishTime 0) refreshes on the first call.
		if (__nowTime - __entry.FinishTime > __entry.UpdateTime){
			//要使用的，返回 已经配置好的 LazyType
			__entry.ReadyTime = __nowTime;
			return __entry.action(__type);
		}
		//不要获取的，序列化 结构
		__type = LazyType.Null;
		// Fresh entries still produce a request object. The type has already been rewritten to
		// Null through the ref parameter, so the caller can tell that the reply should not be
		// cached.
		return DynGetNull();
	}
	//获取 空数据
	public static JsonData DynGetNull(){
		// The stub request that TryGetData returns for a fresh cache. Its data holds only a "_nil"
		// marker.
		var __data = new JsonData();
		__data["_nil"] = "__nil";
		return new JsonData {
			["server"]		= "game_null",
			["data"]		= __data
		};
	}
	//获取 完全不给结果
	public static JsonData DynGetHeadReBuild(){
		// Same envelope as DynGetNull, but aimed at game_headReBuild, with an empty "_block" field
		// as its payload.
		var __data = new JsonData();
		__data["_block"] = "";
		return new JsonData {
			["server"]		= "game_headReBuild",
			["data"]		= __data
		};
	}
	//获取 任务列表
	public static JsonData DynGetTaskList(XPageHelper __xPageHelper){
		// Paged form of GetTaskListBase: the count, page and kpage come from the XPageHelper, with
		// the same mod-name filter and the ascending order_val sort.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["force"] = true;
		__data["dbName"] = "temp_task";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		__data["where"] = new JsonData();
		// The mod name is wrapped in escaped quotes after an SQL-style "<>", so the comparison
		// text carries its own operator.
		__data["where"]["web_no"] = Tools.BuildTypeDat(5, "<>\""+ConfigMain.GetModName()+"\"");
		__data["order"] = "order_val ASC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 自己的考号列表
	public static JsonData DynGetMineExamSenderList(XPageHelper __xPageHelper){
		// Paged form of GetMineExamSenderListBase, with no force flag, filtered to the current
		// guid, newest first.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["dbName"] = "temp_exoption";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 获取考官列表
	public static JsonData DynGetExoptionList(XPageHelper __xPageHelper, int __inx){
		// Pages through examiner rows whose id lies above __inx, with no sort order set.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["force"] = true;
		__data["dbName"] = "temp_exoption";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		__data["where"] = new JsonData();
		// The index is joined as text, so __inx 40 becomes ">40".
		__data["where"]["id"] = Tools.BuildTypeDat(5, ">" + __inx);
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 随机考官
	public static JsonData DynGetExoptionRandList(){
		// Picks one row in random order from the examiner table, always page 0.
		var __data = new JsonData();
		__data["count"] = 1;
		__data["force"] = true;
		__data["dbName"] = "temp_exoption";
		__data["page"] = 0;
		__data["order"] = "RAND()";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 系统公告列表
	public static JsonData DynGetSysLetterList(XPageHelper __xPageHelper){
		// Paged form of GetSysLetterListBase, newest id first, with no where filter.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["force"] = true;
		__data["dbName"] = "temp_sysletter";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 系统公告列表-是否有新的
	public static JsonData DynGetSysLetterListNews(string __readInx){
		// Asks only for the number of notices past the last one read; the select maps "id" to a
		// count_id column and not to rows.
		var __data = new JsonData();
		__data["force"] = true;
		__data["dbName"] = "temp_sysletter";
		__data["page"] = 0;
		__data["select"] = new JsonData();
		__data["select"]["id"] = Tools.BuildTypeDat(2, "count_id");
		__data["where"] = new JsonData();
		// __readInx is joined as raw text after ">", so for a value of "12" the filter text is
		// ">12".
		__data["where"]["id"] = Tools.BuildTypeDat(5, ">" + __readInx);
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 微信卡片列表（历史）
	public static JsonData DynGetWechatLocNoteList(XPageHelper __xPageHelper){
		// Paged form of GetWechatLocNoteListBase, keeping its admin flag and the newest-first
		// order.
		var __data = new JsonData();
		__data["admin"] = true;
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_photo";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 提现请求记录列表
	public static JsonData DynGetCashSetNoteList(XPageHelper __xPageHelper){
		// Paged form of GetCashSetNoteListBase, for the current guid's withdrawal requests, newest
		// first.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_cashset";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 提现确认记录列表
	public static JsonData DynGetCashJoinNoteList(XPageHelper __xPageHelper){
		// Paged form of GetCashJoinNoteListBase, built the same way against temp_cashjoin.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_cashjoin";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 私访千门名人堂列表
	public static JsonData DynGetGoldLookNoteList(XPageHelper __xPageHelper){
		// Paged form of GetGoldLookNoteListBase, for the current guid, newest first.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_goldlook";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取绝杀墙的数据
	public static JsonData DynGetLocationNoteList(string __guidID, int __timeBegin, int __timeEnd){
		// Unlike most builders here, the guid comes in as a parameter, so any user's location
		// notes can be asked for. No count is set.
		var __data = new JsonData();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, __guidID);
		// A half-open time window: with begin 100 and end 200 the text ">=100;<200" keeps 100
		// through 199, so adjacent windows never share a second.
		__data["where"]["source_time"] = Tools.BuildTypeDat(5, ">=" + __timeBegin + ";<" + __timeEnd);
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_location";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取某个时间点之前的最新一个数据
	public static JsonData DynGetLocationNoteListBeforeOne(string __guidID, int __timeBegin){
		// Latest single location note before __timeBegin, sent with admin and adminType 2, newest
		// id first.
		var __data = new JsonData();
		__data["count"] = 1;
		__data["admin"] = true;
		__data["adminType"] = 2;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, __guidID);
		// Strict "<", so a note stamped exactly at __timeBegin is left to the window query above.
		__data["where"]["source_time"] = Tools.BuildTypeDat(5, "<" + __timeBegin);
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_location";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取大于某个时间点之前的最后一个数据
	public static JsonData DynGetLocationNoteListLastOne(string __guidID, int __timeEnd){
		// Single newest-id location note at or after __timeEnd, sent with the same admin fields as
		// the query before it.
		var __data = new JsonData();
		__data["count"] = 1;
		__data["admin"] = true;
		__data["adminType"] = 2;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, __guidID);
		// ">=" starts exactly where the window query's "<" end stops, so the two never overlap.
		__data["where"]["source_time"] = Tools.BuildTypeDat(5, ">=" + __timeEnd);
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_location";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 高级纸飞机列表
	public static JsonData DynGetFriendNoteList(XPageHelper __xPageHelper){
		// Paged form of GetFriendNoteListBase, with the same guid and o_state filters.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		// The o_state filter receives a JSON array as text, listing states A and B.
		__data["where"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\",\"B\"]");
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_friend";
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//添加 高级纸飞机
	public static JsonData DynGetFriendNoteAdd(string __phone){
		// Adds one friend note for the given phone, with a fixed id of 1 and paytype "A".
		var __data = new JsonData();
		__data["dbName"] = "temp_friend";
		__data["id"] = 1;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["phone"] = __phone;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//编辑 高级纸飞机
	public static JsonData DynGetFriendNoteEdit(string __oid, bool __flag){
		// Edits an existing note by oid, setting is_key to "Y" or "N". This flag is the one
		// GetFriendNoteListTopBase filters on.
		var __data = new JsonData();
		__data["dbName"] = "temp_friend";
		__data["oid"] = __oid;
		__data["dat"] = new JsonData();
		__data["dat"]["_control"] = "edit";
		__data["dat"]["is_key"] = (__flag ? "Y" : "N");
		return new JsonData {
			["server"]		= "game_masterShopNoteEdit",
			["data"]		= __data
		};
	}
	//修改 状态
	public static JsonData DynGetFriendNoteEdit(string __oid, string __oState){
		// Overload that sets o_state directly. Unlike the bool overload, it sends no "_control"
		// field.
		var __data = new JsonData();
		__data["dbName"] = "temp_friend";
		__data["oid"] = __oid;
		__data["dat"] = new JsonData();
		__data["dat"]["o_state"] = __oState;
		return new JsonData {
			["server"]		= "game_masterShopNoteEdit",
			["data"]		= __data
		};
	}
	//提交 考号新增
	public static JsonData DynGetExamSenderAdd(string __title, string __expA, string __expB){
		// The two answers are built as a JSON array; the first is marked "Y" in "c" and the second
		// "N".
		var __tempJsonData = new JsonData();
		var __dataA = new JsonData();
		__dataA["t"] = __expA;
		__dataA["c"] = "Y";
		var __dataB = new JsonData();
		__dataB["t"] = __expB;
		__dataB["c"] = "N";
		__tempJsonData.Add(__dataA);
		__tempJsonData.Add(__dataB);
		var __data = new JsonData();
		__data["dbName"] = "temp_exoption";
		__data["dat"] = new JsonData();
		__data["dat"]["guid_id"] = ControllerMain.GetMyGuidID();
		__data["dat"]["title"] = __title;
		// detail is stored as serialized text, not as a nested object. For the answers "x" and "y"
		// it carries [{"t":"x","c":"Y"},{"t":"y","c":"N"}].
		__data["dat"]["detail"] = __tempJsonData.ToJson();
		__data["dat"]["is_verify"] = "Y";
		return new JsonData {
			["server"]		= "game_masterShopAdd",
			["data"]		= __data
		};
	}
	//添加 微信卡片列表
	public static JsonData DynGetPhotoNoteAdd(string __name, string __detail){
		// Two-argument form: sends id 2 and attaches no upload information.
		var __data = new JsonData();
		__data["dbName"] = "temp_photo";
		__data["id"] = 2;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["title"] = __name;
		__data["dat"]["detail"] = __detail;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 微信卡片列表
	public static JsonData DynGetPhotoNoteAdd(string __name, string __detail, string __dir){
		// Three-argument form: sends id 1 and names an uploaded directory under "other".
		var __data = new JsonData();
		__data["dbName"] = "temp_photo";
		__data["id"] = 1;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["title"] = __name;
		__data["dat"]["detail"] = __detail;
		__data["other"] = new JsonData();
		__data["other"]["path"] = "temp_photo_dat/";
		__data["other"]["dat"] = new JsonData();
		__data["other"]["dat"]["pic"] = new JsonData();
		// The key "detail/" tells which field receives the uploaded picture, and the value is the
		// directory given by the caller.
		__data["other"]["dat"]["pic"]["detail/"] = __dir;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 会员申请
	public static JsonData DynGetVipNoteAdd(){
		// Membership request with no payload beyond paytype "A".
		var __data = new JsonData();
		__data["dbName"] = "temp_vip";
		__data["id"] = "1";
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 充值申请
	public static JsonData DynGetChongzhiNoteAdd(){
		// Recharge request with no payload beyond paytype "A".
		var __data = new JsonData();
		__data["dbName"] = "temp_chongzhi";
		__data["id"] = 1;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 联系我申请
	public static JsonData DynGetAskMeNoteAdd(string __linkman, string __phone, string __wechat, string __dowhat){
		// Carries the four contact fields exactly as given, with no checks on them.
		var __data = new JsonData();
		__data["dbName"] = "temp_askme";
		__data["id"] = 1;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["linkman"] = __linkman;
		__data["dat"]["phone"] = __phone;
		__data["dat"]["wechat"] = __wechat;
		__data["dat"]["dowhat"] = __dowhat;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 提现
	public static JsonData DynGetCashSetNoteAdd(string __sid, float __cost){
		// The record id comes from __sid. The float cost is written as a JSON number.
		var __data = new JsonData();
		__data["dbName"] = "temp_cashset";
		__data["id"] = __sid;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["cost"] = __cost;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//添加 确认提现
	public static JsonData DynGetCashJoinNoteAdd(string __sid, float __cost){
		// Same shape as DynGetCashSetNoteAdd, but writes to temp_cashjoin.
		var __data = new JsonData();
		__data["dbName"] = "temp_cashjoin";
		__data["id"] = __sid;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["cost"] = __cost;
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//微信支付app
	public static JsonData DynGetWechatPay(string __dbName, string[] __oids){
		// The table name is chosen by the caller, and the oids are packed by Tools.BuildOids.
		// isApp is always true here.
		var __data = new JsonData();
		__data["dbName"] = __dbName;
		__data["type"] = "note";
		__data["oids"] = Tools.BuildOids(__oids);
		__data["isApp"] = true;
		return new JsonData {
			["server"]		= "game_wechatPay",
			["data"]		= __data
		};
	}
	//设置上级代理
	public static JsonData DynGetDataSetParent(){
		// Every game_userEdit builder in this group targets the current guid's row in "data" and
		// sends a single underscore-prefixed action key.
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_parent"] = true;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置阅读系统公告
	public static JsonData DynGetDataSysLetterRead(string __sid){
		// Marks the notice __sid as read. Pair it with DynGetSysLetterListNews, which counts ids
		// above the last one read.
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_readSysLetter"] = __sid;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置发送短信
	public static JsonData DynGetDataSendSms(string __phone){
		// Sends the phone under "_sendSms". The near-identical DynGetDataSendCode differs only in
		// its key.
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_sendSms"] = __phone;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置发送验证码
	public static JsonData DynGetDataSendCode(string __phone){
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_sendCode"] = __phone;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置发布任务
	public static JsonData DynGetDataSendTask(string __id){
		// Sends the task id as given, under "_sendTask".
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_sendTask"] = __id;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置领取红包
	public static JsonData DynGetDataSendHongbao(){
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_hongbao"] = true;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//点击查看私密分红
	public static JsonData DynGetDataFenhong(){
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_fenhong"] = true;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置发送考号
	public static JsonData DynGetDataSendExam(string __id, string __tick){
		// The exam payload nests both id and tick under "_sendExam".
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_sendExam"] = new JsonData();
		__data["dat"]["_sendExam"]["id"] = __id;
		__data["dat"]["_sendExam"]["tick"] = __tick;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置我的微信
	public static JsonData DynGetDataBlink(string __openid, string __unionid, string __nickName, string __headUrl){
		// Edits the "guid" table and not "data", matching on the id column with the current guid.
		var __data = new JsonData();
		__data["dbName"] = "guid";
		__data["where"] = new JsonData();
		__data["where"]["id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_blink"] = new JsonData();
		__data["dat"]["_blink"]["type"] = "weixin";
		__data["dat"]["_blink"]["openid"] = __openid;
		__data["dat"]["_blink"]["unionid"] = __unionid;
		__data["dat"]["_blink"]["nickname"] = __nickName;
		__data["dat"]["_blink"]["headimgurl"] = __headUrl;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//设置我的手机
	public static JsonData DynGetDataEditMyPhone(string __phone, string __code){
		// Also edits the "guid" table; the phone and the verification code travel together under
		// "_link".
		var __data = new JsonData();
		__data["dbName"] = "guid";
		__data["where"] = new JsonData();
		__data["where"]["id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_link"] = new JsonData();
		__data["dat"]["_link"]["type"] = "phone";
		__data["dat"]["_link"]["phone"] = __phone;
		__data["dat"]["_link"]["code"] = __code;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//查询图片上传配置
	public static JsonData DynGetUploadControl(string __dir){
		// Asks for the upload settings of a directory, with clean always set to true.
		var __data = new JsonData();
		__data["dir"] = __dir;
		__data["clean"] = true;
		return new JsonData {
			["server"]		= "game_tempUploadControl",
			["data"]		= __data
		};
	}
	//设置图片上传
	public static JsonData DynGetUploadAdd(int __cache, int __size, int __maxCount, string __autoSize, string __exName, string __dir){
		// Passes the upload limits through unchanged. The extension name is sent as
		// "uploadFileName".
		var __data = new JsonData();
		__data["cache"] = __cache;
		__data["size"] = __size;
		__data["autoSize"] = __autoSize;
		__data["maxCount"] = __maxCount;
		__data["dir"] = __dir;
		__data["uploadFileName"] = __exName;
		return new JsonData {
			["server"]		= "game_tempUploadAdd",
			["data"]		= __data
		};
	}
	//添加联系人
	public static JsonData DynGetLinkManNoteAdd(string __linkman, string __phone, bool __flag){
		// Adds a contact, with __flag turned into "Y" or "N".
		var __data = new JsonData();
		__data["dbName"] = "temp_linkman";
		__data["id"] = 1;
		__data["dat"] = new JsonData();
		__data["dat"]["paytype"] = "A";
		__data["dat"]["name"] = __linkman;
		__data["dat"]["phone"] = __phone;
		__data["dat"]["flag"] = __flag ? "Y" : "N";
		return new JsonData {
			["server"]		= "game_masterShopNoteAdd",
			["data"]		= __data
		};
	}
	//编辑联系人
	public static JsonData DynGetLinkManNoteEdit(string __oid, string __linkman, string __phone, bool __flag){
		// Full edit by oid that overwrites name, phone and flag together.
		var __data = new JsonData();
		__data["dbName"] = "temp_linkman";
		__data["oid"] = __oid;
		__data["dat"] = new JsonData();
		__data["dat"]["_control"] = "edit";
		__data["dat"]["name"] = __linkman;
		__data["dat"]["phone"] = __phone;
		__data["dat"]["flag"] = __flag ? "Y" : "N";
		return new JsonData {
			["server"]		= "game_masterShopNoteEdit",
			["data"]		= __data
		};
	}
	//删除联系人
	public static JsonData DynGetLinkManNoteEditToB(string __oid){
		// Removal sets o_state to "B". GetLinkManNoteListBase asks only for state "A", so a
		// removed contact leaves that list once its cache entry refreshes.
		var __data = new JsonData();
		__data["dbName"] = "temp_linkman";
		__data["oid"] = __oid;
		__data["dat"] = new JsonData();
		__data["dat"]["o_state"] = "B";
		return new JsonData {
			["server"]		= "game_masterShopNoteEdit",
			["data"]		= __data
		};
	}
	//获取单个数据
	public static JsonData DynGetLinkManNoteListOne(string __oid){
		// Looks up one contact by oid rather than with a where filter.
		var __data = new JsonData();
		__data["count"] = 1;
		__data["dbName"] = "temp_linkman";
		__data["oids"] = new JsonData();
		// oids is a JSON array holding just this one oid.
		__data["oids"].Add(__oid);
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 我的下级
	public static JsonData DynGetMineChildrenList(XPageHelper __xPageHelper){
		// Paged form of GetMineChildrenListBase, keyed on parent_guid_id.
		var __data = new JsonData();
		__data["count"] = __xPageHelper.GetBaseCount();
		__data["where"] = new JsonData();
		__data["where"]["parent_guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["page"] = __xPageHelper.GetPage();
		__data["kpage"] = __xPageHelper.GetKPage();
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_userListGet",
			["data"]		= __data
		};
	}
	//获取 intUid指定用户的下级
	public static JsonData DynGetTargetUserList(string __uidsAna){
		// The uid list arrives pre-formatted and goes into guid_id unchanged; no paging count is
		// set.
		var __data = new JsonData();
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(3, __uidsAna);
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_userListGet",
			["data"]		= __data
		};
	}
	//获取 时间段内活跃记录
	public static JsonData DynGetActiveCount(DateTime __dateTimeStart, DateTime __dateTimeEnd){
		var __data = new JsonData();
		__data["dbName"] = "temp_active";
		__data["wheres"] = new JsonData();
		var __JDnote = new JsonData();
		__JDnote["note"] = new JsonData();
		__JDnote["note"]["n"] = "?";
		__JDnote["note"]["w"] = new JsonData();
		// Start is exclusive and end inclusive (">" then ";<="), the reverse of the location
		// window above.
		__JDnote["note"]["w"]["create_time"] = Tools.BuildTypeDat(5, ">" + Tools.DayToyTimeString(__dateTimeStart) + ";<=" + Tools.DayToyTimeString(__dateTimeEnd));
		__data["wheres"].Add(__JDnote);
		__data["caladdine"] = new JsonData();
		// Counts distinct guid_id values, so a user active several times in the window counts
		// once.
		__data["caladdine"]["distinct(guid_id)"] = "count_id";//活跃：不重复guid_id
		return new JsonData {
			["server"]		= "game_masterShopNoteFastGet",
			["data"]		= __data
		};
	}




	//获得我的admin
	private static JsonData GetMineAdmin(LazyType __lazyType){
		// Fetches the single admin row for the current guid. It is cleaned by several cascades in
		// CleanBuffer, so it refreshes after cash or task changes.
		var __data = new JsonData();
		__data["page"] = 0;
		__data["count"] = 1;
		__data["admin"] = true;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		return new JsonData {
			["server"]		= "game_userListGet",
			["data"]		= __data
		};
	}
	//获取 激活
	private static JsonData GetMineActive(LazyType __lazyType){
		// A user edit registered as a cached type with a 300-second lifetime: through TryGetData
		// it is rebuilt only after the stamp ages past 300 seconds. Within that window the caller
		// gets the null request.
		var __data = new JsonData();
		__data["dbName"] = "data";
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["dat"] = new JsonData();
		__data["dat"]["_active"] = true;
		return new JsonData {
			["server"]		= "game_userEdit",
			["data"]		= __data
		};
	}
	//获得我的 子集数量
	private static JsonData GetMineChildren(LazyType __lazyType){
		// Returns the child count rather than rows, through the "_sum_id" select on guid_id.
		var __data = new JsonData();
		__data["page"] = 0;
		__data["where"] = new JsonData();
		__data["where"]["parent_guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["select"] = new JsonData();
		__data["select"]["guid_id"] = Tools.BuildTypeDat(2, "_sum_id");
		return new JsonData {
			["server"]		= "game_userListGet",
			["data"]		= __data
		};
	}
	//我的 子集上限15个
	private static JsonData GetMineChildrenListBase(LazyType __lazyType){
		//构造数据
		var __data = new JsonData();
		// Always page 0, with GetMineChildrenListBaseCount (15) rows, newest first.
		__data["page"] = 0;
		__data["count"] = GetMineChildrenListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["parent_guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_userListGet",
			["data"]		= __data
		};
	}



	
	//获取下级推荐的奖励
	private static JsonData GetChildrenRewardInFile(LazyType __lazyType){
		// The InFile builders differ only in file name; GetInFile turns that name into a full
		// path.
		return GetInFile("children_reward_value.chao");
	}
	//获取升级信息
	private static JsonData GetVersionInFile(LazyType __lazyType){
		return GetInFile("version_android_value.chao");
	}
	//考号入口
	private static JsonData GetExamInFile(LazyType __lazyType){
		return GetInFile("exam_value.chao");
	}
	//提现帮助
	private static JsonData GetCashInFile(LazyType __lazyType){
		return GetInFile("cash_value.chao");
	}
	//提现当天帮助
	private static JsonData GetCashJoinInFile(LazyType __lazyType){
		return GetInFile("cashjoin_value.chao");
	}
	//提现周期
	private static JsonData GetCashLimitInFile(LazyType __lazyType){
		return GetInFile("cash_limit_value.chao");
	}
	//vip下线提成
	private static JsonData GetVipRewardInFile(LazyType __lazyType){
		return GetInFile("vip_reward_value.chao");
	}



	//获取 亲友专享数据
	private static JsonData GetVipListKey(LazyType __lazyType){
		// Reads the row whose id is "1" from temp_vip.
		var __data = new JsonData();
		__data["count"] = 1;
		__data["dbName"] = "temp_vip";
		__data["where"] = new JsonData();
		__data["where"]["id"] = Tools.BuildTypeDat(1, "1");
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 分享列表 pic
	private static JsonData GetShareListPic(LazyType __lazyType){
		// Six rows of type "B". The "other" block names the "title/" picture folder, held in a
		// JSON array.
		var __data = new JsonData();
		__data["count"] = 6;
		__data["force"] = true;
		__data["dbName"] = "temp_share";
		__data["where"] = new JsonData();
		__data["where"]["c_type"] = Tools.BuildTypeDat(1, "B");
		__data["other"] = new JsonData();
		__data["other"]["path"] = "temp_share/";
		__data["other"]["dat"] = new JsonData();
		__data["other"]["dat"]["pic"] = new JsonData();
		// Adding to an empty JsonData makes "pic" a JSON array. The upload builder above uses an
		// object keyed by folder instead.
		__data["other"]["dat"]["pic"].Add("title/");
		//
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 分享列表 link
	private static JsonData GetShareListLink(LazyType __lazyType){
		// Thirty rows of type "A" with is_up "Y", in random order.
		var __data = new JsonData();
		__data["count"] = 30;
		__data["force"] = true;
		__data["dbName"] = "temp_share";
		__data["where"] = new JsonData();
		__data["where"]["c_type"] = Tools.BuildTypeDat(1, "A");
		__data["where"]["is_up"] = Tools.BuildTypeDat(1, "Y");
		__data["other"] = new JsonData();
		__data["other"]["path"] = "temp_share/";
		__data["other"]["dat"] = new JsonData();
		__data["other"]["dat"]["pic"] = new JsonData();
		__data["other"]["dat"]["pic"].Add("pic/");
		//
		__data["order"] = "RAND()";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//渠道充值
	private static JsonData GetChongzhiList(LazyType __lazyType){
		// Fetches the whole recharge table at page 0, with no count or filter.
		var __data = new JsonData();
		__data["force"] = true;
		__data["dbName"] = "temp_chongzhi";
		//
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 会员类别
	private static JsonData GetVipList(LazyType __lazyType){
		// Not registered in Init, so it is never reached through TryGetData; its query keeps only
		// a_type "A" rows.
		var __data = new JsonData();
		__data["force"] = true;
		__data["dbName"] = "temp_vip";
		__data["page"] = 0;
		__data["where"] = new JsonData();
		__data["where"]["a_type"] = Tools.BuildTypeDat(1, "A");
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//后期任务 置顶
	private static JsonData GetTaskListTop(LazyType __lazyType){
		// Six random tasks, using the same mod-name filter as GetTaskListBase.
		var __data = new JsonData();
		__data["force"] = true;
		__data["count"] = 6;
		__data["dbName"] = "temp_task";
		__data["page"] = 0;
		__data["order"] = "RAND()";
		__data["where"] = new JsonData();
		__data["where"]["web_no"] = Tools.BuildTypeDat(5, "<>\""+ConfigMain.GetModName()+"\"");
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}



	//获取 系统公告列表底表
	private static JsonData GetSysLetterListBase(LazyType __lazyType){
		// Newest GetSysLetterListBaseCount (15) notices, with no filter.
		var __data = new JsonData();
		__data["count"] = GetSysLetterListBaseCount;
		__data["force"] = true;
		__data["dbName"] = "temp_sysletter";
		__data["page"] = 0;
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 后期底层任务
	private static JsonData GetTaskListBase(LazyType __lazyType){
		// Page 0 with GetTaskListBaseCount (12) rows, sorted by order_val ascending, with the
		// mod-name filter.
		var __data = new JsonData();
		__data["count"] = GetTaskListBaseCount;
		__data["force"] = true;
		__data["dbName"] = "temp_task";
		__data["page"] = 0;
		__data["where"] = new JsonData();
		__data["where"]["web_no"] = Tools.BuildTypeDat(5, "<>\""+ConfigMain.GetModName()+"\"");
		__data["order"] = "order_val ASC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 后期底层任务
	private static JsonData GetTaskListBaseWKD(LazyType __lazyType){
		// Same count as GetTaskListBase but filtered on web_no "WKD" exactly, with no force flag
		// and no order.
		var __data = new JsonData();
		__data["count"] = GetTaskListBaseCount;
		__data["dbName"] = "temp_task";
		__data["page"] = 0;
		__data["where"] = new JsonData();
		__data["where"]["web_no"] = Tools.BuildTypeDat(1, "WKD");
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}
	//获取 自己的考号列表
	private static JsonData GetMineExamSenderListBase(LazyType __lazyType){
		// Same query as DynGetMineExamSenderList, fixed at page 0 with 15 rows.
		var __data = new JsonData();
		__data["count"] = GetMineExamSenderListBaseCount;
		__data["dbName"] = "temp_exoption";
		__data["page"] = 0;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		return new JsonData {
			["server"]		= "game_masterShopListGet",
			["data"]		= __data
		};
	}



	//获取 联系人列表底
	private static JsonData GetLinkManNoteListBase(LazyType __lazyType){
		// Only contacts in state "A", the five sent by GetLinkManNoteListBaseCount, with no order
		// field.
		var __data = new JsonData();
		__data["count"] = GetLinkManNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["where"]["o_state"] = Tools.BuildTypeDat(1, "A");
		__data["dbName"] = "temp_linkman";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 微信卡片列表（最新）底表数据
	private static JsonData GetWechatLocNoteListBase(LazyType __lazyType){
		// The admin flag and newest-first order match the paged DynGetWechatLocNoteList.
		var __data = new JsonData();
		__data["admin"] = true;
		__data["count"] = GetWechatLocNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_photo";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 提现请求记录列表底表
	private static JsonData GetCashSetNoteListBase(LazyType __lazyType){
		// Up to 50 of the current guid's withdrawal requests, newest first.
		var __data = new JsonData();
		__data["count"] = GetCashSetNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_cashset";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 提现确认记录列表底表
	private static JsonData GetCashJoinNoteListBase(LazyType __lazyType){
		// Same as the request list above, against temp_cashjoin.
		var __data = new JsonData();
		__data["count"] = GetCashJoinNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_cashjoin";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 私访千门名人堂列表底表
	private static JsonData GetGoldLookNoteListBase(LazyType __lazyType){
		// Up to 30 rows for the current guid, newest first.
		var __data = new JsonData();
		__data["count"] = GetGoldLookNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_goldlook";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 高级纸飞机列表底表
	private static JsonData GetFriendNoteListBase(LazyType __lazyType){
		// Up to 10 rows in state A or B, newest first.
		var __data = new JsonData();
		__data["count"] = GetFriendNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["where"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\",\"B\"]");
		__data["order"] = "id DESC";
		__data["dbName"] = "temp_friend";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}
	//获取 高级纸飞机列表底表 置顶
	private static JsonData GetFriendNoteListTopBase(LazyType __lazyType){
		// Adds is_key "Y" to the plain list's filters and sets no order; the count is the same
		// constant.
		var __data = new JsonData();
		__data["count"] = GetFriendNoteListBaseCount;
		__data["where"] = new JsonData();
		__data["where"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__data["where"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\",\"B\"]");
		__data["where"]["is_key"] = Tools.BuildTypeDat(1, "Y");
		__data["dbName"] = "temp_friend";
		__data["page"] = 0;
		return new JsonData {
			["server"]		= "game_masterShopNoteListGet",
			["data"]		= __data
		};
	}




	//获取 提现案件-进行中
	private static JsonData GetCashSetCaseHappend(LazyType __lazyType){
		// Counts the user's ongoing withdrawal cases rather than listing them; the result arrives
		// under count_id.
		var __data = new JsonData();
		__data["dbName"] = "temp_cashset";
		__data["wheres"] = new JsonData();
		//
		var __JDnote = new JsonData();
		__JDnote["note"] = new JsonData();
		__JDnote["note"]["n"] = "?";
		__JDnote["note"]["w"] = new JsonData();
		__JDnote["note"]["w"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__JDnote["note"]["w"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\", \"B\"]");
		__JDnote["note"]["w"]["temp_cashset_id"] = Tools.BuildTypeDat(3, "[1,2]");
		// The window is anchored on ReadyTime, which TryGetData sets just before calling this
		// builder. With ReadyTime 1,000,000 the filter reads ">827200", since 2*24*3600 is 172800.
		__JDnote["note"]["w"]["create_time"] = Tools.BuildTypeDat(5, ">" + (GetReadyTime(LazyType.GetCashSetCaseHappend) - 2 * 24 * 3600));//48小时能够领取
		__data["wheres"].Add(__JDnote);
		__data["caladdine"] = new JsonData();
		__data["caladdine"]["id"] = "count_id";
		//
		return new JsonData {
			["server"]		= "game_masterShopNoteFastGet",
			["data"]		= __data
		};
	}
	//获取 提现案件-新完成
	private static JsonData GetCashSetCaseNewsDone(LazyType __lazyType){
		// Same filters as GetCashSetCaseHappend but with no time window, grouped by cost through
		// calsgroup.
		var __data = new JsonData();
		__data["dbName"] = "temp_cashset";
		__data["wheres"] = new JsonData();
		//
		var __JDnote = new JsonData();
		__JDnote["note"] = new JsonData();
		__JDnote["note"]["n"] = "?";
		__JDnote["note"]["w"] = new JsonData();
		__JDnote["note"]["w"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__JDnote["note"]["w"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\", \"B\"]");
		__JDnote["note"]["w"]["temp_cashset_id"] = Tools.BuildTypeDat(3, "[1,2]");
		__data["wheres"].Add(__JDnote);
		__data["calsgroup"] = "cost";
		__data["caladdine"] = new JsonData();
		__data["caladdine"]["id"] = "count_id";
		//
		return new JsonData {
			["server"]		= "game_masterShopNoteFastGet",
			["data"]		= __data
		};
	}
	//获取 提现确认案件-进行中
	private static JsonData GetCashJoinCaseHappend(LazyType __lazyType){
		// Same as GetCashSetCaseHappend, with temp_cashjoin and its id column.
		var __data = new JsonData();
		__data["dbName"] = "temp_cashjoin";
		__data["wheres"] = new JsonData();
		//
		var __JDnote = new JsonData();
		__JDnote["note"] = new JsonData();
		__JDnote["note"]["n"] = "?";
		__JDnote["note"]["w"] = new JsonData();
		__JDnote["note"]["w"]["guid_id"] = Tools.BuildTypeDat(1, ControllerMain.GetMyGuidID());
		__JDnote["note"]["w"]["o_state"] = Tools.BuildTypeDat(3, "[\"A\", \"B\"]");
		__JDnote["note"]["w"]["temp_cashjoin_id"] = Tools.BuildTypeDat(3, "[1,2]");
		// The same 172800-second window, anchored on this type's own ReadyTime.
		__JDnote["note"]["w"]["create_time"] = Tools.BuildTypeDat(5, ">" + (GetReadyTime(LazyType.GetCashJoinCaseHappend) - 2 * 24 * 3600));//48小时能够领取
		__data["wheres"].Add(__JDnote);
		__data["caladdine"] = new JsonData();
		__data["caladdine"]["id"] = "count_id";
		//
		return new JsonData {
			["server"]		= "game_masterShopNoteFastGet",
			["data"]		= __data
		};
	}



	//从文件获取 数据
	private static JsonData GetInFile(string __file){
		// The server receives the absolute path that ConfigMain.GetAbsTempFile builds from the
		// bare file name.
		var __data = new JsonData();
		__data["path"] = ConfigMain.GetAbsTempFile(__file);
		return new JsonData {
			["server"]		= "game_fileGet",
			["data"]		= __data
		};
	}
}
