/*
 * Show plays the open sound, activates the panel and slides it to local y 0 over half a second.
 * Hide plays the close sound and deactivates it with no tween.
 */
using DG.Tweening;
using Evvezo.Utils;
using UnityEngine;

public class PremiumLayerCtrl : MonoBehaviour
{
    public void Show()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_OPEN);
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutQuart).Play();
    }

    public void Hide()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
        gameObject.SetActive(false);
    }
}
