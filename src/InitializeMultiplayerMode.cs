using UnityEngine;

/// <summary>
/// The multiplayer match's set-up object. Once the room's level is in, the lobby's message queue
/// runs again and every player of the room joins the session (AddPlayersAction) with a car and a
/// ball whose PhotonViews belong to that player, so each client drives its own car and ball and
/// follows the others (NetworkBall: the own ball follows the ball hit last).
/// Players who come later are added the same way; players who leave are removed
/// (RemovePlayersAction) with their car and ball; a new team and the room's changes reach the
/// session as actions too. When the match time is over the session's records and the
/// rewards are written, the exit ad shows and the room is left (the lobby then loads the garage).
/// </summary>
public class InitializeMultiplayerMode : MonoBehaviour
{
	public static InitializeMultiplayerMode instance;

	GameSession session;
	float matchTime;

	void Awake()
	{
		instance = this;
		session = GameSession.Instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Start()
	{
		session.room.FillFrom(PhotonNetwork.room);
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
			AddPlayer(player);
		session.SetMyPlayer(PhotonNetwork.player.ID);
		session.maxTeamCount = PhotonNetwork.room.MaxTeamCount;
		if (TeamSelection.Instance != null)
			TeamSelection.Instance.Initialize(session);
		// The room's GameTime when the master set one, else the time picked in the menu; 0 plays until the players leave.
		matchTime = session.room.GameTime > 0 ? session.room.GameTime : PlayerPrefsWrapper.GetInt("gameTime", 0);
		GameData.SessionStarted(session.gameType, session.mode, GameSession.Difficulty, Application.loadedLevelName);
		Debug.Log("Multiplayer session started on " + Application.loadedLevelName + " with " + PhotonNetwork.playerList.Length + " players, match time " + matchTime + " s");
		NetworkLobby.Instance.OnLevelLoaded();
		// The room list shows the room as started.
		if (PhotonNetwork.isMasterClient)
		{
			ExitGames.Client.Photon.Hashtable playing = new ExitGames.Client.Photon.Hashtable();
			playing["gameIsPlaying"] = true;
			PhotonNetwork.room.SetCustomProperties(playing, null, NetworkLobby.UseWebRooms);
		}
		session.StartFlyBy();
	}

	/// <summary>The car of a player is networked: its id and view id are the player's first view id.</summary>
	public static int CarIdOf(int playerId)
	{
		return playerId * PhotonNetwork.MAX_VIEW_IDS + 1;
	}

	/// <summary>The ball of a player: its id and view id are the player's second view id.</summary>
	public static int BallIdOf(int playerId)
	{
		return playerId * PhotonNetwork.MAX_VIEW_IDS + 2;
	}

	void AddPlayer(PhotonPlayer photonPlayer)
	{
		GameSessionPlayer player = new GameSessionPlayer();
		player.FillFrom(photonPlayer);
		session.AddPlayers(player);
		Vector3 position;
		Quaternion rotation;
		session.GetFootballCarPos(player, out position, out rotation);
		string model = photonPlayer.customProperties.ContainsKey("CarID") ? (string)photonPlayer.customProperties["CarID"] : CreateCarAction.defaultCar;
		if (Resources.Load<GameObject>(model) == null)
			model = CreateCarAction.defaultCar;
		int carId = CarIdOf(photonPlayer.ID);
		session.CreateCar(player.id, carId, photonPlayer.isLocal, model, position, rotation, false, string.Empty);
		NetworkRigidbody car = session.cars.Find(x => x.sessionId == carId);
		if (car != null)
			car.gameObject.AddComponent<PhotonView>().viewID = carId;
		session.CreateBall(player.id, BallIdOf(photonPlayer.ID), photonPlayer.isLocal);
		Debug.Log("Player #" + photonPlayer.ID + " " + photonPlayer.name + " joined the match, car " + carId);
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		AddPlayer(player);
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		session.AddAction(new RemovePlayersAction() { players = new int[] { player.ID } });
		NetworkRigidbody car = session.cars.Find(x => x.sessionId == CarIdOf(player.ID));
		if (car != null)
		{
			session.cars.Remove(car);
			Destroy(car.gameObject);
		}
		NetworkBall ball = session.allBalls.Find(x => x.sessionId == BallIdOf(player.ID));
		if (ball != null)
		{
			session.allBalls.Remove(ball);
			Destroy(ball.gameObject);
		}
		Debug.Log("Player #" + player.ID + " " + player.name + " left the match");
	}

	/// <summary>
	/// A player's new team: the player leaves the session and comes back in that team, as actions.
	/// </summary>
	void OnPhotonPlayerPropertiesChanged(object[] changed)
	{
		PhotonPlayer photonPlayer = (PhotonPlayer)changed[0];
		ExitGames.Client.Photon.Hashtable props = (ExitGames.Client.Photon.Hashtable)changed[1];
		GameSessionPlayer player = session.GetPlayer(photonPlayer.ID);
		if (player == null || !props.ContainsKey("FootballTeam"))
			return;
		session.AddAction(new RemovePlayersAction() { players = new int[] { player.id } });
		player.FillFrom(photonPlayer);
		session.AddPlayers(player);
		Debug.Log("Player #" + player.id + " " + player.name + " plays in team " + player.team);
	}

	/// <summary>
	/// The room's changes (scores, goals, counts) reach the session's room as actions.
	/// </summary>
	void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable props)
	{
		session.AddAction(new ChangeRoomAction() { prop = props });
	}

	void Update()
	{
		if (session == null || session.isGameOver || matchTime <= 0f || session.CurrentTime < matchTime)
			return;
		FinishMatch();
	}

	/// <summary>
	/// The match records (win, lose or draw by the team scores), the rewards with this player's place
	/// in its team, the session's end, then the exit ad and back through the lobby to the garage.
	/// </summary>
	public void FinishMatch()
	{
		session.isGameOver = true;
		session.updateTeamRank();
		GameSessionPlayer me = session.player;
		int mine = me.team == FootballTeam.Blue ? session.room.BlueTeamScore : session.room.RedTeamScore;
		int theirs = me.team == FootballTeam.Blue ? session.room.RedTeamScore : session.room.BlueTeamScore;
		GameSession.RecordFootballResult(mine, theirs);
		GameData.CompleteGame();
		int place = (me.team == FootballTeam.Blue ? session.blueTeam : session.redTeam).IndexOf(me) + 1;
		GameData.MultiPlayerSessionFinishedRewards(session.playerList, session.maxTeamCount, place, mine > theirs, 0);
		GameData.SessionFinished();
		Debug.Log("Multiplayer session finished after " + session.CurrentTime.ToString("0.0") + " s: " + mine + " to " + theirs + ", place " + place);
		if (AdManager.AdsForGameExit)
			AdManager.ShowGameExitAd();
		PhotonNetwork.LeaveRoom();
	}
}
