using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

using LitJson;
using System.Collections.Generic;

public class PageCheckPhone : MonoBehaviourEx
{
    public interface IPageCheckPhone
    {
        void CheckPhoneLink();
    }

    [System.Serializable]
    public struct CodeStr
    {
        public InputField value;
        [HideInInspector]
        public string code;
        public Button submit;
    }

    public InputField m_phone;
    public CodeStr m_code;
    public Button m_submit;
    public Button m_note;

    bool m_sendCodeEn;

    void Start()
    {
        ControllerTopNav.SetTitle("绑定手机");

        m_note.onClick.AddListener(()=>{
            ControllerMain.PushCanvas("Note", null, PageBack);
        });

        m_code.submit.onClick.AddListener(()=>{
            string _phone = m_phone.text;
            if(!Tools.PhoneNumberCheck(_phone))
            {
                ControllerToast.Show("请填写有效手机号", 1.5f); return;
            }

            if(m_sendCodeEn == false)
            {
                ControllerToast.Show("请勿频繁操作，您的短信验证码一小时内有效", 1.5f); return;
            }

            var req = JsonDataBuilder.DynGetDataSendCode(_phone);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisSendCodeData(__json[0]);
            }, PostType.Comd);
        });

        m_submit.onClick.AddListener(()=>{
            string _phone = m_phone.text;
            string _code = m_code.value.text;
            if(!Tools.PhoneNumberCheck(_phone))
            {
                ControllerToast.Show("请填写有效手机号", 1.5f); return;
            }

            if(!Tools.PhoneCodeCheck(_phone, _code, m_code.code))
            {
                ControllerToast.Show("验证码有误", 1.5f); return;
            }
            
            var req = JsonDataBuilder.DynGetDataEditMyPhone(_phone, _code);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisEditMyPhoneData(__json[0]);
            }, PostType.Comd);
        });
        BeginPostMessage();
    }

    void Update()
    {

    }

    void Awake()
    {
        m_code.code = "";
    }

    IEnumerator PageBack(GameObject __obj)
    {
        yield return new WaitForEndOfFrame();
    }

    void AnalysisMineData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        var _info = __json.Get<DecodeJson>("list").Get<DecodeJson>(0);
        SetSendCodeEn(int.Parse(_info.Get<string>("phone_code_count")),
                        _info.Get<string>("phone_code_date"),
                        _info.Get<string>("phone_code_time"));
        m_code.code = _info.Get<string>("phone_code");
    }

    void AnalysisSendCodeData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        ControllerToast.Show("短信发送成功", 1.5f); 
        JsonDataBuilder.CleanBuffer(JsonDataBuilder.LazyType.GetMineAdmin, JsonDataBuilder.CleanType.Max);
        ReloadMine();
    }

    void AnalysisEditMyPhoneData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        ControllerToast.Show("手机绑定成功", 1.5f);

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetMineAdmin,
            JsonDataBuilder.CleanType.Max);
            
        var allSub =
            ControllerMain.GetInterfaceBackData<IPageCheckPhone>();
        foreach (var i in allSub)
        {
            i.CheckPhoneLink();
        }

        ControllerMain.PopCanvas();
    }

    /// ///////////////////////////////////////////////////////////////////////

    void ReloadMine()
    {
        Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin }, null, (DecodeJson[] __json)=>{
            AnalysisMineData(__json[0]);
        });
    }

    void BeginPostMessage()
    {
        Post(
            new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.GetMineAdmin },
            null, 
            (DecodeJson[] __json)=>{
                AnalysisMineData(__json[0]);
            });
    }

    void SetSendCodeEn(int __count, string __sendPhoneDate, string __timeStampStr)
    {
        //    60秒（第1次）5分钟（第2次）10分钟（第3次）30分钟（第4次)1小时（第5次以上3次）

        if(__sendPhoneDate != string.Format("{0:yyyyMMdd}", System.DateTime.Now))
        {
            __count = 0;
        }

        System.DateTime sendTime = Tools.TimeStringToDay(__timeStampStr);
        int waitSec = 0;
        switch (__count)
        {
            case 0:
                waitSec = 0;
                break;
            case 1:
                waitSec = 60;
                break;
            case 2:
                waitSec = 300;
                break;
            case 3:
                waitSec = 600;
                break;
            case 4:
                waitSec = 1800;
                break;
            default:
                waitSec = 3600;
                break;
        }
        m_sendCodeEn = (System.DateTime.Now - sendTime).TotalSeconds > waitSec;
    }
}
