using UnityEngine;

/// <summary>
/// Holds two key strings. Values saved on the GameKey prefab replace these initializers.
/// </summary>
public class GameKey : MonoBehaviour {
    public string key = string.Empty;
    public string midiKey = "YOUR_MIDI_KEY";
    // Use this for initialization
    void Start () {

    }
	
    // Update is called once per frame
    void Update () {
		
    }
}
