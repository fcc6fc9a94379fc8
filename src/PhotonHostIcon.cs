/*
 * Renders one row of a room list from either a Photon RoomInfo or a WebRoomInfo, and keeps a
 * PhotonRoomGui join button pointed at that room. Awake caches list data and remembers the
 * authored scale. It collapses the row to zero height and moves the newClient, oldClient and buy
 * overlays under a "ServersHints" object found from the scene root. setRoom fills labels, icons
 * and the join button's flags and counts from the room's custom properties, then calls Update
 * once. Update then grows the row back each frame and carries the three overlays along with its
 * position and scale.
 */
using UnityEngine;

public class PhotonHostIcon : MonoBehaviour {

    public UILabel hostLabel;
    public UITextureDynamic trackIcon;
    public UITextureDynamic flagIcon;
    public UITextureDynamic modeIcon;
    public GameObject tapBg;
    public UILabel tapLabel;
    public UILabel playersLabel;
    public UILabel redVsBlueLabel;
    public UILabel fullLabel;
    public UILabel pingLabel;		
    public UILabelDynamic gameStateLabel;
    public PhotonRoomGui joinRoomButton;

    public GameObject oldClient;
    public GameObject newClient;
    public GameObject buy;

    public bool isLocal = false;  

    public UITextureDynamic clubIcon;
    public UITextureDynamic proIcon;
    public UITextureDynamic footballIcon;
    public UITextureDynamic signalStrengthIcon;
    public UITextureDynamic backBg;
    public UILabel lateToJoinLabel;
    public UILabel notAllowedByTeam;
    public GameObject _1v1;
    public GameObject _2v2;
    public GameObject _3v3;
    public GameObject _ctf;

    TrackListData tracksData;
    ModeListData modes;
    DifficultyListData difficulties;
    string ipAdress;

    /// <summary>
    /// Scale the row grows back to. It is captured in Awake before the Y scale is zeroed.
    /// </summary>
    Vector3 targetScale;
    /// <summary>
    /// Written by setRoom. Update tests whichever of these two matches NetworkLobby.UseWebRooms to
    /// decide whether the row is shown at all.
    /// </summary>
    RoomInfo currentRoom;
    WebRoomInfo currentWebRoom;

    /// <summary>
    /// Lets setRoom run Awake early on a fresh icon; any later Awake call returns at once instead
    /// of reparenting the overlays again.
    /// </summary>
    bool inited = false;
    void Awake() {
        if (inited) return;
        inited = true;
        tracksData = TrackListData.Get();
        modes = ModeListData.Get();
        difficulties = DifficultyListData.Get();
        // Flattening Y to 0 makes the row open from nothing as Update moves it toward targetScale.
        targetScale = transform.localScale;
        transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);

        // Fallback lookup by child name when the inspector reference was left empty.
        if (flagIcon == null) {
            flagIcon = utiles.findChildByName<UITextureDynamic>(transform, "iconFlag");
        }
        // Each overlay is activated and loses its own UIPanel before it is reparented, so it is
        // drawn by a panel above it rather than its own.
        newClient.SetActive(true);
        UIPanel newPanel = newClient.GetComponent<UIPanel>();
        if (newPanel) {
            DestroyImmediate(newPanel, true);
        }
        // From here the overlays are no longer children of this row; Update copies the row's
        // position and scale to them every frame to keep them aligned.
        newClient.transform.parent = utiles.findChildByName<Transform>(transform.root, "ServersHints");
        oldClient.SetActive(true);
        UIPanel oldPanel = oldClient.GetComponent<UIPanel>();
        if (oldPanel) {
            DestroyImmediate(oldPanel, true);
        }
        oldClient.transform.parent = newClient.transform.parent;
        buy.transform.parent = newClient.transform.parent;


