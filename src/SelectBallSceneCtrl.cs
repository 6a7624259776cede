/*
 * Drives the ball-and-road selection screen: it shows the equipped ball model and its rarity
 * label, fills the ball and road lists, and runs the paid or free gacha spin. OnEnable and every
 * onBallChange call SetUpUI, which refreshes the spin price and swaps in the equipped ball's model
 * from a pool keyed by ball id. SetUpUI also builds the ball scroll view once and only refreshes
 * it afterwards. A spin goes OnBuyBall, then RunAnimWithBallData, whose tween end calls
 * ShowBallGacha to pick and display a result; OnCloseBallGacha later grants that stored result.
 * The road tab builds its item list on first open and refreshes it afterwards.
 */
using System.Collections.Generic;
using Evvezo.Utils;
using DG.Tweening;
using ObserverPattern;
using UnityEngine;
using UnityEngine.UI;


public class SelectBallSceneCtrl : MonoBehaviour
{
    public Text lbBallViewType;
    public InfinityScrollView ballScrollView;
    /// <summary>
    /// Indexed by ballModelId - 1, so model id 1 uses element 0.
    /// </summary>
    public GameObject[] ballBallModelPrefabs;
    public Transform ballContainer;
    public Text lbPricePerSpin;
    public CanvasGroup canvasGroup;

    [Header("GachaBall")]
    public Animator gachaAnimator;
    public Text lbGachaBallName;
    public Text lbGachaBallExp;
    public Image imgGachaBall;
    /// <summary>
    /// Uses the same 1-based mapping as ballBallModelPrefabs: ballModelId 1 shows element 0.
    /// </summary>
    public Sprite[] spriteBall;
    public Image shadownLayer;
    public GameObject gachaLayer;

    private bool isInitBallScrollView;
    /// <summary>
    /// Id of the ball whose model is on display, a ball id and not a model id; -1 until the first
    /// model is shown, which HideLastBallModel treats as nothing to hide.
    /// </summary>
    private int currentBallModelId = -1;
    /// <summary>
    /// Instantiated ball models keyed by ball id; hidden ones stay here and are reactivated instead
    /// of being instantiated again.
    /// </summary>
    private Dictionary<int, GameObject> ballPool = new Dictionary<int, GameObject>();
    /// <summary>
    /// Set by ShowBallGacha when a spin result is chosen and granted by OnCloseBallGacha; -1 before
    /// any spin.
    /// </summary>
    private int resultBallID = -1;
    /// <summary>
    /// Label colors for types 1 to 4, chosen by ChangeNameBallColor; type 0 uses white.
    /// </summary>
    private readonly Color32 RARE_COLOR = new Color32(99, 205, 254, 255);
    private readonly Color32 MYTHICAL_COLOR = new Color32(120, 254, 214, 255);
    private readonly Color32 LEGENDARY_COLOR = new Color32(202, 104, 254, 255);
    private readonly Color32 IMMORTAL_COLOR = new Color32(255, 91, 91, 255);

    [SerializeField] private GameObject panelBall;
    [SerializeField] private GameObject panelRoad;
    [SerializeField] private Sprite[] sprButtonTab;
    [SerializeField] private Image[] imageButtonTab;
    [SerializeField] private Outline outLineGetNewBall;
    [SerializeField] private Animation animationGetNewBall;
    [SerializeField] private Text[] gachaCommonText;

    /// <summary>
    /// Localization id of the current type label, kept so OnUpdateLocalization can redraw it in a
    /// new language.
    /// </summary>
    private int stringIdBallType;

    /// <summary>
    /// Set in Awake, so Instance returns the most recently awakened controller and is null before
    /// any Awake runs.
    /// </summary>
    private static SelectBallSceneCtrl instance;

    public static SelectBallSceneCtrl Instance
    {
        get
        {
            return instance;
        }
    }


