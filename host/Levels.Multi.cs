// The multiplayer part of the levels: the lobby kept across scenes (boot scene), the Multiplayer and
// Quick play buttons of the garage, and the lobby's screens (menu, room list, track page, players page).
using System;
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	// Tracks of the multiplayer track page: the game levels a room can be played on.
	public static readonly string[] MultiplayerTracks = { SoccerDrift, SoccerDriftNight };

	[Builds(Boot, Order = 10)]
	static void MultiplayerLobby()
	{
		GameObject lobby = Inactive("NetworkLobby");
		lobby.AddComponent<PhotonView>();
		NetworkLobby nl = lobby.AddComponent<NetworkLobby>();
		nl.IgnoreRooms = new System.Collections.Generic.List<string>();
		// LAN rooms broadcast to the address of GAME_LAN_HOST (ConfigFile.LanHostName, this machine by default); GAME_LAN_ROOMS=0 turns them off.
		nl.DisableLanRooms = Environment.GetEnvironmentVariable("GAME_LAN_ROOMS") == "0";
		lobby.SetActive(true);
	}

	[Builds(Garage, Order = 50)]
	static void MultiplayerButtons()
	{
		// Each helper is made only when the scene has none, so the CameraRotate that the garage's
		// camera pivot may already carry, or an AvatarManager already present, is not doubled.
		if (UnityEngine.Object.FindObjectOfType<CameraRotate>() == null) new GameObject("CameraRotate").AddComponent<CameraRotate>();
		if (UnityEngine.Object.FindObjectOfType<ModeListData>() == null)
		{
			GameObject modes = Inactive("ModeListData");
			// The three entries share the name "multiplayer", so only readableName tells them
			// apart; TrackPage's Mode1v1 to Mode3v3 buttons follow the same 1-to-3 order.
			modes.AddComponent<ModeListData>().modes = new[] { new ModeData { name = "multiplayer", readableName = "1 vs 1" }, new ModeData { name = "multiplayer", readableName = "2 vs 2" }, new ModeData { name = "multiplayer", readableName = "3 vs 3" } };
			modes.SetActive(true);
		}
		new GameObject("MultiplayerButton").AddComponent<PhotonStartMultiPlayer>();
		new GameObject("QuickPlayButton").AddComponent<MultiplayerQuickPlay>();
		if (AvatarManager.Instance == null) new GameObject("AvatarManager").AddComponent<AvatarManager>();

		// These build the lobby screens as prefabs stored by name, not as live scene objects, and
		// unlike the helpers above they are built on every garage build.
		MultiplayerMenu();
		HostsPage();
		TrackPage();
		PlayersPage();
	}

	// A room's match on a game level: the multiplayer set-up object beside the level's session.
	[Builds(SoccerDrift, SoccerDriftNight, Order = 10)]
	static void MultiplayerMatch()
	{
		// Outside a room, the same game levels get no team selection and no multiplayer
		// initialiser.
		if (!PhotonNetwork.inRoom) return;
		GameObject teams = Inactive("TeamSelection");
		TeamSelection picker = teams.AddComponent<TeamSelection>();
		// This must come first: it gives the picker's still-unset widget fields their child
		// objects, and the Message calls and the layout loop below use those objects.
		FillWidgets(picker);
		Message(picker.redTeamButton, teams, "JoinRedClicked");
		Message(picker.blueTeamButton, teams, "JoinBlueClicked");
		// The rank boards are set by hand because FillWidgets only fills GameObject, label and
		// texture fields.
		picker.rankBoardRed = Child(teams.transform, "RankBoardRed").AddComponent<RankBoard>();
		picker.rankBoardBlue = Child(teams.transform, "RankBoardBlue").AddComponent<RankBoard>();
		// The mode layouts, the progress view and the back button all start hidden before the
		// picker's object is activated.
		foreach (GameObject layout in new[] { picker._1v1, picker._2v2, picker._3v3, picker.ctf, picker.progress, picker.backButton }) layout.SetActive(false);
		teams.SetActive(true);
		new GameObject("InitializeMultiplayerMode").AddComponent<InitializeMultiplayerMode>();
	}

	static void MultiplayerMenu()
	{
		GameObject menu = Inactive("photon_multiplayer_menu");
		GameObject rooms = Child(menu.transform, "RoomsTab");
		rooms.AddComponent<PhotonShowAllRoomsButton>();
		rooms.AddComponent<UIRadioButton>();
		GameObject create = Child(menu.transform, "CreateTab");
		create.AddComponent<PhotonCreateHostButton>();
		create.AddComponent<UIRadioButton>();
		Prefab("photon_multiplayer_menu", menu);
	}

	static void HostsPage()
	{
		GameObject page = Inactive("photon_multiplayer_hosts");
		Child(page.transform, "ServersHints");
		GameObject rows = Child(page.transform, "Rows");
		// The row is a hidden template under Rows, and PhotonHostsList is handed its
		// PhotonHostIcon on the next lines.
		GameObject row = Inactive("HostRow", rows.transform);
		row.AddComponent<Collider>();
		row.AddComponent<PhotonRoomGui>();
		FillWidgets(row.AddComponent<PhotonHostIcon>());
		page.AddComponent<PhotonHostsList>().row = row.GetComponent<PhotonHostIcon>();
		Prefab("photon_multiplayer_hosts", page);
	}

	static void TrackPage()
	{
		GameObject page = Inactive("photon_select_track_gui");
		photon_CreateRoom create = page.AddComponent<photon_CreateRoom>();
		create.modes = new GameObject[3];
		// i from 0 to 2 gives Mode1v1, Mode2v2 and Mode3v3, and each sends selectMode to the page.
		// defaultMode is then the 1v1 button.
		for (int i = 0; i < 3; i++) create.modes[i] = MessageButton(page.transform, "Mode" + (i + 1) + "v" + (i + 1), page, "selectMode");
		create.defaultMode = create.modes[0];
		create.password = Child(page.transform, "Password").AddComponent<UIInput>();
		GameObject grid = Child(page.transform, "TrackGrid");
		grid.AddComponent<UIGridSelected>();
		// The track buttons' UIDragCamera points at this one draggable camera, so dragging on any
		// button scrolls the grid.
		UIDraggableCamera drag = grid.AddComponent<UIDraggableCamera>();
		foreach (string track in MultiplayerTracks)
		{
			GameObject button = Child(grid.transform, "Track_" + track);
			button.AddComponent<PhotonTrackButton>().trackName = track;
			button.AddComponent<UIDragCamera>().draggableCamera = drag;
		}
		Prefab("photon_select_track_gui", page);
	}

	static void PlayersPage()
	{
		GameObject page = Inactive("photon_multiplayer_players");
		GameObject start = Child(page.transform, "StartButton");
		start.AddComponent<Collider>();
		start.AddComponent<UILabel>();
		start.AddComponent<UITextureDynamic>();
		Child(start.transform, "Start");
		Child(start.transform, "Ready");
		start.AddComponent<PhotonStart>();
		// The checkmark is a sibling on the page, not a child of the button.
		Child(page.transform, "ProModeButton").AddComponent<ProModeButton>().checkmark = Child(page.transform, "ProModeCheckmark");
		FillWidgets(Child(page.transform, "ServerCountStart").AddComponent<ServerCountStart>());
		Child(page.transform, "garageButton");
		GameObject rows = Child(page.transform, "Rows");
		// As on the hosts page, one hidden player row serves as the template handed to
		// PhotonPlayersList.
		GameObject row = Inactive("PlayerRow", rows.transform);
		GameObject kick = Child(row.transform, "KickButton");
		kick.AddComponent<PhotonCickPlayer>();
		JoinedPlayerGUI gui = row.AddComponent<JoinedPlayerGUI>();
		gui.cickButton = kick;
		FillWidgets(gui);
		gui.image.material = new Material((Shader)null);
		row.AddComponent<PhotonPlayerInformation>();
		page.AddComponent<PhotonPlayersList>().row = gui;
		Prefab("photon_multiplayer_players", page);
	}

	// The widgets a screen script shows: each unset UILabel, UILabelDynamic, UITexture(Dynamic) or
	// GameObject field gets a child of the field's name with that widget.
	static void FillWidgets(MonoBehaviour script)
	{
		// Only public instance fields are looked at. A field whose value is not a Unity object,
		// such as a string, reads as null here but then matches none of the types below, so it is
		// left as it is.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// The null test goes through Unity's object comparison, so a field pointing at a
			// destroyed object counts as unset and gets a new child.
			if (f.GetValue(script) as UnityEngine.Object != null) continue;
			// For example, an unset public UILabel field named title gets a new child named
			// "title" carrying a UILabel, and the field is set to that label. A field of any other
			// component type stays null.
			if (f.FieldType == typeof(GameObject)) f.SetValue(script, Child(script.transform, f.Name));
			else if (f.FieldType == typeof(UILabel) || f.FieldType == typeof(UILabelDynamic) || f.FieldType == typeof(UITexture) || f.FieldType == typeof(UITextureDynamic))
				f.SetValue(script, Child(script.transform, f.Name).AddComponent(f.FieldType));
		}
	}
}
