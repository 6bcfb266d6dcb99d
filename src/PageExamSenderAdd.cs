using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using LitJson;

public class PageExamSenderAdd : MonoBehaviourEx
{
    public InputField m_title;
    public InputField m_right;
    public InputField m_wrong;
    public Button m_submit;

    void Start()
    {
        ControllerTopNav.SetTitle("我来出题");

        m_submit.onClick.AddListener(()=>{
            string _title = m_title.text;
            string _right = m_right.text;
            string _wrong = m_wrong.text;
            if(_title == "")
            {
                ControllerToast.Show("请填写题目", 1.5f); return;
            }

            if(_right == "")
            {
                ControllerToast.Show("请填写正确答案", 1.5f); return;
            }

            if(_wrong == "")
            {
                ControllerToast.Show("请填写错误答案", 1.5f); return;
            }

            var req = JsonDataBuilder.DynGetExamSenderAdd(_title, _right, _wrong);
            Post(new JsonDataBuilder.LazyType[]{ JsonDataBuilder.LazyType.Dyn }, new JsonData[]{ req }, (DecodeJson[] __json)=>{
                AnalysisExamSenderAddData(__json[0]);
            }, PostType.Comd);
        });
    }

    void Update()
    {

    }

    void AnalysisExamSenderAddData(DecodeJson __json)
    {
        if (__json == null)
        {
            return;
        }

        ControllerToast.Show("提交成功，等待审核", 1.5f);

        JsonDataBuilder.CleanBuffer(
            JsonDataBuilder.LazyType.GetMineExamSenderListBase,
            JsonDataBuilder.CleanType.Max);

        ControllerMain.PopCanvas();
    }
}
