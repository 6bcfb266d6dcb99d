/*
 * Static helpers shared across the program: reading and grouping JSON arrays held in DecodeJson,
 * formatting numbers, times and strings, saving and reading local files, scaling and encoding
 * textures, and bridging to Android Java code. Most Android bridges get the current activity from
 * the Unity player class that ConfigMain names and post their work to the activity's UI thread, so
 * they return before the Java side has run. ConfigMain supplies paths, package names and app
 * identifiers, and ControllerMain supplies the camera and scaler sizes. Off Android, the bridges
 * skip the Java calls, RenderWeb returns an empty texture and DipToPx returns its input.
 */
using UnityEngine;
using System.IO;
using System;
using ZXing;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System.Collections;

/// <summary>
/// Holds only static members and two nested interfaces, and keeps no state between calls.
/// </summary>
public class Tools
{
    /// <summary>
    /// Contract for a banner ad handler: TryShow needs only the top margin, since left margin,
    /// index and rect default to 0, 1 and null, and Mark takes an int array colour.
    /// </summary>
    public interface IAdsBannerHander
    {
        void TryShow(int __marginTop, int __marginLeft = 0, int __index = 1, float[] __rect = null);
        void TryHide();
        void Mark(int[] __color);
    }
    /// <summary>
    /// Unlike the banner contract, every TryShow argument is required, including a bool named
    /// __isTop, and there is no Mark.
    /// </summary>
    public interface IAdsFeedHander
    {
        void TryShow(int __marginTop, int __marginLeft, bool __isTop, int __index, float[] __rect);
        void TryHide();
    }
    /// <summary>
    /// Concatenates the token and open ID into the user-info query string as given, with no
    /// escaping, so both must already be URL-safe.
    /// </summary>
    public static string GetWxUserInfoUrl(string __token, string __openID)
    {
        return "https://api.weixin.qq.com/sns/userinfo?access_token=" + __token + "&openid=" + __openID;
    }
    /// <summary>
    /// The returned string embeds ConfigMain.GetAppSecret() in plain text, along with the app ID
    /// and the authorization code.
    /// </summary>
    public static string GetWxAccessTokenUrl(string __code)
    {
        return "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + ConfigMain.GetAppID() + "&secret=" + ConfigMain.GetAppSecret() + "&code=" + __code + "&grant_type=authorization_code";
    }
    /// <summary>
    /// Returns the parsed response only when its "code" field is 0. Any other code passes the
    /// "error" field to ConfigMain.JsonDisVisible and returns its result instead. When Begin yields
    /// null, the result is null.
    /// </summary>
    public static DecodeJson GetVisibleJson(string __jsonDat)
    {
        DecodeJson _json = DecodeJson.Begin(__jsonDat);
        if(_json != null)
        {
            if(_json.Get<int>("code") != 0)
            {
                return ConfigMain.JsonDisVisible(_json.Get<int>("error"));
            }
            else
            {
                return _json;
            }
        }
        return null;
    }
    /// <summary>
    /// Splits a pipe-separated list into unique items in first-seen order, trimming trailing pipes
    /// first: "a|b|a|" gives [a, b], while "a||b" keeps the empty middle item.
    /// </summary>
    public static string[] GetFastFilter(string __data)
    {
        if(__data == null)
        {
            return new string[0];
        }
        string[] _items = UniqueString(__data.TrimEnd('|').Split('|'));
        // An empty or all-pipe string trims and splits to one empty item, and this case returns an
        // empty array instead.
        if(_items.Length == 1 && _items[0] == "")
        {
            return new string[0];
        }
        return _items;
    }
    /// <summary>
    /// GroupBy with the default ordinal string equality keeps each first occurrence in input order.
    /// A null array throws.
    /// </summary>
    public static string[] UniqueString(string[] __array)
    {
        return __array.GroupBy(_p => _p).Select(_p => _p.Key).ToArray();
    }
    /// <summary>
    /// Builds a JSON-style array of the __name field of each element. With __repeatRemove true,
    /// names x, y, x give ["x","y"]. Values are quoted but not escaped. A passed __listOut is both
    /// checked for duplicates and appended to, so values recorded by earlier calls are skipped as
    /// well.
    /// </summary>
    public static string SingleArraySliceToString(DecodeJson __array, string __name, bool __repeatRemove = false, List<string> __listOut = null)
    {
        List<string> _list = __listOut != null ? __listOut : new List<string>();
        StringBuilder _jString = new StringBuilder("[");
        for (int i = 0; i < __array.GetCount(); i++)
        {
            DecodeJson _json = __array.Get<DecodeJson>(i);
            string _data = _json.Get<string>(__name);
            if (!__repeatRemove || !_list.Contains(_data))
            {
                _jString.Append("\"" + _json.Get<string>(__name) + "\",");
            }
            // Added even when the value was skipped, so the list records every occurrence, not
            // only the unique ones.
            _list.Add(_data);
        }
        // Drops the trailing comma. When nothing was appended, the builder holds only "[" and the
        // result is "[]".
        if (_jString.Length > 1)
        {
            _jString.Remove(_jString.Length - 1, 1);
        }
        _jString.Append("]");
        return _jString.ToString();
    }
    /// <summary>
    /// Counts elements per value of the __name field: names a, b, a give {a: 2, b: 1}.
    /// </summary>
    public static Dictionary<string, uint> SingleArrayGroupToCount(DecodeJson __array, string __name)
    {
        Dictionary<string, uint> _group = new Dictionary<string, uint>();
        for (int i = 0; i < __array.GetCount(); i++)
        {
            DecodeJson _json = __array.Get<DecodeJson>(i);
            string _name = _json.Get<string>(__name);
            if (!_group.ContainsKey(_name))
            {
                _group.Add(_name, 1);
            }
            else
            {
                _group[_name]++;
            }
        }
        return _group;
    }
    /// <summary>
    /// Sums the __item field per value of __name. The field is read as a string and parsed with
    /// float.Parse under the current culture, so (a, 1.5), (a, 2), (b, 3) give {a: 3.5, b: 3}. A
    /// non-numeric item throws FormatException.
    /// </summary>
    public static Dictionary<string, float> SingleArrayGroupToCalculate(DecodeJson __array, string __name, string __item)
    {
        Dictionary<string, float > _group = new Dictionary<string, float>();
        for (int i = 0; i < __array.GetCount(); i++)
        {
            DecodeJson _json = __array.Get<DecodeJson>(i);
            string _name = _json.Get<string>(__name);
            float _value = float.Parse(_json.Get<string>(__item));
            if (!_group.ContainsKey(_name))
            {
                _group.Add(_name, _value);
            }
            else
            {
                _group[_name] += _value;
            }
        }
        return _group;
    }
    /// <summary>
    /// Indexes elements by the __name field. The indexer overwrites on a duplicate name, so the
    /// last element with that name wins.
    /// </summary>
    public static Dictionary<string, DecodeJson> SingleArrayGroupToFat(DecodeJson __array, string __name)
    {
        Dictionary<string, DecodeJson> _group = new Dictionary<string, DecodeJson>();
        for (int i = 0; i < __array.GetCount(); i++)
        {
            DecodeJson _json = __array.Get<DecodeJson>(i);
            string _name = _json.Get<string>(__name);
            _group[_name] = _json;
        }
        return _group;
    }
    /// <summary>
    /// Cuts to __maxCount characters and appends "...", so the result can be three characters
    /// longer than the limit: ("abcdef", 4) gives "abcd...". A null string or a negative count
    /// throws.
    /// </summary>
    public static string FixString(string __in, int __maxCount)
    {
        if (__in.Length > __maxCount)
        {
            return __in.Substring(0, __maxCount) + "...";
        }
        return __in;
    }
    /// <summary>
    /// Truncates toward zero to __lit decimal places rather than rounding: 3.789 gives 3.78 and
    /// -3.789 gives -3.78 with the default 2. Casting NaN or infinity to decimal throws
    /// OverflowException.
    /// </summary>
    public static float FixNumber(float __in, int __lit = 2)
    {
        // 10 raised to __lit, for example 100 for the default of 2.
        float _fix = Mathf.Pow(10,__lit);
        // Scaled in decimal: a float such as 0.251f sits just under 0.251, and would floor to 0.25.
        if(__in > 0)
        {
            return Mathf.Floor((float)((decimal)__in * (decimal)_fix)) / _fix;
        }
        else
        {
            // Zero and negatives are mirrored before flooring so they move toward zero. Flooring
            // -378.9 directly would give -379 and so -3.79.
            return -Mathf.Floor(-(float)((decimal)__in * (decimal)_fix)) / _fix;
        }
    }
    /// <summary>
    /// Writes __data as text to the named file with a fixed extension, under the data folder or, on
    /// Android, under ConfigMain.GetDestination(). The directory is created on demand and an
    /// existing file is overwritten.
    /// </summary>
    public static void SaveFile(string __file,string __data)
    {
        string _dir = Application.persistentDataPath + "/data";
        if (Application.platform == RuntimePlatform.Android)
        {
            _dir = ConfigMain.GetDestination();
        }
        string _dat = _dir + "/" + __file + ".ixtevia";
        if (Application.platform == RuntimePlatform.Android)
        {
            // Without external-storage write permission, nothing is written and no error is
            // raised.
            if(UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.ExternalStorageWrite))
            {
                if (!Directory.Exists(_dir))
                {
                    Directory.CreateDirectory(_dir);
                }
                File.WriteAllText(_dat, __data);
            }
        }
        else
        {
            if (!Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
            File.WriteAllText(_dat, __data);
        }
    }
    /// <summary>
    /// Uses the same path rules as SaveFile. Returns the file text, or null when the directory or
    /// file is missing or Android read permission is not granted, so callers must handle null.
    /// </summary>
    public static string ReadFile(string __file)
    {
        string _dir = Application.persistentDataPath + "/data";
        if (Application.platform == RuntimePlatform.Android)
        {
            _dir = ConfigMain.GetDestination();
        }
        string _dat = _dir + "/" + __file + ".ixtevia";
        if (Application.platform == RuntimePlatform.Android)
        {
            if (UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.ExternalStorageRead) && Directory.Exists(_dir) && File.Exists(_dat))
            {
                return File.ReadAllText(_dat);
            }
        }
        else
        {
            if (Directory.Exists(_dir) && File.Exists(_dat))
            {
                return File.ReadAllText(_dat);
            }
        }
        return null;
    }
    /// <summary>
    /// True when the lengths differ or the summed absolute differences exceed 0.01. [1, 2] against
    /// [1.006, 2.006] sums to 0.012 and counts as different, even though each element moved by less
    /// than 0.01.
    /// </summary>
    public static bool IsSaveBuffDiffButIgnoreSmall(float[] __a, float[] __b)
    {
        if(__a.Length != __b.Length)
        {
            return true;
        }
        float _diff = 0;
        for (int i = 0; i < __a.Length; i++)
        {
            _diff += Mathf.Abs(__a[i] - __b[i]);
        }
        return (_diff > 0.01f);
    }
    /// <summary>
    /// Scalar form: differences of up to 0.01 are ignored.
    /// </summary>
    public static bool IsSaveBuffDiffButIgnoreSmall(float __a, float __b)
    {
        return Mathf.Abs(__a - __b) > 0.01f;
    }
    /// <summary>
    /// Replaces every "/c/" segment with "/s/". A URL without that segment comes back unchanged.
    /// </summary>
    public static string ImageUrlCToS(string __cUrl)
    {
        return __cUrl.Replace("/c/", "/s/");
    }
    /// <summary>
    /// Turns each underscore into a slash, so "a_b_c" becomes "a/b/c".
    /// </summary>
    public static string OidToDir(string __oid)
    {
        return __oid.Replace("_", "/");
    }
    /// <summary>
    /// Reads the string as whole seconds since an epoch that starts at 08:00 rather than midnight,
    /// an eight-hour offset, with an unspecified DateTimeKind. Fractional or non-numeric input
    /// throws, and anything beyond about 922 billion seconds overflows long.
    /// </summary>
    public static DateTime TimeStringToDay(string __timeStampStr)
    {
        DateTime _startTime = new DateTime(1970, 1, 1, 8, 0, 0);
        // Appending seven zeros multiplies by 10,000,000 ticks per second: "60" becomes
        // 600,000,000 ticks, one minute after the epoch.
        long _tick = long.Parse(__timeStampStr + "0000000");
        TimeSpan _tiemSpan = new TimeSpan(_tick);
        return _startTime.Add(_tiemSpan);
    }
    /// <summary>
    /// Reverse of TimeStringToDay against the same 08:00 epoch. TotalSeconds is a double, so any
    /// sub-second part appears as a fraction such as "60.5".
    /// </summary>
    public static string DayToyTimeString(DateTime __dateTime)
    {
        DateTime _startTime = new DateTime(1970, 1, 1, 8, 0, 0);
        return ((__dateTime - _startTime).TotalSeconds).ToString();
    }
    /// <summary>
    /// Converts to base 36 using digits 0-9 then uppercase A-Z. 100 = 2*36 + 28 gives "2S", and 360
    /// = 10*36 gives "A0". Negative values take the first branch and come back in decimal.
    /// </summary>
    public static string GetDexTo36Dex(int __int10)
    {
        if (__int10 < 10)
        {
            return __int10.ToString();
        }
        string _out = "";
        // A quotient of 1 to 9 is a single digit. A quotient of 10 or more recurses to produce its
        // own digits, and a quotient of 0 adds nothing.
        int _del = (int)Mathf.Floor(__int10 / 36);
        int _mod = (__int10 % 36);
        if (_del > 0 && _del < 10)
        {
            _out += _del;
        }
        else if (_del >= 10)
        {
            _out += GetDexTo36Dex(_del);
        }
        if (_mod >= 10)
        {
            // Adding 55 maps 10 to 'A' (65) and 35 to 'Z' (90).
            _out += ((char)(_mod + 55)).ToString();
        }
        else
        {
            _out += _mod.ToString();
        }
        return _out;
    }
    /// <summary>
    /// Prefixes the value with the type byte decoded as UTF-8. Only bytes 0-127 become the
    /// character with that code, while higher bytes decode to the replacement character.
    /// </summary>
    public static string BuildTypeDat(byte __type, string __value)
    {
        return (Encoding.UTF8.GetString(new byte[] { __type }) + __value);
    }
    /// <summary>
    /// Matches exactly eleven digits that start with 1, with a second digit of 3, 4, 5, 7 or 8.
    /// Spaces, separators and country prefixes fail, and null throws.
    /// </summary>
    public static bool PhoneNumberCheck(string __phone)
    {
        return Regex.IsMatch(__phone, @"^1[34578]\d{9}$");
    }
    /// <summary>
    /// Hashes phone + "|" + code with MD5 and writes the 16 bytes as 32 uppercase hex characters.
    /// It compares that with the uppercased expected hash, so the case of __md5Code does not
    /// matter.
    /// </summary>
    public static bool PhoneCodeCheck(string __phone,string __code,string __md5Code)
    {
        byte[] _md5Byte = MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(__phone + "|" + __code));
        StringBuilder _lCode = new StringBuilder();
        for (int j = 0; j < _md5Byte.Length; j++)
        {
            _lCode.Append(_md5Byte[j].ToString("X2"));
        }
        return _lCode.ToString() == __md5Code.ToUpper();
    }
    /// <summary>
    /// Resamples into a new texture with bilinear sampling, optionally cropping to a normalised
    /// rectangle. If both sizes are zero or less, the source itself is returned. A missing size
    /// follows the aspect ratio: a 400x200 source with __w 100 gives 100x50.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D __source, int __w = 0, int __h = 0, float[] __clipRect = null)
    {
        if (__w <= 0 && __h <= 0)
        {
            return __source;
        }
        int _toW = __w;
        int _toH = __h;
        float[] _clipRect = __clipRect;
        if(_clipRect == null)
        {
            _clipRect = new float[] { 0f, 0f, 1f, 1f };
            if(_toW <= 0)
            {
                _toW = (_toH * __source.width / __source.height);
            }
            else if(_toH <= 0)
            {
                _toH = (_toW * __source.height / __source.width);
            }
        }
        else
        {
            // The incoming rect is x, top, width, height, and is turned into a bottom-left origin
            // because texture v grows upward: {0.1, 0.9, 0.5, 0.5} becomes {0.1, 0.4, 0.5, 0.5}.
            _clipRect = new float[] { _clipRect[0], _clipRect[1] - _clipRect[3], _clipRect[2], _clipRect[3] };
            if (_toW <= 0)
            {
                // With a crop, the aspect ratio comes from the cropped region: a 400x200 source
                // cropped to width 0.5 and height 1 with __h 100 gets width 100*0.5*400/(1*200) =
                // 100.
                _toW = (int)(_toH * _clipRect[2] * __source.width / (_clipRect[3] * __source.height));
            }
            else if (_toH <= 0)
            {
                _toH = (int)(_toW * _clipRect[3] * __source.height / (_clipRect[2] * __source.width));
            }
        }
        Texture2D _result = new Texture2D(_toW, _toH);
        for (int i = 0; i < _result.width; i++)
        {
            for (int j = 0; j < _result.height; j++)
            {
                // Maps each destination pixel to a normalised source coordinate inside the clip
                // rect. The last column samples just short of the right edge, since i stops at
                // width - 1.
                float _x = i * _clipRect[2] / _result.width + _clipRect[0];
                float _y = j * _clipRect[3] / _result.height + _clipRect[1];
                Color _color = __source.GetPixelBilinear(_x, _y);
                _result.SetPixel(i, j, _color);
            }
        }
        // Uploads the SetPixel changes; without it, the texture would still show its initial
        // contents when drawn.
        _result.Apply();
        return _result;
    }
    /// <summary>
    /// Encodes as JPG only when __ex is exactly "jpg", otherwise as PNG, writes to a new file and
    /// passes the full path to __cb. On Android the file goes to the fixed camera folder and is
    /// then posted to the media scanner on the UI thread, after the callback has already run.
    /// </summary>
    public static void SaveImage(Texture2D __image, Action<string> __cb, string __ex = "jpg")
    {      
        string _picdir = Application.persistentDataPath + "/data";
        if (Application.platform == RuntimePlatform.Android)
        {
            _picdir = "/sdcard/DCIM/Camera";
        }
        if (!Directory.Exists(_picdir))
        {
            Directory.CreateDirectory(_picdir);
        }
        // A GUID in "N" format, 32 hex digits without dashes, keeps every file name distinct.
        _picdir = _picdir + "/IMG_" + ConfigMain.GetModName() + "_" + Guid.NewGuid().ToString("N") + "." + __ex;
        File.WriteAllBytes(_picdir, __ex == "jpg" ?  __image.EncodeToJPG() : __image.EncodeToPNG());
        __cb(_picdir);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                // scanFile is static, so the constructed connection only serves as the handle to
                // call it. The MIME types and completion callback are passed as null.
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { using (AndroidJavaObject _scanner = new AndroidJavaObject("android.media.MediaScannerConnection", _unityActivity, null)) { _scanner.CallStatic("scanFile", _unityActivity, new string[] { _picdir }, null, null); } }));
            }
        }
    }
    /// <summary>
    /// Asks the Java helper class to open a page, using the URL ConfigMain builds for the
    /// "download" key when the argument is empty. Nothing happens off Android.
    /// </summary>
    public static void UpdateVersionInWeb(string __urlWeb)
    {
        string _url = __urlWeb;
        if (_url == "")
        {
            _url = ConfigMain.GetAutoPageInJumpUrl("download", "");
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { using (AndroidJavaClass _toolCls = new AndroidJavaClass(ConfigMain.GetPacketName("opensomehot", "HotTask"))) {  _toolCls.CallStatic("OpenWeb", _unityActivity, _url); } }));
            }
        }
    }
    /// <summary>
    /// Starts the Java local update service with the callback proxy, the URL and a file name of
    /// ConfigMain.GetModName() plus ".apk". An empty URL or a non-Android platform skips the call.
    /// </summary>
    public static void UpdateVersionInLocal(string __urlLocal, AndroidJavaProxy __cb)
    {
        if (__urlLocal != "" && Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { using (AndroidJavaClass _toolCls = new AndroidJavaClass(ConfigMain.GetPacketName("localupdate", "LocalUpdateService"))) { _toolCls.CallStatic("BeginTask", _unityActivity, __cb, __urlLocal, ConfigMain.GetModName() + ".apk"); } }));
            }
        }
    }
    /// <summary>
    /// Calls the helper's OpenBlock with the activity, on the UI thread, on Android only.
    /// </summary>
    public static void SetBlock()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { using (AndroidJavaClass _toolCls = new AndroidJavaClass(ConfigMain.GetPacketName("opensomehot", "HotTask"))) { _toolCls.CallStatic("OpenBlock", _unityActivity); } }));
            }
        }
    }
    /// <summary>
    /// Calls InitWebView on the activity itself with 0 and the data, so the Unity activity class
    /// must define that method.
    /// </summary>
    public static void InitWebInHtml(string __data)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { _unityActivity.Call("InitWebView", 0, __data); }));
            }
        }
    }
    /// <summary>
    /// Reads the activity's mMyWebView field inside the runnable, so the field must be set by the
    /// time the UI thread runs it, not when this method is called.
    /// </summary>
    public static void EvaluateJsInWeb(string __name, string __js, AndroidJavaProxy __listener)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView"); _aar.Call("EvaluateJavascript", __name, __js, __listener); }));
            }
        }
    }
    /// <summary>
    /// The rectangle is computed here, on Unity's thread, before posting, because RectTransform
    /// must not be read from the Android UI thread. That thread then shows the web view and passes
    /// the HTML to a page-side SetHtml function.
    /// </summary>
    public static void ShowWebInHtml(RectTransform __target, string __name, string __html, AndroidJavaProxy __listener)
    {
        float[] _rect = RectToScreenRect(__target);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                // Backslashes are escaped first so that the backslashes added for quotes, newlines
                // and carriage returns are not doubled. The result becomes a double-quoted
                // JavaScript string literal.
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView"); _unityActivity.Call<float>("ShowWebView", _rect); _aar.Call("EvaluateJavascript", __name, "SetHtml(\"" + __html.Replace("\\", "\\\\").Replace("\"","\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\");", __listener); }));
            }
        }
    }
    /// <summary>
    /// Registers the proxy as the web view's scroll listener through its SetOnScrollChange method.
    /// </summary>
    public static void SetOnScrollListener(AndroidJavaProxy __listener)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView"); _aar.Call("SetOnScrollChange", __listener); }));
            }
        }
    }
    /// <summary>
    /// Like ShowWebInHtml without loading content: only positions and shows the existing web view
    /// over the target's screen rectangle.
    /// </summary>
    public static void ShowWeb(RectTransform __target)
    {
        float[] _rect = RectToScreenRect(__target);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView"); _unityActivity.Call<float>("ShowWebView", _rect); }));
            }
        }
    }
    /// <summary>
    /// Hides the web view through the activity's HideWebView method, on the UI thread.
    /// </summary>
    public static void HideWeb()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                _unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView"); _unityActivity.Call("HideWebView"); }));
            }
        }
    }
    /// <summary>
    /// Runs on the calling thread without runOnUiThread. It takes the Base64 image string from the
    /// web view's Render, and LoadImage resizes the texture to the decoded image.
    /// </summary>
    public static Texture2D RenderWeb()
    {
        Texture2D _web = new Texture2D(0, 0);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject _aar = _unityActivity.Get<AndroidJavaObject>("mMyWebView");
                _web.LoadImage(Convert.FromBase64String(_aar.Call<string>("Render")));
            }
        }
        return _web;
    }
    /// <summary>
    /// Converts density-independent pixels through the Java helper. Elsewhere the value comes back
    /// unchanged, as if the density were 1.
    /// </summary>
    public static int DipToPx(int __dip)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass _contextCls = new AndroidJavaClass(ConfigMain.GetPacketNameUnityPlayer()))
            {
                AndroidJavaObject _unityActivity = _contextCls.GetStatic<AndroidJavaObject>("currentActivity");
                using (AndroidJavaClass _toolCls = new AndroidJavaClass(ConfigMain.GetPacketName("opensomehot", "HotTask")))
                {
                    return _toolCls.CallStatic<int>("DipToPx", _unityActivity, __dip);
                }
            }
        }
        return __dip;
    }
    /// <summary>
    /// Appends __count upload descriptors from JsonDataBuilder.DynGetUploadAdd, named "uploadFile"
    /// + __exName + index (uploadFile0, uploadFile1 and so on), the same names ToTexturesWWWFrom
    /// uses for the same suffix.
    /// </summary>
    public static void ToTexturesPostData(List<JsonData> __postData, int __count, string __dir,int __cache,int __size,int __maxCount, string __autoSize = "w", string __exName = "")
    {
        for (int i = 0; i < __count; i++)
        {
            __postData.Add(JsonDataBuilder.DynGetUploadAdd(__cache, __size, __maxCount, __autoSize, "uploadFile" + __exName + i, __dir));
        }
    }
    /// <summary>
    /// Adds each texture as JPG data, scaled to width __size with the height following the aspect
    /// ratio. A __size of 0 or less sends the original pixels.
    /// </summary>
    public static void ToTexturesWWWFrom(WWWForm __form, Texture2D[] __textures,int __size, string __exName = "")
    {
        for (int i = 0; i < __textures.Length; i++)
        {
            Texture2D _scaled = Tools.ScaleTexture(__textures[i],__size);
            __form.AddBinaryData("uploadFile" + __exName + i, _scaled.EncodeToJPG(),"tmp_name");
            // ScaleTexture returns the source itself when no size is asked for, so only a newly
            // created texture is destroyed here and the caller's texture is left alone.
            if (_scaled != __textures[i])
            {
                GameObject.Destroy(_scaled);
            }
        }
    }
    /// <summary>
    /// True when the object's ToString text equals any listed value. Null and an empty list both
    /// give false.
    /// </summary>
    public static bool TestStringIn(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return false;
        }
        string _base = __base.ToString();
        for (int i = 0; i < __values.Length; i++)
        {
            if (_base == __values[i])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when the text equals none of the values. Unlike negating TestStringIn, a null object
    /// also gives false here.
    /// </summary>
    public static bool TestStringOut(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return false;
        }
        string _base = __base.ToString();
        for (int i = 0; i < __values.Length; i++)
        {
            if (_base == __values[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns the pair's value when its key is listed, otherwise default(T). __base must box a
    /// KeyValuePair&lt;string, T&gt; with exactly this T, or the cast throws InvalidCastException.
    /// </summary>
    public static T TestKeyValueIn<T>(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return default(T);
        }
        KeyValuePair<string, T> _base = (KeyValuePair<string,T>)__base;
        for (int i = 0; i < __values.Length; i++)
        {
            if (_base.Key == __values[i])
            {
                return _base.Value;
            }
        }
        return default(T);
    }
    /// <summary>
    /// The reverse of TestKeyValueIn: returns the value when the key is not listed, and default(T)
    /// when it is listed or __base is null.
    /// </summary>
    public static T TestKeyValueOut<T>(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return default(T);
        }
        KeyValuePair<string, T> _base = (KeyValuePair<string, T>)__base;
        for (int i = 0; i < __values.Length; i++)
        {
            if (_base.Key == __values[i])
            {
                return default(T);
            }
        }
        return _base.Value;
    }
    /// <summary>
    /// Checks the values in argument order and returns the entry for the first one present as a
    /// key, so the order of __values sets priority. Each key is cast to string.
    /// </summary>
    public static object TestDictionaryIn(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return null;
        }
        IDictionary _base = __base as IDictionary;
        for (int i = 0; i < __values.Length; i++)
        {
            foreach (object _key in _base.Keys)
            {
                if ((string)_key == __values[i])
                {
                    return _base[__values[i]];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the value of the first key, in the dictionary's enumeration order, whose text is not
    /// in __values. Gives null when every key is excluded or __base is null.
    /// </summary>
    public static object TestDictionaryOut(object __base, params string[] __values)
    {
        if (__base == null)
        {
            return null;
        }
        IDictionary _base = __base as IDictionary;
        foreach (object _key in _base.Keys)
        {
            if (TestStringOut(_key, __values))
            {
                return _base[_key];
            }
        }
        return null;
    }
    /// <summary>
    /// Spells a digit string in Chinese counting words, one leading digit per recursive call: the
    /// digit's word, the unit for the remaining length, then the rest. "105" gives 一百, then 零 for
    /// "05", then 五, making 一百零五. Only the top call passes __first, which turns "0" into 零 and
    /// writes 10-19 as 十二 rather than 一十二.
    /// </summary>
    public static string NumberToChineseCount(string __num,bool __first = false)
    {
        // int.Parse limits the input to int range and throws on non-digits or an empty string.
        int _num = int.Parse(__num);
        if (__first && _num == 0)
        {
            return "零";
        }
        String _sb = string.Empty;
        string _ch = __num.Substring(0, 1);
        switch (_ch)
        {
            case "1":
                _sb = (__first && __num.Length == 2) ? "" : "一";
                break;
            case "2":
                _sb = "二";
                break;
            case "3":
                _sb = "三";
                break;
            case "4":
                _sb = "四";
                break;
            case "5":
                _sb = "五";
                break;
            case "6":
                _sb = "六";
                break;
            case "7":
                _sb = "七";
                break;
            case "8":
                _sb = "八";
                break;
            case "9":
                _sb = "九";
                break;
            default:
                // A zero emits 零 only when the next digit is nonzero, so runs of zeros collapse.
                // An all-zero remainder emits nothing, so "100" ends in a call on "00" that
                // returns "" and gives 一百.
                _sb = (_num == 0 || __num[1] == '0') ? "" : "零";
                break;
        }
        if (__num.Length > 1)
        {
            if (_ch != "0")
            {
                // Above the ten-thousands place the units repeat: lengths 6 to 8 reuse 十, 百 and 千,
                // and their 万 is added when the recursion reaches the five-digit remainder.
                switch (__num.Length)
                {
                    case 2:
                    case 6:
                        _sb += "十";
                        break;
                    case 3:
                    case 7:
                        _sb += "百";
                        break;
                    case 4:
                    case 8:
                        _sb += "千";
                        break;
                    case 5:
                        _sb += "万";
                        break;
                    default:
                        break;
                }
            }
            else if (__num.Length == 5)
            {
                // A five-digit remainder that starts with 0 still needs 万 for the higher digits,
                // placed before any 零: "1005000" gives 一百, nothing for "005000", 万零 for "05000"
                // and then 五千, making 一百万零五千.
                _sb = "万" + _sb;
            }
            _sb += NumberToChineseCount(__num.Substring( 1, __num.Length - 1));
        }
        return _sb;
    }
    /// <summary>
    /// Scales each channel from 0-1 to 0-255 by truncation, in r, g, b, a order, so 0.5 gives 127.
    /// </summary>
    public static int[] ColorToArray255(Color __color)
    {
        return new int[] {(int)(__color.r*255), (int)(__color.g * 255), (int)(__color.b * 255), (int)(__color.a * 255) };
    }
    /// <summary>
    /// Drops the first five characters and the last one of an rgba(...) string.
    /// "rgba(255,128,0,0.5)" gives r 1, g about 0.502, b 0 and alpha 0.5, because only RGB are
    /// divided by 255. Anything that does not split into four parts gives opaque white, and parsing
    /// uses the current culture.
    /// </summary>
    public static Color WebStringToColor(string __webColor)
    {
        string[] _args = __webColor.Substring(5, __webColor.Length - 6).Split(',');
        if (_args.Length != 4)
        {
            return new Color(1,1,1,1);
        }
        return new Color(float.Parse(_args[0]) / 255,float.Parse(_args[1]) / 255,float.Parse(_args[2]) / 255,float.Parse(_args[3]));
    }
    /// <summary>
    /// Composites __color2 over __color1. The result alpha is a1 + a2 - a1*a2, and each channel is
    /// alpha-weighted and then divided by that alpha. Opaque red under half-transparent blue gives
    /// alpha 1 with r 0.5 and b 0.5.
    /// </summary>
    public static Color ColorBlend(Color __color1, Color __color2)
    {
        Func<float, float, float, float, float> _blend = (__a1,__a2,__c1,__c2) => 
        {
            // When both alphas are 0 the divisor would be 0, so the second colour's channel is
            // used instead.
            return (__a1 + __a2 == 0) ? __c2 : (float)((__c1 * __a1 * (1d - __a2) + __c2 * __a2) / (__a1 + __a2 - __a1 * __a2));
        };
        float _a1 = __color1.a;
        float _a2 = __color2.a;
        float _a = _a1 + _a2 - _a1 * _a2;
        float _r = _blend( _a1, _a2, __color1.r, __color2.r);
        float _g = _blend( _a1, _a2, __color1.g, __color2.g);
        float _b = _blend( _a1, _a2, __color1.b, __color2.b);
        return new Color(_r, _g, _b, _a);
    }
    /// <summary>
    /// Returns {x, y, width, height}. x and y are the rect's top-left corner in screen pixels
    /// divided by the screen size, with the origin at bottom-left. Width and height are the rect's
    /// size divided by ControllerMain's scaler width and height.
    /// </summary>
    public static float[] RectToScreenRect(RectTransform _rectTransform)
    {
        Vector2 _screenPos = RectTransformUtility.WorldToScreenPoint(ControllerMain.GetCamera(), _rectTransform.TransformPoint(-_rectTransform.rect.width * _rectTransform.pivot.x, _rectTransform.rect.height * (1 - _rectTransform.pivot.y), 1));
        return new float[] { _screenPos.x / Screen.width,_screenPos.y / Screen.height, _rectTransform.rect.width / ControllerMain.GetScalerWidth(), _rectTransform.rect.height / ControllerMain.GetScalerHeight() };
    }
    /// <summary>
    /// Copies the ids into a LitJson array. An empty input still gives a one-element array holding
    /// a fixed id, not an empty array.
    /// </summary>
    public static JsonData BuildOids(string[] __oids)
    {
        JsonData _jOids = new JsonData();
        if (__oids.Length == 0)
        {
            _jOids.Add("202001_0");
        }
        else
        {
            foreach (string _oid in __oids)
            {
                _jOids.Add(_oid);
            }
        }
        return _jOids;
    }
    /// <summary>
    /// Renders ControllerMain's camera once into an offscreen target scaled from the screen size,
    /// so a scale of 0.5 on 1920x1080 gives 960x540. The camera target and the active render
    /// texture are reset to null afterwards so later frames draw to the screen again.
    /// </summary>
    public static Texture2D RenderToTexture(float __scale = 1)
    {
        int _width = (int)(Screen.width * __scale);
        int _height = (int)(Screen.height * __scale);
        RenderTexture _rt = new RenderTexture(_width, _height, 24);
        Texture2D _render = new Texture2D(_width, _height);
        Camera _camera = ControllerMain.GetCamera();
        _camera.targetTexture = _rt;
        _camera.Render();
        // ReadPixels reads from whichever render texture is active, so this must be set before the
        // read.
        RenderTexture.active = _rt;
        _render.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
        _camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(_rt);
        return _render;
    }
    /// <summary>
    /// Encodes the text as a 256x256 QR code with zero margin and a UTF-8 character set.
    /// SetPixels32 needs exactly 256*256 pixels, which matches the writer's size options.
    /// </summary>
    public static Texture2D BuildCodeTexture(string __text)
    {
        BarcodeWriter _bw = new BarcodeWriter();
        _bw.Options = new ZXing.Common.EncodingOptions();
        _bw.Options.Height = 256;
        _bw.Options.Width = 256;
        _bw.Options.Margin = 0;
        _bw.Options.Hints.Add(ZXing.EncodeHintType.CHARACTER_SET, "UTF-8");
        _bw.Format = BarcodeFormat.QR_CODE;
        Color32[] _c = _bw.Write(__text);
        Texture2D _tex = new Texture2D(256, 256);
        _tex.SetPixels32(_c);
        _tex.Apply();
        return _tex;
    }
    /// <summary>
    /// Decodes the Base64 and lets LoadImage size the texture from the image data. Malformed Base64
    /// throws FormatException.
    /// </summary>
    public static Texture2D BuildByte64Texture(string __base64)
    {
        byte[] _dat = Convert.FromBase64String(__base64);
        Texture2D _tex = new Texture2D(0, 0);
        _tex.LoadImage(_dat);
        return _tex;
    }
    /// <summary>
    /// AES in ECB mode with PKCS7 padding, returning Base64. The key is the UTF-8 bytes of __key,
    /// which must come to 16, 24 or 32 bytes, or setting Key throws.
    /// </summary>
    public static string AesEncrypt(string __str, string __key)
    {
        Byte[] _toEncryptArray = Encoding.UTF8.GetBytes(__str);
        RijndaelManaged _rm = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(__key), Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 }; 
        ICryptoTransform _cTransform = _rm.CreateEncryptor();
        Byte[] _resultArray = _cTransform.TransformFinalBlock(_toEncryptArray, 0, _toEncryptArray.Length);
        return Convert.ToBase64String(_resultArray, 0, _resultArray.Length);
    }
    /// <summary>
    /// Shuffles in place by giving each element a random byte and sorting the array by those keys
    /// with Array.Sort(keys, items).
    /// </summary>
    public static void RandSortArray<T>(T[] __list)
    {
        byte[] _keys = new byte[__list.Length];
        System.Random rd = new System.Random();
        rd.NextBytes(_keys);
        Array.Sort(_keys, __list);
    }
    /// <summary>
    /// Great-circle distance in metres by the haversine formula with radius 6378137, computed in
    /// float precision from degree inputs. Points one degree of latitude apart give about 111,319
    /// m.
    /// </summary>
    public static double GetDistance(double __lat1, double __lng1, double __lat2, double __lng2)
    {
        float _radLat1 = (float)(__lat1 * Mathf.PI / 180.0);
        float _radLng1 = (float)(__lng1 * Mathf.PI / 180.0);
        float _radLat2 = (float)(__lat2 * Mathf.PI / 180.0);
        float _radLng2 = (float)(__lng2 * Mathf.PI / 180.0);
        return Mathf.Asin(Mathf.Sqrt(Mathf.Pow(Mathf.Sin((_radLat1 - _radLat2) / 2), 2) + Mathf.Cos(_radLat1) * Mathf.Cos(_radLat2) * Mathf.Pow(Mathf.Sin((_radLng1 - _radLng2) / 2), 2))) * 2 * 6378137.0f;
    }
    /// <summary>
    /// Runs only the action for the current platform. A null action for that platform means nothing
    /// runs, and the editor and desktop players fall through to __other.
    /// </summary>
    public static void PlatformCall(Action __ios, Action __android, Action __other = null)
    {
        if( Application.platform == RuntimePlatform.Android)
        {
            if (__android != null)
            {
                __android();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (__ios != null)
            {
                __ios();
            }
        }
        else
        {
            if (__other != null)
            {
                __other();
            }
        }
    }
}
