/*
 * Connects to Photon and opens the multiplayer host list through a coroutine that restarts itself
 * on failure. OnPress and ForcePress reset the retry count and restart "connect" by name. It sets
 * the app id, leaves any current room, waits for region search, connects, waits for the lobby,
 * stores gameType and pushes the hosts GUI.
 */
using UnityEngine;
using System.Collections;
public class PhotonShowAllRoomsButton : MonoBehaviour {

    public UILabel regionPingLabel;

    private Manager m;
    private GuiManager gui;
    private bool pressed = false;

    private PhotonPingManager pingManager;


    public static PhotonShowAllRoomsButton Instance;
    void Awake() {
        Instance = this;
    }

    int retriesCount = 0;
    void Start() {
    }


    void OnDestroy() {
    }

    public void OnPress(bool isPressed) {
        if (isPressed) {
            retriesCount = 0;
            // StopCoroutine with a string stops only coroutines started with that string, so both
            // calls use the name.
            StopCoroutine("connect");
            StartCoroutine("connect");
        }
    }

    public void ForcePress() {
        retriesCount = 0;
        StopCoroutine("connect");
        StartCoroutine("connect");
    }

    IEnumerator connect() {
        PhotonNetwork.networkingPeer.SetApp(ConfigFile.PhotonAppId, NetworkLobby.photonVersion);
        // Each start counts as an attempt. The 16th one (retriesCount 16 > 15) shows "Unable to
        // connect." and stops.
        retriesCount++;
        if (retriesCount > 15) {
            retriesCount = 0;
            GuiManager.DestroyLastProgress();
            GuiManager.ShowCustomLabelMesasge("Unable to connect.", Color.red);
            yield break;
        }
        if (PhotonNetwork.inRoom) {
            GameObject go = GameObject.Find("photon_multiplayer_players");
            // The player list object is destroyed before leaving the room.
            DestroyImmediate(go, true);
            PhotonNetwork.LeaveRoom();
        }

        GuiManager.ShowConnectingSmallIcon(10.0f);
        pressed = true;

        while (NetworkLobby.FindingBestRegion) {
            yield return null;
        }

        NetworkLobby.Connect();
        while (!PhotonNetwork.connected) {
            yield return new WaitForSeconds(1f);
            Debug.Log("wait connection PhotonNetwork.connectionStateDetailed  is "+PhotonNetwork.connectionStateDetailed);
            if (NetworkLobby.RequireConnection()) {
                Debug.LogWarning("connect canceled");
                GuiManager.DestroyLastProgress();
                // Restarts keep retriesCount, so a cancelled wait counts toward the 15-attempt
                // limit.
                StartCoroutine("connect");
                yield break;
            }
        }
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby) {
            yield return new WaitForSeconds(1f);
            Debug.Log("wait JoinedLobby PhotonNetwork.connectionStateDetailed  is " + PhotonNetwork.connectionStateDetailed);
            if (NetworkLobby.RequireConnection()) {
                Debug.LogWarning("connect canceled");
                GuiManager.DestroyLastProgress();
                StartCoroutine("connect");
                yield break;
            }
        }

        GuiManager.DestroyLastProgress();
        // Records the game type that the mode and track screens read later.
        PlayerPrefsWrapper.SetString("gameType", "multiplayer");

        GuiManager.PushGui("photon_multiplayer_hosts", "photon_multiplayer_menu");
    }

    void OnJoinedRoom() {
        UIClickParentLocker.clearClick(this);
    }
}
