/*
 * Fills six labels from the saved GameData statistics and then activates the panel with the popup
 * open sound; Hide plays the close sound. Values are read only in Show, so they stay fixed while
 * the panel is open and are refreshed on the next show.
 */
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

public class StatisticLayerCtrl : MonoBehaviour
{
    public Text lbTotalGamePlay;
    public Text lbTotalScore;
    public Text lbBestScore;
    public Text lbAverageScore;
    public Text lbTotalDiamond;
    public Text lbTotalSwitch;

    public void Show()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_OPEN);
        // GetPlayerData loads or creates the save if it is not loaded yet.
        GameData gameData = Singleton<PlayerDataService>.Instance.GetPlayerData().gameData;
        lbTotalGamePlay.text = gameData.totalGamePlay.ToString();
        lbTotalScore.text = gameData.totalScore.ToString();
        lbBestScore.text = gameData.bestScore.ToString();
        lbAverageScore.text = gameData.averageScore.ToString();
        lbTotalDiamond.text = gameData.totalDiamond.ToString();
        lbTotalSwitch.text = gameData.totalSwitch.ToString();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
        gameObject.SetActive(false);
    }
}
