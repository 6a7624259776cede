/*
 * Runs the player ball during gameplay. A press toggles it between two lane positions. Its trigger
 * contacts drain stamina, collect diamonds, or kill it on obstacles, and a death leads to a silent
 * tutorial retry, a single revive offer or the game-over screen. Score lives in MainGameManager's
 * TotalScoreGame and is copied into GamePlayDataCtrl.score after each change, as BallLastScan also
 * does. The track is paused around every overlay, and ReplayGamePlay reports back through
 * OnCompleteReplay, which turns the colliders on again and may open the first-play tutorial.
 */
using System.Collections;
using Evvezo.Utils;
using DG.Tweening;
using FluffyUnderware.Curvy;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class BallController : MonoBehaviour
{
    /// <summary>
    /// Each press calls SwitchLane. Tutorials, the popup and the revive countdown turn the gesture
    /// off, so taps cannot move the ball while they show.
    /// </summary>
    public PressGesture gesture;
    public InfiniteTrack infiniteTrack;
    public int rollSpeed;
    public int moveSpeed;

    public Vector3 leftPos;
    public Vector3 rightPos;
    public CurvyController Controller;
    public GameObject deadFx;
    public ParticleSystem diamondColiFx;
    public GameObject[] ballModels;
    public CanvasGroup shadownLayer;
    public Camera mainCamera;

    [Header("Tutorial")]
    [SerializeField] TutorialLayerCtrl tutorial;
    /// <summary>
    /// Starts at 0 and is raised before it is tested, so the first tutorial click already passes
    /// the check.
    /// </summary>
    int tapCount = 0;

    [Header("ReviveLayer")]
    public ReviveLayerCtrl reviveLayerCtrl;
    /// <summary>
    /// Counts revives offered in this run. Init clears it, ShowReviveLayer raises it and
    /// IsNeedShowReviveLayer reads it to choose between revive and game over.
    /// </summary>
    int reviveCount = 0;

    float currentVelocity;
    Animator anim;

    Vector3 showTutPos = new Vector3(0.95f, 17.06f, -9);
    Vector3 CAMERA_LEFT_POS = new Vector3(0, 0, 6);
    Vector3 CAMERA_RIGH_POS = new Vector3(0, 0, -6);

    protected Vector3 _newPosition;
    protected int _moveSpeed;
    /// <summary>
    /// With this set, an obstacle fails the first test in OnTriggerEnter and falls through to the
    /// last branch, so it is collected like a diamond.
    /// </summary>
    bool dontDie = false;

    /// <summary>
    /// Renderers of the ball model built in SetBallModelByID. Death, revive and replay hide or show
    /// the ball by toggling their objects.
    /// </summary>
    [HideInInspector] public Renderer[] model;
    public Vector3 initPos { get; set; }

    [HideInInspector]
    public float startTime;
    [SerializeField]
    Button btnTutorial;
    [SerializeField]
    Button btnStaminaTutorial;

    [SerializeField]
    GameObject staminaPrefab;
    [SerializeField]
    GameOverCtrl gameOverCtrl;

    [SerializeField] GameObject ballModel;
    [SerializeField] BoxCollider ballBoxCollider;
    [SerializeField] StaminaView staminaView;
    [SerializeField] SphereCollider ballSphereCollider;
    [SerializeField] PopupTutorial popupTutorial;

    [SerializeField] GameObject loadingFirstGamePLay;
    [SerializeField] CanvasGroup canvasFirstGamePLay;

    bool isShowStaminaTutorial = false;
    /// <summary>
    /// Kept by FinishGameProccess so the revive countdown and the game-over screen both receive the
    /// cause.
    /// </summary>
    StyteDie reasonDie = StyteDie.Obstacle;
    bool isInitBall;

    const float BALL_ANIM_SPEED_DEFAULT = 1f;
    /// <summary>
    /// Duration in seconds of the lane-change tween.
    /// </summary>
    const float TIME_SWITCH_LANE = 0.05f;

    public enum StyteDie
    {
        Obstacle,
        Stamina
    }

    public enum StypeEndGame
    {
        Tutorial,
        Continue,
        GameOver
    }

    void Start()
    {
        // Subscribed here and removed again in OnDestroy.
        gesture.Pressed += SwitchLane;
        ballSphereCollider = GetComponent<SphereCollider>();
        Init();
    }
    /// <summary>
    /// Called from Start and from ReplayGame. It restores per-run state, re-enables input, reads
    /// the velocity of the selected song and zeroes the running score.
    /// </summary>
    void Init()
    {
        _moveSpeed = 3;
        // Only z is zeroed; x and y keep the last lane.
        _newPosition.z = 0;
        reviveCount = 0;
        gesture.enabled = true;
        var songId = Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        var songConfig = Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(songId);
        currentVelocity = songConfig.velocity;

        SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame = 0;
    }

    void OnDestroy()
    {
		gesture.Pressed -= SwitchLane;
    }


    void OnEnable()
    {
        // Tied to enable and disable, so a disabled ball ignores rewarded-ad callbacks.
        AdsService.callbackRewardedVideo += OnWatchVideoFinish;
    }

    void OnDisable()
    {
        AdsService.callbackRewardedVideo -= OnWatchVideoFinish;
    }

    /// <summary>
    /// Revives the ball after a rewarded video. It turns input, both colliders and the renderers
    /// back on, closes the revive layer, adds back one diamond (the amount an obstacle hit takes)
    /// and unpauses the track.
    /// </summary>
    void OnWatchVideoFinish(TypeReward type = TypeReward.Ruby)
    {
        // A reward arriving after the game-over screen has opened does not revive.
        if (gameOverCtrl.gameObject.activeInHierarchy) return;

        gesture.enabled = true;
        ballBoxCollider.enabled = true;
        ballSphereCollider.enabled = true;
        foreach (var r in model)
        {
            r.gameObject.SetActive(true);
        }

        reviveLayerCtrl.gameObject.SetActive(false);
        GamePlayDataCtrl.Instance.diamondCount++;
        infiniteTrack.StartUnPauseGame();
        CheckUserContinueAnalytic();
    }

    void SwitchLane(object sender, System.EventArgs e)
    {
        // Lane changes are blocked while the stamina tutorial object is shown.
        if (staminaPrefab.gameObject.activeInHierarchy) return;
        // Any position other than leftPos goes to leftPos, and leftPos goes to rightPos. For
        // example, a ball placed on rightPos by GetRandomSideLane moves to leftPos on the first
        // tap.
        if (_newPosition == leftPos)
        {
            _newPosition = rightPos;
        }
        else
        {
            _newPosition = leftPos;
        }

        // Tweens the local position in 0.05 s with a linear ease. Only taps that get past the
        // stamina-tutorial check are counted.
        transform.DOLocalMove(_newPosition, TIME_SWITCH_LANE, false).SetEase(Ease.Linear).Play();
        GamePlayDataCtrl.Instance.swicthCount++;
    }

    void ShowTutorialLayer()
    {
        gesture.enabled = false;
        staminaView.gameObject.SetActive(true);
        StaminaView.instance.OnShow();
        // OnClickHideTutorial is the callback that closes this layer.
        tutorial.Show(OnClickHideTutorial, null, true);
        infiniteTrack.PauseGame();
    }

    /// <summary>
    /// Only acts while the first-play tutorial is still needed. In that case the first click hides
    /// the layer and resumes the track.
    /// </summary>
    public void OnClickHideTutorial()
    {
        if (IsNeedShowTutorial())
        {
            tapCount++;
            if (tapCount > 0)
            {
                HideTutorialLayer();
            }
        }
    }

    void HideTutorialLayer()
    {
        gesture.enabled = true;
        btnTutorial.gameObject.SetActive(false);
        infiniteTrack.ResumeGame();
    }

    public bool IsNeedShowTutorial()
    {
        // The tutorial counts as pending while the saved totalGamePlay is zero or less. The
        // Tutorial branch of FinishGameProccess increments it.
        if (Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalGamePlay <= 0)
        {
            return true;
        }
        return false;
    }

    Vector3 GetRandomSideLane()
    {
        // Random.value is in [0,1], so the ball starts on rightPos about 60% of the time. The
        // choice is also stored in _newPosition, so the first tap toggles from it.
        if (Random.value < 0.6f)
        {
            _newPosition = rightPos;
        }
        else
        {
            _newPosition = leftPos;
        }
        return _newPosition;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Obstacles") && !dontDie)
        {
            // The obstacle is hidden even when isNoDie suppresses the death.
            other.gameObject.SetActive(false);
            if (!SingletonMono<MainGameManager>.instance.isNoDie)
            {
                // Both colliders go off so nothing else registers during the death sequence.
                // OnCompleteReplay or OnWatchVideoFinish turns them back on.
                ballBoxCollider.enabled = false;
                ballSphereCollider.enabled = false;
                mainCamera.transform.DOShakePosition(0.8f, 2, 20).Play();
                SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.EXPLOSION);
                deadFx.SetActive(false);

                GamePlayDataCtrl.Instance.diamondCount--;

                // One DiamondScore is deducted. For example, TotalScoreGame 30 with DiamondScore 5
                // becomes 25, and that value is copied to GamePlayDataCtrl.score.
                SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame -= SingletonMono<MainGameManager>.instance.mainGameConfigs.DiamondScore;
                GamePlayDataCtrl.Instance.score = SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame;

                // On a first play outside the tutorial scene, too few obstacles passed means a
                // silent restart, recorded for the tutorial analytics. For example, with
                // REQUIRE_SCORE_NEW_USER 10 and ObstaclePassed 4, ResetGame runs; with 10 or more
                // the run finishes.
                if (IsNeedShowTutorial() && !MainGameManager.Instance.IsShowTutorial)
                {
                    if (BallLastScan.Instance.ObstaclePassed < SingletonMono<MainGameManager>.Instance.mainGameConfigs.REQUIRE_SCORE_NEW_USER)
                    {
                        retryCountTutorial++;
                        totalScoreTutorial += GamePlayDataCtrl.Instance.score;
                        ResetGame();
                    }
                    else
                    {
                        FinishGameProccess(StyteDie.Obstacle);
                    }
                }
                else
                {
                    CheckUserDieAnalytic("Obstacles");
                    FinishGameProccess(StyteDie.Obstacle);
                }
            }
        }
        else if (other.CompareTag("Stamina"))
        {
            // Stamina objects drain stamina but are not deactivated here.
            StaminaView.instance.DownStamina(SingletonMono<MainGameManager>.instance.mainGameConfigs.DOWN_STAMINA);
            // The stamina tutorial opens at most once per attempt, when the shown stamina is 50 or
            // lower. ResetGame clears the flag.
            if (IsNeedShowTutorial() && !isShowedStaminaTutorial)
            {
                if (StaminaView.Instance.CurrentPercentShow <= 50 && !MainGameManager.Instance.IsShowTutorial)
                {
                    isShowedStaminaTutorial = true;
                    ShowStaminaTutorial();
                }
            }
        }
        else
        {
            // Any tag other than Obstacles and Stamina counts as a diamond: one more in the count,
            // UP_STAMINA more stamina and DiamondScore more score.
            GamePlayDataCtrl.Instance.diamondCount++;
            other.gameObject.SetActive(false);
            diamondColiFx.Play();
            StaminaView.instance.UpStamina(SingletonMono<MainGameManager>.instance.mainGameConfigs.UP_STAMINA);
            SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame += SingletonMono<MainGameManager>.instance.mainGameConfigs.DiamondScore;
            GamePlayDataCtrl.Instance.score = SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame;
        }
    }

    /// <summary>
    /// Follows the same retry-or-finish decision as an obstacle hit, with Stamina as the cause and
    /// no score deduction.
    /// </summary>
    public void OnOutOfStamina()
    {
        if (IsNeedShowTutorial() && !MainGameManager.Instance.IsShowTutorial)
        {
            if (BallLastScan.Instance.ObstaclePassed < SingletonMono<MainGameManager>.Instance.mainGameConfigs.REQUIRE_SCORE_NEW_USER)
            {
                retryCountTutorial++;
                totalScoreTutorial += GamePlayDataCtrl.Instance.score;
                ResetGame();
            }
            else
            {
                FinishGameProccess(StyteDie.Stamina);
            }
        }
        else
        {
            CheckUserDieAnalytic("Stamina");
            FinishGameProccess(StyteDie.Stamina);
        }
    }

    /// <summary>
    /// Used for tutorial retries. It pauses the track, waits 1 s in a DOTween sequence and then
    /// replays the track, and OnCompleteReplay re-enables the colliders.
    /// </summary>
    public void ResetGame()
    {
        tapCount = 0;
        deadFx.SetActive(true);
        infiniteTrack.PauseGame();

        var sequenceDelay = DOTween.Sequence();
        sequenceDelay
            .AppendInterval(1f)
            .OnComplete(() =>
            {
                sequenceDelay.Kill(false);

                infiniteTrack.ReplayGamePlay(false, OnCompleteReplay);
                isShowedStaminaTutorial = false;
            })
            .Play();
    }

    public void FinishGameProccess(StyteDie styteDie)
    {
        StaminaView.instance.OnHide();
        deadFx.SetActive(true);
        deadFx.GetComponent<ParticleSystem>().Play();
        reasonDie = styteDie;
        // Routes the death through the Tutorial, Continue or GameOver outcome.
        switch (IsNeedShowReviveLayer())
        {
            case StypeEndGame.Tutorial:
                // Outside the tutorial scene, the tutorial popup is shown and one game is counted,
                // so IsNeedShowTutorial returns false afterwards. Inside it, the game returns to
                // the menu at once.
                if (!MainGameManager.Instance.IsShowTutorial)
                {
                    CheckTutorialAnalytic();
                    gesture.enabled = false;
                    infiniteTrack.PauseGame();

                    popupTutorial.gameObject.SetActive(true);
                    Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalGamePlay++;
                }
                else
                {
                    ComebackMainMenu(0f, true);
                }
                break;
            case StypeEndGame.Continue:
                // ObstaclePassed is raised by one before the revive offer.
                BallLastScan.Instance.ObstaclePassed++;
                foreach (var r in model)
                {
                    r.gameObject.SetActive(false);
                }
                infiniteTrack.PauseGame();
                ShowReviveLayer();
                break;
            case StypeEndGame.GameOver:
                foreach (var r in model)
                {
                    r.gameObject.SetActive(false);
                }
                infiniteTrack.PauseGame();
                gameOverCtrl.OnShow(reasonDie, null);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Tutorial wins while it is pending. Otherwise reviveCount 0 gives Continue and 1 gives
    /// GameOver. For example, a first death gives Continue, ShowReviveLayer raises the count to 1,
    /// and the next death ends the game. Any other count falls back to Tutorial.
    /// </summary>
    StypeEndGame IsNeedShowReviveLayer()
    {
        if (IsNeedShowTutorial())
        {
            return StypeEndGame.Tutorial;
        }
        if (reviveCount == 0)
        {
            return StypeEndGame.Continue;
        }
        if (reviveCount == 1)
        {
            return StypeEndGame.GameOver;
        }
        return StypeEndGame.Tutorial;
    }

    /// <summary>
    /// Hides the ball and fades the loading canvas in over 1.5 s. It then selects the first song,
    /// marks the tutorial scene and loads the Gameplay scene asynchronously.
    /// </summary>
    public void LoadingFirstGameplay()
    {
        foreach (var r in model)
        {
            r.gameObject.SetActive(false);
        }

        var sequenceLoadingGameTutorial = DOTween.Sequence();
        sequenceLoadingGameTutorial
            .Append(canvasFirstGamePLay.DOFade(1, 1.5f))
            .AppendCallback(() =>
            {
                Evvezo.Utils.Singleton<PlayerDataService>.Instance.SetSong(SingletonMono<MainGameManager>.Instance.mainGameConfigs.FIRST_SONG_ID);
                SingletonMono<MainGameManager>.Instance.IsShowTutorial = true;
                SceneManager.LoadSceneAsync("Gameplay");
            });
        sequenceLoadingGameTutorial.Play();
    }

    void ShowReviveLayer()
    {
        // Without internet the countdown is skipped and the game-over screen opens. reviveCount
        // stays at 0 in that case.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FinishCountDown(false);
            return;
        }
        gesture.enabled = false;
        reviveCount++;
        reviveLayerCtrl.gameObject.SetActive(true);
        // The callback flag is true when the player chose to watch the video.
        reviveLayerCtrl.RunCountDown(reasonDie,SingletonMono<MainGameManager>.Instance.mainGameConfigs.REVIVE_TIME, (isWatchVideo) =>
        {
            FinishCountDown(isWatchVideo);
        });

    }

    /// <summary>
    /// On false it closes the revive layer and shows game over. On true it only shows the stamina
    /// view, because the actual revive arrives through OnWatchVideoFinish.
    /// </summary>
    void FinishCountDown(bool isWatchVideo)
    {
        if (!isWatchVideo)
        {
            reviveLayerCtrl.gameObject.SetActive(false);
            gameOverCtrl.OnShow(reasonDie, null);
        }
        else
        {
            staminaView.gameObject.SetActive(true);
            StaminaView.instance.OnShow();
        }
    }

    void HideReviveLayer()
    {
        reviveLayerCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Logs the finish analytics, stops the spline controller, moves the ball to world Vector3.up
    /// and stops all sound. A coroutine then hands the results to MainGameManager after delayTime
    /// seconds.
    /// </summary>
    public void ComebackMainMenu(float delayTime = 1f, bool isTutorial = false)
    {
        CheckFinishGameAnalytic();

        Controller.Stop();

        deadFx.SetActive(true);
        
        this.gameObject.transform.position = Vector3.up;
        SingletonMono<SoundPalette>.Instance.StopAll(0f);
        StartCoroutine(IEFinishGameProccess(delayTime, isTutorial));
    }

    IEnumerator IEFinishGameProccess(float delayTime = 1f, bool isTutorial = false)
    {
        DOTweenEffectHelper.SetActiveLayer(shadownLayer, true);

        yield return new WaitForSeconds(delayTime);
        // The run's score, diamonds and switch count are packed from GamePlayDataCtrl for the menu
        // scene.
        ResultGamePlayData resultData = new ResultGamePlayData();
        resultData.score = GamePlayDataCtrl.Instance.score;
        resultData.diamond = GamePlayDataCtrl.Instance.diamondCount;
        resultData.swicthCount = GamePlayDataCtrl.Instance.swicthCount;
        SingletonMono<MainGameManager>.Instance.ComeBackMainMenuSceneUnity(resultData, isTutorial);
    }

    public void SetDontDie(bool value)
    {
        dontDie = value;
    }

    /// <summary>
    /// Hides the first tutorial, blocks input and pauses the track. isShowStaminaTutorial records
    /// that it was shown, for the Tutorial_Stamina event.
    /// </summary>
    public void ShowStaminaTutorial()
    {
        HideTutorialLayer();
        btnStaminaTutorial.gameObject.SetActive(true);
        gesture.enabled = false;
        isShowStaminaTutorial = true;
        staminaPrefab.gameObject.SetActive(true);
        infiniteTrack.PauseGame();
    }

    public void HideStaminaTutorial()
    {
        btnStaminaTutorial.gameObject.SetActive(false);
        gesture.enabled = true;
        staminaPrefab.gameObject.SetActive(false);
        infiniteTrack.ResumeGame();
    }

    /// <summary>
    /// Restarts the run: Init, the stamina view, a track replay and visible renderers.
    /// OnCompleteReplay then turns the colliders back on.
    /// </summary>
    public void ReplayGame()
    {
        Init();
        SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame = 0;
        staminaView.gameObject.SetActive(true);
        StaminaView.instance.OnShow();
        infiniteTrack.ReplayGamePlay(false, OnCompleteReplay);
        foreach (var r in model)
        {
            r.gameObject.SetActive(true);
        }
    }

    void OnCompleteReplay()
    {
        // Can open the first-play tutorial after each replay.
        CheckShowTutorial();
        ballBoxCollider.enabled = true;
        ballSphereCollider.enabled = true;
    }

    public void CheckShowTutorial()
    {
        if (IsNeedShowTutorial() && !MainGameManager.Instance.IsShowTutorial)
        {
            ShowTutorialLayer();
            SingletonMono<AnalycticService>.Instance.LogEvent("Loading_Tutorial", null, ANALYTIC_MODULE.ALL);
        }
    }

    /// <summary>
    /// id is 1-based: id 1 instantiates ballModels[0]. The model is parented to the ball at scale
    /// 0.6, its renderers and animator are cached, and the ball is placed in a random lane.
    /// </summary>
    public void SetBallModelByID(int id)
    {
        ballModel = Instantiate(ballModels[id - 1], this.transform);
        anim = ballModel.GetComponent<Animator>();
        ballModel.transform.localPosition = Vector3.zero;
        ballModel.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        isInitBall = true;
        model = ballModel.GetComponentsInChildren<Renderer>();
        anim.speed = BALL_ANIM_SPEED_DEFAULT;
        this.transform.localPosition = GetRandomSideLane();
        // CreateGlowEffect returns null when the model has no glow prefab. ChangeGlowColor then
        // does nothing.
        ballItem = ballModel.GetComponent<BallItem>().CreateGlowEffect();
    }

    BallItem ballItem;
    public void ChangeGlowColor(Color color)
    {
        if (ballItem == null) return;
        ballItem.SetGlowColor(color);
    }

    /// <summary>
    /// These counters build up across ResetGame retries; Init does not clear them.
    /// </summary>
    int retryCountTutorial = 0;
    float totalScoreTutorial = 0;
    bool isShowedStaminaTutorial = false;

    /// <summary>
    /// Sends five tutorial events: score, diamonds, whether the stamina tutorial showed, the retry
    /// count and the average retry score.
    /// </summary>
    void CheckTutorialAnalytic()
    {
        SingletonMono<AnalycticService>.Instance.LogEvent("Tutorial_Obstacle", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"Value",GamePlayDataCtrl.Instance.score}
            }, ANALYTIC_MODULE.ALL);

        SingletonMono<AnalycticService>.Instance.LogEvent("Tutorial_Diamond", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"Value",GamePlayDataCtrl.Instance.diamondCount}
            }, ANALYTIC_MODULE.ALL);

        SingletonMono<AnalycticService>.Instance.LogEvent("Tutorial_Stamina", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"Value",isShowStaminaTutorial}
            }, ANALYTIC_MODULE.ALL);

        SingletonMono<AnalycticService>.Instance.LogEvent("Tutorial_retry", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"Value",retryCountTutorial}
            }, ANALYTIC_MODULE.ALL);

        // With no retry the average is 0.
        int avg = retryCountTutorial > 0 ? Mathf.RoundToInt(totalScoreTutorial / retryCountTutorial) : 0;
        SingletonMono<AnalycticService>.Instance.LogEvent("Tutorial_avgscore", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"Value", avg}
            }, ANALYTIC_MODULE.ALL);
    }

    /// <summary>
    /// Logs the song name, score and diamond count when returning to the menu.
    /// </summary>
    void CheckFinishGameAnalytic()
    {
        var songId = Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        var songConfig = Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(songId);

        SingletonMono<AnalycticService>.Instance.LogEvent("Song_finish", new System.Collections.Generic.Dictionary<string, object>()
        {
            {"SongName",songConfig.songName}
        }, ANALYTIC_MODULE.ALL);

        SingletonMono<AnalycticService>.Instance.LogEvent("GP_Obstacle", new System.Collections.Generic.Dictionary<string, object>()
        {
            {"value",GamePlayDataCtrl.Instance.score}
        }, ANALYTIC_MODULE.ALL);


        SingletonMono<AnalycticService>.Instance.LogEvent("GP_Diamond", new System.Collections.Generic.Dictionary<string, object>()
        {
            {"value",GamePlayDataCtrl.Instance.diamondCount}
        }, ANALYTIC_MODULE.ALL);

        // The diamond-to-score ratio is only sent when the score is positive, which avoids
        // dividing by zero. For example, 6 diamonds with a score of 4 send "1.5".
        if (GamePlayDataCtrl.Instance.score > 0)
        {
            float diaPerObs = (GamePlayDataCtrl.Instance.diamondCount * 1f) / (GamePlayDataCtrl.Instance.score);
            SingletonMono<AnalycticService>.Instance.LogEvent("DiamondPersObs", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"value",string.Format("{0:0.0}",diaPerObs)}
            }, ANALYTIC_MODULE.ALL);
        }
    }

    void CheckUserContinueAnalytic()
    {
        SingletonMono<AnalycticService>.Instance.LogEvent("Die_Continue", null, ANALYTIC_MODULE.ALL);
    }

    public void CheckUserDieAnalytic(string reason)
    {
        SingletonMono<AnalycticService>.Instance.LogEvent("Die", new System.Collections.Generic.Dictionary<string, object>(){{"Reason",reason}}, ANALYTIC_MODULE.ALL);
    }
}
