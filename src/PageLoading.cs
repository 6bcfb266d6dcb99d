using UnityEngine;

/// <summary>
/// 启动页：恢复已保存的账户（没有则游客登录），然后开始游戏
/// </summary>
public class PageLoading : MonoBehaviourEx
{
    public void BeginGame()
    {
        string _guid = Tools.ReadFile("guid");
        if (_guid != null && _guid.Split('^').Length == 3)
        {
            EnterGame(_guid);
            return;
        }
        LocalLogin((__guid) =>
        {
            if (__guid != null && __guid.Split('^').Length == 3)
            {
                Tools.SaveFile("guid", __guid);
                EnterGame(__guid);
            }
        });
    }

    private void EnterGame(string __guid)
    {
        string[] _guidArr = __guid.Split('^');
        ControllerMain.SetGuidInGameBegin(_guidArr[0], _guidArr[1], _guidArr[2]);
        ControllerMain.BeginGame();
    }
}
