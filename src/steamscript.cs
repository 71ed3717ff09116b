/*
 * Reads the Steam persona name in Start, but only when SteamManager reports it is initialized.
 */
using UnityEngine;
using Steamworks;

public class steamscript : MonoBehaviour {
	
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    void Start () {
		if(SteamManager.Initialized)
		{
			string name = SteamFriends.GetPersonaName();
		}
	}

	private void Update () {
	}
}
