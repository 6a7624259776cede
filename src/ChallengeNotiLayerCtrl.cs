/*
 * Shows a popup after a challenge is finished. It fills in the finished challenge's title, reward
 * and description, and either the next challenge or a max-level message. A tween sequence then
 * slides the finished card in and out before sliding the next card in. Hide works only after that
 * sequence ends. It reverses the panel animation, resets both cards and then grants the
 * challenge's exp reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Evvezo.Utils;
using DG.Tweening;

public class ChallengeNotiLayerCtrl : MonoBehaviour {

	public Text             lbChallengeCompleteName = null;
	public Text             lbChallengeNextName = null;
	public Text             lbRewardDiamond = null;
	public Text             lbChallengeDescription = null;
	public Text             lbChallengeCompleteDescription = null;

	public Transform        challengeCompleteObj = null;
	public Transform        challengeNextObj = null;

	public Transform        content = null;
	public Image            background = null;

	/// <summary>
	/// Becomes true only when ShowNextChallenge's tween finishes. Hide ignores calls until then and
	/// clears the flag again, so one Show leads to at most one reward.
	/// </summary>
	private bool            isCanHide = false;

	public void Show () {
		gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -3f);
		SoundPalette.Instance.PlaySoundEffect (SoundPalette.SOUND_EFFECT.POPUP_OPEN);
		isCanHide = false;
		SetChallengeComplete ();
		SetNextChallenge ();
		this.gameObject.SetActive (true);
		// Fades the background in over 0.15 s and opens the panel over 0.7 s. The finished card
		// then moves to x 0 over 0.8 s while scaling in Y. After a 1 s delay it moves out to x
		// 506.
		DOTween.Sequence ()
			.Append (background.DOFade (1f, 0.15f))
			.Append (content.DOScaleY (1f, 0.7f).SetEase (Ease.OutQuart))
			.Append (challengeCompleteObj.DOLocalMoveX (0f, 0.8f))
			.Join (challengeCompleteObj.DOScaleY (1f, 0.6f))
			.Append (challengeCompleteObj.DOLocalMoveX (506f, 0.8f).SetDelay (1f))
			.OnComplete (() => {
				ShowNextChallenge ();
			}).Play ();
	}

	private void ShowNextChallenge () {
		SoundPalette.Instance.PlaySoundEffect (SoundPalette.SOUND_EFFECT.POPUP_OPEN);
		DOTween.Sequence ()
			.Append (challengeNextObj.DOLocalMoveX (0f, 0.8f))
			.Join (challengeNextObj.DOScaleY (1f, 0.6f))
			.OnComplete (() => {
				isCanHide = true;
			}).Play ();
	}

	private void SetChallengeComplete () {
		PlayerDataModel playerData = PlayerDataService.Instance.GetPlayerData ();
		// Uses currentChallengeId as the finished challenge. AddReward reads the same item, so the
		// reward label matches the exp that is granted.
		ConfigChallengeItem config = ConfigManager.Instance.configChallengeData.GetChallengeItemById (playerData.challengeData.currentChallengeId == 1 ? 1: playerData.challengeData.currentChallengeId);
		lbChallengeCompleteName.text = string.Format (CyraraLocalization.Instance.GetString (LanguagePackage.CHALLENGE_COMPLETE_TITLE), config.id);
		lbRewardDiamond.text = string.Format ("+{0}", config.expReward);
		lbChallengeCompleteDescription.text = ChallengeManager.Instance.GetChallengeDescription (config);
	}

	private void SetNextChallenge () {
		if (!IsReachMaxChallenge ()) {
			ConfigChallengeItem config = ChallengeManager.Instance.GetCurrentChallengeItem ();
			lbChallengeNextName.text = string.Format (CyraraLocalization.Instance.GetString (LanguagePackage.CHALLENGE_UNLOCK), config.id);
			lbChallengeDescription.text = ChallengeManager.Instance.GetCurrentChallengeName ();
		} else {
			lbChallengeNextName.text = CyraraLocalization.Instance.GetString (LanguagePackage.CHALLENGE_MAX);
			lbChallengeDescription.text = CyraraLocalization.Instance.GetString (LanguagePackage.CHALLENGE_INFINITY);
		}
	}

	private bool IsReachMaxChallenge () {
		int expected = PlayerDataService.Instance.GetPlayerData ().challengeData.currentChallengeId;
		// Reports max when the next ID would pass the configured count. For example, with a count
		// of 10 and an ID of 10, 11 > 10 shows CHALLENGE_MAX.
		if (expected + 1 > ConfigManager.Instance.configChallengeData.count) {
			Debug.Log ("MAX CHALLENGE");
			return true;
		}
		return false;
	}

	public void Hide () {
		if (!isCanHide) {
			return;
		}
		isCanHide = false;
		SoundPalette.Instance.PlaySoundEffect (SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
		DOTween.Sequence ()
			.Append (content.DOScaleY (0f, 0.25f).SetEase (Ease.OutQuart))
			.Append (background.DOFade (0f, 0.15f))
			.OnComplete (() => {
				gameObject.SetActive (false);
				// Puts both cards back at x -506 with scale (1,0,0), flat in Y, so the next Show's
				// tweens start from the same place.
				challengeCompleteObj.localPosition = new Vector3 (-506f, 0f, 0f);
				challengeNextObj.localPosition = new Vector3 (-506f, 0f, 0f);
				challengeCompleteObj.localScale = Vector3.right;
				challengeNextObj.localScale = Vector3.right;
				// Exp is granted only after the close animation ends.
				AddReward ();
			}).Play ();
	}

	private void AddReward () {
		PlayerDataModel playerData = PlayerDataService.Instance.GetPlayerData ();
		ConfigChallengeItem config = ConfigManager.Instance.configChallengeData.GetChallengeItemById (playerData.challengeData.currentChallengeId == 1 ? 1: playerData.challengeData.currentChallengeId);
		PlayerDataService.Instance.AddExp (config.expReward, true, false);
	}
}
