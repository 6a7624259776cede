/*
 * A quit panel: showing and hiding play the popup sounds, and OnQuit calls Application.Quit, which
 * does nothing inside the Unity editor.
 */
using Evvezo.Utils;
using UnityEngine;

public class QuitGameLayerCtrl : MonoBehaviour
{
    public void Show()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_OPEN);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
        gameObject.SetActive(false);
    }

    public void OnQuit()
    {
        Application.Quit();
    }
}
