using System.IO;
using Xunit;

[Collection("App")]
public class StartTests
{
    private readonly App m_app;
    public StartTests(App __app) { m_app = __app; }

    [Fact]
    public void BootLogsInAVisitorAndShowsTheServersQuestion()
    {
        App.Until(() => App.Screen().Contains("中国的首都是哪座城市？"));
        Assert.True(File.Exists(Path.Combine(m_app.DataPath, "data", "guid.ixtevia")));
        Assert.Equal(ControllerMain.GetGuid(), Tools.ReadFile("guid"));
    }

    [Fact]
    public void LoadingRestoresTheSavedAccountWithoutANewLogin()
    {
        string _visitor = Tools.ReadFile("guid");
        var _loading = new UnityEngine.GameObject().AddComponent<PageLoading>();
        Tools.SaveFile("guid", "1^5eed0b0d1^5eed0un1");
        _loading.BeginGame();
        Assert.Equal("1^5eed0b0d1^5eed0un1", ControllerMain.GetGuid());
        Tools.SaveFile("guid", _visitor);
        _loading.BeginGame();
        Assert.Equal(_visitor, ControllerMain.GetGuid());
        UnityEngine.Object.Destroy(_loading.gameObject);
    }

    [Fact]
    public void ATypedLineTapsTheButtonNearestItsText()
    {
        App.Idle();
        Assert.False(Program.Act("没有这个按钮", m_app.Main.transform));
        Assert.True(Program.Act("邀请", m_app.Main.transform));
        App.Until(() => App.Page<PageChildren>() != null);
        App.Idle();
        App.Tab("Exam");
        App.Until(() => App.Page<PageExam>() != null && App.Page<PageChildren>() == null);
        App.Idle();
    }
}
