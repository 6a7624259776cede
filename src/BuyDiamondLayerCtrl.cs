/*
 * Runs the store popup that sells diamonds, ad removal, a song pack, a ball-and-road pack and a
 * VIP pass that covers both packs. When enabled, it fills the prices through IAPService and hides
 * rows based on purchase state and config flags. It then re-applies packs already marked in the
 * player's IapDictionary and subscribes to the rewarded-video and localization events, which
 * OnDisable removes. Each Buy method starts a purchase through IAPService with a private callback.
 * On success, the callback unlocks content in the player data, hides the spent button, saves, and
 * for packs marks the product through UpdateIap. On failure, it shows BUY_FAILED.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Evvezo.Utils;
using DG.Tweening;

public class BuyDiamondLayerCtrl : MonoBehaviour {

	/// <summary>
	/// Show tweens this panel's Y scale to 1 and Hide tweens it to 0.
	/// </summary>
	[SerializeField] public Transform               content;

	[SerializeField] private Button   btnBuyVip                      = null;
	[SerializeField] private GameObject   bannerVipPass                     = null;
	[SerializeField] private Text         priceVipPassText                  = null;

	[SerializeField] private Button   btn50Diamond                      = null;
	[SerializeField] private Text         content50DiamondText              = null;

	[SerializeField] private Button   btn500Diamond                      = null;
	[SerializeField] private Text         price500DiamondText               = null;
	[SerializeField] private Text         content500DiamondText             = null;

	[SerializeField] private Button   btn1500Diamond                      = null;
	[SerializeField] private Text         price1500DiamondText               = null;
	[SerializeField] private Text         content1500DiamondText               = null;

	[SerializeField] private Text         priceAllSongsText               = null;
	[SerializeField] private Button   btnBuyAllSongs                      = null;
	[SerializeField] private Text         titleAllSongsText              = null;
	[SerializeField] private Text         contentAllSongText              = null;

	[SerializeField] private Button   btnBuyAllBalls                      = null;
	[SerializeField] private Text         priceAllBallsText               = null;
	[SerializeField] private Text         titleAllBallsText              = null;
	[SerializeField] private Text         contentAllBallsText              = null;

	[SerializeField] private Text   priceremoveAdsText                    = null;
	[SerializeField] private Text         removeAdsText                   = null;
	[SerializeField] private GameObject   iconRemovedAds                    = null;
	[SerializeField] private GameObject   iconPriceAds                      = null;

	private void OnEnable () {
		// Sets only z to -3 on every enable and keeps the current x and y.
		gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -3f);
		// The handler is added here and removed in OnDisable, so rewarded videos credit diamonds
		// only while the popup is enabled. Each enable adds exactly one handler, and the matching
		// disable removes it.
		AdsService.callbackRewardedVideo += OnWatchVideoFinish;
		// Each label gets the string that IAPService returns for its product ID. The same "$0.99"
		// argument is passed for every product.
		priceremoveAdsText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.removeads", "$0.99");
		price500DiamondText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.500diamonds", "$0.99");
		price1500DiamondText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.1500diamonds", "$0.99");
		priceAllSongsText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.collectionpack", "$0.99");
		priceAllBallsText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.decotionpack", "$0.99");
		priceVipPassText.text = IAPService.Instance.GetLocalPriceString ("com.evvezo.galaxyrun.vippass", "$0.99");
		// Once isPremiumGame is set, the price icon and price text give way to the removed-ads
		// icon. OnBuyResult applies the same swap right after a purchase.
		if (PlayerDataService.Instance.GetPlayerData ().isPremiumGame) {
			iconPriceAds.SetActive (false);
			iconRemovedAds.SetActive (true);
			priceremoveAdsText.gameObject.SetActive (false);
		}
		// When IsBuyDiamond is set, the VIP banner and the 500, 1500, song and ball buttons are
		// hidden. The video entry and the ad-removal entry stay visible.
		if (MainGameManager.Instance.mainGameConfigs.IsBuyDiamond) {
			bannerVipPass.gameObject.SetActive (false);
			btn500Diamond.gameObject.SetActive (false);
			btn1500Diamond.gameObject.SetActive (false);
			btnBuyAllSongs.gameObject.SetActive (false);
			btnBuyAllBalls.gameObject.SetActive (false);
		}

		// The ball and song description texts are activated when their IsShowContent flags are
		// false.
		if (!MainGameManager.Instance.mainGameConfigs.IsShowContentBuyBall) {
			contentAllBallsText.gameObject.SetActive (true);
		}

		if (!MainGameManager.Instance.mainGameConfigs.IsShowContentBuySong) {
			contentAllSongText.gameObject.SetActive (true);
		}

		// Runs on every open, so products marked true in IapDictionary, including ones set earlier
		// through UpdateIap, are unlocked again and their buttons hidden.
		CheckIapBuyed ();
		// Subscribes for later language changes, then calls the handler once so the labels are
		// filled in the current language right away.
		CyraraLocalization.Instance.OnUpdateLocalization += OnUpdateLocalization;
		OnUpdateLocalization ();
    }

    /// <summary>
    /// Applies the current localization font to every translated label and rebuilds its text. The
    /// three diamond entries share the BUY_WATCH_VIDEO format string, with {0} filled by the
    /// configured amount. For example, a DIAMOND_VIDEO_IAP_500 of 500 puts 500 into that string.
    /// </summary>
    private void OnUpdateLocalization () {
        content50DiamondText.font = CyraraLocalization.Instance.currentFont;
        content500DiamondText.font = CyraraLocalization.Instance.currentFont;
        content1500DiamondText.font = CyraraLocalization.Instance.currentFont;
        titleAllSongsText.font = CyraraLocalization.Instance.currentFont;
        contentAllSongText.font = CyraraLocalization.Instance.currentFont;
        titleAllBallsText.font = CyraraLocalization.Instance.currentFont;
        contentAllBallsText.font = CyraraLocalization.Instance.currentFont;
        removeAdsText.font = CyraraLocalization.Instance.currentFont;

        content50DiamondText.text = string.Format (CyraraLocalization.Instance.GetString (LanguagePackage.BUY_WATCH_VIDEO), MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_REWARD);
        content500DiamondText.text = string.Format (CyraraLocalization.Instance.GetString (LanguagePackage.BUY_WATCH_VIDEO), MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_IAP_500);
        content1500DiamondText.text = string.Format (CyraraLocalization.Instance.GetString (LanguagePackage.BUY_WATCH_VIDEO), MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_IAP_1500);
        titleAllSongsText.text = string.Format ("{0}", CyraraLocalization.Instance.GetString (LanguagePackage.BUY_ALL_SONGS));
        contentAllSongText.text = string.Format ("{0}", CyraraLocalization.Instance.GetString (LanguagePackage.BUY_ALL_SONGS_CONTENT));
        titleAllBallsText.text = string.Format ("{0}", CyraraLocalization.Instance.GetString (LanguagePackage.BUY_ALL_BALLS));
        contentAllBallsText.text = string.Format ("{0}", CyraraLocalization.Instance.GetString (LanguagePackage.BUY_ALL_BALLS_CONTENT));
        removeAdsText.text = string.Format ("{0}", CyraraLocalization.Instance.GetString (LanguagePackage.REMOVE_ADS));
    }

    private void OnDisable () {
		AdsService.callbackRewardedVideo -= OnWatchVideoFinish;
        CyraraLocalization.Instance.OnUpdateLocalization -= OnUpdateLocalization;
    }

	/// <summary>
	/// Brings the UI and the IapPurchase flags in line with IapDictionary. Each owned pack unlocks
	/// its content, hides its button, sets its flag and saves. It requires all three product keys
	/// to be present in the dictionary.
	/// </summary>
	private void CheckIapBuyed () {
		if (PlayerDataService.Instance.GetPlayerData ().IapDictionary["com.evvezo.galaxyrun.collectionpack"]) {
			UnClockSongs ();
			btnBuyAllSongs.gameObject.SetActive (false);

			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuySongs = true;
			PlayerDataService.Instance.SavePlayerData ();
		}

		if (PlayerDataService.Instance.GetPlayerData ().IapDictionary["com.evvezo.galaxyrun.decotionpack"]) {
			UnClockBalls ();
			UnCLockRoads ();
			btnBuyAllBalls.gameObject.SetActive (false);

			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuyBalls = true;
			PlayerDataService.Instance.SavePlayerData ();
		}

		// The VIP pass covers both packs, so this branch unlocks balls, roads and songs and sets
		// all three flags. Repeating the unlocks adds nothing, because each helper skips IDs
		// already in the list.
		if (PlayerDataService.Instance.GetPlayerData ().IapDictionary["com.evvezo.galaxyrun.vippass"]) {
			UnClockBalls ();
			UnCLockRoads ();
			UnClockSongs ();
			bannerVipPass.gameObject.SetActive (false);
			btnBuyAllBalls.gameObject.SetActive (false);
			btnBuyAllSongs.gameObject.SetActive (false);

			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsVipPass = true;
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuyBalls = true;
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuySongs = true;
			PlayerDataService.Instance.SavePlayerData ();
		}
	}

	/// <summary>
	/// Called through AdsService.callbackRewardedVideo. The reward-type argument is not read, so
	/// any completed video credits DIAMOND_VIDEO_REWARD diamonds.
	/// </summary>
	private void OnWatchVideoFinish (TypeReward obj = TypeReward.Ruby) {
		PlayerDataService.Instance.AddDiamond (MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_REWARD, true);
	}

	/// <summary>
	/// The object is activated before the tween so the animation runs on a live object. The content
	/// grows to Y scale 1 over 0.7 s after a 0.15 s delay.
	/// </summary>
	public void Show () {
		SoundPalette.Instance.PlaySoundEffect (SoundPalette.SOUND_EFFECT.POPUP_OPEN);
		this.gameObject.SetActive (true);
		content.DOScaleY (1f, 0.7f).SetEase (Ease.OutQuart).SetDelay (0.15f).Play ();
	}

	/// <summary>
	/// Deactivation waits for the 0.5 s shrink to finish. That means OnDisable, and the
	/// unsubscriptions in it, run only after the close animation.
	/// </summary>
	public void Hide () {
		SoundPalette.Instance.PlaySoundEffect (SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
		content.DOScaleY (0f, 0.5f).SetEase (Ease.OutQuart).OnComplete (() => {
			this.gameObject.SetActive (false);
		}).Play ();
	}

	/// <summary>
	/// Only starts the ad. The diamonds are credited later by OnWatchVideoFinish when AdsService
	/// raises its callback.
	/// </summary>
	public void OnWatchVideoReward () {
		Debug.Log ("OnWatchVideoReward");
		AdsService.Instance.ShowRewardedVideoAds (TypeReward.Ruby);
	}

	/// <summary>
	/// The outcome arrives through OnBuyResult.
	/// </summary>
	public void OnRemoveAds () {
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.REMOVE_ADS, OnBuyResult);
	}

	/// <summary>
	/// Success marks the player premium and shows the removed-ads state, which OnEnable also
	/// restores from isPremiumGame. Failure shows BUY_FAILED.
	/// </summary>
	private void OnBuyResult (bool isComplete) {
		if (isComplete) {
			PlayerDataService.Instance.GetPlayerData ().isPremiumGame = true;
			iconPriceAds.SetActive (false);
			iconRemovedAds.SetActive (true);
			priceremoveAdsText.gameObject.SetActive (false);
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}
	}

	/// <summary>
	/// The 50-diamond entry is paid for with a rewarded video, not a store purchase.
	/// </summary>
	public void Buy50Diamond () {
		OnWatchVideoReward ();
	}

	public void BuyAllIap () {
		Debug.Log ("BUY ITEM ALL ");
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.VIP_PASS, OnCompleteAllIap);
	}

	/// <summary>
	/// Follows the VIP branch of CheckIapBuyed and shows BUY_SUCCESS. UpdateIap then marks the pass
	/// in IapDictionary so later enables re-apply it.
	/// </summary>
	private void OnCompleteAllIap (bool isSuccess) {
		if (isSuccess) {
			UnClockBalls ();
			UnCLockRoads ();
			UnClockSongs ();
			bannerVipPass.gameObject.SetActive (false);

			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_SUCCESS);
			btnBuyAllBalls.gameObject.SetActive (false);
			btnBuyAllSongs.gameObject.SetActive (false);

			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsVipPass = true;
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuyBalls = true;
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuySongs = true;
			PlayerDataService.Instance.SavePlayerData ();
			UpdateIap ("com.evvezo.galaxyrun.vippass");
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}
	}

	public void Buy500Diamond () {
		Debug.Log ("BUY ITEM 500 ");
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.DIAMONDS_500, OnComplete500Diamond);
	}

	/// <summary>
	/// Diamond packs only credit the configured amount. They set no IapPurchase flag and make no
	/// UpdateIap call, so CheckIapBuyed never re-applies them.
	/// </summary>
	private void OnComplete500Diamond (bool isSuccess) {
		if (isSuccess) {
			PlayerDataService.Instance.AddDiamond (MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_IAP_500, true);
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_SUCCESS);
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}
	}

	public void Buy1500Diamond () {
		Debug.Log ("BUY ITEM 1500 ");
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.DIAMOND_1500, OnComplete1500Diamond);
	}

	private void OnComplete1500Diamond (bool isSuccess) {
		if (isSuccess) {
			PlayerDataService.Instance.AddDiamond (MainGameManager.Instance.mainGameConfigs.DIAMOND_VIDEO_IAP_1500, true);
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_SUCCESS);
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}
	}

	public void BuyAllSongs () {
		Debug.Log ("BUY ITEM all song");
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.COLLECTION_PACK, OnCompleteAllSongs);
	}

	/// <summary>
	/// Unlocks the songs, hides the button, sets IsBuySongs, saves, then marks the collection pack
	/// in IapDictionary.
	/// </summary>
	private void OnCompleteAllSongs (bool isSuccess) {
		if (isSuccess) {
			UnClockSongs ();
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_SUCCESS);
			btnBuyAllSongs.gameObject.SetActive (false);
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuySongs = true;
			PlayerDataService.Instance.SavePlayerData ();
			UpdateIap ("com.evvezo.galaxyrun.collectionpack");
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}

	}

	public void BuyAllBalls () {
		Debug.Log ("BUY ITEM all ball ");
		IAPService.Instance.BuyItemWithProductID (IAP_ITEM.DECOTION_PACK, OnCompleteAllBalls);
	}

	/// <summary>
	/// The decoration pack unlocks roads as well as balls, as it does in CheckIapBuyed.
	/// </summary>
	private void OnCompleteAllBalls (bool isSuccess) {
		if (isSuccess) {
			UnClockBalls ();
			UnCLockRoads ();

			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_SUCCESS);
			btnBuyAllBalls.gameObject.SetActive (false);
			PlayerDataService.Instance.GetPlayerData ().IapPurchase.IsBuyBalls = true;
			PlayerDataService.Instance.SavePlayerData ();
			UpdateIap ("com.evvezo.galaxyrun.decotionpack");
		} else {
			HUDSceneCtrl.Instance.ShowMessageLayer (LanguagePackage.BUY_FAILED);
		}

	}

	/// <summary>
	/// Adds every configured ball model ID that is not already in ballList. The Contains check
	/// keeps the list free of duplicates across repeated calls.
	/// </summary>
	private void UnClockBalls () {
		for (int i = 0; i < ConfigManager.Instance.configBallData.allBalls.Count; i++) {
			int ballId = ConfigManager.Instance.configBallData.allBalls[i].ballModelId;
			if (!PlayerDataService.Instance.GetPlayerData ().ballList.Contains (ballId)) {
				PlayerDataService.Instance.GetPlayerData ().ballList.Add (ballId);
			}
		}
	}

	/// <summary>
	/// Same pattern as UnClockBalls, applied to road model IDs and roadList.
	/// </summary>
	private void UnCLockRoads () {
		for (int i = 0; i < ConfigManager.Instance.configRoadData.roadData.Count; i++) {
			int roadId = ConfigManager.Instance.configRoadData.roadData[i].roadModelId;
			if (!PlayerDataService.Instance.GetPlayerData ().roadList.Contains (roadId)) {
				PlayerDataService.Instance.GetPlayerData ().roadList.Add (roadId);
			}
		}
	}

	/// <summary>
	/// Same pattern again, applied to song IDs and songList.
	/// </summary>
	private void UnClockSongs () {
		for (int i = 0; i < ConfigManager.Instance.configSongData.songDataList.Count; i++) {
			int songId = ConfigManager.Instance.configSongData.songDataList[i].id;
			if (!PlayerDataService.Instance.GetPlayerData ().songList.Contains (songId)) {
				PlayerDataService.Instance.GetPlayerData ().songList.Add (songId);
			}
		}
	}

	/// <summary>
	/// Sets the flag only when the product key already exists, so an unknown ID changes nothing
	/// locally. ApiBuyDiamond is notified with UpdateIap either way.
	/// </summary>
	private void UpdateIap (string productId) {
		if (PlayerDataService.Instance.GetPlayerData ().IapDictionary.ContainsKey (productId)) {
			PlayerDataService.Instance.GetPlayerData ().IapDictionary[productId] = true;
		}
		ApiBuyDiamond.Instance.GetApiIap (ApiBuyDiamond.TypeIap.UpdateIap);
	}
}
