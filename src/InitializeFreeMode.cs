/*
 * Sets up free-play mode. Awake publishes the component as the static instance. InitCar stores the
 * shared GameSession, adds one local player to it, and spawns that player's ball and car.
 * InitCameraFlyBy may pick a one-time tutorial and then starts the session's fly-by. InitCar
 * assigns the session field that InitCameraFlyBy reads, so it has to run first.
 */
using UnityEngine;
using System;

public class InitializeFreeMode : MonoBehaviour
{
    internal GameSession session;
    public static InitializeFreeMode instance;
    public UILabel ScoreLabel;
    private AudioSource _audio;

    /// <summary>
    /// Looks up the AudioSource on this GameObject on first access and caches it; if there is none,
    /// the cache stays null and the lookup repeats each time.
    /// </summary>
    public AudioSource audio
    {
        get
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            return _audio;
        }
    }

    private RelayGUIInput rlInput;

    void OnEnable()
    {
    }

    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awoken instance wins.
        instance = this;
    }

    void OnDestroy()
    {
    }

    internal void InitCar()
    {
        // Assigned before the replay check, so InitCameraFlyBy still has a session during full
        // replays even though no car is built.
        session = GameSession.Instance;

        if (GameManager.IsFullReplay) return;

        string name = PlayerPrefsWrapper.GetString("playerName", "Player");
        string carBodyModel = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);

        // The player uses index 0, the same index SetMyPlayer selects just below.
        GameSessionPlayer player = new GameSessionPlayer(true, 0, name);
        player.team = FootballTeam.Green;
        player.profileId = ConfigFile.UserId;
        player.realOwner = PhotonNetwork.player;

        session.AddPlayers(player);
        session.SetMyPlayer(0);

        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        // If the session gives no football position, the car spawns at the scene object named
        // carSpawnPoint; if that is missing too, it stays at the origin with no rotation.
        if (!session.GetFootballCarPos(session.player, out position, out rotation))
        {
            GameObject point = GameObject.Find("carSpawnPoint");
            if (point != null)
            {
                position = point.transform.position;
                rotation = point.transform.rotation;
            }
        }

        session.CreateBall(0, 0, true);

        // The texture lookup uses the same preference key and default as carBodyModel above.
        string bodyModel = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        string localTexture = TextureProjector.GetLocalTexture(bodyModel);
        // The id is decremented before CreateCar, so each call creates a car one id below the
        // previous LastCreatedCarId.
        session.LastCreatedCarId--;
        session.CreateCar(0, session.LastCreatedCarId, true, carBodyModel, position, rotation, false, localTexture);
    }

    public GameObject[] freemodeTutorials;

    internal void InitCameraFlyBy()
    {
        // The stored TutorialFree flag is set before a random entry is chosen, so the tutorial is
        // picked at most once. Random.Range with ints excludes the upper bound, so the index is
        // always valid. The fly-by starts either way.
        if (freemodeTutorials.Length > 0 && !GameManager.IsFullReplay)
        {
            int alreadyShown = PlayerPrefsWrapper.GetInt("TutorialFree", 0);

            if (alreadyShown != 1)
            {
                PlayerPrefsWrapper.SetInt("TutorialFree", 1);
                session.tutorialObject = freemodeTutorials[UnityEngine.Random.Range(0, freemodeTutorials.Length)];
            }
        }

        session.StartFlyBy();
    }
}
