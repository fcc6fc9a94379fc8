using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The match being played (or replayed): its players, cars and balls and the session clock.
/// Everything that changes the match goes through AddAction: the action is kept in history (in time
/// order) and applied. A live session also records the cars' and the ball's states every
/// stateInterval, so a goal replay or a full replay can play the match back. A replay session
/// (IsReplay, or the main session of a full replay) gets its actions from a GameSessionData and
/// runs them when their time comes (ExecuteAction / Seek), forward or backward: pending actions wait
/// in actions, the ones already run go to history. gameType, mode, CenterSpawn and the lists are
/// filled by whoever sets the session up (the scene, the lobby, the actions).
/// </summary>
public class GameSession : Photon.MonoBehaviour
{
    public enum GameType { None, SinglePlayer, Multiplayer }

    /// <summary>
    /// Stored as one byte by the SessionStarted log records, so values must keep their order.
    /// </summary>
    public enum Mode { SingleFree, SingleBFG, Multiplayer, MultiplayerCaptureTheField }

    /// <summary>
    /// The first session that wakes while none is alive; a goal-replay session made beside the live
    /// one does not take its place.
    /// </summary>
    public static GameSession Instance { get; private set; }

    /// <summary>
    /// The game's time scale: 0 freezes play (pause, ads, the speed-hack lock), 1 is normal speed.
    /// It is the engine's Time.timeScale, so the session clock stops with it.
    /// </summary>
    public static float timeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    public GameType gameType;
    public Mode mode;

    /// <summary>
    /// Session clock in seconds since the session started; it follows scaled time.
    /// </summary>
    public float CurrentTime;

    /// <summary>
    /// Session time of the latest ball hit.
    /// </summary>
    public float lastBallHitTime;

    public GameSessionPlayer player;
    public CarControl carControl;
    public NetworkBall myBall;
    public List<NetworkBall> allBalls = new List<NetworkBall>();
    public List<NetworkRigidbody> cars = new List<NetworkRigidbody>();
    public Transform CenterSpawn;

    /// <summary>
    /// Whether this session's events count for the profile and leaderboards.
    /// </summary>
    public bool shouldAddToLeaderboard = true;

    /// <summary>
    /// A goal replay's session, played by ReplayManager beside the live one.
    /// </summary>
    public bool IsReplay;
    public bool isGameOver;
    public bool gamePaused;
    public bool isSlowMo;
    /// <summary>
    /// Set while a goal replay is about to start, so pausing cannot stop it half way.
    /// </summary>
    public bool preventPauseBeforeReplay;

    /// <summary>
    /// Playback speed of a full replay: 1 normal, negative plays backward, 0 holds.
    /// </summary>
    public float speed = 1f;
    /// <summary>
    /// The full replay's owner (for likes): user id, game bundle and the replay's checksum.
    /// </summary>
    public string userId;
    public string bundleId;
    public int crc;

    public GameSessionRoom room = new GameSessionRoom();
    public List<GameSessionPlayer> playerList = new List<GameSessionPlayer>();
    public List<GameSessionPlayer> blueTeam = new List<GameSessionPlayer>();
    public List<GameSessionPlayer> redTeam = new List<GameSessionPlayer>();
    public List<GameSessionPlayer> watchers = new List<GameSessionPlayer>();
    public int maxTeamCount = 3;

    /// <summary>
    /// Capture the field: the goals each team holds.
    /// </summary>
    public List<FootballGoal> blueGoalsCaptured = new List<FootballGoal>();
    public List<FootballGoal> redGoalsCaptured = new List<FootballGoal>();
    public GameSessionPlayer lastGoaler;
    public string lastRedGoalerName;
    public string lastBlueGoalerName;

    /// <summary>
    /// Actions waiting for their time (replays), and the ones recorded or run, in time order.
    /// </summary>
    public LinkedList<GameAction> actions = new LinkedList<GameAction>();
    public LinkedList<GameAction> history = new LinkedList<GameAction>();
    public float stateInterval = 0.1f;
    float lastStateTime = float.MinValue;
    GameSessionData snapshot;

