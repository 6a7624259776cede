/*
 * Asks for storage permission. Allowing grants it through AndroidPermissionsManager, and both
 * answers go through Close.
 */
using System;
using UnityEngine;

public class PermissionAndroidLayerCtrl : MonoBehaviour
{
    private Action callback;

    public void ShowRequestPermission(Action callback)
    {
        this.callback = callback;
        gameObject.SetActive(true);
    }

    public void OnAllow()
    {
        AndroidPermissionsManager.GrantPermission(GameConst.STORAGE_PERMISSION);
        Close();
    }

    public void OnDeny()
    {
        Close();
    }

    private void Close()
    {
        // Both answers store 1 under PERMISSION_REQUEST before the callback runs.
        PlayerPrefs.SetInt(GameConst.PERMISSION_REQUEST, 1);
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