    public Sprite[] roadModels;
    public ObseverSubject roadObsever = new ObseverSubject();
    public Image roadView;
    public GameObject roadItemPrefab;
    public Transform roadContainer;
    public Text lbNeedLevelUnlock;

    /// <summary>
    /// False until SetUpRoadScrollView first instantiates the road items; after that the items are
    /// only refreshed.
    /// </summary>
    private bool isInitRoadScrollView;
    /// <summary>
    /// Holds every road item created, in config order, for the later Refresh calls.
    /// </summary>
    private List<RoadItemCtr> roadCtrlList = new List<RoadItemCtr>();

    private void Awake()
    {
        instance = this;
        // Starts fully transparent; OnEnable then passes canvasGroup to
        // DOTweenEffectHelper.SetActiveLayer.
        canvasGroup.alpha = 0f;
    }

    private void OnEnable()
    {
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("Open_Scene", new Dictionary<string, object>()
        {
            {"SceneName","SelectBall"}
        }, ANALYTIC_MODULE.ALL);

        SetUpUI();
        DOTweenEffectHelper.SetActiveLayer(canvasGroup);

        // These subscriptions are removed one for one in OnDisable, so a disabled screen stops
        // receiving rewarded-video, ball-change and localization callbacks.
        AdsService.callbackRewardedVideo += OnVideoRewardFinish;
        Singleton<PlayerDataService>.Instance.onBallChange += OnBallChange;

        // Reopening always lands on the ball tab; sprButtonTab[0] marks the selected tab button.
        panelBall.SetActive(true);
        panelRoad.SetActive(false);
        imageButtonTab[0].sprite = sprButtonTab[0];
        imageButtonTab[1].sprite = sprButtonTab[1];
        SingletonMono<CyraraLocalization>.Instance.OnUpdateLocalization += OnUpdateLocalization;

        // Called once directly so fonts and the type label match the current language before any
        // change event arrives.
        OnUpdateLocalization();

        // The get-new-ball animation object is shown only while some ball is still locked.
        animationGetNewBall.gameObject.SetActive(!Singleton<PlayerDataService>.instance.IsUnlockAllBalls());
    }

    void OnUpdateLocalization() {
        // Uses the string id stored by the last GetTextValueByBallType call, so the type label
        // follows a language change without looking the ball up again.
        lbBallViewType.text = $"{SingletonMono<CyraraLocalization>.Instance.GetString(stringIdBallType)}";
        lbBallViewType.font = SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbPricePerSpin.font = SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbGachaBallName.font = SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbGachaBallExp.font = SingletonMono<CyraraLocalization>.Instance.currentFont;
        lbNeedLevelUnlock.font = SingletonMono<CyraraLocalization>.Instance.currentFont;

        for (var i = 0; i < gachaCommonText.Length; i++)
        {
            gachaCommonText[i].font = SingletonMono<CyraraLocalization>.Instance.currentFont;
        }
    }

    private void OnDisable()
    {
        DOTweenEffectHelper.SetActiveLayer(canvasGroup, false);
        Singleton<PlayerDataService>.Instance.onBallChange -= OnBallChange;
        AdsService.callbackRewardedVideo -= OnVideoRewardFinish;

        SingletonMono<CyraraLocalization>.Instance.OnUpdateLocalization -= OnUpdateLocalization;
    }

    /// <summary>
    /// DATA CHANGE EVENT
    /// </summary>
    private void OnBallChange()
    {
        SetUpUI();
    }

    /// <summary>
    /// ================BALL================
    /// </summary>
    private void SetUpUI()
    {
        ConfigBallData configBall = Singleton<ConfigManager>.Instance.configBallData;

        int countBallInInventory = Singleton<PlayerDataService>.Instance.GetPlayerData().ballList.Count;

        // The spin price label is refreshed from GetDiamonPerSpin on every setup, including each
        // onBallChange.
        lbPricePerSpin.text = Singleton<PlayerDataService>.Instance.GetDiamonPerSpin().ToString();

        SetUpBallModelView();
        SetUpBallScrollView();
    }

