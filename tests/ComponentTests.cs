using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

/// <summary>The UI components the pages' prefabs carry, each hosted under the root canvas.</summary>
[Collection("App")]
public class ComponentTests : IDisposable
{
    readonly RectTransform m_root = Box(null, 1080, 1920);
    public ComponentTests(App __app) { }
    public void Dispose() { GameObject.Destroy(m_root.gameObject); App.Frames(1); }

    // A rect anchored and pivoted at its top-left corner.
    static RectTransform Box(Transform __parent, float __w, float __h, float __x = 0, float __y = 0)
    {
        var _rect = (RectTransform)new GameObject().transform;
        _rect.SetParent(__parent ?? App.Current.Main.transform, false);
        _rect.anchorMin = _rect.anchorMax = _rect.pivot = new Vector2(0, 1);
        (_rect.sizeDelta, _rect.anchoredPosition) = (new Vector2(__w, __h), new Vector2(__x, __y));
        return _rect;
    }

    static T Add<T>(Component __at, Action<T> __set = null) where T : Component
    {
        var _c = __at.gameObject.AddComponent<T>();
        __set?.Invoke(_c);
        return _c;
    }

    // A drag by these x,y steps, given to the object's drag handlers as the event system does.
    static void Drag(Component __at, params float[] __steps)
    {
        var _data = new PointerEventData(null);
        foreach (var _h in __at.GetComponents<IBeginDragHandler>()) _h.OnBeginDrag(_data);
        for (int i = 0; i < __steps.Length; i += 2)
        {
            _data.delta = new Vector2(__steps[i], __steps[i + 1]);
            _data.position += _data.delta;
            foreach (var _h in __at.GetComponents<IDragHandler>()) _h.OnDrag(_data);
        }
        foreach (var _h in __at.GetComponents<IEndDragHandler>()) _h.OnEndDrag(_data);
    }

    // A vertical list on this object; gives its content.
    static RectTransform List(Transform __at, float __view, float __content)
    {
        var _scroll = Add<ScrollRect>(__at, _s => _s.viewport = Box(__at, 600, __view));
        return _scroll.content = Box(_scroll.viewport, 600, __content);
    }

    [Fact]
    public void LayoutReachesItsTargets()
    {
        var (_box, _flex, _below, _case) = (Box(m_root, 500, 100), Box(m_root, 1, 1, 0, -120), Box(m_root, 1, 1), Box(m_root, 1, 200));
        var _target = Box(_box, 200, 120, 40, -300);
        Add<AutoHeight>(_box, _c => (_c.m_auto, _c.m_target, _c.m_baseHeight) = (true, _target, 20));
        Add<AutoWidth>(_box, _c => (_c.m_auto, _c.m_target, _c.m_baseWidth) = (true, _target, 10));
        Add<FlexHeight>(_flex, _c => (_c.m_auto, _c.m_target) = (true, Box(m_root, 1, 800)));
        Add<LayoutToBottom>(_below, _c => (_c.m_auto, _c.m_target, _c.m_faraway) = (true, Box(m_root, 1, 120, 0, -50), 10));
        Add<LayoutCaseHeight>(_case, _c => (_c.m_auto, _c.m_rat) = (true, 0.5f));
        var _grid = Add<GridLayoutGroup>(Box(m_root, 1000, 1), _g => (_g.padding, _g.spacing, _g.constraintCount) = (new RectOffset { left = 20, right = 20 }, new Vector2(10, 0), 3));
        Add<GridFixable>(_grid, _c => (_c.m_auto, _c.m_whRat) = (true, 0.75f));
        App.Frames(1);
        Assert.Equal((250f, 440f, 680f, -180f, -100f), (_box.rect.width, _box.rect.height, _flex.rect.height, _below.anchoredPosition.y, _case.anchoredPosition.y));
        Assert.Equal((313.33f, 417.78f), (MathF.Round(_grid.cellSize.x, 2), MathF.Round(_grid.cellSize.y, 2)));
        // Recomputed only when an input changes by over 0.01.
        _box.sizeDelta = new Vector2(250, 10);
        _target.anchoredPosition += new Vector2(0, -0.005f);
        App.Frames(1);
        Assert.Equal(10, _box.rect.height);
        _target.anchoredPosition += new Vector2(0, -50);
        App.Frames(1);
        Assert.Equal(490, _box.rect.height, 1);
        // A floating one rises by what passes its float height, and goes back once it fits.
        var _float = Box(m_root, 500, 100);
        var _inside = Box(_float, 10, 100, 0, -300);
        Add<AutoHeight>(_float, _c => (_c.m_auto, _c.m_float, _c.m_target, _c.m_floatHeight) = (true, true, _inside, 300));
        App.Frames(1);
        Assert.Equal(100, _float.anchoredPosition.y);
        _inside.anchoredPosition = new Vector2(0, -100);
        App.Frames(1);
        Assert.Equal(0, _float.anchoredPosition.y);
    }