    /// <summary>
    /// Ids given to cars created on this client count down from 0, so they never meet the
    /// positive ids of networked cars.
    /// </summary>
    public int LastCreatedCarId;

    public GameObject playerCar;
    public NetworkRigidbody rigidPlayer;
    public Camera mainCamera;
    public ReplayCamera replayCamera;
    public GameObject openReplayButton;
    public GameObject warningObject;
    public GameObject tutorialObject;
    public float replayTimeBeforeGoal = 4f;
    public float replayTimeAfterGoal = 3f;

    /// <summary>
    /// Car physics tuning read by GravityPull: gravity and angular drag in the air, drag and the
    /// push that holds a car on a wall; jumpvalue, when set, gives the wall push instead.
    /// </summary>
    public float airGravity = 4f;
    public float angularDrag = 0.5f;
    public float drag = 0.1f;
    public Vector3 rocketForce = new Vector3(0f, -20000f, 0f);
    public GameSession jumpvalue;

    RankBoard redBoard, blueBoard;

    /// <summary>
    /// The car the cameras and the director follow; setting it also picks its NetworkRigidbody.
    /// </summary>
    public GameObject PlayerCar
    {
        get { return playerCar; }
        set
        {
            playerCar = value;
            rigidPlayer = value != null ? value.GetComponent<NetworkRigidbody>() : null;
        }
    }

