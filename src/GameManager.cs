using UnityEngine;

/// <summary>
/// Holds the chosen game mode and the state of a full replay: whether one plays, is paused, its
/// length, and whether the player only watches a match. CurrentSession is the live session (a goal
/// replay's session plays beside it).
/// </summary>
public class GameManager : MonoBehaviour
{
    public static bool IsFullReplay;
    public static bool PauseReplay;
    public static bool isWatcher;
    /// <summary>
    /// End time of the full replay being played.
    /// </summary>
    public static float lastTime;

    static GameManager instance;

    /// <summary>
    /// The match a full replay plays and its owner (user id, game bundle, replay checksum).
    /// </summary>
    static GameSessionData fullReplay;
    static string fullReplayUser, fullReplayBundle;
    static int fullReplayCrc;

    /// <summary>
    /// Plays a recorded match from its start on its own level: the level's session takes the match
    /// (SetFullReplayTo) and plays it forward; FullReplayGUI changes its speed and seeks.
    /// </summary>
    public static void PlayFullReplay(GameSessionData data, string userId, string bundleId, int crc)
    {
        fullReplay = data;
        fullReplayUser = userId;
        fullReplayBundle = bundleId;
        fullReplayCrc = crc;
        IsFullReplay = true;
        PauseReplay = false;
        lastTime = 0f;
        foreach (GameAction a in data.actions)
            lastTime = Mathf.Max(lastTime, a.TimeEnd);
        ProgressLoadingLevel.loadLevel(data.scene, false);
    }

    /// <summary>
    /// Gives the level's session the full replay's match and owner, its clock at the start.
    /// </summary>
    public static void SetFullReplayTo(GameSession session)
    {
        fullReplay.SetTo(session);
        session.room.RedTeamScore = 0;
        session.room.BlueTeamScore = 0;
        session.CurrentTime = 0f;
        session.userId = fullReplayUser;
        session.bundleId = fullReplayBundle;
        session.crc = fullReplayCrc;
    }

    /// <summary>
    /// The full replay is over (the player left it).
    /// </summary>
    public static void EndFullReplay()
    {
        IsFullReplay = false;
        PauseReplay = false;
        lastTime = 0f;
        fullReplay = null;
    }

    /// <summary>
    /// The scene's manager; one is made when the scene has none.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("GameManager").AddComponent<GameManager>();
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public GameSession CurrentSession
    {
        get { return GameSession.Instance; }
    }

    /// <summary>
    /// Moves the full replay to time (seconds of the match), forward or backward.
    /// </summary>
    public static void Seek(float time)
    {
        GameSession session = GameSession.Instance;
        if (session == null)
            return;
        session.Seek(Mathf.Clamp(time, 0f, lastTime > 0f ? lastTime : time));
    }

    /// <summary>
    /// The mode name last chosen ("multiplayer", "captureTheField", or a mode list entry's name);
    /// NetworkLobby puts it in the room's "gameMode" property.
    /// </summary>
    public static string modeStr = "multiplayer";

    public static void SetMode(string mode)
    {
        modeStr = mode;
    }
}