        UIPanel panel = GetComponent<UIPanel>();
        if (panel) {
            DestroyImmediate(panel, true);
        }

    }

    void Start() {
    }

    /// <summary>
    /// obj is cast to both RoomInfo and WebRoomInfo, and only the branch whose cast succeeds fills
    /// the row. If neither cast succeeds, both stored rooms become null and Update keeps the row
    /// collapsed. index is only displayed in pingLabel. newRoom re-collapses the row so it replays
    /// the grow-in. debug adds the country code and the "Full" property to the host label.
    /// </summary>
    public void setRoom(object obj, int index, bool newRoom, bool debug = false) {
        var info = obj as RoomInfo;
        var webInfo = obj as WebRoomInfo;

        // setRoom can arrive before Unity has run Awake on this icon.
        if (!inited) Awake();

        // Children are searched first, then this object, and a PhotonRoomGui is added as a last
        // resort, so the assignments below never hit a null button.
        if (joinRoomButton == null) {
            joinRoomButton = gameObject.GetComponentInChildren<PhotonRoomGui>();
        }
        if (joinRoomButton == null) {
            joinRoomButton = gameObject.GetComponent<PhotonRoomGui>();
        }
        if (joinRoomButton == null) {
            joinRoomButton = gameObject.AddComponent<PhotonRoomGui>();
        }

        // Both references are written on every call, so the kind of room not passed in is reset to
        // null. CheckVisibility runs only after both are set.
        currentRoom = joinRoomButton.room = info;
        joinRoomButton.WebRoom = currentWebRoom = webInfo;
        joinRoomButton.CheckVisibility();

        if (info != null) {
            // playerName, version, gameIsPlaying and gameTrack are read without a ContainsKey
            // check, so each must exist. Country, Full, RoomType, PlayersCount and MaxPlayers are
            // optional.
            string playerName = info.customProperties["playerName"].ToString();
            flagIcon.File = "flags/flag_" + ConfigFile.defaultFlag;
            string playerFlag = ConfigFile.defaultFlag;
            if (info.customProperties.ContainsKey("Country")) {
                playerFlag = info.customProperties["Country"].ToString();
            }

            flagIcon.File = "flags/flag_" + playerFlag;
            // version must be stored as a boxed double for this cast. At most one overlay is on.
            // newClient shows when this build is older than the room, for example 1.2 against 1.3.
            // oldClient shows when this build is newer, and neither shows on an exact match.
            double roomVersion = (double)info.customProperties["version"];
            newClient.SetActive(NetworkLobby.version < roomVersion);          //outdated client
            oldClient.SetActive(NetworkLobby.version > roomVersion);   //outdated server			

            // With a Country key the debug text is the country code, two spaces and the name.
            // Without it, "empty" replaces the code. " Full==" and the value follow, or "
            // Full==null" when the key is absent.
            if (debug) {
                string showInfo = string.Empty;
                if (info.customProperties.ContainsKey("Country")){
                    showInfo = playerFlag + "  " + playerName;
                } else {
                    showInfo = "empty" + "  " + playerName;
                }
                if (!info.customProperties.ContainsKey("Full")){
                    showInfo = showInfo + " Full==null";
                } else {
                    showInfo = showInfo + " Full==" + info.customProperties["Full"];
                }
                hostLabel.text = showInfo;
            } else {
                hostLabel.text = playerName;
            }

            gameStateLabel.TextKey = (bool)info.customProperties["gameIsPlaying"] ? "Started" : "Waiting";

            // An unknown track name returns null and leaves whatever icon this row showed before.
            TrackData trackData = TrackListData.GetDataOf(info.customProperties["gameTrack"].ToString());
            if (trackData != null) {
                trackIcon.File = trackData.icon;
            }

            // Only "Free" marks a hangout and only "Soccer" marks soccer; a missing or different
            // RoomType clears both flags. The value must be a string for the cast.
            if (info.customProperties.ContainsKey("RoomType")
                    && (string)(info.customProperties["RoomType"]) == "Free") {
                joinRoomButton.isHangout = true;
            } else {
                joinRoomButton.isHangout = false;
            }
            if (info.customProperties.ContainsKey("RoomType")
                    && (string)(info.customProperties["RoomType"]) == "Soccer") {
                joinRoomButton.isSoccer = true;
            } else {
                joinRoomButton.isSoccer = false;
            }

            // players count
            int playersCount = info.playerCount;
            if (!joinRoomButton.isHangout && !joinRoomButton.isSoccer) {
                if (info.customProperties.ContainsKey("PlayersCount")) {
                    playersCount = (int)info.customProperties["PlayersCount"];
                }
            }
            int maxPlayer = info.maxPlayers;
            if (!joinRoomButton.isHangout & !joinRoomButton.isSoccer) {
                if (info.customProperties.ContainsKey("MaxPlayers")) {
                    maxPlayer = (int)info.customProperties["MaxPlayers"];
                }
            }

            joinRoomButton.playerCount = playersCount;
            joinRoomButton.maxPlayers = maxPlayer;

            // A room is full once the count reaches the maximum. For example, 4/4 gets the red
            // stripe and the Full label, while 3/4 shows "3/4" on the blue stripe. The tap hint
            // comes from RoomJoiner instead, independent of this count.
            bool full = playersCount >= maxPlayer;
            backBg.File = full ? "TurboBall/RedStripe" : "TurboBall/BlueStripe";
            bool joinable = RoomJoiner.RoomIsJoinable(info,NetworkLobby.PlayerTeam);
            tapLabel.gameObject.SetActive(joinable);
            tapBg.SetActive(joinable);
            if (!full) {
                fullLabel.gameObject.SetActive(false);
                playersLabel.gameObject.SetActive(true);
                playersLabel.text = playersCount + "/" + maxPlayer;
            } else {
                playersLabel.gameObject.SetActive(false);
                fullLabel.gameObject.SetActive(true);
            }

            // Optional label; rows without it skip the team counts.
            if (redVsBlueLabel) {
                redVsBlueLabel.text = info.RedTeamCount+"   "+info.BlueTeamCount;
            }

            // Shows the index passed in by the caller.
            pingLabel.text = (index).ToString();
            if (newRoom) {
                transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
            }

            if (info.customProperties.ContainsKey("RoomType")
              && (string)(info.customProperties["RoomType"]) == "Soccer") {
                footballIcon.enabled = true;
            } else {
                footballIcon.enabled = false;
            }
            // Enabled whenever RoomJoiner reports the room as blocked.
            lateToJoinLabel.enabled = RoomJoiner.IsRoomBlocked(info);
        }    






        // WEB ROOM 
        if (webInfo != null) {
            // Mirrors the RoomInfo branch on CreateOptions.CustomProperties. Unlike it, this
            // branch prefixes the debug label with Region, starts the count from ActorNr, and sets
            // a signal icon, a mode badge and a team-restriction label.
            string playerName = webInfo.CreateOptions.CustomProperties["playerName"].ToString();
            flagIcon.File = "flags/flag_" + ConfigFile.defaultFlag;
            string playerFlag = ConfigFile.defaultFlag;
            if (webInfo.CreateOptions.CustomProperties.ContainsKey("Country")) {
                playerFlag = webInfo.CreateOptions.CustomProperties["Country"].ToString();
            }

            flagIcon.File = "flags/flag_" + playerFlag;
            double roomVersion = (double)webInfo.CreateOptions.CustomProperties["version"];
            newClient.SetActive(NetworkLobby.version < roomVersion);          //outdated client
            oldClient.SetActive(NetworkLobby.version > roomVersion);   //outdated server			

            if (debug) {
                string showInfo = webInfo.Region;
                if (webInfo.CreateOptions.CustomProperties.ContainsKey("Country")) {
                    showInfo += " " + playerFlag + "  " + playerName;
                } else {
                    showInfo += " empty" + "  " + playerName;
                }
                if (!webInfo.CreateOptions.CustomProperties.ContainsKey("Full")) {
                    showInfo = showInfo + " Full==null";
                } else {
                    showInfo = showInfo + " Full==" + webInfo.CreateOptions.CustomProperties["Full"];
                }
                hostLabel.text = showInfo;
            } else {
                hostLabel.text = playerName;
            }

            gameStateLabel.TextKey = (bool)webInfo.CreateOptions.CustomProperties["gameIsPlaying"] ? "Started" : "Waiting";

            TrackData trackData = TrackListData.GetDataOf(webInfo.CreateOptions.CustomProperties["gameTrack"].ToString());
            if (trackData != null) {
                trackIcon.File = trackData.icon;
            }

            if (webInfo.CreateOptions.CustomProperties.ContainsKey("RoomType") 
                    && (string)(webInfo.CreateOptions.CustomProperties["RoomType"]) == "Free") {
                joinRoomButton.isHangout = true;
            } else {
                joinRoomButton.isHangout = false;
            }
            if (webInfo.CreateOptions.CustomProperties.ContainsKey("RoomType")
                    && (string)(webInfo.CreateOptions.CustomProperties["RoomType"]) == "Soccer") {
                joinRoomButton.isSoccer = true;
            } else {
                joinRoomButton.isSoccer = false;
            }   

            // players count
            int playersCount = webInfo.ActorNr;
            if (!joinRoomButton.isHangout && !joinRoomButton.isSoccer) {
                if (webInfo.CreateOptions.CustomProperties.ContainsKey("PlayersCount")) {
                    playersCount = (int)webInfo.CreateOptions.CustomProperties["PlayersCount"];
                }
            }
            int maxPlayer = webInfo.CreateOptions.MaxPlayers;
            if (!joinRoomButton.isHangout & !joinRoomButton.isSoccer) {
                if (webInfo.CreateOptions.CustomProperties.ContainsKey("MaxPlayers")) {
                    maxPlayer = (int)webInfo.CreateOptions.CustomProperties["MaxPlayers"];
                }
            }

            joinRoomButton.playerCount = playersCount;
            joinRoomButton.maxPlayers = maxPlayer;

            bool full = playersCount >= maxPlayer;
            backBg.File = full ? "TurboBall/RedStripe" : "TurboBall/BlueStripe";
            bool joinable = RoomJoiner.WebRoomIsJoinable(webInfo, NetworkLobby.PlayerTeam);
            tapLabel.gameObject.SetActive(joinable);
            tapBg.SetActive(joinable);
            if (!full) {
                fullLabel.gameObject.SetActive(false);
                playersLabel.gameObject.SetActive(true);
                playersLabel.text = playersCount + "/" + maxPlayer;
            } else {
                playersLabel.gameObject.SetActive(false);
                fullLabel.gameObject.SetActive(true);
            }

            if (redVsBlueLabel) {
                redVsBlueLabel.text = webInfo.RedTeamCount + "   " + webInfo.BlueTeamCount;
            }

            pingLabel.text = (index).ToString();
            if (newRoom) {
                transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
            }

            if (webInfo.CreateOptions.CustomProperties.ContainsKey("RoomType")
              && (string)(webInfo.CreateOptions.CustomProperties["RoomType"]) == "Soccer") {
                footballIcon.enabled = true;
            } else {
                footballIcon.enabled = false;
            }

            // The file name is "signalStrength" followed by the level, so level 3 loads
            // "signalStrength3".
            int signalStrengthLevel = NetworkLobby.GetSignalStrength(webInfo.GetRegionCodeStr());
            signalStrengthIcon.File = "signalStrength" + signalStrengthLevel;


            // "captureTheField" shows only the CTF badge. Other modes pick a badge from maxPlayer,
            // which may come from the MaxPlayers property: 2 gives 1v1, 4 gives 2v2, and any other
            // value gives 3v3. No gameMode key hides all four.
            if (webInfo.CreateOptions.CustomProperties.ContainsKey("gameMode")) {
                string mode = (string)webInfo.CreateOptions.CustomProperties["gameMode"];
                if (mode == "captureTheField") {
                    _1v1.SetActive(false);
                    _2v2.SetActive(false);
                    _3v3.SetActive(false);
                    _ctf.SetActive(true);
                } else {
                    if (maxPlayer == 2) {
                        _1v1.SetActive(true);
                        _2v2.SetActive(false);
                        _3v3.SetActive(false);
                        _ctf.SetActive(false);
                    } else if (maxPlayer == 4) {
                        _1v1.SetActive(false);
                        _2v2.SetActive(true);
                        _3v3.SetActive(false);
                        _ctf.SetActive(false);
                    } else {
                        _1v1.SetActive(false);
                        _2v2.SetActive(false);
                        _3v3.SetActive(true);
                        _ctf.SetActive(false);
                    }

                }
            } else {
                _1v1.SetActive(false);
                _2v2.SetActive(false);
                _3v3.SetActive(false);
                _ctf.SetActive(false);
            }


            // Optional label, shown only when RoomJoiner rejects the player's team and the room is
            // not full, so a full room shows just its Full label.
            if (notAllowedByTeam) {
                notAllowedByTeam.enabled=
                    !RoomJoiner.IsRoomJoinableForTeam(info, webInfo, NetworkLobby.PlayerTeam) && !full;
            }
            lateToJoinLabel.enabled = RoomJoiner.IsWebRoomBlocked(webInfo);
        }
        // Called directly so scale and overlay positions apply in this same frame, not one frame
        // later.
        Update();
    }

    void OnSelectItem() {

    }

    void OnUnSelectItem() {
    }

    void Update() {
        // A row whose room kind does not match NetworkLobby.UseWebRooms counts as empty and stays
        // collapsed with both version overlays hidden.
        if (NetworkLobby.UseWebRooms ? currentWebRoom == null : currentRoom == null) {
            transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
            newClient.SetActive(false);
            oldClient.SetActive(false);
            return;
        }

        // MoveTowards moves at most Time.deltaTime per frame, and only Y differs from the target.
        // Growing from 0 to a target Y of 1 therefore takes about one second.
        transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime);
        // Overlays were reparented in Awake, so they follow the row here and not through the
        // hierarchy.
        newClient.transform.position = transform.position;
        oldClient.transform.position = transform.position;
        newClient.transform.localScale = transform.localScale;
        oldClient.transform.localScale = transform.localScale;
        buy.transform.position = transform.position;
        buy.transform.localScale = transform.localScale;
    }


    /// <summary>
    /// Already owning the arena ends the call. Otherwise the handler is subscribed before the
    /// purchase starts, so the completion event can reach it.
    /// </summary>
    void BuyArena() {
        if (ToggleUnlockButton.SoccerArena) return;
        ToggleUnlockButton.OnInAppVerificationComplete += OnBuyArenaSucceed;
        ToggleUnlockButton.Instance.OnArenaBuy(InAppProducts.SoccerArenaInApp);
    }

    void OnBuyArenaSucceed() {
        Debug.Log("OnBuyArenaSucceed");
        // Unsubscribing here means later verification events no longer reach this row.
        ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyArenaSucceed;
    }
}