    [Fact]
    public void TextFitKeepsClosingMarksOffTheStartOfALine()
    {
        var _text = Add<Text>(Box(m_root, 100, 40), _t => (_t.fontSize, _t.text) = (20, "abcde。fg，。kl"));
        Add<TextFit>(_text).m_auto = true;
        App.Frames(6);
        Assert.Equal("abcd\r\ne。f\r\ng，。kl", _text.text);
        // A mark that opens the text stays, and the rest is fitted all the same.
        var _opening = Add<Text>(Box(m_root, 100, 40), _t => (_t.fontSize, _t.text) = (20, "：abcd。fg"));
        Add<TextFit>(_opening).m_auto = true;
        App.Frames(6);
        Assert.Equal("：abc\r\nd。fg", _opening.text);
    }

    [Fact]
    public void WithBorderDrawsItsEdgesUnlessDisabledBeforeStart()
    {
        var _box = Box(m_root, 300, 100);
        Add<WithBorder>(_box, _c => (_c.m_initInStart, _c.m_transition, _c.m_size, _c.m_colorIndex) = (true, WithBorder.Transition.TopAndBottom, 2, 1));
        var _none = Add<WithBorder>(Box(m_root, 1, 1), _c => _c.m_initInStart = true);
        _none.SetBorderEnable(false);
        App.Frames(1);
        var (_top, _bottom) = ((RectTransform)_box.GetChild(0), (RectTransform)_box.GetChild(1));
        Assert.Equal((0, 300f, 2f, 0f, -100f), (_none.transform.childCount, _top.rect.width, _top.rect.height * _top.localScale.y, _top.localPosition.y, _bottom.localPosition.y));
        Assert.Equal(new Color(0.97f, 0.05f, 0.05f, 0.8f), _bottom.GetComponent<Image>().color);
    }

    [Fact]
    public void GlobalStateThemesItsGraphicsInAwake()
    {
        var _box = Box(m_root, 100, 100);
        _box.gameObject.SetActive(false);
        var _image = Add<ProceduralImage>(_box, _i => _i.BorderWidth = 4);
        Add<ProceduralImageHelper>(_box);
        Add<GlobalState>(_box, _c => _c.m_proceduralDef = new GlobalState.ColorStr { en = true, inx = 1, xap = 0.3f });
        _box.gameObject.SetActive(true);
        App.Frames(1);
        Assert.Equal((new Color(0.97f, 0.05f, 0.05f, 0.7f), 4f), (_image.color, _image.BorderWidth));
    }

    [Fact]
    public void RawImagesTakeTheirSizeFromTheTexturesAspect()
    {
        RectTransform Image<T>(int __width, Action<T> __set) where T : Component
        {
            var _rect = Box(Box(m_root, 800, 300), 1, 1);
            Add<RawImage>(_rect).texture = new Texture2D(__width, 300 - __width);
            Add(_rect, __set);
            return _rect;
        }
        var _auto = Image<RawImageAutoSize>(200, _c => _c.m_auto = true);
        var _fit = Image<RawImageFitInBox>(200, _c => (_c.m_auto, _c.m_rect) = (true, new Vector2(400, 300)));
        var _high = Image<RawImageMonoHeight>(200, _c => (_c.m_auto, _c.m_rayHeight) = (true, 500));
        var _wide = Image<RawImageMonoWidth>(100, _c => (_c.m_auto, _c.m_rayWidth) = (true, 250));
        App.Frames(1);
        Assert.Equal((new Vector2(600, 300), new Vector2(400, 200)), (_auto.rect.size, _fit.rect.size));
        Assert.Equal((new Vector2(800, 400), -50f, new Vector2(150, 300), 50f), (_high.rect.size, _high.anchoredPosition.y, _wide.rect.size, _wide.anchoredPosition.x));
    }

