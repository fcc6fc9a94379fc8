using System.Collections.Generic;
using UnityEngine;

// The match being played (or replayed): its players, cars and balls and the session clock. So far
// only the members the built game uses are written; the recording and replay of actions come with
// the replay system. gameType, mode, CenterSpawn and the lists are filled by whoever sets the
// session up (the scene, the lobby, the actions).
public class GameSession : MonoBehaviour
{
    public enum GameType { None, SinglePlayer, Multiplayer }

    // Stored as one byte by the SessionStarted log records, so values must keep their order.
    public enum Mode { SingleFree, SingleBFG, Multiplayer, MultiplayerCaptureTheField }

    // The first session that wakes while none is alive; a goal-replay session made beside the live
    // one does not take its place.
    public static GameSession Instance { get; private set; }

    // The game's time scale: 0 freezes play (pause, ads, the speed-hack lock), 1 is normal speed.
    // It is the engine's Time.timeScale, so the session clock stops with it.
    public static float timeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    public GameType gameType;
    public Mode mode;

    // Session clock in seconds since the session started; it follows scaled time.
    public float CurrentTime;

    // Session time of the latest ball hit.
    public float lastBallHitTime;

    public GameSessionPlayer player;
    public CarControl carControl;
    public NetworkBall myBall;
    public List<NetworkBall> allBalls = new List<NetworkBall>();
    public List<NetworkRigidbody> cars = new List<NetworkRigidbody>();
    public Transform CenterSpawn;

    // Whether this session's events count for the profile and leaderboards.
    public bool shouldAddToLeaderboard = true;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void Update()
    {
        CurrentTime += Time.deltaTime;
    }

    // A car (by its session id) hit the ball, which left with vel: the hit time is kept for the
    // session and for the car's owner.
    public void BallHit(int carId, Vector3 vel)
    {
        lastBallHitTime = CurrentTime;
        NetworkRigidbody car = cars.Find(x => x.sessionId == carId);
        if (car == null || car.owner == null)
            return;
        car.owner.lastBallHitTime = CurrentTime;
        if (myBall != null)
            car.owner.lastBallHitPos = myBall.transform.position;
    }

    // Turns the car's boost on or off.
    public void switchNos(NetworkRigidbody car, bool on)
    {
        car.NosUsed = on;
    }
}
