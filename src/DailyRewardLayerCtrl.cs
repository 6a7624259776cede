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
        lbCurrentDailyReward.text = Singleton<PlayerDataService>.Instance.GetPlayerData().dailyRewardData.currentDailyReward.ToString();
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutQuart).Play();
    }

    public void Hide()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
        gameObject.SetActive(false);
    }
}
