/*
 * Holds the current run's score, lane-switch count and diamond count behind a static Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePlayDataCtrl : MonoBehaviour
{
    public int score = 0;
    
    public int swicthCount = 0;
    
    public int diamondCount = 0;

    private static GamePlayDataCtrl instance;
    public static GamePlayDataCtrl Instance {get{ return instance; }}

    /// <summary>
    /// Unity also calls Reset in the editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        score = 0;
        diamondCount = 0;
        swicthCount = 0;
    }

    private void Awake()
    {
        instance = this;
    }
  
}
