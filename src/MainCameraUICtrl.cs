/*
 * Keeps one camera controller across scenes. Later copies destroy themselves, and the first
 * detaches to the root because DontDestroyOnLoad works only on root objects. Each rotation kills
 * the previous tween first.
 */
using DG.Tweening;
using UnityEngine;

public class MainCameraUICtrl : MonoBehaviour
{
    public static MainCameraUICtrl Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
    }

    public void RotateSkyboxView(Vector3 euler)
    {
        transform.DOKill();
        transform.DORotate(euler, 0.8f).SetEase(Ease.InOutQuart).Play();
    }
}
