using System.Collections;
using System.Collections.Generic;
using Evvezo.Data;
using Newtonsoft.Json;
using UnityEngine;

public class GamePlaySceneCtrl : MonoBehaviour
{
    [SerializeField] private InfiniteTrack infiniteTrack;
    [SerializeField] private BallController ballController;
    [SerializeField] private AudioClip songClip;

    IEnumerator Start()
    {
        if (HUDSceneCtrl.Instance != null)
        {
            HUDSceneCtrl.Instance.gameObject.SetActive(false);
        }
        yield return null;
        var setting = PlayerDataService.Instance.GetPlayerData().settingPlayerData;
        var notes = Resources.Load<TextAsset>("notes/" + setting.song);
        infiniteTrack.SetNoteData(JsonConvert.DeserializeObject<List<NoteData>>(notes.text));
        if (songClip == null)
        {
            songClip = new AudioClip();
        }
        infiniteTrack._currentSong = songClip;
        infiniteTrack.SetRoadModelById(ConfigManager.Instance.configRoadData.GetRoadById(setting.road).roadModelId);
        ballController.SetBallModelByID(ConfigManager.Instance.configBallData.GetBallDataByID(setting.ball).ballModelId);
        infiniteTrack.StartGamePlay();
        while (!infiniteTrack.GetmInitState())
        {
            yield return null;
        }
        var configs = MainGameManager.Instance.mainGameConfigs;
        infiniteTrack.GenerateObstacle(configs.MIN_NOTE_SYNC, configs.OBSTACLE_DISTANCE);
        StartCoroutine(infiniteTrack.PlayMusic());
        infiniteTrack.Controller.Play();
    }
}
