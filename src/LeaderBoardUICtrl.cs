/*
 * Rebuilds the leaderboard rows for one song. With TypeUpdate.Update it first passes the player's
 * score and level to LeaderBoardRequest. The score is the current run's when GamePlayDataCtrl
 * exists and the saved best score otherwise. It then destroys the existing rows and adds one item
 * per ranked user.
 */
using UnityEngine;

public class LeaderBoardUICtrl : MonoBehaviour
{
    public enum TypeUpdate
    {
        Update,
        NoUpdate
    }

    [SerializeField] private Transform content;
    [SerializeField] private ItemLeaderBoard itemPrefab;

    public void OnShow(int songId, TypeUpdate type)
    {
        if (type == TypeUpdate.Update)
        {
            var player = PlayerDataService.Instance.GetPlayerData();
            int score = GamePlayDataCtrl.Instance != null ? GamePlayDataCtrl.Instance.score : player.gameData.bestScore;
            LeaderBoardRequest.Instance.UpdateUserData(songId, score, player.level);
        }

        foreach (Transform row in content)
        {
            Destroy(row.gameObject);
        }
        foreach (var user in LeaderBoardRequest.Instance.GetEachSongRanking(songId))
        {
            Instantiate(itemPrefab, content).InitContent(user);
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