    [Fact]
    public void DynImageLoadsTheServersImageAndCachesItInTwoMaps()
    {
        string _url = ConfigMain.GetWebDataFile("1/head.jpg?n=");
        Texture _loaded = null;
        int _done = 0, _failed = 0;
        IEnumerator Count(IEnumerator __load) { yield return __load; _done++; }
        bool Cached() { bool _hit = false; HttpLoad.DynImage(_url + 0, _t => _hit = _t == _loaded).MoveNext(); return _hit; }
        App.Current.Main.StartCoroutine(HttpLoad.DynImage(_url.Replace("head", "none"), _t => _failed++));
        // The map that took the image answers until the second swap after it.
        for (int i = 0; i < 203; ++i)
        {
            App.Current.Main.StartCoroutine(Count(HttpLoad.DynImage(_url + i, _t => _loaded ??= _t)));
            if (i % 101 > 0) continue;
            App.Until(() => _done == i + 1);
            Assert.Equal((64, 0, i < 202), (_loaded.height, _failed, Cached()));
        }
    }

    [Fact]
    public void ScrollRectHelperRunsTheEndActionsOnceARelease()
    {
        var _outer = List(Box(m_root, 600, 800), 800, 3000);
        var _list = Box(_outer, 600, 600);
        var _content = List(_list, 600, 1000);
        int _bottom = 0, _top = 0;
        var _helper = Add<ScrollRectHelper>(_list, _c => (_c.m_auto, _c.m_happenHeight, _c.m_tappenHeight, _c.m_tb, _c.m_waitFor, _c.m_parent) = (true, 50, 30, new Vector2(100, 100), 1, _outer.GetComponentInParent<ScrollRect>()));
        _helper.SetToBottom(() => _bottom++);
        _helper.SetToTop(() => _top++);
        App.Frames(1);
        Drag(_list, 0, 300, 0, 300);
        Drag(_list, 0, 1);
        Assert.Equal((500f, 601f, 1), (_content.anchoredPosition.y, _outer.anchoredPosition.y, _bottom));
        _helper.FastStart();
        Drag(_list, 0, 1);
        Drag(_list, 0, -700);
        Drag(_list, 0, -1);
        App.Frames(61);
        Drag(_list, 0, -1);
        Assert.Equal((2, 2, -100f), (_bottom, _top, _content.anchoredPosition.y));
    }

    [Fact]
    public void LazyLoadLoadsWhatEntersTheView()
    {
        var _content = List(m_root, 1920, 3000);
        var _loaded = new HashSet<GameObject>();
        var _lazy = Add<LazyLoad>(m_root, _c => _c.m_lazy = 3);
        _lazy.SetLoad(_o => _loaded.Add(_o));
        for (int i = 0; i < 5; ++i) _lazy.Add(Box(_content, 600, 600, 0, -600 * i - 300).gameObject);
        foreach (RectTransform _item in _content) _item.pivot = new Vector2(0, 0.5f);
        _lazy.StartTask();
        App.Frames(5);
        Assert.Equal(4, _loaded.Count);
        Drag(m_root, 0, 700);
        App.Frames(5);
        Assert.Equal(5, _loaded.Count);
    }

    // Starts a carousel; its scroll area's blank prefab gets the horizontal list it carries.
    static RectTransform Carousel(Component __host)
    {
        var _area = Resources.Load<GameObject>("Extra/ScrollWaptContent").GetComponent<ScrollRectCell>();
        _area.content ??= Box(_area.transform, 0, 0);
        App.Frames(1);
        return __host.GetComponentInChildren<ScrollRectCell>().content;
    }

