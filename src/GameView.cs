/*
 * Keeps a static reference to itself and handles pausing: a pause request pauses the track and
 * opens the pause layer with a callback that resumes the track, or briefly flashes a fading notice
 * when pausing is not allowed. It also shows a message layer for an error ID.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GameView : MonoBehaviour
{
	[SerializeField]
	private PauseLayerCtrl pauseLayer;

	[SerializeField]
	private InfiniteTrack infinityTrack;

	public MessageLayerCtrl messageLayer;

	public CanvasGroup cannotBackGroup;

	private static GameView instance;

	private float fadeDuration = 1f;

	public static GameView Instance
	{
		get
		{
			return GameView.instance;
		}
	}

	private void Awake()
	{
		// Each Awake overwrites the field, so Instance returns the most recently awakened
		// GameView.
		GameView.instance = this;
	}

	public void OnTouchPauseButton()
	{
		// An already open pause layer makes repeated touches or app resumes do nothing.
		if (!pauseLayer.gameObject.activeInHierarchy)
		{
			if (!infinityTrack.IsAbletoPause())
			{
				ShowCanNotBackAtThisTimeText();
			}
			else
			{
				if (infinityTrack.PauseGame())
				{
					pauseLayer.Show(null, delegate
					{
						infinityTrack.ResumeGame();
					});
				}
			}
		}
	}

	private void ShowCanNotBackAtThisTimeText()
	{
		cannotBackGroup.gameObject.SetActive(true);
		// Stopping the running fade makes a repeated notice restart at full opacity.
		cannotBackGroup.DOKill(false);
		cannotBackGroup.alpha = 1f;
		cannotBackGroup.DOFade(0f, fadeDuration).SetEase(Ease.InQuart).OnComplete(delegate
		{
			cannotBackGroup.gameObject.SetActive(false);
		})
			.Play();
	}

	private void OnApplicationPause(bool isPause)
	{
		// Returning to the foreground goes through the same checks as a pause touch.
		if (!isPause)
		{
			OnTouchPauseButton();
		}
	}

	public MessageLayerCtrl ShowMessageLayer(int errorID, Action dismissCallback = null)
	{
		// If the layer is missing, the field is still returned unchanged.
		if (messageLayer)
		{
			messageLayer.Init(errorID, dismissCallback);
			messageLayer.Show();
		}
		return messageLayer;
	}
}
