/*
 * Runs the Photon multiplayer lobby as one persistent component: it connects to the best-pinging
 * region, creates and joins rooms, publishes room metadata as custom properties, and drives the
 * pre-match countdown and level load through RPCs. Alongside Photon it announces the current room
 * by UDP broadcast on the local network and collects other LAN rooms, which expire after five
 * seconds and are moved to the top of sorted room lists. Room lists come either from Photon's
 * lobby or from a polled web service. Subscribers are notified through callback lists that start
 * and stop the polling coroutines. A state coroutine named by a string, switched by NextState, and
 * static server-time offsets are shared with the rest of the game.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.IO;
using ExitGames.Client.Photon;
using LitJson;

public class NetworkLobby : Photon.MonoBehaviour
{
	/// <summary>
	/// UDP port used both to bind the LAN listening socket and as the destination port of outgoing
	/// room broadcasts, so every client on the subnet must use the same value.
	/// </summary>
	private const int BROADCASTPORT = 15151;
	
	[SerializeField]
	private int sendRate = 30;
	public string    comment = "this is dubai police game open";
	/// <summary>
	/// Stays -1 until a LoadLevel RPC stores the Photon time at which the match was started;
	/// InitState puts it back to -1.
	/// </summary>
	public  float timeAtServerStart = -1;       
	/// <summary>
	/// Set to null when this client creates a room; when it is not null, DoStartGame reads the
	/// track name from its creation options instead of from the Photon room properties.
	/// </summary>
	public static WebRoomInfo WebRoom;
	
	// teaming 
	public static string RedTeamName;
	public static string BlueTeamName;
	public static string PlayerTeam;	
	
	private bool dontDestroy = false;
	
	private int width = 500;
	private int height = 180;
	
	private string inputField = string.Empty;
	private string track_name_to_load = string.Empty;
	
	/// <summary>
	/// Backing field of Instance; Awake and the surviving copy in Start assign it directly, so it
	/// points at the persistent lobby after the first scene.
	/// </summary>
	private static NetworkLobby instance=null;
	
	
	public static bool UseWebRooms = true;
	private static string _guiState ;
	/// <summary>
	/// A value of -1 is treated by TakeTheToken as "multiplayer unavailable offline", so something
	/// must assign a real version before rooms can be created.
	/// </summary>
	private static double _version = -1;
	
	/// <summary>
	/// Receives the name of each non-garage room this client leaves (see OnLeftRoom); it is only
	/// appended to when the list has been assigned.
	/// </summary>
	public List<string> IgnoreRooms;
	
	private short lastLevelPrefix;
	private Vector2 scrollPosition;
	private Rect window;
	private bool oldShowChat;
	private bool showChat;
	private float lastUnfocusTime;
	public List<ChatEntry> globalChatEntries;
	public int port;
	private GuiManager gui;
	public static int mode;
	
	/// <summary>
	/// Divisors that turn a player rank into three coarse buckets for matchmaking; with the
	/// defaults a rank of 2350 gives rank1 = 23, rank2 = 2 and rank3 = 0.
	/// </summary>
	public static float Range1 = 100,Range2 = 1000,Range3 = 10000;
	public static int FindMatchRangRetryCount = 4;
	public static string commentSeperator = "_c_";
	
	/// <summary>
	/// Defaults to false; nothing in this class reads it.
	/// </summary>
	static internal bool UseRankToJoin = false;// useranktoJoin
	
	// localrooms
	public List<Room> LanRooms = new List<Room>();
	
	// Room
	[System.Serializable]
	public class Room
	{
		/// <summary>
		/// Serialized to JSON with JsonMapper as the UDP broadcast payload and parsed back on
		/// receivers. LastUpdate is overwritten locally on receipt, and Update uses it to drop
		/// rooms that have not been heard from for more than five seconds.
		/// </summary>
		public System.DateTime LastUpdate;
		public string           Name;
        public bool SessionIsBlocked;
        public bool GameIsPlaying;
        public int PlayersCount;
        public int MaxPlayers;
        public double Version;
        public string RoomType;
	}
	
	// PublisherRegions
	public static List<Region>      regions                 = new List<Region> () ;
	/// <summary>
	/// Copy of regions, sorted by ping, with any region whose code is "none" removed;
	/// GetSignalStrength ranks a region by its index in this list.
	/// </summary>
	public static List<Region>      regions_without_none    = new List<Region> () ;
	public static string            bestRegion              = "eu";
	/// <summary>
	/// The literal "none" means no user choice, in which case the region property falls back to
	/// bestRegion.
	/// </summary>
	public static string            userRegion              = "none";
	/// <summary>
	/// Copied into the "room_password" room property by TakeTheToken and then cleared, so a
	/// password applies to exactly one created room.
	/// </summary>
	public static string password                  		    = string.Empty;// enter passowrd to have private network
	
	// network makeup
	public static bool EnableSwitchMasterServer = true;
    public static bool EnableMultiplayerFixV0 = true;
	
	// lobby states
	public string state;
	/// <summary>
	/// Set by LoadLevel once a match level starts loading, and cleared by InitState and EndState.
	/// </summary>
	public bool serverStarted = false;
	public bool isLoading = false;
	
	/// <summary>
	/// Returns the cached instance, or searches the loaded scene for a NetworkLobby the first time;
	/// the result can still be null when none exists.
	/// </summary>
	public static NetworkLobby Instance { get {
		if (instance == null){
			instance = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		}
		return instance;   
	} }
	
	/// <summary>
	/// Parses PlayerTeam as an integer team number; a non-numeric or null value gives 0, so "2"
	/// gives 2 while a team name such as "red" gives 0.
	/// </summary>
	public static int PlayerTeamInt {
		get{
			int teamNo=0;
			if(!int.TryParse(NetworkLobby.PlayerTeam,out teamNo)){
				teamNo = 0;
			}
			return teamNo;
	}}
	 
	/// <summary>
	/// Setting this property also pushes the rate to PUN at once, so both values stay in step.
	/// </summary>
	public int SendRate 
	{
		get{
			return sendRate;
		}set {
			sendRate = value;
			PhotonNetwork.sendRate = value;
		}
	}
	
	public static string guiState{ 
		get{return _guiState;}
		set{ _guiState = value;}
	}
	
	
	public static double version{
		get{return _version;}
		set{_version = value;}}
	
	/// <summary>
	/// Passed as the Photon app version in SetApp and ConnectUsingSettings and stored in room
	/// properties, so debug and release builds connect under different version strings.
	/// </summary>
	public static string photonVersion {
		get { 
			return ConfigFile.underDebugging ? 
				"22.0" : 
				"11.0";}}
	
	public static string DevicePlatform {
		get { return "ANDROID";}}
	
	/// <summary>
	/// A region chosen by the user takes priority; otherwise the region found by FindBestRegion, or
	/// the "eu" default, is used.
	/// </summary>
	public static string region {
		get {
			if (userRegion != "none") {
				return userRegion;
			} else {
				return bestRegion;
			}
		}
	}
	
	/// <summary>
	/// Builds the rally leaderboard: players with a positive "rallytime" come first in ascending
	/// time order, and players whose time is zero or negative follow in player-list order. Players
	/// without the property are left out entirely.
	/// </summary>
	public List<PhotonPlayer> GetRallyRanking()
    {
		List<PhotonPlayer> results = new List<PhotonPlayer>();
		List<PhotonPlayer> minusResults = new List<PhotonPlayer>();
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.customProperties.ContainsKey("rallytime"))
			{
				double v = (double)player.customProperties["rallytime"];
				// A non-positive time is treated as unfinished and moved behind all finishers
				// instead of sorting ahead of them.
				if(v <= 0)
				{
					minusResults.Add(player);
				}
				else {
					results.Add(player);
				}
			}
		}
		
		results.Sort((x,y)=>
		{
				double dx = 0;
				if(x.customProperties.ContainsKey("rallytime"))
				{
					dx = (double)x.customProperties["rallytime"];
				}
			    
				double dy = 0;
				if(y.customProperties.ContainsKey("rallytime"))
				{
					dy = (double)y.customProperties["rallytime"];
				}
			
				return dx.CompareTo(dy);
			
			});
		
		results.AddRange(minusResults);
		
		return results;
	}
	
	/// <summary>
	/// Orders every player by the "ServerTime" custom property, ascending; a player without the
	/// property counts as 0 and so sorts first.
	/// </summary>
	public PhotonPlayer[] GetPlayersSortedByServersTimes()
    {
        List<PhotonPlayer> players = new List<PhotonPlayer>(PhotonNetwork.playerList);
        players.Sort((PhotonPlayer x, PhotonPlayer y) => {
            long serverTimeX = 0;
            if (x.customProperties.ContainsKey("ServerTime")) {
                serverTimeX = (long)x.customProperties["ServerTime"];
            }

            long serverTimeY = 0;
            if (y.customProperties.ContainsKey("ServerTime")) {
                serverTimeY = (long)y.customProperties["ServerTime"];
            }

            return serverTimeX.CompareTo(serverTimeY);
        });

        return players.ToArray();
    }
	
    /// <summary>
    /// Returns the player only when the same player object is in the current list and its name also
    /// matches; otherwise null.
    /// </summary>
    public PhotonPlayer GetPlayer(PhotonPlayer player, string name) {
        foreach (PhotonPlayer p in PhotonNetwork.playerList) {
            if (p == player) {
                if (p.name == name) {
                    return p;
                }
            }
        }
        return null;
    }

	public static bool IsMultiplayer(){
        return PhotonNetwork.connected;
	}

    /// <summary>
    /// Switches the state machine by name: the private "&lt;old&gt;_OnExit" method is invoked if
    /// present, the old state coroutine is stopped, and a private coroutine method named after the
    /// new state is started with the string overload of StartCoroutine. Entering the same state
    /// logs a warning but still restarts it.
    /// </summary>
    public void NextState(string stateName) {
        if (this.state == stateName) {
            Debug.LogWarning("Object " + this.gameObject.name + " is already in " + this.state + " state ");
        }

        string methodName = this.state + "_OnExit";
        // Only non-public instance methods are found, so state and exit methods must be private or
        // protected to be picked up.
        System.Reflection.MethodInfo currentOnExit = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        if (currentOnExit != null) {
            currentOnExit.Invoke(this, null);
        }

        base.StopCoroutine(this.state);
        this.state = stateName;

        // The same binding flags apply to the state coroutine; a public method with the state name
        // would hit the "not found" warning below.
        System.Reflection.MethodInfo cor = GetType().GetMethod(state, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        if (cor != null) {
            base.StopCoroutine(this.state);
            base.StartCoroutine(state);
        } else {
            Debug.LogWarning("state " + this.state + " for object " + this.gameObject.name + " is not found ");
        }
    }

	/// <summary>
	/// Resolves ConfigFile.LanHostName through DNS and returns the first IPv4 address found, or an
	/// empty string when the host has none.
	/// </summary>
	public string LocalIPAddress()
	{
		IPHostEntry host;
		string localIP = string.Empty;
		string host_name = ConfigFile.LanHostName;
		Debug.Log("Host name: "+host_name);
		host = Dns.GetHostEntry(host_name);
		foreach (IPAddress ip in host.AddressList)
		{
			if (ip.AddressFamily == AddressFamily.InterNetwork)
			{
				localIP = ip.ToString();
				break;
			}
		}
		return localIP;
	}
	
	private void EnableMultiCast(bool enable   ) {
	}
	
	Socket broadcastSocket;
	
	/// <summary>
	/// LAN discovery loop: binds a broadcast-enabled UDP socket to BROADCASTPORT, then repeatedly
	/// polls it. When a datagram is waiting it is parsed as a Room and merged into LanRooms; when
	/// nothing is waiting the loop sleeps one second and broadcasts this client's own room, if any.
	/// It ends at once when the local address does not have four numeric parts or the bind fails.
	/// </summary>
	private IEnumerator BroadcastRoomName()
	{
		string localIp = LocalIPAddress();
		Debug.Log("localIp: "+localIp);
		Match m = Regex.Match(localIp, @"^(?<a>\d+).(?<b>\d+).(?<c>\d+).(?<d>\d+)$");
		if (m.Success)
		{
			string a = m.Groups["a"].Value;
			string b = m.Groups["b"].Value;
			string c = m.Groups["c"].Value;
			string d = m.Groups["d"].Value;
			// The broadcast address keeps the first three parts of the local address and puts 255
			// in the last, so a.b.c.d becomes a.b.c.255.
			string brAddr = a+"."+b+"."+c+".255";
			
			IPEndPoint ipep = new IPEndPoint(IPAddress.Any, BROADCASTPORT);        

		    broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            broadcastSocket.EnableBroadcast = true;
		    
		    try
		    {
		        // Binding to any local interface on the shared port lets this socket receive
		        // broadcasts from other clients as well as send its own.
		        broadcastSocket.Bind(ipep); 
		    } 
		    catch (System.Exception exc)
		    {
		        Debug.LogError(exc.Message);
		        broadcastSocket.Close();
		        broadcastSocket = null;
		        // On failure the socket is closed and broadcastSocket cleared, so
		        // StopBroadcastRoomName and OnDisconnectedFromPhoton2 find nothing left to close.
		        yield break;    
		    }

		    IPEndPoint  brep = new IPEndPoint(IPAddress.Parse (brAddr), BROADCASTPORT);

            var listeningSockets = new List<Socket>();

            byte[] rvdata = new byte[4048];
 

            while (true)
            {
                listeningSockets.Add(broadcastSocket);

                // A zero timeout makes Select a non-blocking poll: afterwards the list still holds
                // the socket only when a datagram is waiting, and is emptied otherwise.
                Socket.Select(listeningSockets, null, null, 0);

                if (listeningSockets.Contains(broadcastSocket))
                {
                    // A datagram longer than the 4048-byte buffer cannot be held whole, so room
                    // payloads must stay under that size.
                    int len = broadcastSocket.Receive(rvdata);

                    try
                    {
                        string roomJson = System.Text.Encoding.UTF8.GetString(rvdata, 0, len);
                        Room room = JsonMapper.ToObject<Room>(roomJson);
                        room.LastUpdate = System.DateTime.UtcNow;
                        // A client hears its own broadcasts on the same port, so packets carrying
                        // this client's room name are skipped instead of being listed as a LAN
                        // room.
                        if (MyRoom == null || MyRoom.Name != room.Name)
                        {
                            bool found = false;
                            for (int i = 0; i < LanRooms.Count; i++)
                            {
                                if (LanRooms[i].Name == room.Name)
                                {
                                    LanRooms[i] = room;
                                    found = true;
                                    break;
                                }
                            }
                            if (!found) 
                            {
                                Debug.Log("Room has been added: "+room.Name);
                                LanRooms.Add(room);
                            }
                        }
                    } catch {}
                }
                else 
                {
                    // The send branch is the only place the loop yields, so one broadcast of
                    // MyRoom goes out per second of quiet.
                    yield return new WaitForSeconds(1);
                    if (MyRoom != null)
                    {
						// Refreshes MyRoom from the live Photon room just before serializing, so
						// receivers see current counts and flags.
						UpdateMyRoom();
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(JsonMapper.ToJson(MyRoom));
                        broadcastSocket.SendTo(data, brep);
                    }
                }
                // The list is refilled at the top of each pass because Select removes sockets that
                // are not ready.
                listeningSockets.Clear();
            }
		}
	}
    
    /// <summary>
    /// Drops LAN rooms not refreshed within five seconds. At most one room is removed per frame
    /// because of the break, so several expired rooms disappear over successive frames.
    /// </summary>
    void Update()
    {
        for (int i=0; i<LanRooms.Count; i++)
        {
            if ((System.DateTime.UtcNow - LanRooms[i].LastUpdate).TotalSeconds > 5)
            {
                Debug.Log("Room deleted by timeout: " + LanRooms[i].Name);
                LanRooms.RemoveAt(i);
                break;
            }
        }
    }
	
    /// <summary>
    /// Leaves any current room, waits for a region search to finish, connects, and polls every 0.2
    /// s until Photon reports JoinedLobby. It then asks for a session token; room creation
    /// continues in TakeTheToken when the reply arrives.
    /// </summary>
    public IEnumerator Create_Room(string track_name) {
        if (PhotonNetwork.inRoom) {
            PhotonNetwork.LeaveRoom();
        }
        while (NetworkLobby.FindingBestRegion) {
            yield return null;
        }
        
        NetworkLobby.Connect();
                
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }
        
        GuiManager.DestroyLastProgress();
        
		track_name_to_load = track_name;
		
		// tokenRequested stops repeated calls from sending a second token request while one is
		// pending; TakeTheToken resets it.
		if(!tokenRequested)
		{
	        tokenRequested = true;
	        
			// The reply is delivered by calling TakeTheToken on this game object by name, so that
			// method name must not change.
			InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", track_name);
		}
	}
	
	bool tokenRequested = false;
	
	public bool DisableLanRooms;
	
	/// <summary>
	/// Token callback that builds and creates the Photon room. It stops when version is still -1 or
	/// no track is pending; otherwise it proceeds when the reply has no error, or always in debug
	/// builds. It publishes the token and car data as player properties, picks the mode and
	/// capacity, fills the room properties and calls CreateRoom with a random name.
	/// </summary>
	public void TakeTheToken(TokenReply tokenReply)
	{
		tokenRequested = false;
		if(version == -1)
		{
			GuiManager.ShowDriftClubIsNotAvailableInOffline();
			return;
		}
		
		if(track_name_to_load == string.Empty)
		{
			Debug.LogError("Track name is not assigned");
			return;
		}
		
	       if (string.IsNullOrEmpty(tokenReply.Error) || ConfigFile.underDebugging)
            {
			    if (string.IsNullOrEmpty(tokenReply.Tokens))
			    {
				GuiManager.ShowCustomLabelMesasge("not valid car");        
			    }
			
		        Debug.Log("TakeTheToken : "+(string.IsNullOrEmpty(tokenReply.Tokens) ? "no token" : "token received"));
			
			int ping = PhotonNetwork.GetPing();
		
			// Pings under 100 ms are class 0 and all others class 1; both the class and the raw
			// ping are exposed to the lobby.
			int pingClass = (ping < 100 ) ? 0 : 1;
			Debug.Log(string.Format("Create room, ping: {0}; pingClass: {1}",
				ping, pingClass));
				
			ExitGames.Client.Photon.Hashtable OuterCp = new ExitGames.Client.Photon.Hashtable();
			OuterCp["SessionToken"] = tokenReply.Tokens;
			OuterCp["SessionVip"] = tokenReply.Vip;
			OuterCp["SessionSandKing"] = tokenReply.SandKing;
			OuterCp["SessionBeast"] = tokenReply.Beast;
			OuterCp["SessionClubCar"] = tokenReply.ClubCar;//clubCar
			OuterCp["CarID"] = CarInformations.GetSelectedCarID();
		
        if(!string.IsNullOrEmpty ( PlayerTeam))
        {
            OuterCp["TeamName"] = PlayerTeam;
        }
		
		    // These player properties are published before the room exists, so joining clients can
		    // read them when OnPhotonPlayerConnected checks SessionToken and CarID.
		    PhotonNetwork.player.SetCustomProperties(OuterCp, null, false);
			
			string selectedGameMode = "multiplayer";
			
			// A track name containing "ctf" in any letter case forces mode 3 (capture the flag); a
			// leftover mode 3 on any other track falls back to mode 2.
			if(track_name_to_load.ToLower().Contains("ctf")){
				mode = 3;
			}else if(mode == 3){
				mode = 2;
			}
			
			// Mode 0 allows 2 players, mode 1 allows 4, and modes 2, 3 and any other value allow
			// 6; only mode 3 changes the game mode string.
			int maxCount = 6;
			if(mode == 0){
				maxCount = 2;
			}else if(mode == 1){
				maxCount = 4;
			}else if(mode == 2){
				maxCount = 6;
			}else if(mode == 3){
				maxCount = 6;
				selectedGameMode = "captureTheField";
			}
			
			GameManager.SetMode(selectedGameMode);
			
			string playerName = PlayerPrefsWrapper.GetString("playerName");
			string difficulty = PlayerPrefsWrapper.GetString("gameDifficulty");
			
			ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
			customProperties["gameTrack"] = track_name_to_load;
			customProperties["Difficulty"] = difficulty;
			customProperties["gameMode"] = GameManager.modeStr;
			
			customProperties["Full"] = false;
			customProperties["PlayersCount"] = 1;
			
			customProperties["RedPlayersCount"] = 0;
			customProperties["BluePlayersCount"] = 0;
			
			customProperties["Ping"] = PhotonNetwork.GetPing().ToString();
			customProperties["pingClass"] = pingClass;
			customProperties["playerName"] = playerName;
			customProperties["gameIsPlaying"] = false;
			customProperties["sessionIsBlocked"] = false;
			
			// ServerTime is in milliseconds and the division is done on a long before the cast, so
			// a time of 1234567 ms is stored as 1234.0 seconds.
			customProperties["sessionTime"] = (double) (NetworkLobby.ServerTime / 1000);
			
			customProperties["Country"] = EncryptedPlayerPrefs.GetString ("Country" , ConfigFile.defaultFlag);
			
			customProperties["photonVersion"] = photonVersion;
			
			customProperties["version"] = version;
			customProperties["platform"] = DevicePlatform;
			customProperties["bundle"] = GameConfig.bundleIdentifier;
			// The advertised MaxPlayers keeps the per-mode count, which OnJoinedRoom, UpdateMyRoom
			// and calculateRoomProperties use for the players and full figures.
			customProperties["MaxPlayers"] = maxCount;
			
			// Only the Photon capacity gets the two extra slots: mode 1 advertises 4 players while
			// the Photon room accepts 6.
			maxCount = maxCount+2;// to be sure web rooms count will be acceptable
			
			var rank = GameData.Current.rank;
			customProperties["rank1"] = (int)(rank / Range1);	
			customProperties["rank2"] = (int)(rank / Range2);
			customProperties["rank3"] = (int)(rank / Range3);
			
			// A GUID string is 36 characters; keeping the first 16 leaves eight hex digits, a
			// hyphen and seven more characters as the room name.
			string roomName = System.Guid.NewGuid().ToString().Remove(16);
			
			// These are written directly into the local property table, not through
			// SetCustomProperties, so they are not sent to the server by this call.
			PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
			PhotonNetwork.player.customProperties["rank"] = rank ;
			PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier ;
			
			WebRoom = null;
        customProperties["RedTeamName"] = RedTeamName;
        customProperties["BlueTeamName"] = BlueTeamName;
        Debug.Log("Create room with red team " + RedTeamName + " and blue team " + BlueTeamName);
			customProperties["room_password"] = password;
			password = string.Empty;
			
			RoomOptions ro = new RoomOptions();
			ro.IsVisible = true;
			ro.IsOpen = true;
			ro.maxPlayers = (byte)maxCount;
			
			ro.CustomRoomProperties = customProperties;
			// Only the keys listed here are visible in the lobby room list; other room properties
			// can be read only after joining.
			ro.CustomRoomPropertiesForLobby = new string[] 
			{"playerName"
			,"gameTrack"
			,"Ping"
			,"pingClass"
			,"gameIsPlaying"
			,"sessionTime"
			,"sessionIsBlocked"
			,"version"
			,"photonVersion"
			,"Country"
			,"platform"
			,"bundle"
			,"rank1"
			,"rank2"
			,"rank3"
            ,"RoomType"
			,"Full"
			,"PlayersCount"
			,"MaxPlayers"
			,"room_password"
			,"room_cycle_maps"
			,"gameMode"
            ,"RedTeamName"
            ,"BlueTeamName"
            ,"RedPlayersCount"
            ,"BluePlayersCount"
			};				
			// No typed lobby is passed, so the room is created in the lobby the client is
			// currently in.
			PhotonNetwork.CreateRoom(roomName,ro,null);
            }
            else
            {
				GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
                Debug.LogError(tokenReply.Error);
            }
	}
	
	/// <summary>
	/// On joining, mirrors the room into MyRoom for LAN broadcasting and sets the game mode from
	/// the room. A room with maxPlayers 0 is rejected by raising OnPhotonJoinRoomFailed. When this
	/// client is master it recomputes the rank, count and team properties.
	/// </summary>
	public void OnJoinedRoom()
    {
		if(PhotonNetwork.room == null ){
			Debug.LogError("room is null ");
			return;
		}
		if(PhotonNetwork.room.customProperties == null) 
		{
			Debug.LogError("customProperties is null ");
			return;
		}
		
		
		if(PhotonNetwork.room.maxPlayers == 0)
		{
			Debug.LogError("photon max players count is "+PhotonNetwork.room.maxPlayers);
			NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, new object[]{
				0,
				"max player is 0 ???"
			});
			return;
		}
		
		
		string selectedGameMode = "multiplayer";
		
		if(PhotonNetwork.room.customProperties.ContainsKey("gameMode")){
			selectedGameMode = (string)PhotonNetwork.room.customProperties["gameMode"];
		}
		
		GameManager.SetMode(selectedGameMode);
		
		// Missing flags stay false so rooms created without them are treated as open and not yet
		// playing.
		bool IsBlocked = false;
		bool IsPlaying = false;
		if(PhotonNetwork.room.customProperties.ContainsKey("sessionIsBlocked"))
		{
			IsBlocked = (bool)PhotonNetwork.room.customProperties["sessionIsBlocked"];	
		}
		
		if(PhotonNetwork.room.customProperties.ContainsKey("gameIsPlaying"))
		{
			IsPlaying = (bool)PhotonNetwork.room.customProperties["gameIsPlaying"];	
		}

        string roomType = string.Empty;
        if (PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
        {
            roomType = (string)PhotonNetwork.room.customProperties["RoomType"];
        }
        
		MyRoom = new Room()
		{
			Name = PhotonNetwork.room.name,
			SessionIsBlocked = IsBlocked,
			GameIsPlaying = IsPlaying,
			PlayersCount = PhotonNetwork.room.playerCount,
			MaxPlayers = PhotonNetwork.room.maxPlayers,
			Version = NetworkLobby.version,
            RoomType = roomType
		};
		// When the creator published its own counts they replace Photon's, because the Photon
		// capacity includes the two extra slots added in TakeTheToken.
		if(PhotonNetwork.room.customProperties.ContainsKey("PlayersCount")
		&& PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
		{
			MyRoom.PlayersCount = (int)PhotonNetwork.room.customProperties["PlayersCount"];
			MyRoom.MaxPlayers = (int)PhotonNetwork.room.customProperties["MaxPlayers"];
		}
        
        // Clears any team left from a previous room in the local property table before team counts
        // are recalculated.
        PhotonNetwork.player.customProperties.Remove("FootballTeam");
        
        if(PhotonNetwork.isMasterClient)
        {
            ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();
            
            calculateRoomProperties(ref roomOptions);
            
            PhotonNetwork.room.SetCustomProperties(roomOptions, null ,UseWebRooms);
        }
	}
	
	/// <summary>
	/// Called before each LAN broadcast. It reads sessionIsBlocked, gameIsPlaying and RoomType
	/// directly by key, so the room must carry all three properties.
	/// </summary>
	void UpdateMyRoom()
	{
		if(MyRoom != null && PhotonNetwork.inRoom)
		{
			MyRoom.SessionIsBlocked = (bool)PhotonNetwork.room.customProperties["sessionIsBlocked"];	
			MyRoom.GameIsPlaying = (bool)PhotonNetwork.room.customProperties["gameIsPlaying"];
			
			MyRoom.PlayersCount = PhotonNetwork.room.playerCount;
			MyRoom.MaxPlayers = PhotonNetwork.room.maxPlayers;
            MyRoom.RoomType = (string)PhotonNetwork.room.customProperties["RoomType"];
			if(PhotonNetwork.room.customProperties.ContainsKey("PlayersCount")
			&& PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
			{
				MyRoom.PlayersCount = (int)PhotonNetwork.room.customProperties["PlayersCount"];
				MyRoom.MaxPlayers = (int)PhotonNetwork.room.customProperties["MaxPlayers"];
			}
		}
	}
	
	/// <summary>
	/// Fills pp with room metadata derived from the current player list: rank buckets from the
	/// lowest "rank" among players, the count of non-spectators with a Full flag against the
	/// advertised maximum, and the red and blue team sizes. Callers then push pp with
	/// SetCustomProperties.
	/// </summary>
	public static void calculateRoomProperties(ref ExitGames.Client.Photon.Hashtable pp)
    {
        float minPlayerRank = float.MaxValue;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if(PhotonNetwork.playerList[i].customProperties.ContainsKey("rank"))
            {
                float r = (int)PhotonNetwork.playerList[i].customProperties["rank"];
                if( r < minPlayerRank)
                {
                    minPlayerRank = r;
                }
            }
        }
        
        // Using the lowest rank lets the buckets match the weakest player; ranks 150 and 2350 give
        // rank1 = 1, rank2 = 0 and rank3 = 0.
        int rank1 = (int)(minPlayerRank / Range1);
        int rank2 = (int)(minPlayerRank / Range2);
        int rank3 = (int)(minPlayerRank / Range3);
        
        pp ["rank1"] = rank1;
	    pp ["rank2"] = rank2;
	    pp ["rank3"] = rank3;

        //calculate players count
        int playersCount = 0;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer player = PhotonNetwork.playerList[i];
            // A player counts unless "watcher" is present and true, so spectators do not use up
            // slots.
            if( !player.customProperties.ContainsKey("watcher")  ||// not spectator
               ! ((bool)player.customProperties["watcher"])
              )
            {
                ++playersCount;
            }
        }

        // and max players count
        int maxPlayersCount = PhotonNetwork.room.maxPlayers;
        if (PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
        {
            maxPlayersCount = (int)PhotonNetwork.room.customProperties["MaxPlayers"];
        }
        
        // With an advertised maximum of 4 and four non-spectators the room is marked full even
        // though the Photon capacity is 6.
        pp["Full"] = playersCount >= maxPlayersCount;
        pp["PlayersCount"] = playersCount;

        //calculate team counts
        int team1Count = 0;
        int team2Count = 0;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer player = PhotonNetwork.playerList[i];
            // Players without a "FootballTeam" property, or with any value other than Red or Blue,
            // are in neither count.
            if (player.customProperties.ContainsKey("FootballTeam"))
            {
                if ((int)player.customProperties["FootballTeam"] == (int)FootballTeam.Red)
                {
                    ++team1Count;
                    continue;
                }
                if ((int)player.customProperties["FootballTeam"] == (int)FootballTeam.Blue)
                {
                    ++team2Count;
                    continue;
                }
            }
        }
        pp["RedPlayersCount"] = team1Count;
        pp["BluePlayersCount"] = team2Count;
    }
	
	void OnConnectedToPhoton()
	{
        if (!DisableLanRooms) {
            StartBroadcastRoomName();
        }
	}
	
	/// <summary>
	/// Stopping first guarantees at most one discovery coroutine and one bound socket at a time;
	/// nothing happens when LAN rooms are disabled.
	/// </summary>
	private void StartBroadcastRoomName()
	{
        if (!DisableLanRooms)
        {
            StopBroadcastRoomName();
            this.StartCoroutine("BroadcastRoomName");
        }
	}
	
	/// <summary>
	/// Clearing MyRoom also stops this client's broadcasts until OnJoinedRoom sets it again.
	/// </summary>
	private void StopBroadcastRoomName()
	{
		this.StopCoroutine("BroadcastRoomName");
		if (broadcastSocket != null) broadcastSocket.Close();
		broadcastSocket = null;
		MyRoom = null;
	}
	
	/// <summary>
	/// Same teardown as StopBroadcastRoomName, used by the leave and disconnect handlers.
	/// </summary>
	void OnDisconnectedFromPhoton2()
	{
		this.StopCoroutine("BroadcastRoomName");
		if (broadcastSocket != null) broadcastSocket.Close();
		broadcastSocket = null;
		MyRoom = null;		
	}

	/// <summary>
	/// Kept out of serialization so an empty instance is never created in the inspector; a null
	/// value means there is nothing to broadcast.
	/// </summary>
	[NonSerialized]
	public Room MyRoom;
	 
	private bool ServerInitialized = false;

    private string proxyServerIP;

    private int proxyServerPort;
	
	public static int fetchedCount = 0;
	
	
	// Use this for initialization
	void Awake ()
	{   
		instance = this;
		// Pushes the serialized rate into PUN before any connection is made.
		PhotonNetwork.sendRate = SendRate ; 
	}
	private int bestRegionRetries = 0;
	
	private string findingState;
	
	private GUIStyle labelStyle;
	private Rect tempRect;
	private Vector2 size;
	private Texture2D background;
	private GUIContent labelContent = new GUIContent();
	
	/// <summary>
	/// Static guard that keeps a single region search running; Create_Room and DoFetchingRooms wait
	/// for it to clear before connecting.
	/// </summary>
	public static bool FindingBestRegion = false;
	
	/// <summary>
	/// Keeps one lobby alive across scenes: when it is the only one it is marked persistent, and
	/// every lobby not marked is destroyed, so a persisted lobby from an earlier scene removes
	/// newer copies. Only the survivor continues, fixing the photon view id, entering InitState,
	/// starting LAN discovery, country and server-time lookups and the region search.
	/// </summary>
	void Start()
	{
		var lobbies = FindObjectsOfType(typeof(NetworkLobby)) as NetworkLobby[];
		if(lobbies.Length==1){
			lobbies[0].dontDestroy = true;
		}
		for(int E = 0 ; E < lobbies.Length ; E++) {
		  if(!lobbies[E].dontDestroy){
			  Destroy(lobbies[E].gameObject);	
		  }
		}
		
		if(!dontDestroy)
			return;
		
		instance = this;
		
		DontDestroyOnLoad(this);
		
		EnableMultiCast(true);
		
		// A fixed view id of 1 lets RPCs sent through this view reach the matching lobby on every
		// client.
		photonView.viewID = 1 ;
		
		photonView.group = 0;
		
		// run App in background 
		// to be able to impelemt multiplayer
		Application.runInBackground = true;
		
		NextState("InitState");
		
		Invoke("doReadPref",1);
		
		gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		
		StartBroadcastRoomName();
		
		StartCoroutine(getMyCountry());
		StartCoroutine(getServerTime());
		
		bestRegionRetries = 0;
		StartCoroutine("FindBestRegion");
	}
	
	
	void doReadPref	()
	{
		StartCoroutine("readPref");
	}
	IEnumerator readPref()
	{
		var prefFile = "network_pref.txt";
		
		string url = prefFile;
		if (prefFile.IndexOf("://")==-1)
		{
			string streamingAssetsPath = Application.streamingAssetsPath;
			if (streamingAssetsPath == string.Empty)
				streamingAssetsPath = Application.dataPath+"/StreamingAssets/";
			url = System.IO.Path.Combine(streamingAssetsPath,prefFile);
		}
		if (Application.platform != RuntimePlatform.OSXWebPlayer && 
			Application.platform != RuntimePlatform.WindowsWebPlayer && !url.Contains("://"))
			url = "file://"+url;

		float startTime = Time.realtimeSinceStartup;
		
		Debug.Log("lobby Start ");
		
		yield break;
	}

	/// <summary>
	/// Initial state: resets the match flags, disconnects from Photon after half a second, then
	/// idles in five-second waits so the coroutine stays alive until NextState stops it.
	/// </summary>
	IEnumerator InitState()
	{
		serverStarted = false;
		isLoading = false;
		timeAtServerStart = -1;
		showChat = false;
		Debug.Log("InitState");
		
		yield return new WaitForSeconds(0.5f);
		PhotonNetwork.Disconnect();
		
		while(true)
		{
			yield return new WaitForSeconds(5);
		}
	}

	/// <summary>
	/// End state: clears serverStarted after a short delay and disconnects.
	/// </summary>
	IEnumerator EndState()
	{ 
			yield return new WaitForSeconds(0.1f);
		
			serverStarted=false;
			Debug.Log("EndState");
			PhotonNetwork.Disconnect();
	}
	
	void InitState_OnExit()
	{
			Debug.Log("InitState_onExit");
	}
	
	/// <summary>
	/// Buffered RPC target: applies the rate to PUN through SendRate and also to the legacy Network
	/// API.
	/// </summary>
	[PunRPC]
	void changeSendRate(int sendRate)
	{
		this.SendRate = sendRate;
		Network.sendRate = sendRate;
		Debug.Log("send rate changed to : "+sendRate);
	}
	
	/// <summary>
	/// Drops the first ten characters of the message and parses the rest as a float, so the text
	/// must carry a fixed ten-character prefix. Only the master broadcasts the truncated integer
	/// rate, buffered so players joining later receive it too.
	/// </summary>
	void OnSendRateChanged(string sendrate)
	{
		string val = sendrate.Substring(10);
		if(PhotonNetwork.isMasterClient)
		{
			photonView.RPC("changeSendRate",PhotonTargets.AllBuffered,(int)float.Parse(val));
		}
	}

    IEnumerator DoHostState()
    {
        yield return null;
    }
	
    void SetCurrentHost(GameObject obj)
    {
    }
	
	/// <summary>
	/// Reads a proxy endpoint from a host comment of the form "...[host:port]", for example
	/// "x[host:5055]" gives "host" and 5055. Without a '[' the host's first IP and its port are
	/// used directly.
	/// </summary>
	void parsePorxyAddress(HostData host, ref string ipAddress, ref int portAddress)
    {
		/// its proxy server 
		string ip = host.comment;
		int start = ip.IndexOf("[");
		
		if(start < 0)
		{// its not proxy server
			
			ipAddress = host.ip[0];
			portAddress = host.port;
			return;
		}
		
		ip = ip.Remove(0,start+1);
		
		start = ip.IndexOf(":");
		
		ipAddress = ip.Remove(start);
		
		ip = ip.Remove(0,start+1);
		
		start = ip.IndexOf("]");
		
		portAddress = int.Parse(ip.Remove(start));
		
		Debug.Log(" Connecting to proxy Server on "+ipAddress+":"+ip);
	}
	
	
	/// <summary>
	/// Forwards the countdown value to the start-counter UI when one exists.
	/// </summary>
	[PunRPC]
	void ServerCountToStart(int count)
	{
		if(ServerCountStart.instance!=null)
			ServerCountStart.instance.Count(count);	
	}

    /// <summary>
    /// Marks this player ready on all clients, then, on the master only, checks once a second: when
    /// every player is ready, or after a 15-step countdown, it sends LoadLevel to everyone with the
    /// track name. Non-master clients leave the loop at once and wait for that RPC.
    /// </summary>
    IEnumerator DoStartGame()
    {		
		// A player without a saved name gets "guest" plus a number from 0 to 998.
		PhotonNetwork.playerName = PlayerPrefsWrapper.GetString("playerName","guest"+UnityEngine.Random.Range(0,999));
		
		PhotonNetwork.player.customProperties["version"] = version;
		
		photonView.RPC("playerIsReadyToStart",PhotonTargets.All,PhotonNetwork.player,PhotonNetwork.playerName);
		
		bool gameStarted = false;
		int serverCounter = 15;
        string levelToLoad = string.Empty;
        if (WebRoom != null)
        {
            levelToLoad = (string)WebRoom.CreateOptions.CustomProperties["gameTrack"];
        }
        else
        {
            levelToLoad = (string)PhotonNetwork.room.customProperties["gameTrack"];
        }
        
		while(!gameStarted && PhotonNetwork.isMasterClient){
		if(!gameStarted)
		{
			if(allPlayersAreReadyToStart())
			{
				gameStarted = true;
				photonView.RPC("LoadLevel", PhotonTargets.All, levelToLoad, (short) (this.lastLevelPrefix + 1), (float)PhotonNetwork.time);
			}
			else {
				// count as server
				
				if(serverCounter <= 0){ 
					gameStarted = true;
					photonView.RPC("LoadLevel", PhotonTargets.All, levelToLoad, (short) (this.lastLevelPrefix + 1), (float)PhotonNetwork.time);
				}
				photonView.RPC("ServerCountToStart",PhotonTargets.All,serverCounter);
				serverCounter-- ;
			}
		}
		yield return new WaitForSeconds(1);
		}
        yield return null;
	}
	
	/// <summary>
	/// Makes every client reload its current scene through RestartLevelRPC.
	/// </summary>
	public void RestartLevel()
	{
		photonView.RPC("RestartLevelRPC", PhotonTargets.All);
	}
	
	[PunRPC]
	void RestartLevelRPC()
	{
        // Group 10 traffic and the message queue are stopped around the scene reload so no network
        // messages are handled by objects that are being torn down.
        PhotonNetwork.SetReceivingEnabled(10,false);
        PhotonNetwork.SetSendingEnabled(10,false);
		
		PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel(Application.loadedLevel);
		PhotonNetwork.isMessageQueueRunning = true;
		
        PhotonNetwork.SetReceivingEnabled(10,true);
        PhotonNetwork.SetSendingEnabled(10,true);
	}
	
	/// <summary>
	/// Match start on every client: costs a fuel slot, publishes "gameStarted", records the start
	/// time and pauses the message queue before loading the level. OnLevelLoaded is the counterpart
	/// that turns receiving and the queue back on. The coroutine ends once the loader reports the
	/// level loaded, after updating the chat status to playing in this room.
	/// </summary>
	[PunRPC]
	public IEnumerator LoadLevel(string level, short levelPrefix, float serverStartTime)
    {
		// Each match played costs one fuel slot.
		GameData.DeductFuel();
        ExitGames.Client.Photon.Hashtable gameStartedState = new ExitGames.Client.Photon.Hashtable();
        gameStartedState["gameStarted"] = true;
        PhotonNetwork.SetPlayerCustomProperties(gameStartedState);
        serverStarted = true;
        timeAtServerStart = serverStartTime;
        PhotonNetwork.isMessageQueueRunning = false;
		isLoading = true;
		
		// Two end-of-frame waits let the loading screen render before group 10 receiving is
		// disabled and the load begins.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		PhotonNetwork.SetReceivingEnabled(10,false);
		ProgressLoadingMultiLevel.loadLevel(level);

        while (!ProgressLoadingMultiLevel.levelLoaded) {
            yield return new WaitForEndOfFrame();
        }

        if (ChatManager.Instance != null)
        {
            if (ChatManager.Instance.chatClient != null && PhotonNetwork.room != null) {
                ChatManager.Instance.chatClient.SetOnlineStatus(ExitGames.Client.Photon.Chat.ChatUserStatus.Playing, PhotonNetwork.room.name);
            }
        }
		
    }

    /// <summary>
    /// Re-enables group 10 receiving and the message queue paused by LoadLevel; it does nothing
    /// when no longer connected.
    /// </summary>
    public void OnLevelLoaded()
    {
        if (!PhotonNetwork.connected){return;}
        PhotonNetwork.SetReceivingEnabled(10, true);
		
        PhotonNetwork.isMessageQueueRunning = true;
    }
	
	/// <summary>
	/// When this client becomes master it republishes the host-facing room properties, so the lobby
	/// listing shows the new host's name, country, version, platform and bundle.
	/// </summary>
	public void OnMasterClientSwitched(PhotonPlayer player) {
		if (player == PhotonNetwork.player) {
			ExitGames.Client.Photon.Hashtable hostProperties = new ExitGames.Client.Photon.Hashtable();
			hostProperties["playerName"] = PlayerPrefsWrapper.GetString("playerName");
			hostProperties["Country"] = EncryptedPlayerPrefs.GetString ("Country" , ConfigFile.defaultFlag);
			hostProperties["version"] = version;
			hostProperties["platform"] = DevicePlatform;
			hostProperties["bundle"] = GameConfig.bundleIdentifier;
			PhotonNetwork.room.SetCustomProperties(hostProperties,null,UseWebRooms);
		}
	}
	
	void OnConnectedToServer()
	{
		
	}
	
	/// <summary>
	/// After leaving a room: stops recording when it is enabled in multiplayer, remembers a
	/// non-garage room in IgnoreRooms, wipes local player properties and stops LAN broadcasting.
	/// Unless a full replay is running it returns to the scene set in NetworkChecker, or stops the
	/// state coroutine when already in the garage.
	/// </summary>
	void OnLeftRoom()
	{
		Debug.Log("OnLeftRoom");
		if (EveryplayManager.EnableEveryplay && EveryplayManager.EnableInMultiplayer) {
			EveryplayManager.StopRecord();
		}
		if (!NetworkChecker.IsGarage(Application.loadedLevelName) && IgnoreRooms != null && MyRoom != null) {
			IgnoreRooms.Add(MyRoom.Name);
		}

        // Clearing the local property table means tokens, team and readiness must be published
        // again before the next room.
        PhotonNetwork.player.customProperties.Clear();
		OnDisconnectedFromPhoton2();
		
		if (GameManager.IsFullReplay) {
			return;
		}
		
		Debug.Log("you disccont from server");
		if(!NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			ProgressLoadingMultiLevel.loadLevel(NetworkChecker.sceneToLoad);
		}
		else if(NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			StopCoroutines();
		}
	}
	
	/// <summary>
	/// Mirrors OnLeftRoom for a lost connection, but only leaves a non-garage scene when the
	/// session is a multiplayer game.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		if (GameManager.IsFullReplay) {
			return;
		}
		Debug.Log("OnDisconnectedFromPhoton");
		
		PhotonNetwork.player.customProperties.Clear();
		
		OnDisconnectedFromPhoton2();
		
		Debug.Log("you disccont from server");
		if(!NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			if(GameSession.Instance!=null && GameSession.Instance.gameType == GameSession.GameType.Multiplayer)
			{
				ProgressLoadingMultiLevel.loadLevel(NetworkChecker.sceneToLoad);
			}
		}
		else if(NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			StopCoroutines();
		}
		
	}
	
	void StopCoroutines()
	{
		this.StopCoroutine(state);
	}
	
    /// <summary>
    /// Sends a buffered state update for the local player, so clients joining later replay it.
    /// </summary>
    public void SetPlayerInfo(PhotonPlayer player, string name, string state) {
        photonView.RPC("setPlayerInfo", PhotonTargets.AllBuffered, PhotonNetwork.player, name, state);
    }

    /// <summary>
    /// Stores the state only in the receiver's local copy of the matching player, which must match
    /// by both reference and name.
    /// </summary>
    [PunRPC]
    void setPlayerInfo(PhotonPlayer player, string name, string state) {

        for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
            if (PhotonNetwork.playerList[i] == player) {
                if (PhotonNetwork.playerList[i].name == name) {
                    PhotonNetwork.playerList[i].customProperties ["state"] = state;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same matching as setPlayerInfo, storing the ping locally under "ping".
    /// </summary>
    [PunRPC]
    void setPlayerPing(PhotonPlayer player, string name, int ping) {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
            if (PhotonNetwork.playerList[i] == player) {
                if (PhotonNetwork.playerList[i].name == name) {
                    PhotonNetwork.playerList[i].customProperties ["ping"] = ping;
                    return;
                }
            }
        }
    }

    [PunRPC]
    void setProMode(bool pro) {
    }

    /// <summary>
    /// Returns the stored ping for the matching player, writing 0 first when none was stored; -1
    /// means no player matched both reference and name.
    /// </summary>
    public int GetPlayerPing(PhotonPlayer player, string name) {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
            if (PhotonNetwork.playerList[i] == player) {
                if (PhotonNetwork.playerList[i].name == name) {
                    if (!PhotonNetwork.playerList[i].customProperties.ContainsKey("ping")) {
                        PhotonNetwork.playerList[i].customProperties["ping"] = 0;
                    }
                    return (int)PhotonNetwork.playerList[i].customProperties["ping"];
                }
            }
        }
        return -1;
    }
    
    /// <summary>
    /// A departure changes counts and possibly the lowest rank, so the master republishes the
    /// derived room properties.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            //set playercount in rooms
            ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();
            calculateRoomProperties(ref roomOptions);
            PhotonNetwork.room.SetCustomProperties(roomOptions,null ,UseWebRooms);
        }
    }

    /// <summary>Logs custom player-properties that were set/changed.</summary>
    /// <param name="player">The PhotonPlayer who changes the props.</param>
    /// <param name="prop">The props that were set.</param>
    internal void OnPropertiesChanged(PhotonPlayer player, ExitGames.Client.Photon.Hashtable prop)
    {

        foreach (string key in prop.Keys) {
            if (prop[key] == null) {
                Debug.LogError("============ object of key " + key + " is null");
                continue;
            }

            Debug.LogError(player.name + " : =================" + key + " : " + prop[key].ToString());
        }
    }
	
	/// <summary>
	/// Gatekeeping for new players. The master closes the connection of anyone whose "version"
	/// differs from its own, treating a missing version as 0.1, and otherwise recomputes room
	/// properties. On every client, a player without SessionToken or CarID is disconnected;
	/// otherwise the token is sent for verification with the player passed along as the callback's
	/// parameter.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
        if (PhotonNetwork.isMasterClient)
        {
            if (!player.customProperties.ContainsKey("version"))
            {
                player.customProperties["version"] = 0.1;
            }
            
            // Versions are compared as doubles for exact equality, so both sides must store the
            // same double value.
            if ((double)player.customProperties["version"] != version)
            {
                Debug.LogError("different version of player " + (double)player.customProperties["version"] + "  -> " + version);
                PhotonNetwork.CloseConnection(player);
            }
            else
            {
                
                //set playercount in rooms
                ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();
                calculateRoomProperties(ref roomOptions);
                PhotonNetwork.room.SetCustomProperties(roomOptions,null,UseWebRooms);

            }
        }
		if(!player.customProperties.ContainsKey("SessionToken") || !player.customProperties.ContainsKey("CarID"))
		{
            if (!player.customProperties.ContainsKey("SessionToken"))
            {
                Debug.LogError("No SessionToken ");
            }
            if (!player.customProperties.ContainsKey("CarID"))
            {
                Debug.LogError("No CarID ");
            }
			PhotonNetwork.CloseConnection(player);
			return;
		}
		
		InAppRecieptManager.VerifyThisToken(gameObject
		,"TokenVerifyResult"
		,player,
		new TokenInput(){
            Token = player.customProperties["SessionToken"] as string,
			Car = player.customProperties["CarID"] as string
		});
	}
	
	/// <summary>
	/// Verification callback: an error disconnects the player carried in reply.param, while a
	/// successful reply is only logged, valid or not.
	/// </summary>
	public void TokenVerifyResult(TokenVerifyReply reply)
	{
       if( string.IsNullOrEmpty(reply.Token.Error))
       {
			Debug.Log("TokenVerifyResult : Valid = "+reply.Token.Valid);
       }
       else 
       {
			Debug.LogError("TokenVerifyResult : "+reply.Token.Error);
			PhotonNetwork.CloseConnection(reply.param as PhotonPlayer);
       }
	}

    /// <summary>
    /// True when the player is no longer in the current player list.
    /// </summary>
    private bool playerHasNoPlayersAnyMore(PhotonPlayer player)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (player == PhotonNetwork.playerList[i])
            {
                return false;
            }
        }
        return true;
    }
	
	/// <summary>
	/// Players without a "readyToStart" entry have false written in first, so any player who has
	/// not announced readiness keeps the match from starting.
	/// </summary>
	public bool allPlayersAreReadyToStart()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (!PhotonNetwork.playerList[i].customProperties.ContainsKey("readyToStart"))
            {
                PhotonNetwork.playerList[i].customProperties["readyToStart"] = false;
            }
            var readyToStart = (bool)PhotonNetwork.playerList[i].customProperties["readyToStart"];
            if (!readyToStart)
            {
                return false;
            }
        }
        return true;
    }
	/// <summary>
	/// Reads "levelIsLoaded" directly, so every player must already have published it (see
	/// OnLevelWasLoaded).
	/// </summary>
	public bool allPlayersLevelAreLoaded()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            var loaded = (bool)PhotonNetwork.playerList[i].customProperties["levelIsLoaded"];

            if (!loaded)
            {
                return false;
            }
        }
        return true;
    }

/// <summary>
/// Marks the sender ready in this client's local copy of the player list; DoStartGame on the master
/// depends on these local flags.
/// </summary>
[PunRPC]
void playerIsReadyToStart(PhotonPlayer player,string name)
{
    for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
    {
        if (player == PhotonNetwork.playerList[i])
        {
            if(name == PhotonNetwork.playerList[i].name)
            {
        	    PhotonNetwork.playerList[i].customProperties["readyToStart"] = true;
            }
        }
    }
}
	
/// <summary>
/// Looks up the local player's readiness, returning false when the name does not match.
/// </summary>
private bool AmIReady(string name)
{
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
    {
        if (PhotonNetwork.player == PhotonNetwork.playerList[i])
        {
			if(name == PhotonNetwork.playerList[i].name)
			{
				var readyToStart = (bool)PhotonNetwork.playerList[i].customProperties["readyToStart"];
				
				return 	readyToStart  ;
			}
        }
    }
	return false;
}

void OnFailedToConnectToMasterServer(NetworkConnectionError info) {
	Debug.Log("OnFailedToConnectToMasterServer");
}
void OnFailedToConnect(NetworkConnectionError info) {
	Debug.Log("Failed To Connect info: "+info);
}

void OnPlayerCreated() {
	Debug.Log("OnPlayerCreated");
}


	/// <summary>
	/// Only the persistent lobby owns the broadcast socket, so destroyed duplicates leave it alone.
	/// </summary>
	void OnDestroy()
	{
		if(dontDestroy){
			StopBroadcastRoomName();
		}
	}
	
	/// <summary>
	/// JSON shape of the country lookup reply; only cc is used.
	/// </summary>
	private class CountryInfoReplay
	{
		public string start_ip;
		public string end_ip;
		public string rr;
		public string assigned;
		public string cc;
		public string ccc;
		public string name;
	}
	
	/// <summary>
	/// Keeps asking the server for the player's country while the stored value is empty or the
	/// default flag, retrying every 15 s on request errors. The first line of the reply is parsed
	/// and its cc saved even when empty; a non-default result updates the plate, sets the chat
	/// country and joins that channel.
	/// </summary>
	public static IEnumerator getMyCountry()
	{
		var country = EncryptedPlayerPrefs.GetString ("Country");
		
		WWWForm form = new WWWForm();
		form.AddField("version",1);
		form.AddField("bundle",GameConfig.bundleIdentifier);
		while(string.IsNullOrEmpty(country) || country.Equals(ConfigFile.defaultFlag))
		{
			WWW www = RequestManager.Get(ConfigFile.SERVER_URL+"get_country.jsp",form);
			yield return www;
			
			if(!string.IsNullOrEmpty(www.error)){
				Debug.LogError(www.error);	
				yield return new WaitForSeconds(15);
				continue;
			}
		
		string data = www.text.Split('\n')[0];
		
		var replay = JsonMapper.ToObject<CountryInfoReplay>(data);
		
		country = replay.cc;
		
		EncryptedPlayerPrefs.SetString ("Country", country);
		
		if(string.IsNullOrEmpty(country) || country.Equals(ConfigFile.defaultFlag))
		{
			Debug.LogError("There is problem from server");
			yield break;
		}
		
		NumbersPlatesPrefabs.SetDefaultPlate();// change your car plate country
		
		ChatManager.MyCountry = country;
		ChatManager.Instance.JoinChannel(ChatManager.MyCountry);
			break;
		}
	}
	
	
	/// <summary>
	/// Local wall-clock time in milliseconds, derived from DateTime ticks.
	/// </summary>
	public static long NowMillSecs {
		get {
			return System.DateTime.Now.Ticks/ TimeSpan.TicksPerMillisecond;
		}
	}
	
	public static long NowSecs
	{
		get {
			return System.DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		}
	}
	
	static bool serverTimeFetched = false;
	static long serverTimeDiffrent = 0;
	static long lastServerTime = 0;
	
	/// <summary>
	/// Milliseconds on the game server clock: the local clock plus the offset measured in
	/// SetServerTime, or Photon's time scaled to milliseconds before any fetch has succeeded.
	/// </summary>
	public static long ServerTime {
		get {
			if(!serverTimeFetched)
				return (long)(PhotonNetwork.time * 1000);
			
			return NowMillSecs + serverTimeDiffrent;
		}
	}
	public static long ServerTimeSeconds {
		get {
			return ServerTime / 1000;
		}
	}
	public static long ServerTimeTicks {
		get {
			return ServerTime * TimeSpan.TicksPerMillisecond;
		}
	}
	public static long LastServerTime {
		get {
			return lastServerTime;
		}
	}
	/// <summary>
	/// Stores the server's millisecond time and the offset from the local clock; a server value of
	/// 1000500 at a local 1000000 gives an offset of 500.
	/// </summary>
	public static void SetServerTime(string str)
	{
		lastServerTime = long.Parse (str);
		serverTimeDiffrent = lastServerTime - NowMillSecs;
		serverTimeFetched = true;
	}
	
	/// <summary>
	/// Fetches the server time once, starting a fresh copy of itself on the lobby instance three
	/// seconds after each failure.
	/// </summary>
	public static IEnumerator getServerTime()
	{
		WWWForm form = new WWWForm();
		form.AddField("bundle",GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL+"get_time.jsp",form);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{
			string str = www.text.Trim();
			SetServerTime(str);	
		}else{
			Debug.LogError(www.error);	
			yield return new WaitForSeconds(3);
			Instance.StartCoroutine(getServerTime());
		}
	}
	
	/// <summary>
	/// After each scene load: in a match scene a connected client publishes "levelIsLoaded", which
	/// allPlayersLevelAreLoaded waits for. In the garage the GUI state is cleared and, when web
	/// rooms are used, the region search is restarted with a fresh retry count.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if (!NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			if(NetworkLobby.IsMultiplayer())
			{
				ExitGames.Client.Photon.Hashtable levelLoadedState = new ExitGames.Client.Photon.Hashtable();
				levelLoadedState["levelIsLoaded"] = true;
				PhotonNetwork.SetPlayerCustomProperties(levelLoadedState);
			}
		}else{
			guiState = string.Empty;
			if(UseWebRooms)
			{
				bestRegionRetries = 0;
				StartCoroutine("FindBestRegion");
			}
		}
		
	}
	
	/// <summary>
	/// True when a LAN room with the same name as this Photon room has been heard on the local
	/// network.
	/// </summary>
	private static bool isLocalRoom(RoomInfo room)
	{
		if(Instance){
			for (int L = 0; L < Instance.LanRooms.Count; L++)
			 {
			     if(Instance.LanRooms[L].Name==room.name)
			       {
			        return true;
			       }
			 }
		}
		return false;
	}
	/// <summary>
	/// Web-room version of the check, comparing against GameId.
	/// </summary>
	private static bool isLocalRoom(WebRoomInfo room)
	{
		if(Instance){
			for (int L = 0; L < Instance.LanRooms.Count; L++)
			 {
			     if(Instance.LanRooms[L].Name==room.GameId)
			       {
			        return true;
			       }
			 }
		}
		return false;
	}
	
	/// <summary>
	/// Orders Photon rooms in place: the list is reversed, then sorted by version descending and,
	/// for equal versions, by sessionTime descending so newer sessions come first. Missing version
	/// or sessionTime values are written into the room as 0.01 or 0.1 before comparing. Finally
	/// every LAN room is swapped with the first earlier non-LAN room, so LAN rooms rise to the top.
	/// </summary>
	public static void SortRooms(ref List<RoomInfo> rooms)
  	{
    		RoomInfo swap = null;
   		 for (int E=0; E<rooms.Count/2;E++)
   		 {
        	swap = rooms[E];
        	rooms[E] = rooms[rooms.Count - E - 1];
        	rooms[rooms.Count - E - 1] = swap;
    }
    rooms.Sort(
    		
			(room1, room2) => 
			{
						
				if(!room1.customProperties.ContainsKey("version"))
				{
					room1.customProperties["version"] = 0.01;					
				}

				if(!room2.customProperties.ContainsKey("version"))
				{
					room2.customProperties["version"] = 0.01;					
				}
				
				double version1 = (double) room1.customProperties["version"] ; 
				double version2 = (double) room2.customProperties["version"] ;
				
				if(version1 == version2)
				{
					if(!room1.customProperties.ContainsKey("sessionTime"))
					{
						room1.customProperties["sessionTime"] = 0.1;					
					}
					
					if(!room2.customProperties.ContainsKey("sessionTime"))
					{
						room2.customProperties["sessionTime"] = 0.1;					
					}
					
					double sessionTime1 = (double) room1.customProperties["sessionTime"];
					return ((double) room2.customProperties["sessionTime"]).CompareTo(sessionTime1);
				}
						
				return version2.CompareTo(version1);
			}
			);
			
 	// add lan network alwayse at top
 	for(int E = 1 ; E <rooms.Count ; E++)
 	{
 		// For [W1, W2, L1], L1 at index 2 swaps with W1 at index 0, giving [L1, W2, W1]; the swap
 		// can change the order among the non-LAN rooms.
 		var room = rooms[E];
 		if(isLocalRoom(room))
 		{
	 		for(int L = 0 ; L < E ; L++)
	 		{
	 			if( !isLocalRoom(rooms[L]))
	 			{
			 		rooms[E] = rooms[L];
			 		rooms[L] = room;
			 		break;
	 			}
	 		}
 		}
 	}
  }
  
  
  /// <summary>
  /// Same ordering as the Photon overload, reading version and sessionTime from the web room's
  /// creation properties and matching LAN rooms by GameId.
  /// </summary>
  public static void SortRooms(ref List<WebRoomInfo> rooms)
  	{
    		WebRoomInfo swap = null;
   		 for (int E=0; E<rooms.Count/2;E++)
   		 {
        	swap = rooms[E];
        	rooms[E] = rooms[rooms.Count - E - 1];
        	rooms[rooms.Count - E - 1] = swap;
    }
    rooms.Sort(
    		
			(room1, room2) => 
			{
						
				if(!room1.CreateOptions.CustomProperties.ContainsKey("version"))
				{
					room1.CreateOptions.CustomProperties["version"] = 0.01;					
				}

				if(!room2.CreateOptions.CustomProperties.ContainsKey("version"))
				{
					room2.CreateOptions.CustomProperties["version"] = 0.01;					
				}
				
				double version1 = (double) room1.CreateOptions.CustomProperties["version"] ; 
				double version2 = (double) room2.CreateOptions.CustomProperties["version"] ;
				
				if(version1 == version2)
				{
					if(!room1.CreateOptions.CustomProperties.ContainsKey("sessionTime"))
					{
						room1.CreateOptions.CustomProperties["sessionTime"] = 0.1;					
					}
					
					if(!room2.CreateOptions.CustomProperties.ContainsKey("sessionTime"))
					{
						room2.CreateOptions.CustomProperties["sessionTime"] = 0.1;					
					}
					
					double sessionTime1 = (double) room1.CreateOptions.CustomProperties["sessionTime"];
					return ((double) room2.CreateOptions.CustomProperties["sessionTime"]).CompareTo(sessionTime1);
				}
						
				return version2.CompareTo(version1);
			}
			);
			
 	// add lan network alwayse at top
 	for(int E = 1 ; E <rooms.Count ; E++)
 	{
 		var room = rooms[E];
 		if(isLocalRoom(room))
 		{
	 		for(int L = 0 ; L < E ; L++)
	 		{
				if( !isLocalRoom(rooms[L]))
				{
			 		rooms[E] = rooms[L];
			 		rooms[L] = room;
			 		break;
				}
	 		}
 		}
 	}
  }
	
	/// <summary>
	/// Rebuilds Rooms from Photon's current lobby list, skipping rooms whose platform or bundle
	/// differs and whose version also differs, and rooms that match neither the host filter by name
	/// nor by host player name. The result is then ordered by SortRooms.
	/// </summary>
	public static void getSortedRoomsList(ref List<RoomInfo> Rooms , string hostsFilter) 
	{
		var rooms = PhotonNetwork.GetRoomList();
		Rooms.Clear();
		
		if(!hostsFilter.IsNullOrEmpty()){
			hostsFilter=hostsFilter.ToLower();
		}
		
        for (int i = 0; i < rooms.Length; i++) {
			
			#region  filter players of other game
			// Rooms without platform or bundle are given defaults in place, so the comparison
			// below always has a value to read.
			if(!rooms[i].customProperties.ContainsKey("platform"))
			{
				rooms[i].customProperties["platform"] = "ANDROID";
			}
			
			if(!rooms[i].customProperties.ContainsKey("bundle"))
			{
				rooms[i].customProperties["bundle"] = "com.norvotor.turboleague";
			}
			
			if(DevicePlatform!= "ANY")
			{
				// A room is dropped only when both the platform and the version differ; a room
				// from another platform with the same version stays in the list.
				if(!DevicePlatform.Equals(
					(string)rooms[i].customProperties["platform"])
				   && (double)(rooms[i].customProperties["version"]) != version)
				{
					continue;
				}
				if(!GameConfig.bundleIdentifier.Equals(
					(string)rooms[i].customProperties["bundle"]) 
				   && (double)(rooms[i].customProperties["version"]) != version)
				{
					continue;
				}
			}
			#endregion
			
			if(!rooms[i].customProperties.ContainsKey("sessionIsBlocked"))
			{
				rooms[i].customProperties["sessionIsBlocked"] = false;
			}
			var IsClosed = (bool) rooms[i].customProperties["sessionIsBlocked"];
			
			if(!hostsFilter.IsNullOrEmpty() ) {
				// The lowercased filter is matched against the room name as stored and against the
				// lowercased host player name; a match on either keeps the room.
				if( !rooms[i].name.Contains(hostsFilter))
				{
					string serverPlayerName = rooms[i].customProperties["playerName"].ToString().ToLower();
					if(!serverPlayerName.Contains(hostsFilter) )
					{
						continue;
					}
				}
			}
			
			Rooms.Add(rooms[i]);
		}
		
		SortRooms(ref Rooms);
		 
	}
	
	/// <summary>
	/// Same filtering and sorting as the Photon overload, applied to the last fetched WebRooms.
	/// </summary>
	public static void getSortedRoomsList(ref List<WebRoomInfo> Rooms , string hostsFilter) 
	{
		var rooms = WebRooms;
		Rooms.Clear();
		
		if(!hostsFilter.IsNullOrEmpty()){
			hostsFilter=hostsFilter.ToLower();
		}
		
        for (int i = 0; i < rooms.Count; i++) {
			
			#region  filter players of other game
			if(!rooms[i].CreateOptions.CustomProperties.ContainsKey("platform"))
			{
				rooms[i].CreateOptions.CustomProperties["platform"] = "ANDROID";
			}
			
			if(!rooms[i].CreateOptions.CustomProperties.ContainsKey("bundle"))
			{
				rooms[i].CreateOptions.CustomProperties["bundle"] = "com.norvotor.turboleague";
			}
			
			if(DevicePlatform != "ANY")
			{
				if(!DevicePlatform.Equals(
					(string)rooms[i].CreateOptions.CustomProperties["platform"])
				   && (double)(rooms[i].CreateOptions.CustomProperties["version"]) != version)
				{
					continue;
				}
				if(!GameConfig.bundleIdentifier.Equals(
					(string)rooms[i].CreateOptions.CustomProperties["bundle"]) 
				   && (double)(rooms[i].CreateOptions.CustomProperties["version"]) != version)
				{
					continue;
				}
			}
			#endregion
			
			if(!rooms[i].CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked"))
			{
				rooms[i].CreateOptions.CustomProperties["sessionIsBlocked"] = false;
			}
			bool IsClosed = (bool) rooms[i].CreateOptions.CustomProperties["sessionIsBlocked"];
						
			if(!hostsFilter.IsNullOrEmpty() ) {
				if( !rooms[i].GameId.Contains(hostsFilter))
				{
					string serverPlayerName = rooms[i].CreateOptions.CustomProperties["playerName"].ToString().ToLower();
					if(!serverPlayerName.Contains(hostsFilter) )
					{
						continue;
					}
				}
			}
						
			Rooms.Add(rooms[i]);
		}
		
		SortRooms(ref Rooms);
	}


	/// <summary>
	/// Callback subscription with reference counting: the first subscriber starts the polling
	/// coroutine, and StopFetchingWebRooms stops it when the last one leaves. The same action added
	/// twice must be removed twice.
	/// </summary>
	static public void DoFetchingWebRooms(Action onUpdate)
	{
		if(onWebRoomsUpdate.Count == 0)
		{
			Instance.StartCoroutine("DoFetchingWebRooms");
		}
		onWebRoomsUpdate.Add(onUpdate);
	}	
	static public void StopFetchingWebRooms(Action onUpdate)
	{
		onWebRoomsUpdate.Remove(onUpdate);
		if(onWebRoomsUpdate.Count == 0 && Instance != null)
		{
			Instance.StopCoroutine("DoFetchingWebRooms");
		}
	}
	
	
	/// <summary>
	/// Same subscription scheme for the Photon room-list coroutine.
	/// </summary>
	static public void DoFetchingRooms(Action onUpdate)
	{
		if(onRoomsUpdate.Count == 0)
		{
			Instance.StartCoroutine("DoFetchingRooms");
		}
		onRoomsUpdate.Add(onUpdate);
	}	
	static public void StopFetchingRooms(Action onUpdate)
	{
		onRoomsUpdate.Remove(onUpdate);
		if(onRoomsUpdate.Count == 0 && Instance != null)
		{
			Instance.StopCoroutine("DoFetchingRooms");
		}
	}
	
	/// <summary>
	/// Calls each callback in turn; a null entry is logged and skipped, and an exception is logged
	/// so the remaining callbacks still run.
	/// </summary>
	private void onUpdateTrigger(List<Action> callbacks)
	{
		for(int E = 0 ; E < callbacks.Count ; E++)
		{
			Action onUpdate = callbacks[E];
			try{
				if(onUpdate == null)
				{
					Debug.LogError("null action");	
					continue;
				}
				onUpdate();
			}catch(System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}
	
	public static List<WebRoomInfo> WebRooms = new List<WebRoomInfo>();
	private static List<Action> onWebRoomsUpdate = new List<Action>() ;
	private static List<Action> onRoomsUpdate = new List<Action>() ;
	
	/// <summary>
	/// Checks whichever room source is active: the fetched web list or Photon's lobby list.
	/// </summary>
	public static bool IsRoomsListEmpty()
	{
		if(UseWebRooms)
			return NetworkLobby.WebRooms.Count == 0;
		return PhotonNetwork.GetRoomList().Length == 0;
	}
	
	/// <summary>
	/// Parses the web room JSON on a worker thread. done is volatile because the main-thread
	/// coroutine polls it; error stays empty on success.
	/// </summary>
	internal class WebRoomsDeserializer : IThreadTask
	{
		internal volatile bool done = false;
		internal WebRoomInfo[] webRooms = null;
		internal string data = string.Empty;
		internal string error = string.Empty;
		
		override public void DoThreadJob()
		{
			try {
			webRooms = JsonMapper.ToObject<WebRoomInfo[]>(data);
			done = true;
			}catch(System.Exception ex)
			{
				Debug.LogException(ex);
				done = true;
				error = "failed "+ex.ToString();
			}
		}
	}
	
	/// <summary>
	/// Polls the web service for the room list, pausing one second after each response. A parse
	/// succeeds only with an empty error, and only then is WebRooms replaced and the subscribers
	/// notified, so failures keep the previous list.
	/// </summary>
	IEnumerator DoFetchingWebRooms()
	{
		WebRooms.Clear();
		Debug.Log("wait rooms ...");
		while(true)
		{
			WWWForm form = new WWWForm();
			form.AddField("userId",ConfigFile.UserId);
			// The multiplayer version is truncated to an integer for the request, so a version of
			// 3.7 is sent as "3".
			form.AddField("multiplayerVersion", ((int)version).ToString());
			form.AddField("photonVersion", photonVersion);
			form.AddField ("bundle",GameConfig.bundleIdentifier);
			form.AddField ("androidBundleVersionCode",GameConfig.androidBundleVersionCode);
			WWW www = RequestManager.Get("http://"+ConfigFile.PHOTON_DOMAIN+"/DubaiDriftPhoton/photon/get_game_list.jsp",form);
			yield return www;
			// Counts every completed request, failed ones included.
			fetchedCount++ ;
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("error in get_game_list : "+www.error);
			}else{
				
				var deserializer = new WebRoomsDeserializer();
				deserializer.data = www.text;
				ThreadTasks.ScheduleTask(deserializer);
				while(!deserializer.done)
				{
					yield return null;
				}
				if(string.IsNullOrEmpty(deserializer.error))
				{
					WebRoomInfo[] rooms = deserializer.webRooms;
					WebRooms.Clear();
					WebRooms.AddRange(rooms);
					onUpdateTrigger(onWebRoomsUpdate);
				}else{
					Debug.LogError("Failed to deserialize rooms "+deserializer.error);
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
	

	/// <summary>
	/// Connects to the lobby the same way as Create_Room, then loops: waits until the active room
	/// source is non-empty, notifies the room-list subscribers, and repeats every two seconds.
	/// </summary>
	IEnumerator DoFetchingRooms()
	{

		while (NetworkLobby.FindingBestRegion) {
			yield return null;
		}
        NetworkLobby.Connect();
                
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }
        
        GuiManager.DestroyLastProgress();
		
		gui = GuiManager.instance;
		
			var table = GetComponent<UITable>();
			while(true)
			{

				int recordsCount = 0;
				
				if (gui == null) {
					gui = GuiManager.instance;
				}

				while (IsRoomsListEmpty()) {
					Debug.Log("wait rooms PhotonNetwork.connectionStateDetailed  is "+PhotonNetwork.connectionStateDetailed);
					yield return new WaitForSeconds(1);
				}
				
				onUpdateTrigger(onRoomsUpdate);
				
				yield return new WaitForSeconds(2);
			}
	}
	
	/// <summary>
	/// Finds the lowest-ping Photon region: it waits for the inbox to be alive and the peer to be
	/// idle, connects to the name server, pings every available region and saves the best one in
	/// PlayerPrefs and bestRegion. A drop back to PeerCreated during the search restarts it. After
	/// 15 starts the counter is reset and the search gives up.
	/// </summary>
	public IEnumerator FindBestRegion() {
        
        // The region saved by an earlier run is used until the new search finishes.
        string oldBestRegion = PlayerPrefs.GetString("BestRegion", string.Empty);
        if (!string.IsNullOrEmpty(oldBestRegion)) {
            bestRegion = oldBestRegion;
        }

		findingState = "start";

		bestRegionRetries ++;
		if (bestRegionRetries > 15) {
			bestRegionRetries = 0;
			FindingBestRegion = false;
			yield break;
		}
        
        findingState = "check connection";
        if (!NetworkChecker.CheckInternetConnection()) {
            yield break;
        }
		findingState = "check connection done";
		
		// Only one search may run; the flag set just after is cleared on every exit path below
		// that reaches a result or restarts.
		if (FindingBestRegion)
		yield break;
		
		FindingBestRegion = true;

		findingState = "wait till become actually online";
		while (InboxManager.instance == null) yield return new WaitForSeconds(1);
		while (!InboxManager.instance.IsAlive){
			Debug.Log("FindBestRegion Wait till alive");
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForSeconds(1);
		
        findingState = "wait till not PeerCreated";
        // Waits for an idle peer; when the client is already on the name server or in a lobby it
        // clears the flag, leaves the wait and carries on.
        while (PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated) {
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToNameServer ||
            PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer) {
                FindingBestRegion = false;
                break;
            } else if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby) {
                FindingBestRegion = false;
                break;
            }
            yield return new WaitForSeconds(2);
        }
        
		findingState = "do connection";
        float t = Time.realtimeSinceStartup;
        // Clearing the region list first lets the wait below tell when the name server has
        // delivered a fresh list.
        PhotonNetwork.networkingPeer.AvailableRegions = null;
        
		PhotonNetwork.Disconnect();
		PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Udp);
		PhotonNetwork.networkingPeer.SetApp(ConfigFile.PhotonAppId, photonVersion);
		findingState = "connect to name server";
        bool couldConnect = (PhotonNetwork.networkingPeer.ConnectToNameServer());
		
		findingState = "after connect name server wait till connection "+couldConnect;
        while (PhotonNetwork.networkingPeer.State != ClientState.ConnectedToNameServer) {
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
                Debug.LogError("===================== FindBestRegion is Canceled");
                FindingBestRegion = false;
                
                StartCoroutine("FindBestRegion");
                yield break;
            }
            yield return null;
        }
		
		findingState = "wait till avaliable region ready";
        while (PhotonNetwork.networkingPeer.AvailableRegions == null) {
			
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
                Debug.LogError("===================== FindBestRegion is Canceled");
                FindingBestRegion = false;
                
                StartCoroutine("FindBestRegion");
                yield break;
            }
			
            yield return null;
        }
        regions = new List<Region>(PhotonNetwork.networkingPeer.AvailableRegions);
		
		findingState = "getting avaliable regions";
        t = Time.realtimeSinceStartup;
        PhotonPingManager pingManager = new PhotonPingManager();
        foreach (Region region in PhotonNetwork.networkingPeer.AvailableRegions) {
            StartCoroutine(pingManager.PingSocket(region));
        }

		findingState = "ping processing";
        while (!pingManager.Done) {
            yield return new WaitForSeconds(0.1f);
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
                Debug.LogError("===================== FindBestRegion is Canceled");
                FindingBestRegion = false;
                
                StartCoroutine("FindBestRegion");
                yield break;
            }
        }
        
		findingState = "ping done";
        // Sorting by ping puts the fastest region first, which GetSignalStrength relies on.
        regions.Sort((x, y) => x.Ping.CompareTo(y.Ping));
        regions_without_none = new List<Region>(regions);
        regions_without_none.RemoveAll(x => x.CodeStr == "none");
        Region best = pingManager.BestRegion;
        bestRegion = best.CodeStr;
		
        PlayerPrefs.SetString("BestRegion", bestRegion);
        // The name-server connection is closed only when no GUI state is active, so an ongoing
        // lobby flow keeps its connection.
        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer && String.IsNullOrEmpty(guiState)){
	       PhotonNetwork.Disconnect();
		}
		
		findingState = "got best region "+bestRegion;
		FindingBestRegion = false;
		
		findingState = "done";
    }


 /// <summary>
 /// True while the client has no master-server connection: idle, or connecting to or connected to
 /// the name server.
 /// </summary>
 public static bool RequireConnection() {
        return (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated || PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToNameServer || PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer);
    }
	
    /// <summary>
    /// Starts a master-server connection only when the peer is idle. A name-server connection is
    /// force-closed and the call returns, so callers that keep polling must call again. With web
    /// rooms it connects to the chosen region, disconnecting first when the current region differs;
    /// otherwise it uses the PUN settings.
    /// </summary>
    static public void Connect()
    {
        PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Udp);
        PhotonNetwork.networkingPeer.SetApp(ConfigFile.PhotonAppId, photonVersion);
        
		if(PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer
			&& PhotonNetwork.networkingPeer != null
			)
		{
			PhotonNetwork.networkingPeer.ForceDisconnect();
			
			return;
		}

        GuiManager.ShowConnectingSmallIcon(10);


        if (UseWebRooms)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver ||
               PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer
               )
            {
                PhotonNetwork.Disconnect();
                return;
            }

            if (PhotonNetwork.networkingPeer.CloudRegion != region)
            {
                PhotonNetwork.Disconnect();
            }
            
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
            }
        }
        else 
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver ||
               PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer
               )
            {
                PhotonNetwork.Disconnect();
                return;
            }
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                PhotonNetwork.ConnectUsingSettings(photonVersion);
            }
        }
    }
	
	/// <summary>
	/// Connects to a specific region, disconnecting first when the current region differs; when a
	/// name-server or game-server connection is in progress it only disconnects and returns.
	/// </summary>
	static public void Connect(string region)
    {
		GuiManager.ShowConnecting(10);
		
		if(PhotonNetwork.networkingPeer.CloudRegion != region)
		{
			PhotonNetwork.Disconnect();
		}else
		if(PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver ||
		PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer
		)
		{
			PhotonNetwork.Disconnect();
			return;
		}
		PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
	}

    /// <summary>
    /// Returns the region's position in the ping-sorted list, clamped to 0..4, so lower means
    /// faster: the seventh region (index 6) gives 4, and an unknown code (index -1) gives 0.
    /// </summary>
    static public int GetSignalStrength(string code) 
    {
        code = code.ToLower();
        var prefCode = regions_without_none.FindIndex(x => x.CodeStr == code);
        prefCode = Mathf.Clamp(prefCode, 0, 4);
        return prefCode;
    }
    #region Mode Type soccer

    /// <summary>
    /// A web room, when given, takes priority over the Photon room; a room counts as soccer only
    /// when its "RoomType" is exactly "Soccer". Passing two nulls logs an error and returns false.
    /// </summary>
    static public bool IsRoomSoccer(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("RoomType"))
            {
                if ((string)(webRoom.CreateOptions.CustomProperties["RoomType"]) == "Soccer")
                {
                    return true;
                }
            }
            return false;
        }else{
        	if(room != null)
        	{
	        if (room.customProperties.ContainsKey("RoomType"))
	        {
	            if ((room.customProperties["RoomType"] as string) == "Soccer")
	            {
	                return true;
	            }
	        }
	        return false;	
        	}
        }
		Debug.LogError("null room");
        return false;
    }

    #endregion

    #region Mode Room Password

    /// <summary>
    /// Protected means a "room_password" entry that is present and non-empty, read from the web
    /// room first and otherwise from the Photon room.
    /// </summary>
    static public bool IsRoomPasswordProtected(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("room_password"))
            {
                if (!string.IsNullOrEmpty(
                    ((string)webRoom.CreateOptions.CustomProperties["room_password"])))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            if (room != null)
            {
                if (room.customProperties.ContainsKey("room_password"))
                {
                    if (!string.IsNullOrEmpty(((string)room.customProperties["room_password"])))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
		Debug.LogError("null room");
        return false;
    }
	/// <summary>
	/// Reads the password by key directly, so the key must exist; both rooms null gives an empty
	/// string.
	/// </summary>
	static public string GetRoomPasword(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            return ((string)webRoom.CreateOptions.CustomProperties["room_password"]);
        }
        else
        {
            if (room != null)
            {
                return ((string)room.customProperties["room_password"]);
            }
        }
		Debug.LogError("null room");
		return string.Empty;
    }
    /// <summary>
    /// Exact string comparison with the stored password; a room without the key never matches, not
    /// even for empty input.
    /// </summary>
    static public bool IsRoomPasswordEquals(RoomInfo room, WebRoomInfo webRoom , string user_input)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("room_password")
                && (string)webRoom.CreateOptions.CustomProperties["room_password"] == user_input)
            {
                return true;
            }
            return false;
        }
        if (room != null)
        {
            if (room.customProperties.ContainsKey("room_password")
                && (room.customProperties["room_password"] as string) == user_input)
            {
                return true;
            }
            return false;
        }
		Debug.LogError("null room");
        return false;
    }
	#endregion 

    #region Mode Team Counts

    static public bool FootballTeamModeOn = false;
	static public bool isTeaming = false ; // is there a teamers in select bar 

    /// <summary>
    /// The master applies its own team at once; other clients receive the request by RPC and, where
    /// they are master, apply it through SetTeam.
    /// </summary>
    public static void SetMyTeam(FootballTeam team)
    {
        if (PhotonNetwork.isMasterClient)
        {
            NetworkLobby.SetTeam(PhotonNetwork.player, team);
        }
       
        Instance.photonView.RPC("setPlayerTeamForOthersRPC", PhotonTargets.Others, 
        	// tell host i wanna go to team red or clue
            PhotonNetwork.player, team);
    }

    [PunRPC]
    void setPlayerTeamForOthersRPC(PhotonPlayer player, FootballTeam team)
    {
        // Only the master acts on team requests, so team assignment and the count checks in
        // SetTeam happen in one place.
        if (PhotonNetwork.isMasterClient)
        {
            NetworkLobby.SetTeam(player, team);
        }
    }


    /// <summary>
    /// Only a player allowed by CanEditEnableTeam1AI may change the flag, and it is set without the
    /// web-room forwarding flag.
    /// </summary>
    public static void EnableRedTeamAI(bool v)
    {
		if(CanEditEnableTeam1AI)
		{
		    ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
		    table["EnableRedTeamAI"] = v;
		    PhotonNetwork.room.SetCustomProperties(table,null,false);
		}
    }

    public static void EnableBlueTeamAI(bool v)
    {
		if(CanEditEnableTeam2AI)
		{
		    ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
		    table["EnableBlueTeamAI"] = v;
		    PhotonNetwork.room.SetCustomProperties(table,null,false);
		}
    }

    /// <summary>
    /// Master-only team assignment: it refuses when the team is not joinable for the player's team
    /// name or already holds MaxTeamCount players, then sets "FootballTeam" and republishes the red
    /// and blue counts counted from the player list.
    /// </summary>
    public static void SetTeam(PhotonPlayer player, FootballTeam team)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (!RoomJoiner.IsTeamJoinable(player.TeamName, team))
        {
            return;
        }

        var aimedTeamCount = PhotonNetwork.room.GetTeamCount(team);
        if (aimedTeamCount >= PhotonNetwork.room.MaxTeamCount)
        {
            return;
        }

        ExitGames.Client.Photon.Hashtable setTeam = new ExitGames.Client.Photon.Hashtable();

        setTeam["FootballTeam"] = team;

        player.SetCustomProperties(setTeam, null, false);

        int team1Count = 0;
        int team2Count = 0;

        if (PhotonNetwork.connected)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                PhotonPlayer p = PhotonNetwork.playerList[i];
                if (p.customProperties.ContainsKey("FootballTeam"))
                {
                    if ((int)(p.customProperties["FootballTeam"]) == (int)FootballTeam.Red)
                    {
                        ++team1Count;
                        continue;
                    }
                    if ((int)p.customProperties["FootballTeam"] == (int)FootballTeam.Blue)
                    {
                        ++team2Count;
                        continue;
                    }
                }
            }

            ExitGames.Client.Photon.Hashtable teamCounts = new ExitGames.Client.Photon.Hashtable();
            teamCounts["RedPlayersCount"] = team1Count;
            teamCounts["BluePlayersCount"] = team2Count;

            PhotonNetwork.room.SetCustomProperties(teamCounts,null,UseWebRooms);
        }
    }
    #endregion
    
    
	void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}
	
	#region invitaiton
	/// <summary>
	/// Holds the running challenge coroutine so a new challenge stops the previous one before
	/// starting.
	/// </summary>
	static IEnumerator challengeCor;
	/// <summary>
	/// Challenges are accepted only from the main garage scene.
	/// </summary>
	public static void Challenge(string userId)
	{
		if(Application.loadedLevelName != "MainmenuGarage")
		{
			return;
		}
		if(challengeCor != null)
		{
			instance.StopCoroutine(challengeCor);
		}
		
		challengeCor = instance.challenge(userId);
		
		instance.StartCoroutine(challengeCor);
	}
	
	
	 /// <summary>
	 /// Drives the create-room UI step by step: clears team names, opens the create page, picks the
	 /// first mode, sets a random password from 0 to 9998, selects and clicks the first track
	 /// button, waits until a room exists and sends an invitation carrying the room name and
	 /// password. Each wait polls once per frame.
	 /// </summary>
	 IEnumerator challenge(string userId)
	{
		print("challenge clicked "+userId);
		
		RedTeamName = string.Empty;
		BlueTeamName = string.Empty;
		PlayerTeam = string.Empty;
		
		PhotonStartMultiPlayer.openCreatePage = true;
								PhotonStartMultiPlayer.instance.Open();
								
								while(photon_CreateRoom.instance == null)
								{
									yield return null;
								}
								
								photon_CreateRoom.instance.defaultMode = photon_CreateRoom.instance.modes[0];
								photon_CreateRoom.instance.selectMode(photon_CreateRoom.instance.modes[0]);
			
								// Two frames pass so the mode selection is applied before the
								// password field is written.
								yield return null;
								yield return null;
								
								var room_password = UnityEngine.Random.Range(0,9999).ToString();
								
								photon_CreateRoom.instance.password.text = room_password;
								
								while(PhotonTrackButton.all.Count == 0)
								{
									yield return null;
								}
								
								var randomTrack = PhotonTrackButton.all[0];
								while(randomTrack.uiGridSelected == null)
								{
									yield return null;
								}
								randomTrack.uiGridSelected.Selected = randomTrack.gameObject;
								randomTrack.OnClick();
								
								
								while(PhotonNetwork.room == null)
								{
									yield return null;
								}
									
								InboxManager.instance.SendIMInvitation(userId,"Robin", PhotonNetwork.room.name,room_password);
		
	}
	
	/// <summary>
	/// The master may edit red AI only when its team is the room's red team. Another client may
	/// edit it only when the two team names differ, the blue name is set, its own team is the red
	/// team, and no red player has a lower ID, so the lowest-ID red player decides; with red IDs 2
	/// and 5, only player 2 passes.
	/// </summary>
	public static bool CanEditEnableTeam1AI
	{
		get{
			var myServerTeam = PhotonNetwork.room.RedTeamName;
			if( PhotonNetwork.isMasterClient)
			{
				return PlayerTeam == myServerTeam;
			}else{
				var otherServerTeam = PhotonNetwork.room.BlueTeamName;
				if(myServerTeam != otherServerTeam
				&& !string.IsNullOrEmpty(otherServerTeam)
					&& PlayerTeam == myServerTeam
					)
				{
					var me = PhotonNetwork.player.ID;
					foreach(var player in PhotonNetwork.playerList)
					{
						if(player.ID < me && player.Team == FootballTeam.Red)
						{
							return false;
						}		
					}
					return true;
				}
				return false;				
			}
		}
	}
	/// <summary>
	/// Mirror of CanEditEnableTeam1AI for the blue team.
	/// </summary>
	public static bool CanEditEnableTeam2AI 
	{
		get{
			var myServerTeam = PhotonNetwork.room.BlueTeamName;
			if( PhotonNetwork.isMasterClient)
			{
				return PlayerTeam == myServerTeam;
			}else{
				var otherServerTeam = PhotonNetwork.room.RedTeamName;
				if(myServerTeam != otherServerTeam
				&& !string.IsNullOrEmpty(otherServerTeam)
					&& PlayerTeam == myServerTeam
					)
				{
					var me = PhotonNetwork.player.ID;
					foreach(var player in PhotonNetwork.playerList)
					{
						if(player.ID < me && player.Team == FootballTeam.Blue)
						{
							return false;
						}		
					}
					return true;
				}
				return false;				
			}
		}
	}
	
	/// <summary>
	/// Builds each player's profile id from its "ID" property plus a fixed suffix and reports
	/// whether any matches; outside a room it returns false.
	/// </summary>
	public static bool CheckJoinedPlayer(string profileID) {
        if (PhotonNetwork.room == null) {
            return false;
        }

        foreach (var photonPlayer in PhotonNetwork.playerList) {
            var id = photonPlayer.customProperties["ID"] + "_#$_com.norvotor.turboleague";
            if (id == profileID) {
                return true;
            }
        }
        return false;

    }
	#endregion
	/// <summary>
	/// One line of global chat: the sender's name and the message text.
	/// </summary>
	public class ChatEntry{
		
		public string name;
		public string text;
    }
}