    private void SetUpBallScrollView()
    {
        // The first call sizes the scroll view to the total number of configured balls and builds
        // it; later calls only refresh the existing cells.
        if (!isInitBallScrollView)
        {
            int count = Singleton<ConfigManager>.Instance.configBallData.GetAllBalls().Count;
            ballScrollView.Setup(count);
            ballScrollView.InternalReload();

            isInitBallScrollView = true;
        }
        else
        {
            ballScrollView.RefreshData();
        }
    }

    private void OnVideoRewardFinish(TypeReward obj)
    {
        // Any finished rewarded video closes the buy-diamond layer, whatever the reward type.
        HUDSceneCtrl.Instance.HideBuyDiamondLayer();
    }

    private void SetUpBallModelView()
    {
        // Reads the equipped ball id from the player's settings and shows that ball's config
        // entry.
        var ballId = Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.ball;

        var data = Singleton<ConfigManager>.Instance.configBallData.GetBallDataByID(ballId);
        ChangeBallModelView(data);
    }

    public void ChangeBallModelView(ConfigBallItem data)
    {

        // Skips when this ball's model is already shown, so selecting it again does not rebuild
        // the label or touch the pool.
        if (currentBallModelId != data.id)
        {
            // GetTextValueByBallType records the matching string id for OnUpdateLocalization.
            lbBallViewType.text = GetTextValueByBallType(data.type);
            ShowBallModel(data.id);
            ChangeNameBallColor(data.type);
        }
    }

    private void ChangeNameBallColor(int type)
    {
        // Types outside 0 to 4 leave the previous color in place.
        switch (type)
        {
            case 0:
                lbBallViewType.color = Color.white;
                break;
            case 1:
                lbBallViewType.color = RARE_COLOR;
                break;
            case 2:
                lbBallViewType.color = MYTHICAL_COLOR;
                break;
            case 4:
                lbBallViewType.color = IMMORTAL_COLOR;
                break;
            case 3:
                lbBallViewType.color = LEGENDARY_COLOR;
                break;
        }
    }

    private void ShowBallModel(int ballId)
    {
        // The previous model is hidden first, so only one pooled model is active at a time.
        HideLastBallModel();

        GameObject ballObj;
        if (ballPool.TryGetValue(ballId, out ballObj))
        {
            ballObj.SetActive(true);
            currentBallModelId = ballId;
            // Reused models are recentred in the container.
            ballObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            CreateBall(ballId);
        }
    }

    private void HideLastBallModel()
    {
        GameObject ballObj;
        if (currentBallModelId != -1 && ballPool.TryGetValue(currentBallModelId, out ballObj))
        {
            ballObj.SetActive(false);
        }
    }

    private void CreateBall(int ballId)
    {
        int ballModelId = Singleton<ConfigManager>.Instance.configBallData.GetBallDataByID(ballId).ballModelId;
        print("BALL MODEL " + ballModelId);

        // Model ids are 1-based: ballModelId 3 loads ballBallModelPrefabs[2]. The prefab is placed
        // under ballContainer in local space, then scaled to 120 on each axis.
        GameObject ballObj = Instantiate(ballBallModelPrefabs[ballModelId - 1], ballContainer, false);
        ballObj.transform.localPosition = Vector3.zero;
        ballObj.transform.localScale = new Vector3(120, 120, 120);
        // Add is reached only after TryGetValue missed in ShowBallModel, so the key is new here.
        ballPool.Add(ballId, ballObj);
        currentBallModelId = ballId;
    }

