/*
 * Central static configuration for the app. Almost everything is keyed on the variant code that
 * GetModName returns. Each per-variant lookup is a switch over that code, and its default arm
 * repeats the DKDT values, so an unrecognized code behaves like DKDT. URL and path helpers combine
 * a base address (GetWebRoot, or ControllerMain.GetWebSite) with either GetModName or the
 * variant's GetWebNo folder number, so changing the returned constant switches every derived value
 * at once. The remaining members map numeric server codes to display text, colors and signs.
 */
using UnityEngine;

public class ConfigMain
{
	/// <summary>
	/// Returns the variant's app ID. GetAppSecret below uses the same switch, so the ID and the
	/// secret always belong to the same variant.
	/// </summary>
	public static string GetAppID()
	{
		// AppID
		return GetModName() switch
		{
			"DKDT" => "YOUR_APP_ID_DKDT", 
			"MYDM" => "YOUR_APP_ID_MYDM", 
			"XZKP" => "YOUR_APP_ID_XZKP", 
			"MMSC" => "YOUR_APP_ID_MMSC", 
			"QEAW" => "YOUR_APP_ID_QEAW", 
			"HGZS" => "YOUR_APP_ID_HGZS", 
			"XLDL" => "YOUR_APP_ID_XLDL", 
			"LZLS" => "YOUR_APP_ID_LZLS", 
			"XYYL" => "YOUR_APP_ID_XYYL", 
			_ => "YOUR_APP_ID_DKDT", 
		};
	}

	public static string GetAppSecret()
	{
		// AppSecret
		return GetModName() switch
		{
			"DKDT" => "YOUR_APP_SECRET_DKDT", 
			"MYDM" => "YOUR_APP_SECRET_MYDM", 
			"XZKP" => "YOUR_APP_SECRET_XZKP", 
			"MMSC" => "YOUR_APP_SECRET_MMSC", 
			"QEAW" => "YOUR_APP_SECRET_QEAW", 
			"HGZS" => "YOUR_APP_SECRET_HGZS", 
			"XLDL" => "YOUR_APP_SECRET_XLDL", 
			"LZLS" => "YOUR_APP_SECRET_LZLS", 
			"XYYL" => "YOUR_APP_SECRET_XYYL", 
			_ => "YOUR_APP_SECRET_DKDT", 
		};
	}
	
	// 版本名称
	public static string GetModName()
	{
		// Every switch over GetModName reads this constant, so with "DKDT" each of them takes its
		// first arm.
		return "DKDT";
	}

	// 此应用包名
	public static string GetPacketName(string __exName = "")
	{
		// Starts with the DKDT name, so an unmatched code keeps it, matching the default arms of
		// the other lookups.
		string __all = "com.ixtevia.solnora.dakadati";
		switch (GetModName())
		{
			case "DKDT": {
				__all = "com.ixtevia.solnora.dakadati";
				break;
			}
			case "MYDM": {
				__all = "com.ixtevia.solnora.mayidengmi";
				break;
			}
			case "XZKP": {
				__all = "com.ixtevia.solnora.xiaozhukuaipao";
				break;
			}
			case "MMSC": {
				__all = "com.ixtevia.solnora.mengmaoshichi";
				break;
			}
			case "QEAW": {
				__all = "com.ixtevia.solnora.qieaiwen";
				break;
			}
			case "HGZS": {
				__all = "com.ixtevia.solnora.huangguazhishi";
				break;
			}
			case "XLDL": {
				__all = "com.ixtevia.solnora.xiaoludili";
				break;
			}
			case "LZLS": {
				__all = "com.ixtevia.solnora.lanzhulishi";
				break;
			}
			case "XYYL": {
				__all = "com.ixtevia.solnora.xiaoyuyule";
				break;
			}
		}

		// An empty suffix returns the bare package name. "x" gives
		// "com.ixtevia.solnora.dakadati.x".
		if (__exName == "") {
			return __all;
		} else {
			return __all + "." + __exName;
		}
	}
	
	// 其他。包名。
	public static string GetPacketName(string __cellPacket, string __exName = "")
	{
		// Both parts are joined as given. ("abc", "def") gives "com.ixtevia.abc.def".
		return "com.ixtevia." + __cellPacket + "." + __exName;
	}

	// Unity。包名。
	public static string GetPacketNameUnityPlayer()
	{
		return "com.unity3d.player.UnityPlayer";
	}

