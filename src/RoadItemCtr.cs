/*
 * Shows one road in a list placed under a SelectRoadSceneCtrl, or under a SelectBallSceneCtrl when
 * no road scene is found among the parents. It uses that scene for sprites, messages and the road
 * view. Refresh shows the lock when the road is neither owned nor reached by level, and the
 * selected marker when it is the saved road. Clicking a locked road only asks the scene to show
 * the level needed. Clicking an unlocked one selects and owns it, saves, switches the scene's road
 * view and notifies the scene's road observers; OnNotify here refreshes this item.
 */
using Evvezo.Utils;
using ObserverPattern;
using UnityEngine;
using UnityEngine.UI;

public class RoadItemCtr : MonoBehaviour, IObserver
{
    public Text lbRoadName;
    public Text lbLevelUnlock;
    public Image imgRoad;
    public GameObject lockObj;
    public GameObject selectedObj;

    private ConfigRoadItem roadItem;
    private SelectRoadSceneCtrl roadScene;
    private SelectBallSceneCtrl ballScene;

    public void SetUI(ConfigRoadItem item)
    {
        roadItem = item;
        roadScene = GetComponentInParent<SelectRoadSceneCtrl>();
        ballScene = GetComponentInParent<SelectBallSceneCtrl>();
        Sprite[] roadModels = roadScene != null ? roadScene.roadModels : ballScene.roadModels;
        // roadModelId counts from 1, so id 1 uses roadModels[0].
        imgRoad.sprite = roadModels[item.roadModelId - 1];
        lbRoadName.text = item.id.ToString();
        lbLevelUnlock.text = item.levelUnlock.ToString();
        Refresh();
    }

    public void Refresh()
    {
        lockObj.SetActive(!IsUnlocked());
        selectedObj.SetActive(Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.road == roadItem.id);
    }

    public void OnNotify()
    {
        Refresh();
    }

    private bool IsUnlocked()
    {
        PlayerDataModel playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        // Either ownership or level unlocks a road: at level 5, a road with levelUnlock 5 is open
        // even if it was never picked.
        return playerData.roadList.Contains(roadItem.id) || playerData.level >= roadItem.levelUnlock;
    }

    public void OnClick()
    {
        SingletonMono<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        if (!IsUnlocked())
        {
            if (roadScene != null)
            {
                roadScene.ShowNeedLevelUnlock(roadItem.levelUnlock);
            }
            else
            {
                ballScene.ShowNeedLevelUnlock(roadItem.levelUnlock);
            }
            return;
        }

        PlayerDataModel playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        playerData.settingPlayerData.road = roadItem.id;
        if (!playerData.roadList.Contains(roadItem.id))
        {
            playerData.roadList.Add(roadItem.id);
        }
        Singleton<PlayerDataService>.Instance.SavePlayerData();

        if (roadScene != null)
        {
            roadScene.ChangeRoadModelView(roadItem.roadModelId);
            roadScene.roadObsever.Notify();
        }
        else
        {
            ballScene.ChangeRoadModelView(roadItem.roadModelId);
            ballScene.roadObsever.Notify();
        }
    }
}