    private string GetTextValueByBallType(int ballType)
    {
        string txtValue = string.Empty;
        // Each known type stores its string id in stringIdBallType and looks up the text; any
        // other type returns string.Empty and keeps the previous id.
        switch (ballType)
        {
            case 0:
                stringIdBallType = 309;
                txtValue = $"{SingletonMono<CyraraLocalization>.Instance.GetString(309)}";
                break;
            case 1:
                stringIdBallType = 310;
                txtValue = $"{SingletonMono<CyraraLocalization>.Instance.GetString(310)}";
                break;
            case 2:
                stringIdBallType = 311;
                txtValue = $"{SingletonMono<CyraraLocalization>.Instance.GetString(311)}";
                break;
            case 3:
                stringIdBallType = 312;
                txtValue = $"{SingletonMono<CyraraLocalization>.Instance.GetString(312)}";
                break;
            case 4:
                stringIdBallType = 313;
                txtValue = $"{SingletonMono<CyraraLocalization>.Instance.GetString(313)}";
                break;
        }
        return txtValue;
    }

    private void ShowBallGacha()
    {
        ConfigBallItem ballData = GetGachaBallResult();
        // Stored so OnCloseBallGacha grants this exact ball once the reveal is dismissed.
        resultBallID = ballData.id;

        lbGachaBallName.text = ballData.name;
        lbGachaBallExp.text = Singleton<PlayerDataService>.Instance.GetExpPerSpin().ToString();
        imgGachaBall.sprite = spriteBall[ballData.ballModelId - 1];

        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.GACHA);
        // Background music is muted during the reveal and re-enabled in OnCloseBallGacha.
        SingletonMono<SoundPalette>.Instance.DisableVolumeBGM();