	// ******************************** **[!][重要]2.请注意 更改包名，会导致 方法报错。* */
	public static string GetDestination()
	{
		// With one argument this binds to the single-parameter overload, which gives
		// "/sdcard/com.ixtevia.solnora.dakadati".
		return "/sdcard/" + GetPacketName("");
	}
	/// <summary>
	/// Builds a relative path two levels up into temp/&lt;web number&gt;/. With DKDT and "a.png"
	/// this gives "../temp/000011/a.png".
	/// </summary>
	public static string GetAbsTempFile(string __file)
	{
		return "../temp/" + GetWebNo() + "/" + __file;
	}
	public static string GetWebTempFile(string __file)
	{
		// No separator is added before "temp/", so the base from GetWebSite needs its own trailing
		// slash. The data and other helpers below rely on the same thing.
		return ControllerMain.GetWebSite() + "temp/" + GetWebNo() + "/" + __file;
	}
	public static string GetWebDataFile(string __file)
	{
		return ControllerMain.GetWebSite() + "data/" + GetWebNo() + "/" + __file;
	}
	public static string GetWebOtherFile(string __file)
	{
		return ControllerMain.GetWebSite() + "other/" + GetWebNo() + "/" + __file;
	}

	//默认颜色
	//1:红色，2:粉红，3:主色深，4:主色浅，100:白色，101:黑色，其他:黑色
	public static Color GetDefaultMainColor(int __inx = 0, float __ap = 1f)
	{
		// Indices 1, 2, 100 and 101 are fixed colors, while 3 and 4 depend on the variant. Any
		// other index, including the default 0, falls to black, the same as 101. Every arm uses
		// __ap as its alpha.
		return __inx switch
		{
			1 => new Color(0.97f, 0.05f, 0.05f, __ap), 
			2 => new Color(0.65f, 0.31f, 0.31f, __ap), 
			3 => GetModName() switch
			{
				"DKDT" => new Color(0.4313f, 0.0627f, 0.9137f, __ap), 
				"MYDM" => new Color(0.0074f, 0.5254f, 0.4705f, __ap), 
				"XZKP" => new Color(0.6862f, 0.5372f, 0.0196f, __ap), 
				"MMSC" => new Color(0.5254f, 0.0549f, 0.0549f, __ap), 
				"QEAW" => new Color(0.0862f, 0.7804f, 0.6f, __ap), 
				"HGZS" => new Color(0.3843f, 0.6745f, 0.098f, __ap), 
				"XLDL" => new Color(0.5921f, 0.0784f, 0.4039f, __ap), 
				"LZLS" => new Color(0.0431f, 0.498f, 0.0313f, __ap), 
				"XYYL" => new Color(0.2313f, 0.0823f, 0.6117f, __ap), 
				_ => new Color(0.4313f, 0.0627f, 0.9137f, __ap), 
			}, 
			4 => GetModName() switch
			{
				"DKDT" => new Color(0.8471f, 0.7451f, 0.9764f, __ap), 
				"MYDM" => new Color(0.6902f, 1f, 0.9686f, __ap), 
				"XZKP" => new Color(0.9921f, 0.9333f, 0.7294f, __ap), 
				"MMSC" => new Color(0.9921f, 0.7333f, 0.7333f, __ap), 
				"QEAW" => new Color(0.7451f, 0.8941f, 1f, __ap), 
				"HGZS" => new Color(0.9568f, 1f, 0.7607f, __ap), 
				"XLDL" => new Color(0.9921f, 0.7843f, 0.9176f, __ap), 
				"LZLS" => new Color(0.7921f, 1f, 0.7882f, __ap), 
				"XYYL" => new Color(0.851f, 0.796f, 0.9882f, __ap), 
				_ => new Color(0.8471f, 0.7451f, 0.9764f, __ap), 
			}, 
			100 => new Color(1f, 1f, 1f, __ap), 
			101 => new Color(0f, 0f, 0f, __ap), 
			_ => new Color(0f, 0f, 0f, __ap), 
		};
	}

	//默认颜色
	public static Gradient GetDefaultMainGradient(int __inx = 0, float __ap = 1f)
	{
		Gradient __gradient = new Gradient();

		// Below 1000 the gradient has one color key and one alpha key, both at time 0, so it is
		// one solid color at alpha __ap. An index of 1000 or more returns a new Gradient with its
		// keys left unset.
		if (__inx < 1000) {
			GradientColorKey[] colorKey = new GradientColorKey[1];
			colorKey[0].color = GetDefaultMainColor(__inx, __ap);
			colorKey[0].time = 0.0f;
			GradientAlphaKey[] alphaKey = new GradientAlphaKey[1];
			alphaKey[0].alpha = __ap;
			alphaKey[0].time = 0.0f;
			__gradient.SetKeys(colorKey, alphaKey);
			return __gradient;
		}
		return __gradient;	
	}

