using UnityEngine;

/// <summary>
/// The "create room" tab of the multiplayer menu: it opens the track page, whose photon_CreateRoom
/// and PhotonTrackButton create the room (Create_Room connects by itself).
/// </summary>
public class PhotonCreateHostButton : MonoBehaviour
{
	public void OnPress(bool isPressed)
	{
		if (isPressed)
			GuiManager.PushGui("photon_select_track_gui", "photon_multiplayer_menu");
	}
}
