/*
 * Drives the persistent menu HUD. It shows level, experience, diamonds and a level progress bar
 * from the player data service, and animates them with DOTween when that service raises change
 * events. It also opens popup layers such as daily reward, premium, diamond purchase, level up and
 * messages. OnEnable fills the labels, subscribes to data and localization events, and runs the
 * rate-us and first-song checks; OnDisable removes the same handlers. Bottom buttons ask
 * MainGameManager to open a scene and turn the skybox, while ChangeSceneState swaps the button
 * sprites.
 */
using Evvezo.CrossPromotion;
using Evvezo.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUDSceneCtrl : SingletonMono<HUDSceneCtrl>
{
    public delegate void OnEventPlayScene();
    /// <summary>
    /// Raised by OnPlayClicked after the play scene is requested; it is null when nothing has
    /// subscribed, which the call site checks before invoking.
    /// </summary>
    public event OnEventPlayScene EventPlayScene;
    [Header("HUD")]
    public GameObject profileHUD;
    public GameObject bottomHUD;
    /// <summary>
    /// Starts false, so the first ShowHUD animates in and a HideHUD before any show does nothing.
    /// </summary>
    private bool isShowHUD;

    [Header("Level Properties")]
    public Text lbProgressExp;
    public Text lbProgressExpNextLevel;
    public Text lbLevel;

    [Header("ProgressBar")]
    public RectTransform progressBar;
    public Image progressBarValue;
    /// <summary>
    /// Holds the fraction last set by SetLevelProgressBar.
    /// </summary>
    private float lastValueProgressValue = 0;

    [Header("Ruby Properties")]
    public Text lbDiamond;

    [Header("BuyPremiumLayer")]
    private bool isInitPremiumLayer;
    [SerializeField]
    private PremiumLayerCtrl premiumLayerCtrl;

    [Header("DailyRewardLayer")]
    private bool isInitDailyReward;
    [SerializeField]
    private DailyRewardLayerCtrl dailyRewardLayerCtrl;

    [Header("StatisticLayer")]
    private bool isInitStatistic;
    [SerializeField]
    private StatisticLayerCtrl statisticLayerCtrl;


    [Header("LevelUpLayer")]
    private bool isInitLevelUpPrefab;
    [SerializeField]
    private LevelUpLayerCtrl levelUpLayerCtrl;

    [Header("ChallengeLayer")]
    private bool isInitChallengePrefab;
    [SerializeField]
    private ChallengeNotiLayerCtrl challengeNotiLayerCtrl;

    [Header("BuyMoreDiamond")]
    private bool isInitBuyDiamondLayer;
    [SerializeField]
    private BuyDiamondLayerCtrl buyDiamondLayerCtrl;

    [Header("LeaderBoard")]
    private bool isInitLeaderBoardLayer;
    [SerializeField]
    private LeaderBoardUICtrl leaderBoardUICtrl;

    //QuitGame
    [SerializeField]
    private QuitGameLayerCtrl quitGameLayerCtrl;
    //Messager
    [SerializeField]
    private MessageLayerCtrl messageLayerCtrl;
    //Permission Request
    [SerializeField]
    [Header("PermissionAndroid")]
    private PermissionAndroidLayerCtrl permissionAndroidLayerCtrl;

    [SerializeField]
    private RateUsLayerCtrl rateUsLayerCtrl;
    
    [Header("Bottom Button On")]
    public Image[] bottomButtonImages;
    public GameObject[] bottomButtonCheckMark;
    public Sprite[] bottomButtonOnSprites;
    public Sprite[] bottomButtonOffSprites;
    

    /// <summary>
    /// Backing field for Instance, claimed by the first Awake.
    /// </summary>
    private static HUDSceneCtrl instance;

    public static HUDSceneCtrl Instance
    {
        get { return instance; }
    }
    /// <summary>
    /// The first instance claims the static field and a later copy destroys its own game object;
    /// DontDestroyOnLoad keeps the HUD alive across scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        InHouseCrossPromotion.Instance.ShowCrossAds();
    }

    private void OnEnable()
    {
        // Labels and bar are filled from current data before subscribing, so later events only
        // animate changes from these values.
        RefreshUI();
        RegisterDataEvent();
        SingletonMono<CyraraLocalization>.Instance.OnUpdateLocalization += OnUpdateLocalization;
        // Applies the current font right away, since the handler otherwise runs only when the
        // localization changes.
        OnUpdateLocalization();
        // The rate-us check runs only while the stored flag is still 0 and the config does not
        // mark the prompt as open.
        if (PlayerPrefs.GetInt("RATEUS", 0) == 0 && !MainGameManager.Instance.mainGameConfigs.IsRateUsOpen)
        {
            CheckRateUs();
        }

        // Makes the first song in the config list count as played, adding it only when its id is
        // not yet a key, so Add never meets a duplicate.
        if (!Singleton<PlayerDataService>.Instance.GetPlayerData().songListPlayed.ContainsKey(Singleton<ConfigManager>.Instance.configSongData.GetSongDataList()[0].id))
        {
            Singleton<PlayerDataService>.Instance.GetPlayerData().songListPlayed.Add(Singleton<ConfigManager>.Instance.configSongData.GetSongDataList()[0].id, true);
        }

        // Requests purchase data every time the HUD is enabled.
        ApiBuyDiamond.Instance.GetApiIap(ApiBuyDiamond.TypeIap.GetIap);
    }
    void OnUpdateLocalization()
    {
        // All four labels take the same font from the localization singleton.
        lbProgressExp.font = Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbProgressExpNextLevel.font = Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbLevel.font = Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbDiamond.font = Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.currentFont;
    }

    private void OnDisable()
    {
        // Removes exactly the handlers added in OnEnable, so enabling again does not double the
        // subscriptions.
        UnRegisterDataEvent();
        SingletonMono<CyraraLocalization>.Instance.OnUpdateLocalization -= OnUpdateLocalization;
    }

    private void RefreshUI()
    {
        PlayerDataModel playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        lbLevel.text = playerData.level.ToString();
        lbDiamond.text = playerData.diamond.ToString();
        // Shows the total experience required for the next level, for example "/250".
        lbProgressExpNextLevel.text = string.Format("/{0}", Singleton<ConfigManager>.Instance.configUserLevel.GetConfigUserByLevel(playerData.level + 1).expTotal);
        lbProgressExp.text = playerData.exp.ToString();
        SetLevelProgressBar();
    }

    void RegisterDataEvent()
    {
        Singleton<PlayerDataService>.Instance.onDiamonChange += OnDiamonChange;
        Singleton<PlayerDataService>.Instance.onExpChange += OnExpChange;
        Singleton<PlayerDataService>.Instance.onExpChangeReachNewLevel += OnExpChangeReachNewLevel;
        Singleton<PlayerDataService>.Instance.onLevelChange += OnLevelChange;

    }

    void UnRegisterDataEvent()
    {
        Singleton<PlayerDataService>.Instance.onDiamonChange -= OnDiamonChange;
        Singleton<PlayerDataService>.Instance.onExpChange -= OnExpChange;
        Singleton<PlayerDataService>.Instance.onExpChangeReachNewLevel -= OnExpChangeReachNewLevel;
        Singleton<PlayerDataService>.Instance.onLevelChange -= OnLevelChange;
    }

    public void CheckDailyReward()
    {
        // Stored as DateTime ticks, each 100 ns.
        long lastSpinTicks = Singleton<PlayerDataService>.Instance.GetPlayerData().dailyRewardData.lastTimeGetReward;
        float totalMiliseconds;

        System.DateTime now = System.DateTime.Now;
        // Dividing ticks by 10000 gives whole milliseconds elapsed since the last reward.
        totalMiliseconds = (now.Ticks - lastSpinTicks) / 10000;
        // Seconds left of one day since the last reward. Below 0, more than 24 h have passed and a
        // reward is due. Below -86400, more than 48 h have passed and the streak goes back to
        // reward 0.
        float secondsLeft = (1000f * 60f * 60f * 24f - totalMiliseconds) / 1000f;
        // Example: a reward 30 h ago gives 108,000,000 ms, so secondsLeft is (86,400,000 -
        // 108,000,000) / 1000 = -21,600 and the popup shows without a reset; 50 h ago gives
        // -93,600, below -86,400, so the streak resets first.
        if (secondsLeft < -86400)
        {
            // The reset comes before the popup so it opens on reward 0.
            Singleton<PlayerDataService>.Instance.SetCurrentDailyReward(0);
            ShowDailyRewardPopup();
        }
        else if (secondsLeft < 0)
        {
            ShowDailyRewardPopup();
        }
    }

    void ShowDailyRewardPopup()
    {
        // The flag is set on first show and not cleared here, so the popup appears at most once
        // per lifetime of this component.
        if (!isInitDailyReward)
        {
            dailyRewardLayerCtrl.gameObject.SetActive(true);
            dailyRewardLayerCtrl.transform.localPosition = new Vector3(0, 1028, 0);
            dailyRewardLayerCtrl.Show();
            isInitDailyReward = true;
        }
    }

    public void CheckAndroidPermission(System.Action callback = null)
    {
        // All three must hold: no stored request flag, no request shown yet according to
        // MainGameManager, and storage permission not granted.
        if (PlayerPrefs.GetInt(GameConst.PERMISSION_REQUEST, 0) == 0 && !MainGameManager.Instance.IsShowPermissionRequest && !AndroidPermissionsManager.IsPermissionGranted(GameConst.STORAGE_PERMISSION))
        {
            permissionAndroidLayerCtrl.ShowRequestPermission(callback);
            // Marking the request as shown stops later calls from asking again.
            MainGameManager.Instance.IsShowPermissionRequest = true;
        }
    }

    public void ShowHUD()
    {
        if (!isShowHUD)
        {
            // Snapping is on, so positions land on whole units; shown positions are 520 and -500,
            // hidden ones 600 and -700.
            profileHUD.transform.DOLocalMoveY(520f, 0.8f, true).SetEase(Ease.InOutQuart).Play();
            bottomHUD.transform.DOLocalMoveY(-500f, 0.8f, true).SetEase(Ease.InOutQuart).Play();
            isShowHUD = true;

        }
    }

    public void HideHUD()
    {
        // Acts only while shown, so repeated hides do not restart the tweens.
        if (isShowHUD)
        {
            profileHUD.transform.DOLocalMoveY(600f, 0.8f, true).SetEase(Ease.InOutQuart).Play();
            bottomHUD.transform.DOLocalMoveY(-700f, 0.8f, true).SetEase(Ease.InOutQuart).Play();
            isShowHUD = false;

        }
    }

    public void ShowPremiumLayer()
    {
        // On first show the layer is moved to local y 1028 before Show; later shows leave its
        // position to the layer.
        if (!isInitPremiumLayer)
        {
            premiumLayerCtrl.transform.localPosition = new Vector3(0, 1028, 0);
            premiumLayerCtrl.Show();
            isInitPremiumLayer = true;
        }
        else
        {
            premiumLayerCtrl.Show();
        }
    }

    public void ShowStatisticLayer()
    {
        if (!isInitStatistic)
        {
            statisticLayerCtrl.Show();
            isInitStatistic = true;
        }
        else
        {
            statisticLayerCtrl.Show();
        }
    }

    public void ShowBuyDiamondLayer()
    {
        if (!isInitBuyDiamondLayer)
        {
            // The first show centers the layer at its parent's origin.
            buyDiamondLayerCtrl.transform.localPosition = Vector3.zero;
            buyDiamondLayerCtrl.Show();
            isInitBuyDiamondLayer = true;
        }
        else
        {
            buyDiamondLayerCtrl.Show();
        }
    }

    public void HideBuyDiamondLayer()
    {
        buyDiamondLayerCtrl.Hide();
    }

    public void ShowQuitGameLayer()
    {
        if (quitGameLayerCtrl)
        {
            quitGameLayerCtrl.Show();
        }
    }

    public MessageLayerCtrl ShowMessageLayer(int errorID, System.Action dismissCallback = null)
    {
        // When the layer is not assigned, nothing is shown and the returned reference is the
        // unassigned field, so callers should check it.
        if (messageLayerCtrl)
        {
            messageLayerCtrl.Init(errorID, dismissCallback);
            messageLayerCtrl.Show();
        }

        return messageLayerCtrl;
    }

    void OnLevelChange()
    {
        // After a 0.5 s delay the level label scrambles through digits for 0.5 s to the new level,
        // and only then does the level-up layer open.
        lbLevel.DOText(Singleton<PlayerDataService>.Instance.GetPlayerData().level.ToString(), 0.5f, false, ScrambleMode.Numerals).SetDelay(0.5f).OnComplete(delegate { ShowLevelUpLayer(); }).Play();
    }

    void ShowLevelUpLayer()
    {
        if (!isInitLevelUpPrefab)
        {
            // The first show centers the layer; later shows reuse its position.
            levelUpLayerCtrl.transform.localPosition = Vector3.zero;
            levelUpLayerCtrl.Show();
            isInitLevelUpPrefab = true;
        }
        else
        {
            levelUpLayerCtrl.Show();
        }
    }

    public void ShowChallengeNotiLayer()
    {
        if (!isInitChallengePrefab)
        {
            challengeNotiLayerCtrl.transform.localPosition = Vector3.zero;
            challengeNotiLayerCtrl.Show();
            isInitChallengePrefab = true;
        }
        else
        {
            challengeNotiLayerCtrl.Show();
        }
    }

    void OnExpChange()
    {
        // The labels update first, then the bar tweens from its current width to the new fraction
        // within the same level.
        ChangeExp();
        RunProgressBar();
    }

    void ChangeExp()
    {
        var playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        // Recomputes the next-level total, since the level may have changed.
        lbProgressExpNextLevel.text = string.Format("/{0}", Singleton<ConfigManager>.Instance.configUserLevel.GetConfigUserByLevel(playerData.level + 1).expTotal);
        lbProgressExp.DOText(playerData.exp.ToString(), 1f, false, ScrambleMode.Numerals).Play();
    }

    void OnExpChangeReachNewLevel(int levelUpCount, int offsetNewExp)
    {
        // Used when experience crosses one or more levels; offsetNewExp is the experience into the
        // new level and sizes the bar's final width.
        ChangeExp();
        RunProgressBarReachNewLevel(offsetNewExp, levelUpCount);
    }

    void CheckRateUs()
    {
        // True every RateUs games; with RateUs 5, totals of 5, 10 and 15 pass. The zero test keeps
        // the prompt from opening before any game is played, since 0 % n is 0.
        bool hasToRateNow = Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalGamePlay % MainGameManager.Instance.mainGameConfigs.RateUs == 0;
        if (hasToRateNow && Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalGamePlay != 0)
        {
            rateUsLayerCtrl.gameObject.SetActive(true);
        }
    }

    #region ProgressBar

    void SetLevelProgressBar()
    {
        var playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        ConfigUserLevel configUserLevel = Singleton<ConfigManager>.Instance.configUserLevel;
        // Fraction of the current level's span already earned. Example: a level 3 total of 100, a
        // level 4 total of 250 and exp 175 give 75 / 150 = 0.5, so the fill gets half the
        // container width.
        int newExpByNextUserLevel = configUserLevel.GetConfigUserByLevel(playerData.level + 1).expTotal - configUserLevel.GetConfigUserByLevel(playerData.level).expTotal;
        int offsetNewExp = playerData.exp - configUserLevel.GetConfigUserByLevel(playerData.level).expTotal;
        float newValueProgressValue = offsetNewExp * 1f / newExpByNextUserLevel;
        progressBarValue.rectTransform.sizeDelta = new Vector2(newValueProgressValue * progressBar.sizeDelta.x, progressBarValue.rectTransform.sizeDelta.y);
        lastValueProgressValue = newValueProgressValue;
    }

    void RunProgressBar()
    {
        var playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        ConfigUserLevel configUserLevel = Singleton<ConfigManager>.Instance.configUserLevel;
        int newExpByNextUserLevel = configUserLevel.GetConfigUserByLevel(playerData.level + 1).expTotal - configUserLevel.GetConfigUserByLevel(playerData.level).expTotal;
        int offsetNewExp = playerData.exp - configUserLevel.GetConfigUserByLevel(playerData.level).expTotal;

        float newValueProgressValue = offsetNewExp * 1f / newExpByNextUserLevel;
        Vector2 endValue = new Vector2(newValueProgressValue * progressBar.sizeDelta.x, progressBarValue.rectTransform.sizeDelta.y);
        // Animates from the current width to the new width over 1 s, keeping the fill's height.
        progressBarValue.rectTransform.DOSizeDelta(endValue, 1f, true).Play();

    }

    void RunProgressBarReachNewLevel(int offsetNewExp, int levelUpCount = 1)
    {
        var playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        ConfigUserLevel configUserLevel = Singleton<ConfigManager>.Instance.configUserLevel;
        // The span uses the player's level after the change, so endValue is the fraction into the
        // new level.
        int newExpByNextUserLevel = configUserLevel.GetConfigUserByLevel(playerData.level + 1).expTotal - configUserLevel.GetConfigUserByLevel(playerData.level).expTotal;
        float newValueProgressValue = offsetNewExp * 1f / newExpByNextUserLevel;
        Vector2 endValue = new Vector2(newValueProgressValue * progressBar.sizeDelta.x, progressBarValue.rectTransform.sizeDelta.y);

        // First the bar fills to full and resets to zero through RunFullProgressBar, and only then
        // does the callback run.
        DOTween.Sequence()
          .Append(
          RunFullProgressBar()
          )
        .AppendCallback(delegate
        {
            // For several levels the bar refills from empty levelUpCount more times, each loop
            // taking 1/levelUpCount s. With 3 levels that is three fills of about 0.33 s, after
            // which the bar is zeroed and grows to endValue over 1 s. A single level goes straight
            // to endValue.
            if (levelUpCount > 1)
            {
                progressBarValue.rectTransform.DOSizeDelta(progressBar.sizeDelta, 1f / levelUpCount, true)
        .SetLoops(levelUpCount).OnComplete(() =>
        {
            progressBarValue.rectTransform.sizeDelta = new Vector2(0f, progressBarValue.rectTransform.sizeDelta.y);
            progressBarValue.rectTransform.DOSizeDelta(endValue, 1f, true).Play();
        })
        .Play();
            }
            else
            {
                progressBarValue.rectTransform.DOSizeDelta(endValue, 1f, true).Play();
            }
        })
        .Play();

    }

    Tween RunFullProgressBar()
    {
        // Fills to the container size over 1 s, then sets the width to zero and keeps the height,
        // so the next tween starts from empty.
        return progressBarValue.rectTransform.DOSizeDelta(progressBar.sizeDelta, 1f, true).OnComplete(() => progressBarValue.rectTransform.sizeDelta = new Vector2(0f, progressBarValue.rectTransform.sizeDelta.y)).Play();
    }
    #endregion

    #region RubyProperties
    void OnDiamonChange()
    {
        // After a half-second delay, the label scrambles numerals for 1 s to the new diamond
        // count.
        lbDiamond.DOText(Singleton<PlayerDataService>.Instance.GetPlayerData().diamond.ToString(), 1f, false, ScrambleMode.Numerals).SetDelay(0.5f).Play();
    }
    #endregion

    #region Bottom Button
    public void ChangeSceneState(string sceneName)
    {
        // The loop covers bottomButtonImages only; an unknown name maps to 0, so the first button
        // is highlighted.
        int indexScene = GetIndexScene(sceneName);
        int buttonCount = bottomButtonImages.Length;
        for (int i = 0; i < buttonCount; i++)
        {
            if (i == indexScene)
            {
                bottomButtonImages[i].sprite = bottomButtonOnSprites[i];
            }
            else
            {
                bottomButtonImages[i].sprite = bottomButtonOffSprites[i];
            }
        }
    }

    int GetIndexScene(string sceneName)
    {
        // The default of 0 means an unmatched name is treated like SelectBallScene.
        int result = 0;
        switch (sceneName)
        {
            case "SelectBallScene":
                result = 0;
                break;
            case "PlayScene":
                result = 1;
                break;
            case "SelectSongScene":
                result = 2;
                break;
            case "SelectRoadScene":
                result = 3;
                break;
            case "SettingScene":
                result = 4;
                break;
            default:
                break;
        }
        return result;
    }
    #endregion

    #region ButtonClick
    public void OnBuyDiamondClicked()
    {
        ShowBuyDiamondLayer();
    }

    public void OnPlayClicked()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        // Each bottom button plays the click sound, opens its scene with false as the second
        // argument, and turns the skybox around y: play 0°, ball -90°, road -60°, song 60°,
        // setting 90°.
        SingletonMono<MainGameManager>.Instance.OpeneScene("PlayScene", false);
        MainCameraUICtrl.Instance.RotateSkyboxView(new Vector3(0f, 0f, 0f));

        // Subscribers are notified only after the scene request and the skybox turn.
        if (EventPlayScene != null)
        {
            EventPlayScene();
        }
    }

    public void OnSelectBallClicked()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        SingletonMono<MainGameManager>.Instance.OpeneScene("SelectBallScene", false);
        MainCameraUICtrl.Instance.RotateSkyboxView(new Vector3(0f, -90f, 0f));

    }

    public void OnSelectRoadClicked()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        SingletonMono<MainGameManager>.Instance.OpeneScene("SelectRoadScene", false);
        MainCameraUICtrl.Instance.RotateSkyboxView(new Vector3(0f, -60f, 0f));
    }

    public void OnSelectSongClicked()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        SingletonMono<MainGameManager>.Instance.OpeneScene("SelectSongScene", false);
        MainCameraUICtrl.Instance.RotateSkyboxView(new Vector3(0f, 60f, 0f));
    }

    public void OnSettingClicked()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        SingletonMono<MainGameManager>.Instance.OpeneScene("SettingScene", false);
        MainCameraUICtrl.Instance.RotateSkyboxView(new Vector3(0f, 90f, 0f));
    }

    public void OnShowLeaderBoard(int currentIndex)
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        // The object is activated before OnShow, so the layer is active when it receives the
        // index; NoUpdate is passed as the update type.
        leaderBoardUICtrl.gameObject.SetActive(true);
        leaderBoardUICtrl.OnShow(currentIndex, LeaderBoardUICtrl.TypeUpdate.NoUpdate);
    }

    public void OnStatisticClicked()
    {
    }
    #endregion
}
