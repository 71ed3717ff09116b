using UnityEngine;

/// <summary>
/// Entry object that opens the main menu panel on start.
/// </summary>
public class GameRoot : MonoBehaviour {

	

	// Use this for initialization
	void Start () {

        UIManager.instance.pushPanel(UIPanelType.mainMenu);
	}


	// Update is called once per frame
	void Update () {
	
	}
}
