using LitJson;
using Xunit;
using static JsonDataBuilder;

/// <summary>The cache rules every page's Post rests on (JsonDataBuilder) and DecodeJson's typing.</summary>
[Collection("App")]
public class CacheTests
{
    public CacheTests(App __app) { }

    private static DecodeJson Json(string __text) { return DecodeJson.Begin(__text); }

    [Fact]
    public void TryGetDataAsksOnceThenSendsGameNullUntilCleaned()
    {
        CleanBuffer(LazyType.GetVipListKey, CleanType.One);
        var _type = LazyType.GetVipListKey;
        Assert.Equal("game_masterShopListGet", (string)TryGetData(ref _type)["server"]);
        Assert.Equal(LazyType.GetVipListKey, _type);
        SaveBuffer(_type, Json("{\"list\":[]}"));

        var _fresh = LazyType.GetVipListKey;
        Assert.Equal("game_null", (string)TryGetData(ref _fresh)["server"]);
        Assert.Equal(LazyType.Null, _fresh);

        CleanBuffer(LazyType.GetVipListKey, CleanType.One);
        Assert.Null(TryGetBuffer(LazyType.GetVipListKey));
        var _again = LazyType.GetVipListKey;
        Assert.Equal("game_masterShopListGet", (string)TryGetData(ref _again)["server"]);
    }

    [Fact]
    public void CleanBufferFollowsItsChains()
    {
        foreach (var _t in new[] { LazyType.GetMineAdmin, LazyType.GetCashSetNoteListBase, LazyType.GetCashSetCaseHappend, LazyType.GetTaskListBase, LazyType.GetTaskListTop, LazyType.GetTaskListBaseWKD, LazyType.GetFriendNoteListBase, LazyType.GetFriendNoteListTopBase })
        {
            SaveBuffer(_t, Json("{\"list\":[1]}"));
        }
        // case -> note list -> admin
        CleanBuffer(LazyType.GetCashSetCaseHappend);
        Assert.Null(TryGetBuffer(LazyType.GetCashSetCaseHappend));
        Assert.Null(TryGetBuffer(LazyType.GetCashSetNoteListBase));
        Assert.Null(TryGetBuffer(LazyType.GetMineAdmin));
        // the base task list clears the top list but keeps the WKD list
        CleanBuffer(LazyType.GetTaskListBase);
        Assert.Null(TryGetBuffer(LazyType.GetTaskListTop));
        Assert.NotNull(TryGetBuffer(LazyType.GetTaskListBaseWKD));
        // the friend lists clear each other once, without recursing
        CleanBuffer(LazyType.GetFriendNoteListBase);
        Assert.Null(TryGetBuffer(LazyType.GetFriendNoteListTopBase));
        CleanBuffer();
        Assert.Null(TryGetBuffer(LazyType.GetTaskListBaseWKD));
    }

    [Fact]
    public void IsNewBufferOnlyForChangedDataAndSnapshotsFollowTheirSource()
    {
        CleanBuffer(LazyType.GetFriendNoteListBase, CleanType.One);
        Assert.True(IsNewBuffer(LazyType.GetFriendNoteListBase, Json("{\"a\":1}")));
        var _type = LazyType.GetFriendNoteListBase;
        TryGetData(ref _type);
        SaveBuffer(LazyType.GetFriendNoteListBase, Json("{\"a\":1}"));
        Assert.False(IsNewBuffer(LazyType.GetFriendNoteListBase, Json("{\"a\":1}")));
        Assert.True(IsNewBuffer(LazyType.GetFriendNoteListBase, Json("{\"a\":2}")));
        Assert.False(IsNewBuffer(LazyType.Dyn, Json("{\"a\":2}")));

        SaveSaffer(SaveType.FriendNoteListUserList, Json("{\"merged\":true}"));
        Assert.NotNull(TryGetSaffer(SaveType.FriendNoteListUserList));
        Assert.Null(TryGetSaffer(SaveType.No));
        CleanBuffer(LazyType.GetFriendNoteListBase, CleanType.One);
        Assert.Null(TryGetSaffer(SaveType.FriendNoteListUserList));
    }

    [Fact]
    public void DecodeJsonGetGivesOnlyMatchingTypes()
    {
        var _json = Json("{\"i\":3,\"d\":2.5,\"s\":\"12.5\",\"b\":true,\"a\":[1,2],\"o\":{\"k\":\"v\"}}");
        Assert.Equal(3f, _json.Get<float>("i"));
        Assert.Equal(2.5f, _json.Get<float>("d"));
        Assert.Equal(0, _json.Get<int>("s"));
        Assert.Null(_json.Get<string>("i"));
        Assert.Equal("12.5", _json.Get<string>("s"));
        Assert.True(_json.Get<bool>("b"));
        Assert.Equal(2, _json.Get<DecodeJson>("a").GetCount());
        Assert.Equal("v", _json.Get<DecodeJson>("o").Get<string>("k"));
        Assert.Null(_json.Get<DecodeJson>("s"));
        Assert.Null(_json.Get<string>("missing"));
        Assert.Null(Json("not json"));
    }
}
