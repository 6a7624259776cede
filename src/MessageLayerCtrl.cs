/*
 * Init stores a dismiss callback and sets the text from CyraraLocalization by id. Show only
 * activates the panel, and OnClose hides it and then runs the callback if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageLayerCtrl : MonoBehaviour
{
    [SerializeField] private Text messageText;

    private Action onDismiss;

    public void Init(int id, Action onDismiss)
    {
        this.onDismiss = onDismiss;
        messageText.text = CyraraLocalization.Instance.GetString(id);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        onDismiss?.Invoke();
    }
}