    [Fact]
    public void SwiperLoopsThroughItsImagesAndPlaysByItself()
    {
        var _images = new[] { new Texture2D(1, 1), new Texture2D(2, 2), new Texture2D(3, 3) };
        Texture _shown = null;
        var _swiper = Add<Swiper>(Box(m_root, 400, 300), _c => (_c.m_auto, _c.m_viewPort, _c.m_imagesBase, _c.m_autoSwp) = (true, (RectTransform)_c.transform, _images, new Swiper.AutoSwpStr { enable = true, time = 1 }));
        _swiper.SetChange((_o, _i) => _shown = _o.GetComponent<ItemSwiperList>().m_picture.texture);
        var _content = Carousel(_swiper);
        App.Frames(1);
        // Slides: a copy of the last image, the images, a copy of the first.
        Assert.Equal((_images[0], _images[2], -400f, 2000f, 300f), (_shown, _content.GetChild(0).GetComponent<ItemSwiperList>().m_picture.texture, _content.anchoredPosition.x, _content.rect.width, _content.rect.height));
        App.Until(() => _shown == _images[2] && _content.anchoredPosition.x == -1200);
        App.Until(() => _shown == _images[0] && _content.anchoredPosition.x == -400);
        // One that starts with no images shows the first one pushed.
        int _at = -1;
        var _empty = Add<Swiper>(Box(m_root, 400, 300), _c => (_c.m_auto, _c.m_viewPort, _c.m_imagesBase) = (true, (RectTransform)_c.transform, new Texture2D[0]));
        _empty.SetChange((_o, _i) => _at = _i);
        var _slides = Carousel(_empty);
        App.Frames(2);
        _empty.PushImage(_images[1]);
        App.Frames(2);
        Assert.Equal((1, -400f), (_at, _slides.anchoredPosition.x));
    }

    [Fact]
    public void TabBarAndPictureLookTurnPages()
    {
        int _tab = -1, _picture = -1;
        var _outer = List(m_root, 1920, 3000);
        var _bar = Add<TabBar>(Box(_outer, 400, 300), _c => (_c.m_auto, _c.m_viewPort, _c.m_vScrollRect) = (true, (RectTransform)_c.transform, m_root.GetComponent<ScrollRect>()));
        var _look = Add<PictureLook>(Box(_outer, 400, 300), _c => (_c.m_auto, _c.m_viewPort, _c.m_imagesBase) = (true, (RectTransform)_c.transform, new Texture2D[2]));
        _bar.SetChange((_o, _i) => _tab = _i);
        _look.SetChange((_o, _i) => _picture = _i);
        for (int i = 0; i < 3; ++i) _bar.PushItem(Box(m_root, 1, 1).gameObject);
        var _tabs = Carousel(_bar);
        var _pictures = _look.GetComponentInChildren<ScrollRectCell>().content;
        _look.PushImage(null);
        App.Frames(1);
        Assert.Equal((0, 1200f, 0, 1200f), (_tab, _tabs.rect.width, _picture, _pictures.rect.width));
        _bar.SwitchToPrev();
        // A drag's first movement picks the list: here the outer one.
        Drag(_tabs.parent, 2, 30, -40, 0);
        Drag(_pictures.parent, -700, 0);
        App.Frames(30);
        Assert.Equal((2, -800f, new Vector2(-38, 30)), (_tab, _tabs.anchoredPosition.x, _outer.anchoredPosition));
        Assert.Equal((2, -800f, 300f), (_picture, _pictures.anchoredPosition.x, _pictures.GetChild(2).GetComponent<ItemPictureLookList>().m_picture.GetComponent<RawImageMonoHeight>().m_rayHeight));
        // Images pushed or replaced by another script in the frame the gallery starts come after its own.
        var _own = new[] { new Texture2D(1, 1), new Texture2D(2, 2) };
        var (_pushed, _replaced) = (new Texture2D(3, 3), new Texture2D(4, 4));
        var _early = Add<PictureLook>(Box(m_root, 400, 300), _c => (_c.m_viewPort, _c.m_imagesBase) = ((RectTransform)_c.transform, _own));
        Add<Later>(m_root, _c => _c.m_do = () => { _early.PushImage(_pushed); _early.ReplaceImage(_replaced, 1); });
        var _pages = Carousel(_early);
        Assert.Equal(new Texture[] { _own[0], _replaced, _pushed }, _pages.Cast<Transform>().Select(_t => _t.GetComponent<ItemPictureLookList>().m_picture.texture));
    }

    // Runs its action from its first Update, as another script of the page would: after the frame's Start calls.
    class Later : MonoBehaviour
    {
        public Action m_do;
        void Update() { m_do?.Invoke(); m_do = null; }
    }

