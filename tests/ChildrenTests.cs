using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("App")]
public class ChildrenTests
{
    public ChildrenTests(App __app) { }

    /// <summary>Opens the Children tab as its bottom-nav button does and waits for the batch answer.</summary>
    private static PageChildren Open()
    {
        ControllerBottomNav.SwitchTo("Children");
        App.Until(() => App.Page<PageChildren>() is PageChildren _page && _page.m_childrenCount.text != "" && App.Page<PageExam>() == null);
        return App.Page<PageChildren>();
    }

    [Fact]
    public void ChildrenTabShowsTheInviteFiguresAndItsButtonsWork()
    {
        var _page = Open();
        Assert.Equal("0人", _page.m_childrenCount.text);
        Assert.Equal("0邀请币", _page.m_childrenGold.text);
        Assert.StartsWith("我的金币：", _page.m_gold.text);
        Assert.Contains("1、每邀请5名好友进入平台，并至少答对1题，每题收入提升10%金币。", App.Screen());
        Assert.Contains("您可获得1邀请币奖励。好友每邀请1名好友进入平台，并至少答对20题，您又可获得0.5邀请币奖励。", App.Screen());
        Assert.Contains("您还可获得0.2邀请币奖励。", App.Screen());

        _page.m_hongbao.onClick.Invoke();
        App.Frames(2);
        Assert.Single(App.All<FrontHongbaoBox>());
        ControllerMain.BackMenu();
        App.Until(() => !ControllerFrontBar.IsShow());

        _page.m_task.onClick.Invoke();
        App.Until(() => App.Page<PageTaskList>() != null && App.Page<PageChildren>() == null);
        ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => App.Page<PageExam>() != null && App.Page<PageTaskList>() == null);
    }

    [Fact]
    public void ShareLinkListsTheLinkSharesAndOpensTheWechatBox()
    {
        var _page = Open();
        App.Until(() => _page.m_shareLink.init);
        _page.m_shareLink.target.onClick.Invoke();
        App.Frames(2);
        var _items = App.All<ItemShareArrayBoxList>().ToList();
        Assert.Equal(new[] { "2", "4", "5" }, _items.Select(_i => _i.ID).OrderBy(_i => _i));
        Assert.Contains("我在大咖答题赚了...", App.Screen());
        Assert.Contains("挑战你的知识面", App.Screen());
        App.Until(() => _items.All(_i => _i.GetPic().width == 64));

        _items.First(_i => _i.ID == "4").GetComponent<Button>().onClick.Invoke();
        App.Frames(2);
        Assert.Empty(App.All<ItemShareArrayBoxList>());
        var _box = Assert.Single(App.All<FrontShareBox>());
        _box.m_weixinFri.onClick.Invoke();
        App.Until(() => !ControllerFrontBar.IsShow());

        ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => App.Page<PageExam>() != null && App.Page<PageChildren>() == null);
    }

    /// <summary>Taps a button from its Update, as the event system delivers a tap: after the frame's Start calls.</summary>
    private class Tap : MonoBehaviour
    {
        public Button m_button;
        void Update() { m_button?.onClick.Invoke(); m_button = null; }
    }

    [Fact]
    public void SharePosterDrawsTheQrCodeSavesA1000PixelWideJpgAndKeepsItsClearTopBar()
    {
        var _page = Open();
        App.Until(() => _page.m_sharePic.init);
        _page.m_sharePic.target.onClick.Invoke();
        var _poster = App.Page<PageShareLink>();
        var _tap = new GameObject().AddComponent<Tap>();
        _tap.m_button = _poster.m_submit.save;
        App.Frames(1);
        Assert.Contains("海报加载中，请稍后", App.Screen());
        Object.Destroy(_tap.gameObject);

        Assert.Equal(new Color(110 / 255f, 16 / 255f, 233 / 255f, 1), _poster.GetComponent<Image>().color);
        var _code = (Texture2D)_poster.m_code.texture;
        Assert.Equal((256, 256), (_code.width, _code.height));
        var _shades = Enumerable.Range(0, 256 * 256).Select(_i => _code.GetPixel(_i % 256, _i / 256).r).Distinct();
        Assert.Equal(new[] { 0f, 1f }, _shades.OrderBy(_s => _s));
        var _gray = Enumerable.Range(0, 256 * 256).Select(_i => (byte)(_code.GetPixel(_i % 256, 255 - _i / 256).r * 255)).ToArray();
        var _hints = new System.Collections.Generic.Dictionary<ZXing.DecodeHintType, object> { [ZXing.DecodeHintType.PURE_BARCODE] = true };
        var _read = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(new ZXing.RGBLuminanceSource(_gray, 256, 256, ZXing.RGBLuminanceSource.BitmapFormat.Gray8))), _hints);
        Assert.Equal(ConfigMain.GetAutoPageUrl("download", ""), _read.Text);
        App.Until(() => _poster.m_image.texture.width == 90 && !ControllerMain.IsFateIning());

        Assert.Equal(0f, ControllerTopNav.GetBarColor().a);
        string _folder = Path.Combine(Application.persistentDataPath, "data");
        var _before = Directory.GetFiles(_folder, "IMG_*.jpg");
        _poster.m_submit.save.onClick.Invoke();
        Assert.Contains("图片已保存", App.Screen());
        string _saved = Assert.Single(Directory.GetFiles(_folder, "IMG_*.jpg").Except(_before));
        var _image = new Texture2D(2, 2);
        Assert.True(_image.LoadImage(File.ReadAllBytes(_saved)));
        Assert.Equal(1000, _image.width);
        Assert.Equal(0f, ControllerTopNav.GetBarColor().a);

        _poster.m_submit.share.onClick.Invoke();
        App.Frames(2);
        Assert.Single(App.All<FrontShareBox>()).m_weixinFri.onClick.Invoke();
        App.Until(() => !ControllerFrontBar.IsShow());
        Assert.Equal(0f, ControllerTopNav.GetBarColor().a);

        ControllerMain.BackMenu();
        App.Until(() => App.Page<PageShareLink>() == null);
        ControllerBottomNav.SwitchTo("Exam");
        App.Until(() => App.Page<PageExam>() != null && App.Page<PageChildren>() == null);
    }
}
