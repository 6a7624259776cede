/*
 * A trigger that counts passed obstacles. It deactivates every non-Stamina collider it touches and
 * adds ObstacleScore to the shared score.
 */
using System;
using Evvezo.Utils;
using UnityEngine;
public class BallLastScan : MonoBehaviour
{
    private static BallLastScan instance;
    public static BallLastScan Instance => instance;

    public System.Action<GameObject> OnPassObstacle;
    private void Awake()
    {
        // The most recently awoken instance becomes the static Instance.
        instance = this;
    }

    /// <summary>
    /// Starts at 1. BallController compares it with REQUIRE_SCORE_NEW_USER and raises it on a
    /// revive.
    /// </summary>
    public int ObstaclePassed = 1;
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Stamina"))
        {
            other.gameObject.SetActive(false);
        }
        if (other.CompareTag("Obstacles"))
        {
            OnPassObstacle?.Invoke(other.gameObject);
            ObstaclePassed++;
            // After ObstacleScore is added, the new total is mirrored into GamePlayDataCtrl.score.
            SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame += SingletonMono<MainGameManager>.instance.mainGameConfigs.ObstacleScore;
            GamePlayDataCtrl.Instance.score = SingletonMono<MainGameManager>.instance.mainGameConfigs.TotalScoreGame;
        }
    }
}
