/*
 * Static helper that fades a CanvasGroup's alpha to 1 or to 0 over one second. Its completion
 * callbacks are empty.
 */
using Evvezo.Utils;
using UnityEngine;
using DG.Tweening;

public class DOTweenEffectHelper {

	private static TweenCallback OnDoneFadeOut = delegate {

	};

	private static TweenCallback OnDoneFadeIn = delegate {

	};

	public static void SetActiveLayer (CanvasGroup canvas, bool isActive = true) {
		if (isActive) {
			canvas.DOFade (1f, 1f)
				.OnComplete (() => {
				}).Play ();
		} else {
			canvas.DOFade (0f, 1f)
				.OnComplete (() => {
				}).Play ();
		}
	}
}
