using UnityEngine;

/// <summary>
/// The room master's pro mode switch in a room: a click flips the room's "ProMode" property, which
/// every player in the room sees, and the check mark follows it. Only the master can change it;
/// PhotonStart hides the button once the game is started.
/// </summary>
public class ProModeButton : MonoBehaviour
{
	public static ProModeButton instance;

	public GameObject checkmark;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	bool IsOn
	{
		get { return PhotonNetwork.room != null && PhotonNetwork.room.Get<bool>("ProMode", false); }
	}

	void Update()
	{
		if(checkmark != null && checkmark.activeSelf != IsOn)
			checkmark.SetActive(IsOn);
	}

	void OnClick()
	{
		if(PhotonNetwork.room == null || !PhotonNetwork.isMasterClient)
			return;
		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
		props["ProMode"] = !IsOn;
		PhotonNetwork.room.SetCustomProperties(props);
	}
}
