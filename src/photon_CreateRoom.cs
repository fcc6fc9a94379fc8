using UnityEngine;

/// <summary>
/// The multiplayer "create room" page: the room size modes (2, 4 or 6 players, in NetworkLobby.mode
/// order) and the optional password that makes the room private.
/// </summary>
public class photon_CreateRoom : MonoBehaviour
{
	public static photon_CreateRoom instance;

	public GameObject[] modes;
	public GameObject defaultMode;
	public UIInput password;

	GameObject selectedMode;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		if (defaultMode != null)
			selectMode(defaultMode);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void selectMode(GameObject mode)
	{
		selectedMode = mode;
		int index = System.Array.IndexOf(modes, mode);
		if (index >= 0)
			NetworkLobby.mode = index;
	}

	/// <summary>
	/// Hands the page's choices to the lobby just before the room is created.
	/// </summary>
	internal void Apply()
	{
		if (selectedMode != null)
			selectMode(selectedMode);
		NetworkLobby.password = password != null ? password.text : string.Empty;
	}
}
