/*
 * Runs a standalone road selection screen: it shows how many roads the player owns out of all
 * configured roads, builds the road item list once and refreshes it on later enables, and shows
 * the equipped road's sprite. OnEnable logs the screen open, runs SetUpUI, then passes the canvas
 * group to DOTweenEffectHelper.SetActiveLayer; each created item is attached to roadObsever.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using ObserverPattern;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Linq.Expressions;


public class SelectRoadSceneCtrl : MonoBehaviour
{
    public Sprite[] roadModels;
    public ObseverSubject roadObsever = new ObseverSubject();
    public Image roadView;
    public Text lbRoadObtain;
    public GameObject roadItemPrefab;
    public Transform roadContainer;
    public Text lbNeedLevelUnlock;
    public CanvasGroup canvasGroup;

    private static SelectRoadSceneCtrl instance;
    private bool isInitRoadScrollView;
    private List<RoadItemCtr> roadCtrlList = new List<RoadItemCtr>();

    public static SelectRoadSceneCtrl Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        // Starts transparent until OnEnable's layer call.
        canvasGroup.alpha = 0f;
    }

    private void OnEnable()
    {
        SingletonMono<AnalycticService>.Instance.LogEvent("Open_Scene", new Dictionary<string, object>()
        {
            {"SceneName","SelectRoad"}
        }, ANALYTIC_MODULE.ALL);

        SetUpUI();
        DOTweenEffectHelper.SetActiveLayer(canvasGroup);
    }

    private void OnDisable()
    {
        DOTweenEffectHelper.SetActiveLayer(canvasGroup, false);
    }

    private void SetUpUI()
    {
        ConfigRoadData configRoad = Singleton<ConfigManager>.Instance.configRoadData;
        // Shows owned over total: 3 owned of 10 configured roads reads "3/10".
        lbRoadObtain.text = string.Format("{0}/{1}", Singleton<PlayerDataService>.Instance.GetPlayerData().roadList.Count, configRoad.count);

        SetUpRoadScrollView();
        SetUpRoadModelView();
    }

    void SetActiveLayer(CanvasGroup canvas, bool isActive = true)
    {
        if (isActive)
        {
            // Input is turned on only after the 0.5 s fade-in finishes and off only after the
            // fade-out finishes.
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

        int roadModelIndex = Singleton<ConfigManager>.Instance.configRoadData.GetRoadById(roadId).roadModelId;
        ChangeRoadModelView(roadModelIndex);
    }

    private void SetUpRoadScrollView()
    {
        // Items are instantiated only on the first call, one per configured road, each attached to
        // roadObsever; later enables refresh the same items.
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
        // modelIndex is 1-based: a roadModelId of 2 shows roadModels[1].
        roadView.sprite = roadModels[modelIndex - 1];
    }

    public void ShowNeedLevelUnlock(int level)
    {
        // String 901 is formatted with the level as {0}, then faded in over 1 s and out over 1 s.
        lbNeedLevelUnlock.text = string.Format(SingletonMono<CyraraLocalization>.Instance.GetString(901), level);
        lbNeedLevelUnlock.DOFade(1, 1f)
                .OnComplete(() =>
                {
                    lbNeedLevelUnlock.DOFade(0, 1f).Play();
                }).Play();
    }
}
