/*
 * Show activates the panel before running onShow. OnResume hides it and runs the onDismiss saved
 * by the latest Show.
 */
using System;
using UnityEngine;

public class PauseLayerCtrl : MonoBehaviour
{
    private Action onDismiss;

    public void Show(Action onShow, Action onDismiss)
    {
        this.onDismiss = onDismiss;
        gameObject.SetActive(true);
        onShow?.Invoke();
    }

    public void OnResume()
    {
        gameObject.SetActive(false);
        onDismiss?.Invoke();
    }
}
