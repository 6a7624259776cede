/*
 * Runs the game-over panel. It fills the score, diamond and death-reason labels, lets the player
 * double collected diamonds by watching a rewarded video, and routes the home, replay and
 * leaderboard buttons. OnShow opens the panel. OnEnable and OnDisable add and remove the same
 * three event handlers, so reopening the panel does not stack them. The double-diamond path runs
 * from OnX2Diamond through the ad service's reward callback into OnWatchVideo, and isWatchVideo
 * carries the request between them.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using DevToDev.Analytics;
using Dll;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Ball;
using DG.Tweening;
using Random = System.Random;

public class GameOverCtrl : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI highScoreTMP;
    [SerializeField] private TextMeshProUGUI diamondTMP;
    [SerializeField] private Text reasonDieTMP;
    /// <summary>
    /// Serialized, so its inspector value is the starting state. OnX2Diamond sets it, and it is
    /// cleared once the reward is granted.
    /// </summary>
    [SerializeField] private bool isWatchVideo;
    [SerializeField] private Button x2DiamondButton;
    
    [SerializeField] private InfiniteTrack infiniteTrack;
    [SerializeField] private BallController ballController;
    
    [SerializeField] private LeaderBoardUICtrl leaderBoardUICtrl;

    [SerializeField] private StaminaView staminaView;
    
    private Action<bool> onComplete;
    
    private void Start()
    {
        onComplete = null;
    }
    
    private void OnEnable()
    {
        staminaView.gameObject.SetActive(false);
        // The double-diamond button starts out usable only when some network is reachable.
        x2DiamondButton.interactable = Application.internetReachability != NetworkReachability.NotReachable;
        CyraraLocalization.Instance.OnUpdateLocalization += OnUpdateLocalization;
        AdsService.Instance.OnRequestMessageUI += OnRequestVideoFailed;
        AdsService.callbackRewardedVideo += OnVideoRewardFinish;
        // Applies fonts now rather than waiting for the next localization update.
        OnUpdateLocalization();
    }

    void OnUpdateLocalization()
    {
        highScoreTMP.font = CyraraLocalization.Instance.currentAssetFont;
        diamondTMP.font = CyraraLocalization.Instance.currentAssetFont;
        reasonDieTMP.font = CyraraLocalization.Instance.currentFont;
    }
    
    public void OnDisable()
    {
        CyraraLocalization.Instance.OnUpdateLocalization -= OnUpdateLocalization;
        AdsService.Instance.OnRequestMessageUI -= OnRequestVideoFailed;
        AdsService.callbackRewardedVideo -= OnVideoRewardFinish;
    }

    /// <summary>
    /// Ignores which reward type arrived. OnWatchVideo's flag decides whether anything is granted.
    /// </summary>
    private void OnVideoRewardFinish(TypeReward obj)
    {
        OnWatchVideo();
    }

    public void OnX2Diamond()
    {
        // Disabled before the ad request so that a second tap cannot start another video.
        x2DiamondButton.interactable = false;
        AnalycticService.Instance.LogEvent("Die_GetReward");
        isWatchVideo = true;
        AdsService.Instance.ShowRewardedVideoAds(TypeReward.Ruby);
    }

    public void OnRequestVideoFailed(RewardVideoResult result)
    {
        x2DiamondButton.interactable = false;
        // Any failure message from the ad service disables the button for the rest of this
        // showing, until OnEnable checks the network again.
        GameView.Instance.ShowMessageLayer(812);
    }

    public void OnShow(BallController.StyteDie styleDie, Action<bool> OnComplete = null)
    {
        Singleton<UserPropertiesHelper>.Instance.ProcessDataBigQuery(TypeProcessBQ.ShowResultSingle);
        
        // Stored before activation, because the panel's own OnEnable runs inside SetActive below.
        onComplete = OnComplete;
        gameObject.SetActive(true);
        x2DiamondButton.gameObject.SetActive(true);
        highScoreTMP.text = string.Format("{0}", MainGameManager.instance.mainGameConfigs.TotalScoreGame);
        diamondTMP.text = GamePlayDataCtrl.Instance.diamondCount.ToString();
        
        // Only Obstacle and Stamina set a reason. Any other style leaves the label's previous
        // text.
        if (styleDie == BallController.StyteDie.Obstacle)
        {
            reasonDieTMP.text = string.Format("{0}", CyraraLocalization.Instance.GetString(4004));
        }
        else if (styleDie == BallController.StyteDie.Stamina)
        {
            reasonDieTMP.text = string.Format("{0}", CyraraLocalization.Instance.GetString(4005));
        }

        ShowAds();
        infiniteTrack.CheckLevelUp();
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }

    public void OnHome()
    {
        OnHide();
        ballController.ComebackMainMenu();
    }

    public void OnReplay()
    {
        OnHide();
        ballController.ReplayGame();
    }

    public void OnWatchVideo()
    {
        // Acts only for a video started from this panel's button. A reward callback without that
        // flag grants nothing.
        if (isWatchVideo)
        {
            isWatchVideo = false;
            // Negative counts are clamped to 0. The collected amount is added to the player once
            // more, so with 30 collected the player gains another 30 and the label shows 60.
            int diamond = Math.Max(0, GamePlayDataCtrl.Instance.diamondCount);
            Singleton<PlayerDataService>.Instance.AddDiamond(diamond, true);
            diamondTMP.text = (diamond * 2).ToString();
        }
    }

    public void OnClickLeaderBoard()
    {
        // Activated before OnShow so the board is active when it loads the current song's data.
        leaderBoardUICtrl.gameObject.SetActive(true);
        var songID = Singleton<PlayerDataService>.instance.GetPlayerData().settingPlayerData.song;
        leaderBoardUICtrl.OnShow(songID, LeaderBoardUICtrl.TypeUpdate.Update);
        // Records that the leaderboard was opened from the result screen.
        AnalycticService.Instance.LogEvent(AnalyticKey.LBAccess,
            new Dictionary<string, object>()
            {
                {AnalyticKey.Value, "Result_screen"}
            });
    }
    
    #region ADS iNTERSTIAL ADS
    private void ShowAds()
    {
        
    }

    private bool IsNeedShowAds()
    {
        return false;
    }
    #endregion
}
