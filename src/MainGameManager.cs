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
            HUDSceneCtrl.Instance.gameObject.SetActive(true);
            HUDSceneCtrl.Instance.ChangeSceneState(sceneName);
        }
    }

    public void ComeBackMainMenuSceneUnity(ResultGamePlayData result, bool isTutorial)
    {
        resultGamePlayData = result;
        // The first run after the tutorial song ends here with no game-over screen to count it;
        // the tutorial popup's way back was already counted by FinishGameProccess.
        if (isTutorial && IsShowTutorial)
        {
            PlayerDataService.Instance.AddResultTotal(result);
            PlayerDataService.Instance.AddResultScore(result);
            PlayerDataService.Instance.AddResultAverageScore(result);
        }
        PlayerDataService.Instance.SavePlayerData();
        OpeneScene("PlayScene", false);
    }
}
