using UnityEngine;

// Holds the chosen game mode and the state of a full replay: whether one plays, is paused, its
// length, and whether the player only watches a match. CurrentSession is the live session (a goal
// replay's session plays beside it).
public class GameManager : MonoBehaviour
{
    public static bool IsFullReplay;
    public static bool PauseReplay;
    public static bool isWatcher;
    // End time of the full replay being played.
    public static float lastTime;

    static GameManager instance;

    // The scene's manager; one is made when the scene has none.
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

    // Moves the full replay to time (seconds of the match), forward or backward.
    public static void Seek(float time)
    {
        GameSession session = GameSession.Instance;
        if (session == null)
            return;
        session.Seek(Mathf.Clamp(time, 0f, lastTime > 0f ? lastTime : time));
    }

    // The mode name last chosen ("multiplayer", "captureTheField", or a mode list entry's name);
    // NetworkLobby puts it in the room's "gameMode" property.
    public static string modeStr = "multiplayer";

    public static void SetMode(string mode)
    {
        modeStr = mode;
    }
}