	public static string GetWebRoot()
	{
		return "http://www.quizserver.example/";
	}

	/// <summary>
	/// Folder number used by the file-path helpers. Each variant has its own, running from 000011
	/// for DKDT to 000019.
	/// </summary>
	public static string GetWebNo()
	{
		return GetModName() switch
		{
			"DKDT" => "000011", 
			"MYDM" => "000012", 
			"XZKP" => "000013", 
			"MMSC" => "000014", 
			"QEAW" => "000015", 
			"HGZS" => "000016", 
			"XLDL" => "000017", 
			"LZLS" => "000018", 
			"XYYL" => "000019", 
			_ => "000011", 
		};
	}

	public static string GetWebName()
	{
		return GetModName() switch
		{
			"DKDT" => "大咖答题", 
			"MYDM" => "蚂蚁灯谜", 
			"XZKP" => "小猪快跑", 
			"MMSC" => "萌猫诗词", 
			"QEAW" => "企鹅爱问", 
			"HGZS" => "黄瓜知识", 
			"XLDL" => "小鹿地理", 
			"LZLS" => "懒猪历史", 
			"XYYL" => "小鱼娱乐", 
			_ => "大咖答题", 
		};
	}

	public static string GetVersion()
	{
		return "1.0.6";
	}

	public static int GetVersionCount()
	{
		return 1;
	}
	
	public static string GetPublicName()
	{
		return "Base";
	}
	
	// ******************************** 服务器。 */
	public static string GetAutoPageInJumpUrl(string __page, string __other = "")
	{
		// __other is appended directly after the page, so it must begin with '&' to add another
		// parameter. For DKDT and page "home" the result ends in "DKDT.php?autoPageInJump=home".
		return GetWebRoot() + GetModName() + ".php?autoPageInJump=" + __page + __other;
	}
	public static string GetAutoPageUrl(string __page, string __other = "")
	{
		// Unlike the jump URL, this also sends parentId from ControllerMain.GetMyGuidID, placed
		// before __other.
		return GetWebRoot() + GetModName() + ".php?autoPage=" + __page + "&parentId=" + ControllerMain.GetMyGuidID() + __other;
	}

	// 计算返回编码
	public static DecodeJson JsonDisVisible(int __code)
	{
		// Off Android the text for __code is shown as a 1.5-second toast; on Android nothing is
		// shown. In both cases the method returns null, so callers receive no decoded data.
		if (Application.platform != RuntimePlatform.Android) {
			ControllerToast.Show(GetError(__code), 1.5f, null);
		}
		return null;
	}
	
	// 错误编码
	public static string GetError(int __code)
	{
		// Codes are grouped by hundreds (1xx, 2xx, 3xx, 4xx). Any unlisted code, including 0,
		// gives the generic fallback text.
		return __code switch
		{
			101 => "重复注册", 
			102 => "上传文件存在", 
			201 => "该用户被封停", 
			202 => "该用户没有权限", 
			203 => "该用户非微信用户", 
			204 => "账号密码错误", 
			301 => "无数据", 
			302 => "上传文件已满", 
			303 => "无需支付", 
			304 => "支付已失效", 
			305 => "支付错误", 
			306 => "已售罄", 
			307 => "放款失败", 
			401 => "操作错误", 
			402 => "系统繁忙，请稍后", 
			403 => "参数错误", 
			404 => "服务器紧急维护中", 
			405 => "服务器维护中", 
			_ => "未知错误", 
		};
	}

	public static string GetGoldLookName(int __code)
	{
		// Only codes 1 through 9 have labels; every other code gives the fallback label.
		return __code switch
		{
			1 => "提现", 
			2 => "提现驳回", 
			3 => "下载应用", 
			4 => "答题", 
			5 => "邀请好友", 
			6 => "开红包", 
			7 => "充值返利", 
			8 => "平台分红", 
			9 => "出题奖励", 
			_ => "未知", 
		};
	}
	
	public static int GetGoldLookAbc(int __code)
	{
		// Returns a sign: -1 for code 1 only, and +1 for every other code, including codes that
		// GetGoldLookName labels as unknown.
		if (__code == 1) {
			return -1;
		} else {
			return 1;
		}
	}

	public static string GetCashSetName(int __code)
	{
		// Only codes 1 and 2 have names, checked in that order; anything else gives the fallback.
		return (__code == 1) ? "金币提现[新人]" : (__code == 2) ? "金币提现" : "未知";
	}
	
	public static string GetCashJoinName(int __code)
	{
		// Only code 1 has a name; every other code gives the fallback.
		if (__code == 1) {
			return "邀请币提现";
		} else {
			return "未知";
		}
	}
}