    [Fact]
    public void ButtonLongTurnsAHeldPressIntoALongTouchOrDrag()
    {
        var _content = List(m_root, 800, 3000);
        string _seen = "";
        var _button = Add<ButtonLong>(Box(_content, 600, 100), _b => _b.SetScrollRect(m_root.GetComponent<ScrollRect>()));
        _button.onClick.AddListener(() => _seen += "click ");
        _button.LongTouchAction(_d => _seen += "hold ", _d => _seen += "up ", 0.5f);
        string Press(int __hold, bool __drag = false)
        {
            _seen = "";
            _button.OnPointerDown(null);
            App.Frames(__hold);
            if (__drag) Drag(_button, 0, 50);
            _button.OnPointerUp(null);
            _button.OnPointerClick(null);
            App.Frames(40);
            return _seen + _content.anchoredPosition.y;
        }
        Assert.Equal(("click 0", "hold up 0", "50"), (Press(0), Press(40), Press(3, true)));
        _button.LongDragAction(_d => _seen += "grab ", _d => _seen += "move ", _d => _seen += "drop ", 0.5f);
        Assert.Equal("hold grab move drop up 50", Press(40, true));
        // Released after the drag timer only: the touch timer goes with the press.
        _button.LongDragAction(_d => _seen += "grab ", _d => _seen += "move ", _d => _seen += "drop ", 0.2f);
        Assert.Equal("up 50", Press(20));
    }

    // A page sending pictures, as a page with a picture form would.
    class UploadPage : MonoBehaviourEx
    {
        public void Send(Texture2D[] __images, Action<DecodeJson[]> __done)
        {
            var _posts = new List<JsonData>();
            Tools.ToTexturesPostData(_posts, __images.Length, "feedback", 0, 64, 9);
            Post(new JsonDataBuilder.LazyType[_posts.Count], _posts.ToArray(), __done, PostType.Base, _form => Tools.ToTexturesWWWFrom(_form, __images, 64));
        }
    }

    [Fact]
    public void UploadHelperPicksUpToItsLimitAndPostsThePictures()
    {
        NativeGallery.PickFolder = Directory.CreateDirectory(Path.Combine(App.Current.DataPath, "gallery")).FullName;
        for (int i = 1; i <= 3; ++i) File.WriteAllBytes(Path.Combine(NativeGallery.PickFolder, i + ".png"), new Texture2D(i * 10, 20).EncodeToPNG());
        var _helper = Add<UploadHelper>(m_root, _c => (_c.m_add, _c.m_maxCount) = (Add<Button>(Box(m_root, 1, 1)), 2));
        _helper.SetMultiEnbale(true);
        App.Frames(1);
        // The gallery is the phone's: the tap is made on a phone.
        Application.platform = RuntimePlatform.Android;
        _helper.m_add.onClick.Invoke();
        (Application.platform, NativeGallery.PickFolder) = (RuntimePlatform.LinuxPlayer, null);
        Assert.True(ControllerLoadBar.IsShow());
        App.Frames(3);
        Assert.Equal(("10 20", false, false), (string.Join(" ", _helper.GetImages().Select(_t => _t.width)), _helper.m_add.gameObject.activeSelf, ControllerLoadBar.IsShow()));
        _helper.Destroy(0);
        _helper.m_add.onClick.Invoke();
        Assert.Equal((2, false), (_helper.GetCount(), _helper.m_add.gameObject.activeSelf));
        // An iPhone's tap opens its gallery too.
        _helper.Destroy(0);
        (Application.platform, NativeGallery.PickFolder) = (RuntimePlatform.IPhonePlayer, Path.Combine(App.Current.DataPath, "gallery"));
        _helper.m_add.onClick.Invoke();
        (Application.platform, NativeGallery.PickFolder) = (RuntimePlatform.LinuxPlayer, null);
        App.Frames(3);
        Assert.Equal((2, false), (_helper.GetCount(), _helper.m_add.gameObject.activeSelf));

        DecodeJson[] _answers = null;
        Add<UploadPage>(m_root).Send(_helper.GetImages(), _json => _answers = _json[0] == null ? null : _json);
        App.Until(() => _answers != null);
        string _stored = Directory.GetFiles(Path.GetTempPath() + "quizserver-uploads", _answers[1].Get<string>("name"), SearchOption.AllDirectories).Single();
        Assert.Equal(64, NativeGallery.LoadImageAtPath(_stored).width);
    }
}
