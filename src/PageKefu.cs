using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using LitJson;

public class PageKefu : MonoBehaviourEx
{
    public InputField m_linkman;
    public InputField m_phone;
    public InputField m_wechat;
    public InputField m_dowhat;
    public Button m_submit;

    void Start()
    {
        ControllerTopNav.SetTitle("意见反馈");

        m_submit.onClick.AddListener(()=>{
            string _linkman = m_linkman.text;
            string _phone = m_phone.text;
            string _wechat = m_wechat.text;
            string _dowhat = m_dowhat.text;
            if(_linkman == "")
            {
                ControllerToast.Show("请填写联系人", 1.5f); return;
            }

            if(!Tools.PhoneNumberCheck(_phone))
            {
                ControllerToast.Show("请填写有效手机号", 1.5f); return;
            }

            if(_wechat == "")
            {
                ControllerToast.Show("请填写微信号", 1.5f); return;
            }

            if(_dowhat == "")
            {
                ControllerToast.Show("请填写反馈内容", 1.5f); return;
            }

            var req = JsonDataBuilder.DynGetAskMeNoteAdd(_linkman, _phone, _wechat, _dowhat);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisAskMeNoteAddData(__json[0]);
            }, PostType.Comd);
        });
    }

    void Update()
    {

    }

    void AnalysisAskMeNoteAddData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        ControllerToast.Show("提交成功，感谢您的反馈", 1.5f);

        ControllerMain.PopCanvas();
    }
}
