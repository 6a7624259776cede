/*
 * Show stores two callbacks and shows or hides the hand. A tap hides the layer, then runs onClick
 * and then onHide, skipping either one when it is null.
 */
using System;
using UnityEngine;

public class TutorialLayerCtrl : MonoBehaviour
{
    [SerializeField] private GameObject hand;

    private Action onClick;
    private Action onHide;

    public void Show(Action onClick, Action onHide, bool isShowHand)
    {
        this.onClick = onClick;
        this.onHide = onHide;
        hand.SetActive(isShowHand);
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        gameObject.SetActive(false);
        onClick?.Invoke();
        onHide?.Invoke();
    }
}
