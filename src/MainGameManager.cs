using Evvezo.Utils;
using UnityEngine.SceneManagement;

public class MainGameManager : SingletonMono<MainGameManager>
{
    public GameConfigs mainGameConfigs = new GameConfigs();
    public bool isNoDie;
    public bool IsShowTutorial;
    public bool IsShowPermissionRequest;
    public ResultGamePlayData resultGamePlayData;

    public void OpeneScene(string sceneName, bool isShowLoading)
    {
        SceneManager.LoadScene(sceneName);
        if (HUDSceneCtrl.Instance != null)
        {
            HUDSceneCtrl.Instance.ChangeSceneState(sceneName);
        }
    }

    public void ComeBackMainMenuSceneUnity(ResultGamePlayData result, bool isTutorial)
    {
        resultGamePlayData = result;
        PlayerDataService.Instance.SavePlayerData();
        OpeneScene("PlayScene", false);
    }
}
