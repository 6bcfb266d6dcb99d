/*
 * Shows a share poster made of a remote image, a background colour from share list data and a code
 * texture built from the download page URL. Save and share both refuse until the image has loaded.
 * Each hides the buttons and overlays, renders the screen to a texture and restores them, then
 * either saves a cropped JPG or sends the JPG to WeChat. The capture texture is destroyed right
 * after use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;

public class PageShareLink : MonoBehaviourEx {
  [Serializable]
  public struct SubmitStr{
    /// <summary>
    /// target1 is hidden during capture so the buttons are absent from the image.
    /// </summary>
    public GameObject target1;
    public GameObject target2;
    public Button save;
    public Button share;
  }

    public RectTransform m_canvas;
    public RawImage m_code;
    public RawImage m_image;
    public SubmitStr m_submit;

    /// <summary>
    /// Set only when the poster image arrives; Awake resets it to false.
    /// </summary>
    private bool m_picLoad;
    private string m_sid;

    void Start () {
        ControllerTopNav.SetTitle("分享海报");

        m_submit.save.onClick.AddListener(delegate(){
            if(!m_picLoad){
                ControllerToast.Show("海报加载中，请稍后", 1.5f, null);
                return;
            }

            SetOtherBox(false);
            Texture2D __capture = Tools.RenderToTexture(1.0f);
            SetOtherBox(true);

            // The capture is cropped to m_canvas's screen rect before it is saved as jpg.
            Tools.SaveImage(Tools.ScaleTexture(__capture,1000,0,Tools.RectToScreenRect(m_canvas)),
            delegate(string __url){
                ControllerToast.Show("图片已保存", 1.5f, null);
            },"jpg");
            Destroy(__capture);
        });

        m_submit.share.onClick.AddListener(delegate(){
            if(!m_picLoad){
                ControllerToast.Show("海报加载中，请稍后", 1.5f, null);
                return;
            }

            ControllerFrontBar.Show("ShareBox",0,delegate(GameObject __obj){
                FrontShareBox __fshareBox = __obj.GetComponent<FrontShareBox>();
                __fshareBox.SetWeixinCirAction(delegate(){
                    SetOtherBox(false);
                    Texture2D __capture = Tools.RenderToTexture(1.0f);
                    SetOtherBox(true);

                    // The capture is encoded before it is destroyed, and the texture at
                    // Image/<GetWebNo()> is passed with it.
                    WeixinShareImage(1,"",__capture.EncodeToJPG(),Resources.Load<Texture2D>("Image/" + ConfigMain.GetWebNo()));
                    Destroy(__capture);
                });

                __fshareBox.SetWeixinFriAction(delegate(){
                    SetOtherBox(false);
                    Texture2D __capture = Tools.RenderToTexture(1.0f);
                    SetOtherBox(true);

                    WeixinShareImage(0,"",__capture.EncodeToJPG(),Resources.Load<Texture2D>("Image/" + ConfigMain.GetWebNo()));
                    Destroy(__capture);
                });
            },null,true,0.3f);  
            
        });

        m_code.texture = Tools.BuildCodeTexture(ConfigMain.GetAutoPageUrl("download",""));
    }
    
    void Update () {
    
    }


    void Awake()
    {
        m_picLoad = false;
    }

    /// <summary>
    /// SetOtherBox(true) restores this transition after a capture.
    /// </summary>
    public override ControllerTopNav.Transition GetXType(){
        return ControllerTopNav.Transition.NoBarLight;
    }


    public void SetID(string __id){
        m_sid = __id;
    }

    /// <summary>
    /// Expects _f["title/"].dat to be a list whose first name builds the path
    /// temp_share/&lt;id&gt;/title/s/&lt;name&gt;.
    /// </summary>
    public void SetShareListData(DecodeJson __data){
        
        DecodeJson __list = __data.Get<DecodeJson>("_f").Get<DecodeJson>("title/").Get<DecodeJson>("dat");
        SetImage(ConfigMain.GetWebOtherFile("temp_share/" + __data.Get<string>("id") + "/title/s/" + __list.Get<string>(0)));
        SetCanvasColor(Tools.WebStringToColor(__data.Get<string>("pic_color")));
    }


    /// <summary>
    /// false hides target1, switches the top bar to Hide and closes toast and front bar. true shows
    /// target1 and restores GetXType, but the toast and front bar stay closed.
    /// </summary>
    private void SetOtherBox(bool __enable){
        if(!__enable){
            m_submit.target1.SetActive(false);

            ControllerTopNav.SetXTypeTemp(ControllerTopNav.Transition.Hide);
            ControllerToast.Hide();
            ControllerFrontBar.Hide();

            return;
        }

        m_submit.target1.SetActive(true);

        ControllerTopNav.SetXTypeTemp(GetXType());
    }

    private void SetImage(string __url){
        StartCoroutine(HttpLoad.DynImage(__url,delegate(Texture __texture) {
            // Aspect ratio is width / height, e.g. 750 × 1334 gives about 0.562.
            m_image.GetComponent<AspectRatioFitter>().aspectRatio = (__texture.width * 1.0f) / __texture.height;
            m_image.texture = __texture;
            m_picLoad = true;
        },3600));
    }

    private void SetCanvasColor(Color __color){
        GetComponent<Image>().color = __color;
    }


}
