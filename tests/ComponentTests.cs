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

/// <summary>The UI components the pages' prefabs carry, each hosted in a small tree under the root canvas.</summary>
[Collection("App")]
public class ComponentTests : IDisposable
{
    readonly RectTransform m_root = Box(null, 1080, 1920);
    public ComponentTests(App __app) { }
    public void Dispose() { UnityEngine.Object.Destroy(m_root.gameObject); App.Frames(1); }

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

    // A drag by these x,y steps, given to every drag handler on the object as the event system does.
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
        // Each recomputes only when its inputs change by more than 0.01.
        _box.sizeDelta = new Vector2(250, 10);
        _target.anchoredPosition += new Vector2(0, -0.005f);
        App.Frames(1);
        Assert.Equal(10, _box.rect.height);
        _target.anchoredPosition += new Vector2(0, -50);
        App.Frames(1);
        Assert.Equal(490, _box.rect.height, 1);
    }

    [Fact]
    public void TextFitKeepsClosingMarksOffTheStartOfALine()
    {
        var _text = Add<Text>(Box(m_root, 100, 40), _t => (_t.fontSize, _t.text) = (20, "abcde。fg，。kl"));
        Add<TextFit>(_text).m_auto = true;
        App.Frames(6);
        Assert.Equal("abcd\r\ne。f\r\ng，。kl", _text.text);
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
        var _gradient = Add<UIGradient>(_box);
        Add<ProceduralImageHelper>(_box);
        Add<GlobalState>(_box, _c => (_c.m_proceduralDef, _c.m_gradientDef) = (new GlobalState.ColorStr { en = true, inx = 1, xap = 0.3f }, new GlobalState.ColorStr { en = true, inx = 2 }));
        _box.gameObject.SetActive(true);
        App.Frames(1);
        Assert.Equal((new Color(0.97f, 0.05f, 0.05f, 0.7f), 4f), (_image.color, _image.BorderWidth));
        Assert.Equal(new Color(0.65f, 0.31f, 0.31f, 1), _gradient.gradient.colorKeys[0].color);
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
        Assert.Equal((new Vector2(800, 400), new Vector2(0, -50)), (_high.rect.size, _high.anchoredPosition));
        Assert.Equal((new Vector2(150, 300), new Vector2(50, 0)), (_wide.rect.size, _wide.anchoredPosition));
    }

    [Fact]
    public void DynImageLoadsTheServersImageAndCachesItInTwoMaps()
    {
        string _url = ConfigMain.GetWebDataFile("1/head.jpg?n=");
        Texture _loaded = null;
        int _done = 0, _failed = 0;
        IEnumerator Count(IEnumerator __load) { yield return __load; _done++; }
        void Load(int __from, int __to)
        {
            for (int i = __from; i < __to; ++i) App.Current.Main.StartCoroutine(Count(HttpLoad.DynImage(_url + i, i == 0 ? _t => _loaded = _t : null)));
            App.Until(() => _done == __to);
        }
        App.Current.Main.StartCoroutine(HttpLoad.DynImage(_url.Replace("1/", "9/"), _t => _failed++));
        Load(0, 1);
        Assert.Equal((64, 64, 0), (_loaded.width, _loaded.height, _failed));
        bool Cached() { bool _hit = false; HttpLoad.DynImage(_url + 0, _t => _hit = _t == _loaded).MoveNext(); return _hit; }
        // Whichever map took the image answers until the second swap after it.
        Load(1, 102);
        Assert.True(Cached());
        Load(102, 203);
        Assert.False(Cached());
    }

    [Fact]
    public void ScrollRectHelperRunsEachEndsActionOnceARelease()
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
        Assert.Equal((2, 1, -100f), (_bottom, _top, _content.anchoredPosition.y));
        App.Frames(61);
        Drag(_list, 0, -1);
        Assert.Equal(2, _top);
    }

    [Fact]
    public void ScrollRectCellFollowsTheFirstMovementOfADrag()
    {
        var _outer = List(Box(m_root, 600, 800), 800, 3000);
        int _ends = 0;
        var _cell = Add<ScrollRectCell>(Box(_outer, 600, 200), _c => (_c.content, _c.m_parent) = (Box(_c.transform, 1800, 200), _outer.GetComponentInParent<ScrollRect>()));
        _cell.SetAction(null, _d => _ends++);
        Drag(_cell, 2, 30, 40, 0);
        Drag(_cell, -30, 2, 0, 40);
        Assert.Equal((new Vector2(42, 30), new Vector2(-30, 42), 1), (_outer.anchoredPosition, _cell.content.anchoredPosition, _ends));
    }

    [Fact]
    public void LazyLoadLoadsWhatEntersTheView()
    {
        var _content = List(m_root, 1920, 3000);
        var _loaded = new SortedSet<string>();
        var _lazy = Add<LazyLoad>(m_root, _c => _c.m_lazy = 3);
        _lazy.SetLoad(_o => _loaded.Add(_o.name));
        for (int i = 0; i < 5; ++i)
        {
            var _item = Box(_content, 600, 600, 0, -600 * i - 300);
            (_item.pivot, _item.name) = (new Vector2(0, 0.5f), "item" + i);
            _lazy.Add(_item.gameObject);
        }
        _lazy.StartTask();
        App.Frames(5);
        Assert.Equal("item0 item1 item2 item3", string.Join(" ", _loaded));
        Drag(m_root, 0, 700);
        App.Frames(5);
        Assert.Contains("item4", _loaded);
    }

    // Starts a carousel. The blank prefab of its scroll area gets the horizontal list it carries.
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
        // Slides: a copy of the last image, the images, a copy of the first; one viewport wide each.
        Assert.Equal((_images[0], _images[2], -400f, 2000f, 300f), (_shown, _content.GetChild(0).GetComponent<ItemSwiperList>().m_picture.texture, _content.anchoredPosition.x, _content.rect.width, _content.rect.height));
        App.Until(() => _shown == _images[2] && _content.anchoredPosition.x == -1200);
        App.Until(() => _shown == _images[0] && _content.anchoredPosition.x == -400);
        Drag(_content.parent, -30, 0);
        App.Frames(30);
        Assert.Equal((_images[1], -800f), (_shown, _content.anchoredPosition.x));
    }

    [Fact]
    public void TabBarTurnsPagesAndWrapsDirectly()
    {
        int _page = -1;
        var _bar = Add<TabBar>(Box(m_root, 400, 300), _c => (_c.m_auto, _c.m_viewPort) = (true, (RectTransform)_c.transform));
        _bar.SetChange((_o, _i) => _page = _i);
        for (int i = 0; i < 3; ++i) _bar.PushItem(Box(m_root, 400, 300).gameObject);
        var _content = Carousel(_bar);
        App.Frames(1);
        Assert.Equal((0, 1200f), (_page, _content.rect.width));
        _bar.SwitchToPrev();
        App.Frames(30);
        Assert.Equal((2, -800f), (_page, _content.anchoredPosition.x));
    }

    [Fact]
    public void PictureLookPagesThroughItsPictures()
    {
        int _page = -1;
        var _image = new Texture2D(2, 2);
        var _look = Add<PictureLook>(Box(m_root, 400, 300), _c => (_c.m_auto, _c.m_viewPort, _c.m_imagesBase) = (true, (RectTransform)_c.transform, new[] { _image, _image }));
        _look.SetChange((_o, _i) => _page = _i);
        var _content = Carousel(_look);
        _look.PushImage(_image);
        _look.ReplaceImage(null, 2);
        App.Frames(1);
        Drag(_content.parent, -700, 0);
        App.Frames(30);
        var _picture = _content.GetChild(2).GetComponent<ItemPictureLookList>().m_picture;
        Assert.Equal((2, -800f, 1200f, null, 300f), (_page, _content.anchoredPosition.x, _content.rect.width, _picture.texture, _picture.GetComponent<RawImageMonoHeight>().m_rayHeight));
    }

    [Fact]
    public void ButtonLongTurnsAHeldPressIntoALongTouchOrDrag()
    {
        var _content = List(m_root, 800, 3000);
        var _seen = new List<string>();
        var _button = Add<ButtonLong>(Box(_content, 600, 100), _b => _b.SetScrollRect(m_root.GetComponent<ScrollRect>()));
        _button.onClick.AddListener(() => _seen.Add("click"));
        _button.LongTouchAction(_d => _seen.Add("hold"), _d => _seen.Add("up"), 0.5f);
        string Press(int __hold, Action __during = null, int __after = 0)
        {
            _seen.Clear();
            _button.OnPointerDown(null);
            App.Frames(__hold);
            __during?.Invoke();
            App.Frames(__after);
            _button.OnPointerUp(null);
            _button.OnPointerClick(null);
            App.Frames(40);
            return string.Join(" ", _seen) + _content.anchoredPosition.y;
        }
        Assert.Equal(("click0", "hold up0", "50"), (Press(0), Press(40), Press(3, () => Drag(_button, 0, 50), 40)));
        _button.LongDragAction(_d => _seen.Add("grab"), _d => _seen.Add("move"), _d => _seen.Add("drop"), 0.5f);
        Assert.Equal("hold grab move drop up50", Press(40, () => Drag(_button, 0, 50)));
    }

    // A page sending pictures to the server, as a page with a picture form would.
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
        // The gallery is the phone's: the tap is made as on a phone.
        Application.platform = RuntimePlatform.Android;
        _helper.m_add.onClick.Invoke();
        (Application.platform, NativeGallery.PickFolder) = (RuntimePlatform.LinuxPlayer, null);
        Assert.True(ControllerLoadBar.IsShow());
        App.Frames(3);
        Assert.Equal(new[] { 10, 20 }, _helper.GetImages().Select(_t => _t.width));
        Assert.False(_helper.m_add.gameObject.activeSelf || ControllerLoadBar.IsShow());
        _helper.Destroy(0);
        _helper.m_add.onClick.Invoke();
        Assert.Equal((2, false), (_helper.GetCount(), _helper.m_add.gameObject.activeSelf));

        DecodeJson[] _answers = null;
        Add<UploadPage>(m_root).Send(_helper.GetImages(), _json => _answers = _json[0] == null ? null : _json);
        App.Until(() => _answers != null);
        var _stored = new Texture2D(1, 1);
        _stored.LoadImage(File.ReadAllBytes(Directory.GetFiles(Path.GetTempPath() + "quizserver-uploads", _answers[1].Get<string>("name"), SearchOption.AllDirectories).Single()));
        Assert.Equal(64, _stored.width);
    }
}
