/*
 * Singleton that hands out key strings held on a GameKey component. On first need it loads the
 * GameKey prefab from Resources and caches that component for both getters. Start also adds a
 * GlobalData component to the same object.
 */
using Evvezo.Utils;
using DefaultNamespace;
using UnityEngine;

public class GlobalKey : Evvezo.Utils.SingletonMono<GlobalKey>
{
    public GameKey gamekey;
    
    void Start ()
    {
        this.gameObject.AddComponent<GlobalData>();
    }

    public string GetGlobalKey ()
    {
        if (gamekey == null)
        {
            var prefab = Resources.Load("GameKey") as GameObject;
            if (prefab != null)
            {
                gamekey = prefab.GetComponent<GameKey>();
            }
        }
        return gamekey.key;
    }
    
    public string GetMidiKey()
    {
        if (gamekey == null)
        {
            var prefab = Resources.Load("GameKey") as GameObject;
            if (prefab != null)
            {
                gamekey = prefab.GetComponent<GameKey>();
            }    
        }
        return gamekey.midiKey;
    }
}