        // The ball type drives the animator's Option parameter, so the reveal animation follows
        // the rarity.
        gachaAnimator.SetInteger("Option", ballData.type);
    }

    private ConfigBallItem GetGachaBallResult()
    {
        // While the player's total spin count is below the length of GACHA_MAUNUAL_NEW_USER, each
        // spin follows that scripted list; with three entries, spins 0, 1 and 2 are scripted and
        // the fourth uses the general pool.
        if (Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalSpinBallGacha < SingletonMono<MainGameManager>.Instance.mainGameConfigs.GACHA_MAUNUAL_NEW_USER.Length)
        {
            return GetGachaBalForNewUser();
        }
        else
        {
            // Weighted pick: GetWeightList gives one weight per ball in list, and GetResultGacha
            // returns an index into those weights, which is used directly on list.
            List<ConfigBallItem> list = Singleton<ConfigManager>.Instance.configBallData.GetGachaBallsRemain();
            List<int> weights = Singleton<ConfigManager>.Instance.configBallData.GetWeightList(list);
            int indexID = Singleton<GachaManager>.Instance.GetResultGacha(weights);
            return list[indexID];
        }

    }

    private ConfigBallItem GetGachaBalForNewUser()
    {
        int[] arrGachaID = SingletonMono<MainGameManager>.Instance.mainGameConfigs.GACHA_MAUNUAL_NEW_USER;
        int numberOfProductID = arrGachaID.Length;
        int type = 0;
        // Finds the entry at index totalSpinBallGacha: entries {1, 2} with one spin done give type
        // 2. If no index matches, type stays 0.
        for (int i = 0; i < numberOfProductID; i++)
        {
            if (i == Singleton<PlayerDataService>.Instance.GetPlayerData().gameData.totalSpinBallGacha)
            {
                type = arrGachaID[i];
                break;
            }
        }
        // The type is cast to BALL_LOCK_TYPE so only remaining balls of that type enter the same
        // weighted draw.
        List<ConfigBallItem> list = Singleton<ConfigManager>.Instance.configBallData.GetGachaBallsRemainWithType((BALL_LOCK_TYPE)type);
        List<int> weights = Singleton<ConfigManager>.Instance.configBallData.GetWeightList(list);
        int indexID = Singleton<GachaManager>.Instance.GetResultGacha(weights);
        return list[indexID];
    }

    private void RunAnimWithBallData()
    {
        // Rebind resets the animator to its default state so each spin starts its reveal from the
        // beginning.
        gachaAnimator.Rebind();

        Sequence seq = DOTween.Sequence();
        // For 0.4 s the shadow grows to 1.1 and fades in while the ball model shrinks to zero;
        // only when all three finish is the result chosen and the gacha layer shown.
        seq.Append(shadownLayer.transform.DOScale(1.1f, 0.4f))
            .Join(shadownLayer.GetComponent<Image>().DOFade(1, 0.4f))
            .Join(ballContainer.DOScale(0, 0.4f))
            .OnComplete(() =>
            {
                gachaLayer.SetActive(true);
                ShowBallGacha();
            }).Play();
    }

    private void ShowBuyDiamonPopup()
    {
        HUDSceneCtrl.Instance.ShowBuyDiamondLayer();
    }

    public void OnBuyBall(bool isFreeSpin = false)
    {
        // The price check uses <=, so having exactly the price is enough: price 100 with 100
        // diamonds spins and leaves 0. A free spin skips both the check and the charge.
        if (Singleton<PlayerDataService>.Instance.GetDiamonPerSpin() <= Singleton<PlayerDataService>.Instance.GetPlayerData().diamond || isFreeSpin)
        {
            if (!isFreeSpin)
            {
                Singleton<PlayerDataService>.Instance.AddDiamond(-Singleton<PlayerDataService>.Instance.GetDiamonPerSpin(), true);
            }

            SingletonMono<AnalycticService>.Instance.LogEvent("Ball_Spin", null, ANALYTIC_MODULE.ALL);

            // The HUD stays hidden until OnCloseBallGacha shows it again.
            HUDSceneCtrl.Instance.HideHUD();
            RunAnimWithBallData();
        }
        else
        {
            // Without enough diamonds, the buy-diamond layer opens instead of a spin.
            ShowBuyDiamonPopup();
        }
    }

    public void OnCloseBallGacha()
    {
        // Closes only when the current state on animator layer 0 has played past its full length
        // (normalizedTime above 1) and no transition is running, so taps during the reveal do
        // nothing.
        if ((gachaAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1) && !gachaAnimator.IsInTransition(0))
        {
            gachaLayer.SetActive(false);
            shadownLayer.GetComponent<Image>().DOFade(0, 0.75f).Play();
            // Reverses the spin tween: the shadow fades out and the ball model scales back to 1.
            ballContainer.DOScale(1, 0.5f).Play();
            HUDSceneCtrl.Instance.ShowHUD();

            // The spin's experience, the won ball and the spin counter are applied only here on
            // close; the counter increment moves GetGachaBallResult through the new-user list on
            // the next spin.
            int expPerSpin = Singleton<PlayerDataService>.Instance.GetExpPerSpin();
            Singleton<PlayerDataService>.Instance.AddExp(expPerSpin, false, false);
            Singleton<PlayerDataService>.Instance.AddBallByGacha(resultBallID, false);

            Singleton<PlayerDataService>.Instance.AddGachaSpinCount(true);


            SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.POPUP_CLOSE);
            SingletonMono<SoundPalette>.Instance.EnableVolumeBGM();

            // The price label is read again after the spin is counted.
            lbPricePerSpin.text = Singleton<PlayerDataService>.Instance.GetDiamonPerSpin().ToString();
        }
    }

    public void OnClickBall()
    {
        // With the ball tab selected, it takes sprButtonTab[0] and the road tab takes
        // sprButtonTab[1]; OnClickRoad swaps them.
        imageButtonTab[0].sprite = sprButtonTab[0];
        imageButtonTab[1].sprite = sprButtonTab[1];
        panelRoad.SetActive(false);
        panelBall.SetActive(true);
    }


    /// <summary>
    /// ================ROAD================
    /// </summary>
    public void OnClickRoad()
    {
        imageButtonTab[0].sprite = sprButtonTab[1];
        imageButtonTab[1].sprite = sprButtonTab[0];
        panelRoad.SetActive(true);
        panelBall.SetActive(false);

        // Each switch to the road tab is logged as opening the SelectRoad scene.
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("Open_Scene", new Dictionary<string, object>()
        {
            {"SceneName","SelectRoad"}
        }, ANALYTIC_MODULE.ALL);

        SetUpUIRoad();
    }

    private void SetUpUIRoad()
    {
        ConfigRoadData configRoad = Singleton<ConfigManager>.Instance.configRoadData;

        // Items are built or refreshed before the preview sprite is set from the equipped road.
        SetUpRoadScrollView();
        SetUpRoadModelView();
    }

    void SetActiveLayerRoad(CanvasGroup canvas, bool isActive = true)
    {
        // Input is enabled only after the 0.5 s fade-in completes, and disabled only after the
        // fade-out completes.
        if (isActive)
        {
            canvas.DOFade(1, 0.5f)
                .OnComplete(() =>
                {
                    canvas.interactable = true;
                    canvas.blocksRaycasts = true;
                }).Play();
        }
        else
        {
            canvas.DOFade(0, 0.5f).OnComplete(() =>
            {
                canvas.interactable = false;
                canvas.blocksRaycasts = false;
            }).Play();
        }
    }

    private void SetUpRoadModelView()
    {
        var roadId = Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.road;

        // Looks up the equipped road's roadModelId, a 1-based index into roadModels.
        int roadModelIndex = Singleton<ConfigManager>.Instance.configRoadData.GetRoadById(roadId).roadModelId;
        ChangeRoadModelView(roadModelIndex);
    }

    private void SetUpRoadScrollView()
    {
        // The first call creates one RoadItemCtr per configured road under roadContainer and
        // attaches each to roadObsever so notifications reach every item; later calls refresh
        // those items instead of instantiating again.
        if (!isInitRoadScrollView)
        {
            ConfigRoadData configRoadData = Singleton<ConfigManager>.Instance.configRoadData;
            foreach (ConfigRoadItem item in configRoadData.GetRoadData())
            {
                GameObject itemObj = GameObject.Instantiate(roadItemPrefab, roadContainer, false);
                RoadItemCtr itemCtr = itemObj.GetComponent<RoadItemCtr>();
                roadCtrlList.Add(itemCtr);
                itemCtr.SetUI(item);
                roadObsever.Attach(itemCtr);
            }
            isInitRoadScrollView = true;
        }
        else
        {
            foreach (var item in roadCtrlList)
            {
                item.Refresh();
            }
        }
    }

    public void ChangeRoadModelView(int modelIndex)
    {
        // modelIndex 1 shows roadModels[0].
        roadView.sprite = roadModels[modelIndex - 1];
    }

    public void ShowNeedLevelUnlock(int level)
    {
        // Localization string 901 is used as a format with the required level as {0}; the label
        // fades in over 1 s, then out over 1 s.
        lbNeedLevelUnlock.text = string.Format(SingletonMono<CyraraLocalization>.Instance.GetString(901), level);
        lbNeedLevelUnlock.DOFade(1, 1f)
                .OnComplete(() =>
                {
                    lbNeedLevelUnlock.DOFade(0, 1f).Play();
                }).Play();
    }

    public void ShowEffectGetBall()
    {
        // Returns early while the effect is already showing; otherwise the outline is activated.
        if (outLineGetNewBall.gameObject.activeInHierarchy)
        {
            return;
        }
        outLineGetNewBall.gameObject.SetActive(true);
        animationGetNewBall.Play();
        // After a 1 s interval the outline is hidden and the animation stopped, which lets the
        // next call show the effect again.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(1.0f)
            .OnComplete(() =>
            {
                outLineGetNewBall.gameObject.SetActive(false);
                animationGetNewBall.Stop();
            });
    }
}
