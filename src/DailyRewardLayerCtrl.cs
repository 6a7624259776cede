using DG.Tweening;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardLayerCtrl : MonoBehaviour
{
    public Text lbCurrentDailyReward;

    public void Show()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_OPEN);
        lbCurrentDailyReward.text = GetDiamondReward().ToString();
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutQuart).Play();
    }

    public void Hide()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
        DailyRewardData dailyRewardData = Singleton<PlayerDataService>.Instance.GetPlayerData().dailyRewardData;
        Singleton<PlayerDataService>.Instance.AddDiamond(GetDiamondReward(), false);
        dailyRewardData.lastTimeGetReward = System.DateTime.Now.Ticks;
        Singleton<PlayerDataService>.Instance.SetCurrentDailyReward(dailyRewardData.currentDailyReward + 1);
        gameObject.SetActive(false);
    }

    int GetDiamondReward()
    {
        int day = Singleton<PlayerDataService>.Instance.GetPlayerData().dailyRewardData.currentDailyReward;
        return Singleton<ConfigManager>.Instance.configDailyRewardData.GetDiamondRewardByDay(day);
    }
}
