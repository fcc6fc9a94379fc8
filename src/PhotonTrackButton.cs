using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A track on the multiplayer track page. As with the mode buttons, a first click selects it and a
/// click on the selected track creates the room for it with the mode and password of the create page.
/// </summary>
public class PhotonTrackButton : MonoBehaviour
{
	public static List<PhotonTrackButton> all = new List<PhotonTrackButton>();

	public string trackName;
	internal UIGridSelected uiGridSelected;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void Start()
	{
		UIDragCamera mdc = GetComponent<UIDragCamera>();
		if (mdc != null && mdc.draggableCamera != null)
			uiGridSelected = mdc.draggableCamera.GetComponent<UIGridSelected>();
	}

	public void OnClick()
	{
		if (uiGridSelected != null && uiGridSelected.Selected != gameObject)
		{
			uiGridSelected.Selected = gameObject;
			return;
		}
		PlayerPrefsWrapper.SetString("gameTrack", trackName);
		if (photon_CreateRoom.instance != null)
			photon_CreateRoom.instance.Apply();
		NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.Create_Room(trackName));
	}
}
