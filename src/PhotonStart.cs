/*
 * Start/Ready button inside a Photon room. It stays hidden and unclickable until OnJoinedRoom. If
 * the master client has already flagged the game as started, the room's track loads at once.
 * Otherwise the master client sees "Start" and everyone else sees "Ready". A press loads the
 * chosen track and hides the button again. OnMasterClientSwitched hides any countdown and
 * recomputes Start/Ready, and a player who becomes master while ready moves NetworkLobby to
 * DoStartGame.
 */
using UnityEngine;

public class PhotonStart : MonoBehaviour {
    Manager m;

    void Start() {
        Debug.Log("<color=green>--Start PhotonStart----</color> ");
        collider.enabled = false;
        GetComponentInChildren<UITextureDynamic>().enabled = false;
        GetComponentInChildren<UILabel>().enabled = false;
    }

    void Update() {

    }

    void OnPress(bool isPressed) {
        if (isPressed) {
            if (ProModeButton.instance != null) {
                ProModeButton.instance.gameObject.SetActive(false);
            }
            // With no saved track, the first entry of TrackListData is used. If
            // TrackListData.Instance is missing, the empty name is passed on unchanged.
            string track = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
            if (string.IsNullOrEmpty(track)) {
                var data = TrackListData.Instance;
                if (data) {
                    track = data.tracks[0].name;
                }
            }
            LoadPhotonLevelCommand.Load(track);

            GameObject go = GameObject.Find("garageButton");
            if (go) {
                go.SetActiveRecursively(false);
            }

            // Hidden again so a second press cannot start a second load.
            collider.enabled = false;
            GetComponentInChildren<UITextureDynamic>().enabled = false;
            GetComponentInChildren<UILabel>().enabled = false;
        }
    }

    public void OnJoinedRoom() {
        Debug.Log("<color=green>--PhotonStart : OnJoinedRoom----</color> ");
        // A missing flag is written as false on the local copy of the master's properties, so the
        // cast below cannot fail.
        if (!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted")) {
            PhotonNetwork.masterClient.customProperties["gameStarted"]=false;
        }
        if ((bool)PhotonNetwork.masterClient.customProperties["gameStarted"]) {
            // Late joiner: it marks itself started and loads the room's gameTrack, passing
            // PhotonNetwork.time to LoadLevel.
            PhotonNetwork.player.customProperties["gameStarted"]=true;
            string track = (string)PhotonNetwork.room.customProperties["gameTrack"];

            NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(track,1,(float)PhotonNetwork.time));

        } else {
            collider.enabled = true;
            GetComponentInChildren<UITextureDynamic>().enabled = true;
            GetComponentInChildren<UILabel>().enabled = true;
            // Exactly one of the Start and Ready children is enabled, chosen by master-client
            // status.
            if (PhotonNetwork.isMasterClient) {

                utiles.enableChildrenByName(transform, false, "Ready");
                utiles.enableChildrenByName(transform, true, "Start");
            } else {

                utiles.enableChildrenByName(transform, false, "Start");
                utiles.enableChildrenByName(transform, true, "Ready");
            }
        }
    }

    public void OnMasterClientSwitched(PhotonPlayer player) {
        Debug.Log("<color=green>--PhotonStart : OnMasterClientSwitched----</color> ");
        // Any countdown in progress is hidden when the master changes.
        ServerCountStart serverCountStart = (ServerCountStart)FindObjectOfType(typeof(ServerCountStart));
        if (serverCountStart != null) {
            serverCountStart.Hide();
        }




        GuiManager gui = (GuiManager)FindObjectOfType(typeof(GuiManager));



        if (player == PhotonNetwork.player){
            //start the game if player ready to start and become server			

            if (!player.customProperties.ContainsKey("readyToStart")) {
                // Defaulted to false so the cast below cannot fail.
                player.customProperties["readyToStart"] = false;
            }

            bool readyToStart = (bool)player.customProperties["readyToStart"];
            if (readyToStart) {
                // A player who was already ready starts the game as soon as it becomes master.
                NetworkLobby.Instance.NextState("DoStartGame");
            }
        } else {
        }

        // Re-run for every player, since master status may have moved to or from this client.
        if (PhotonNetwork.isMasterClient) {
            utiles.enableChildrenByName(transform, false, "Ready");
            utiles.enableChildrenByName(transform, true, "Start");
        } else {
            utiles.enableChildrenByName(transform, false, "Start");
            utiles.enableChildrenByName(transform, true, "Ready");
        }
    }

}
