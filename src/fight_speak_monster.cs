using UnityEngine;

/// <summary>
/// Holds a text string only; it has no behaviour of its own.
/// </summary>
public class fight_speak_monster : MonoBehaviour {
    public string text;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