    /// <summary>
    /// Seconds a single-player match lasts (the picked "gameTime" preference when set); 0 plays until
    /// the player leaves.
    /// </summary>
    public float matchTime;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        if (GameManager.IsFullReplay && Instance == this && !IsReplay)
            GameManager.SetFullReplayTo(this);
    }

    /// <summary>
    /// A single-player match starts with its scene: the on-screen controls, the player's car and
    /// ball (InitializeFreeMode), the session's log record, then the camera fly-by.
    /// </summary>
    void Start()
    {
        if (IsReplay || Instance != this || gameType != GameType.SinglePlayer)
            return;
        foreach (CarControls controls in FindObjectsOfType(typeof(CarControls)))
        {
            controls.Init();
            if (!controls.IsLayout)
                controls.UpdateControlSettings();
        }
        int picked = PlayerPrefsWrapper.GetInt("gameTime", 0);
        if (picked > 0)
            matchTime = picked;
        InitializeFreeMode free = InitializeFreeMode.instance;
        free.InitCar();
        ShowScore();
        if (mode == Mode.SingleBFG)
            BFGManager.Instance.FireGuns();
        if (!GameManager.IsFullReplay)
        {
            GameData.SessionStarted(gameType, mode, Difficulty);
            Debug.Log("Session started: " + gameType + " " + mode + " on " + Application.loadedLevelName + " with " + PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar));
        }
        free.InitCameraFlyBy();
    }

    /// <summary>
    /// The difficulty picked in the menu ("gameDifficulty": Easy, Medium or Hard).
    /// </summary>
    public static SessionV0.GameDifficulty Difficulty
    {
        get
        {
            string picked = PlayerPrefsWrapper.GetString("gameDifficulty", string.Empty);
            if (picked == "Easy") return SessionV0.GameDifficulty.Easy;
            if (picked == "Medium") return SessionV0.GameDifficulty.Medium;
            if (picked == "Hard") return SessionV0.GameDifficulty.Hard;
            return SessionV0.GameDifficulty.None;
        }
    }

    /// <summary>
    /// The whole of the last match played (its history), for a full replay.
    /// </summary>
    public static GameSessionData LastMatch;

    /// <summary>
    /// A football win, loss or draw in the records, by the player's and the other side's score.
    /// </summary>
    public static void RecordFootballResult(int mine, int theirs)
    {
        if (mine > theirs)
            GameData.FootballWin();
        else if (mine < theirs)
            GameData.FootballLose();
        else
            GameData.FootballDraw();
    }

    /// <summary>
    /// The match time ran out: a completed game, the quick-race coins of the picked difficulty, the
    /// session's record closed; then back to the garage.
    /// </summary>
    public void FinishSession()
    {
        isGameOver = true;
        LastMatch = new GameSessionData(this, 0f);
        int mine = player != null && Side(player) == FootballTeam.Blue ? room.BlueTeamScore : room.RedTeamScore;
        int theirs = room.RedTeamScore + room.BlueTeamScore - mine;
        RecordFootballResult(mine, theirs);
        Debug.Log("Match over " + mine + ":" + theirs + ", " + (mine > theirs ? "won" : mine < theirs ? "lost" : "draw"));
        GameData.CompleteGame();
        int coins = PlayerPrefsWrapper.GetInt("quickMoney", 0);
        if (coins > 0)
            GameData.AddCoin(coins);
        GameData.SessionFinished();
        Debug.Log("Session finished after " + CurrentTime.ToString("0.0") + " s");
        LoadGarage();
    }

    /// <summary>
    /// The player left the match (Exit in the pause menu).
    /// </summary>
    public void CloseByUser()
    {
        isGameOver = true;
        if (GameManager.IsFullReplay)
        {
            GameManager.EndFullReplay();
            LoadGarage();
            return;
        }
        LastMatch = new GameSessionData(this, 0f);
        GameData.SessionClosedByUser();
        Debug.Log("Session closed by the player after " + CurrentTime.ToString("0.0") + " s");
        LoadGarage();
    }

    void LoadGarage()
    {
        timeScale = 1f;
        ProgressLoadingLevel.loadLevel(NetworkChecker.sceneToLoad, false);
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        // What a replay created (its cars, and its ball or the ball's clone) is made at the scene
        // root: it goes with the replay, or it would drive on and score.
        if (IsReplay)
        {
            foreach (NetworkRigidbody car in cars)
                if (car != null)
                    Destroy(car.gameObject);
            foreach (NetworkBall ball in allBalls)
                if (ball != null)
                    Destroy(ball.gameObject);
        }
    }

    void Update()
    {
        // A goal replay's clock is run by ReplayManager.
        if (IsReplay)
            return;
        if (GameManager.IsFullReplay && Instance == this)
        {
            if (!GameManager.PauseReplay && !gamePaused)
                Seek(CurrentTime + Time.deltaTime * speed);
            return;
        }
        CurrentTime += Time.deltaTime;
        if (CurrentTime - lastStateTime >= stateInterval)
        {
            lastStateTime = CurrentTime;
            RecordStates();
        }
        if (gameType == GameType.SinglePlayer && matchTime > 0f && !isGameOver && CurrentTime >= matchTime)
            FinishSession();
    }

    /// <summary>
    /// The poses and inputs of every car and of the own ball, for replays.
    /// </summary>
    void RecordStates()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            NetworkRigidbody car = cars[i];
            if (car == null)
                continue;
            CarStateAction state = new CarStateAction();
            state.CarId = car.sessionId;
            state.Position = car.transform.position;
            state.Rotation = car.transform.rotation;
            CarControl cc = car.carControl;
            if (cc != null)
            {
                state.MotorInput = cc.motorMax != 0f ? Mathf.Abs(cc.motorInput / cc.motorMax) : 0f;
                state.SteerInput = cc.steerInput;
                state.BrakeInput = cc.brakeInput;
                state.HandbrakeInput = cc.handbrakeInput;
            }
            AddAction(state, false);
        }
        if (myBall != null)
        {
            BallStateAction ball = new BallStateAction();
            ball.Position = myBall.transform.position;
            ball.Rotation = myBall.transform.rotation;
            ball.WindActive = myBall.Wind != null && myBall.Wind.activeSelf;
            AddAction(ball, false);
        }
    }

    /// <summary>
    /// Records the action at the current session time (unless it carries its own) and, when apply
    /// is set, runs it.
    /// </summary>
    public void AddAction(GameAction action, bool apply = true, bool invokedByUser = false)
    {
        if (action.TimeStart == 0f && action.TimeEnd == 0f)
        {
            action.TimeStart = CurrentTime;
            action.TimeEnd = CurrentTime;
        }
        LinkToPrevious(action, history);
        history.AddLast(action);
        if (apply)
            StartCoroutine(action.Apply(this, invokedByUser));
    }

    /// <summary>
    /// Actions that carry Prev/Next links (car and ball states, boosts) are chained to the latest
    /// earlier action of the same chain: same declaring type and, when they have one, same CarId.
    /// </summary>
    internal static void LinkToPrevious(GameAction action, IEnumerable<GameAction> earlier)
    {
        FieldInfo prevField = action.GetType().GetField("Prev", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (prevField == null)
            return;
        FieldInfo nextField = prevField.DeclaringType.GetField("Next", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        FieldInfo carField = prevField.DeclaringType.GetField("CarId", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (nextField != null)
            nextField.SetValue(action, null);
        GameAction prev = null;
        foreach (GameAction a in earlier)
        {
            if (!prevField.DeclaringType.IsInstanceOfType(a))
                continue;
            if (carField != null && !Equals(carField.GetValue(a), carField.GetValue(action)))
                continue;
            prev = a;
        }
        if (prev == null)
            return;
        prevField.SetValue(action, prev);
        if (nextField != null)
            nextField.SetValue(prev, action);
    }

    /// <summary>
    /// Runs, as coroutines, the waiting actions whose time has come.
    /// </summary>
    public void ExecuteAction(float time)
    {
        while (actions.First != null && actions.First.Value.TimeStart <= time)
        {
            GameAction action = actions.First.Value;
            actions.RemoveFirst();
            history.AddLast(action);
            StartCoroutine(action.Apply(this));
        }
    }

    /// <summary>
    /// Moves the session clock of a replay to time. Going forward runs the actions passed over (at
    /// once when the jump is long); going backward undoes the run actions newer than time and puts
    /// them back in the queue.
    /// </summary>
    public void Seek(float time)
    {
        if (time >= CurrentTime)
        {
            bool jump = time - CurrentTime > 1f;
            CurrentTime = time;
            if (!jump)
            {
                ExecuteAction(time);
                return;
            }
            while (actions.First != null && actions.First.Value.TimeStart <= time)
            {
                GameAction action = actions.First.Value;
                actions.RemoveFirst();
                history.AddLast(action);
                action.Start(this, true);
            }
            return;
        }
        CurrentTime = Mathf.Max(0f, time);
        while (history.Last != null && history.Last.Value.TimeStart > CurrentTime)
        {
            GameAction action = history.Last.Value;
            history.RemoveLast();
            action.Start(this, false);
            actions.AddFirst(action);
        }
    }

    public T GetLastAction<T>() where T : GameAction
    {
        for (LinkedListNode<GameAction> n = actions.Last; n != null; n = n.Previous)
            if (n.Value is T)
                return (T)n.Value;
        for (LinkedListNode<GameAction> n = history.Last; n != null; n = n.Previous)
            if (n.Value is T)
                return (T)n.Value;
        return null;
    }

    public T GetFirstAction<T>() where T : GameAction
    {
        foreach (GameAction a in history)
            if (a is T)
                return (T)a;
        foreach (GameAction a in actions)
            if (a is T)
                return (T)a;
        return null;
    }

    /// <summary>
    /// The data a replay plays: for a replay session the data it was set from; for a live one its
    /// recent play (the goal replay's window, replayTimeBeforeGoal + replayTimeAfterGoal).
    /// </summary>
    public GameSessionData Snapshot
    {
        get
        {
            if (snapshot != null)
                return snapshot;
            return new GameSessionData(this, CurrentTime - replayTimeBeforeGoal - replayTimeAfterGoal);
        }
        set { snapshot = value; }
    }

    /// <summary>
    /// Finds the scene objects a session created from a prefab needs.
    /// </summary>
    public void FillSceneInfo()
    {
        if (CenterSpawn == null)
        {
            GameObject center = GameObject.Find("CenterSpawn");
            if (center != null)
                CenterSpawn = center.transform;
        }
        if (CenterSpawn == null && Instance != null && Instance != this)
            CenterSpawn = Instance.CenterSpawn;
        if (replayCamera == null)
            replayCamera = GetComponentInChildren<ReplayCamera>();
        if (replayCamera == null)
            replayCamera = (ReplayCamera)FindObjectOfType(typeof(ReplayCamera));
        if (mainCamera == null)
            mainCamera = Camera.main;
    }

    public GameSessionPlayer GetPlayer(int id)
    {
        return playerList.Find(x => x.id == id);
    }

    public void AddPlayers(params GameSessionPlayer[] players)
    {
        AddAction(new AddPlayersAction() { players = players });
    }

    public void SetMyPlayer(int id)
    {
        player = GetPlayer(id);
        if (player == null)
            Debug.LogError("Can not find my player " + id);
    }

    public void CreateBall(int playerId, int ballId, bool mine)
    {
        AddAction(new CreateBallAction() { PlayerId = playerId, BallId = ballId, Mine = mine });
    }

    public void CreateCar(int playerId, int carId, bool mine, string model, Vector3 position, Quaternion rotation, bool isAI, string texture)
    {
        AddAction(new CreateCarAction() { PlayerId = playerId, CarId = carId, Mine = mine, Model = model, Position = position, Rotation = rotation, IsAI = isAI, Texture = texture });
    }

    /// <summary>
    /// Kick-off place of a player's car: the red team on CenterSpawn's back side, the blue team on
    /// its front side facing back, each player of a team spaced sideways; other players (free
    /// mode) behind the centre. False when the scene has no CenterSpawn.
    /// </summary>
    public bool GetFootballCarPos(GameSessionPlayer p, out Vector3 position, out Quaternion rotation)
    {
        position = Vector3.zero;
        rotation = Quaternion.identity;
        if (CenterSpawn == null || p == null)
            return false;
        Vector3 forward = CenterSpawn.forward;
        Vector3 right = CenterSpawn.right;
        int index = 0;
        float side = -1f;
        if (p.team == FootballTeam.Red)
            index = Mathf.Max(0, redTeam.IndexOf(p));
        else if (p.team == FootballTeam.Blue)
        {
            index = Mathf.Max(0, blueTeam.IndexOf(p));
            side = 1f;
        }
        float lateral = (index % 2 == 0 ? 1f : -1f) * ((index + 1) / 2) * 6f;
        position = CenterSpawn.position + forward * (side * 25f) + right * lateral;
        rotation = Quaternion.LookRotation(-forward * side, Vector3.up);
        return true;
    }

    /// <summary>
    /// Orders each team by score, best first, and shows the boards last given.
    /// </summary>
    public void updateTeamRank()
    {
        redTeam.Sort((a, b) => b.GetStateScore().CompareTo(a.GetStateScore()));
        blueTeam.Sort((a, b) => b.GetStateScore().CompareTo(a.GetStateScore()));
        if (redBoard != null || blueBoard != null)
            RefreshRankBoards(redBoard, blueBoard);
        ShowScore();
    }

    /// <summary>
    /// The score board of the game level: red then blue ("1:0").
    /// </summary>
    public void ShowScore()
    {
        InitializeFreeMode free = InitializeFreeMode.instance;
        if (free != null && free.ScoreLabel != null)
            free.ScoreLabel.text = room.RedTeamScore + ":" + room.BlueTeamScore;
    }

    public void RefreshRankBoards(RankBoard red, RankBoard blue)
    {
        redBoard = red;
        blueBoard = blue;
        if (red != null)
            red.ShowPlayers(redTeam);
        if (blue != null)
            blue.ShowPlayers(blueTeam);
    }

    /// <summary>
    /// Capture the field: each team's score is the number of goals it holds.
    /// </summary>
    public void updateCTF_TopGoalsScore()
    {
        room.BlueTeamScore = blueGoalsCaptured.Count;
        room.RedTeamScore = redGoalsCaptured.Count;
    }

    /// <summary>
    /// The team holding the goal, as the Int32 the room properties keep.
    /// </summary>
    public int GetGoalTeam(FootballGoal goal)
    {
        if (blueGoalsCaptured.Contains(goal))
            return (int)FootballTeam.Blue;
        if (redGoalsCaptured.Contains(goal))
            return (int)FootballTeam.Red;
        return (int)FootballTeam.None;
    }

    /// <summary>
    /// Players of a team that play (not AI, not watching).
    /// </summary>
    public int GetRealBlueCount()
    {
        return blueTeam.FindAll(x => !x.isAI && !x.watcher).Count;
    }

    public int GetRealRedCount()
    {
        return redTeam.FindAll(x => !x.isAI && !x.watcher).Count;
    }

    /// <summary>
    /// Puts the object on the layer the blur effects leave out.
    /// </summary>
    public static void ExecludeFromBlur(GameObject go)
    {
        int layer = LayerMask.NameToLayer("NoBlur");
        if (go == null || layer < 0)
            return;
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = layer;
    }

    /// <summary>
    /// Silences the on-screen warning (time running out, wrong way).
    /// </summary>
    public void StopWarning()
    {
        if (warningObject == null)
            return;
        AudioSource source = warningObject.GetComponent<AudioSource>();
        if (source != null)
            source.Stop();
        warningObject.SetActive(false);
    }

    /// <summary>
    /// The camera fly-by over the pitch, then the chase camera and the tutorial, if one was picked.
    /// </summary>
    public void StartFlyBy()
    {
        StartCoroutine(FlyBy());
    }

    IEnumerator FlyBy()
    {
        if (IntroductionCamera.Instance != null && !GameManager.IsFullReplay)
        {
            float length = IntroductionCamera.Instance.Play();
            yield return new WaitForSeconds(length);
            IntroductionCamera.Instance.Close();
            IntroductionCamera.Instance.Disable();
        }
        if (tutorialObject != null)
            tutorialObject.SetActive(true);
    }

    /// <summary>
    /// Closes the shutter over the pitch before a goal replay and opens it again on the replay.
    /// </summary>
    public IEnumerator loadShutter(FootballGoal goal, FootballTeam myTeam, FootballTeam byTeam)
    {
        preventPauseBeforeReplay = true;
        ShutterClass shutter = (ShutterClass)FindObjectOfType(typeof(ShutterClass));
        if (shutter == null)
            yield break;
        shutter.isPaused = false;
        shutter.back_Anim = true;
        while (!shutter.animFinished)
            yield return null;
        shutter.back_Anim = false;
    }

    /// <summary>
    /// Plays a goal replay from start to end (ReplayManager runs its clock), following the scorer
    /// and then the ball, until it ends or is skipped; then removes it and gives back the live
    /// cameras and normal time.
    /// </summary>
    public IEnumerator PlayReplay(GameSession replay, float start, float end, float hitTime, int byCarId)
    {
        preventPauseBeforeReplay = false;
        replay.lastBallHitTime = hitTime;
        if (ReplayGUI.instance != null)
            ReplayGUI.instance.skipButton.SetActive(gameType != GameType.Multiplayer || PhotonNetwork.isMasterClient);
        if (mainCamera != null)
            mainCamera.enabled = false;
        if (replay.replayCamera != null)
        {
            NetworkRigidbody scorer = replay.cars.Find(x => x.sessionId == byCarId);
            replay.replayCamera.target = scorer != null ? scorer.transform : (replay.myBall != null ? replay.myBall.transform : null);
            replay.replayCamera.gameObject.SetActive(true);
        }
        int skipAtStart = ReplayGUI.instance != null ? ReplayGUI.instance.skipReplayTime : int.MaxValue;
        while (replay != null && replay.CurrentTime < end)
        {
            if (ReplayGUI.instance != null && ReplayGUI.instance.skipReplayTime != skipAtStart)
                break;
            yield return null;
        }
        // Once destroyed, the replay compares equal to null, so ReplayManager takes new replays.
        if (replay != null)
            Destroy(replay.gameObject);
        if (mainCamera != null)
            mainCamera.enabled = true;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// Set from a goal until the ball is back in play, so the parked ball scores no second goal.
    /// </summary>
    bool kickOffPending;

    /// <summary>
    /// The own ball entered a goal (FootballGoal's trigger): a goal for the car that hit it last.
    /// </summary>
    public void GotGoal(FootballGoal goal)
    {
        if (IsReplay || GameManager.IsFullReplay || isGameOver || kickOffPending)
            return;
        kickOffPending = true;
        AddAction(new GotGoalAction() { CarId = NetworkBall.myLastHitter, GoalId = goal.Id >= 0 ? goal.Id : FootballGoal.all.IndexOf(goal) });
    }

    /// <summary>
    /// The side a player plays for: blue for the blue team, red otherwise (a free-mode player
    /// starts on the red side, see GetFootballCarPos).
    /// </summary>
    public static FootballTeam Side(GameSessionPlayer p)
    {
        return p.team == FootballTeam.Blue ? FootballTeam.Blue : FootballTeam.Red;
    }

    /// <summary>
    /// A goal of the live match has been counted (GotGoalAction): the scorer's goal, or own goal
    /// when the goal is their side's, with its record when the player scored it; then the goal
    /// replay and the kick-off.
    /// </summary>
    public void GoalScored(GotGoalAction action, FootballGoal goal, NetworkRigidbody car)
    {
        if (IsReplay || GameManager.IsFullReplay)
            return;
        kickOffPending = true;
        GameSessionPlayer by = car != null ? car.owner : null;
        bool own = by != null && goal.Team == Side(by);
        if (by != null && own)
            by.ShameGoalCount++;
        else if (by != null)
            by.GoalCount++;
        if (by != null && by == player && shouldAddToLeaderboard)
        {
            if (own)
                GameData.ShameGoal();
            else
                GameData.GoalAt(myBall.transform.position, by.profileId, (int)by.team, action.GoalId, carControl == null || carControl.grounded);
        }
        Debug.Log((own ? "Own goal" : "Goal") + " in the " + goal.Team + " goal by " + (by != null ? by.name : "car " + action.CarId) + ", score " + room.RedTeamScore + ":" + room.BlueTeamScore);
        StartCoroutine(GoalReplay());
    }

    /// <summary>
    /// replayTimeAfterGoal after the goal, the goal replay (the last seconds before and after it);
    /// once it has ended or was skipped, the kick-off.
    /// </summary>
    IEnumerator GoalReplay()
    {
        yield return new WaitForSeconds(replayTimeAfterGoal);
        if (isGameOver)
            yield break;
        ReplayManager.ViewReplay(Snapshot);
        while (ReplayManager.Instance.CurrentReplaySession != null)
            yield return null;
        if (!isGameOver)
            KickOff();
    }

    /// <summary>
    /// Height of the ball above CenterSpawn at the kick-off.
    /// </summary>
    public float kickOffHeight = 1f;

    /// <summary>
    /// The ball back in play: still and free at CenterSpawn, shown; in BFG mode the guns shoot it in.
    /// </summary>
    public void KickOff()
    {
        kickOffPending = false;
        myBall.transform.position = CenterSpawn.position + Vector3.up * kickOffHeight;
        myBall.rigidbody.velocity = Vector3.zero;
        myBall.rigidbody.angularVelocity = Vector3.zero;
        myBall.Freez(false);
        if (GoalMarker.instance != null)
            GoalMarker.instance.gameObject.SetActive(true);
        if (mode == Mode.SingleBFG)
            BFGManager.Instance.FireGuns();
        else
            myBall.SetVisible(true);
        Debug.Log("Kick-off");
    }

    /// <summary>
    /// Skip pressed on a goal replay in a room (ReplayGUI): every client ends the replay.
    /// </summary>
    [PunRPC]
    void skipReplayRPC(int time)
    {
        if (ReplayGUI.instance != null)
            ReplayGUI.instance.skipReplayTime = time;
    }

    /// <summary>
    /// A car (by its session id) hit the ball, which left with vel: the hit is recorded and applied
    /// (the ball takes the hitter's team colour, the car's hit counters and its owner's last hit
    /// time and place are kept).
    /// </summary>
    public void BallHit(int carId, Vector3 vel)
    {
        lastBallHitTime = CurrentTime;
        AddAction(new BallHitAction() { CarId = carId, Vel = vel });
    }

    /// <summary>
    /// Turns the car's boost on or off; the player's own live car also widens the chase camera.
    /// </summary>
    public void switchNos(NetworkRigidbody car, bool on)
    {
        car.NosUsed = on;
        if (!IsReplay && car.gameObject == playerCar && mainCamera != null)
        {
            BoostCamera boost = mainCamera.GetComponent<BoostCamera>();
            if (boost != null)
                boost._BoostCamera(on);
        }
    }
}
