/*
 * Shows a panel with the player's current level from PlayerDataService as text, and hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpLayerCtrl : MonoBehaviour
{
    [SerializeField] private Text levelText;

    public void Show()
    {
        gameObject.SetActive(true);
        levelText.text = PlayerDataService.Instance.GetPlayerData().level.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
