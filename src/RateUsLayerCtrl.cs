/*
 * Both choices hide the panel; only rating stores 1 under RATEUS.
 */
using UnityEngine;

public class RateUsLayerCtrl : MonoBehaviour
{
    public void OnRate()
    {
        PlayerPrefs.SetInt("RATEUS", 1);
        OnLater();
    }

    public void OnLater()
    {
        gameObject.SetActive(false);
    }
}
