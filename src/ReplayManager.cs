/*
 * Plays back recorded goal replays and keeps a list of saved replays in player prefs. A lazily
 * created singleton, kept across scene loads, holds the live session and the replay session.
 * showReplay loads the recorded scene if needed, builds a replay session from the data and hands
 * it to the live session's shutter and PlayReplay coroutines. Update then advances the replay
 * clock, runs due actions, eases time scale into slow motion around the last ball hit and moves
 * the replay camera from the scorer to the ball. GetReplaies and SetReplaies share a static cache
 * and a base64 binary format: a float version, a count, then that many session records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ReplayManager : MonoBehaviour
{
	internal const bool useCachingExecute = true;
	
	private static ReplayManager instance = null;
	/// <summary>
	/// Creates a host GameObject only while the application is playing, so outside play mode this
	/// can return null; Awake on the new component also assigns instance.
	/// </summary>
	public static ReplayManager Instance
	{
		get
		{
			if (instance == null && Application.isPlaying)
			{
				GameObject go = new GameObject("ReplayManager");
				instance = go.AddComponent<ReplayManager>();
			}
			return instance;
		}
	}
	
	[NonSerialized]
	private GameSession currentSession;
	
	public GameSession CurrentSession
	{
		get
		{
			return currentSession;
		}
		set
		{
			currentSession = value;
		}
	}
	
	private GotGoalAction goalAction;
	
	private GameSession currentReplaySession;
	private GameSessionData currentReplaySnap;
	
	public GameSession CurrentReplaySession
	{
		get
		{
			return currentReplaySession;
		}
		
		// Resets switchToBallDone so the one-time camera switch to the ball runs again for the new
		// replay. Assigning null leaves the previous goalAction and snapshot in place.
		set
		{
			switchToBallDone = false;
			currentReplaySession = value;
			if (currentReplaySession != null)
			{
				goalAction = currentReplaySession.GetLastAction<GotGoalAction>();
				currentReplaySnap = currentReplaySession.Snapshot;
			}
		}
	}
	
	public GameSessionData CurrentReplaySnap
	{
		get
		{
			return currentReplaySnap;
		}
	}
	
	internal CarMain carMain;
	
	private void Awake()
	{
		instance = this;
	}
	
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		CurrentSession = GameSession.Instance;
		if (CurrentSession != null)
		{
			carMain = CurrentSession.GetComponent<CarMain>();
		}
		// Kept so fixedDeltaTime can be scaled with timeScale, which keeps the same number of
		// physics steps per real second during slow motion.
		_originalFixedTime = Time.fixedDeltaTime;
	}
	
  	private float realTimeDelta;
	/// <summary>
	/// Starting at -1 makes the first frame's realTimeDelta realtimeSinceStartup + 1; the clamp in
	/// Update bounds its effect on time scale.
	/// </summary>
	private float lastRealTimeUpdate = -1f;
	private float _originalFixedTime;
	
	private bool switchToBallDone;
    private void Update()
    {
	    // Real time is used because Time.deltaTime shrinks with timeScale, which would slow the
	    // easing itself.
	    realTimeDelta = Time.realtimeSinceStartup - lastRealTimeUpdate;
	    lastRealTimeUpdate = Time.realtimeSinceStartup;
		
		GameSession replay = CurrentReplaySession;
		if (replay != null)
		{
			// The replay clock uses scaled deltaTime, so slow motion slows playback too.
			replay.CurrentTime += Time.deltaTime;
			var first = replay.actions.First;
			// An empty action queue after the clock has started, or a finished live game, ends the
			// replay by destroying its object; actions are not executed on that frame.
			if (replay.CurrentTime>0 && first == null)
			{
				// As i understand - this is actual condition of game over!
				UnityEngine.Object.Destroy(replay.gameObject);
			}
			else if (GameSession.Instance.isGameOver)
			{
				UnityEngine.Object.Destroy(replay.gameObject);
			}
			else
			{
				replay.ExecuteAction(replay.CurrentTime);
			}
			
			// don't change time scale when single player game is paused
        	bool gamePaused = (carMain != null && carMain.gamePaused);
			// A paused single-player game keeps its time scale; multiplayer is always eased.
			if (!gamePaused || replay.gameType == GameSession.GameType.Multiplayer)
			{
				float slowmoTime = 0.1f;
				float normaliseTime = 1f;
				// Within 0.25 s either side of the last ball hit, the scale drops at 5 per real
				// second, otherwise it rises, clamped to 0.1..1. At 0.02 s per frame it falls 0.1
				// per frame, from 1 to 0.1 in nine frames.
				if (replay.CurrentTime > replay.lastBallHitTime - 0.25f && replay.CurrentTime < replay.lastBallHitTime + 0.25f)
				{
					Time.timeScale = Mathf.Clamp(Time.timeScale - realTimeDelta * 5f, slowmoTime, normaliseTime);
					Time.fixedDeltaTime = _originalFixedTime * Time.timeScale;
				}
				else
				{
					Time.timeScale = Mathf.Clamp(Time.timeScale + realTimeDelta * 5f, slowmoTime, normaliseTime);
					Time.fixedDeltaTime = _originalFixedTime * Time.timeScale;
				}
			}
		
			// Before the hit the camera follows the scorer, but only if it has no target or is on
			// the ball; afterwards it switches to the ball once, so later target changes are not
			// overridden every frame.
			if (replay.CurrentTime < replay.lastBallHitTime)
			{
				if (replay.replayCamera != null)
				{
					if (replay.replayCamera.target == null || replay.replayCamera.target == replay.myBall.transform)
					{
						if (goalAction != null){
							NetworkRigidbody scorer = replay.cars.Find(x => x.sessionId == goalAction.CarId);
							if (scorer != null)
							{
								replay.replayCamera.target = scorer.transform;
							}
						}
					}
				}
			}
			else
			{
				if (!switchToBallDone)
				{
					switchToBallDone = true;
					if (replay.replayCamera != null && replay.myBall != null)
					{
						replay.replayCamera.target = replay.myBall.transform;
					}
				}
			}
		}
    }
	
	/// <summary>
	/// Parses the bytes, then starts the other overload as a separate coroutine, so this one
	/// finishes without waiting for playback.
	/// </summary>
	public IEnumerator showReplay(byte[] data)
	{
		if(GameSession.Instance != null && CurrentReplaySession != null)
		{
			Debug.LogError("Already playing replay");
			yield break;
		}
		switchToBallDone = false;
		GameSessionData sessionData = new GameSessionData();
		sessionData.Read(data);
		StartCoroutine(showReplay(sessionData));
	}
	
	public IEnumerator showReplay(GameSessionData sessionData)
	{
		if(GameSession.Instance != null && CurrentReplaySession != null)
		{
			Debug.LogError("Already playing replay");
			yield break;
		}
		switchToBallDone = false;
		// On a scene mismatch it marks the mode as replay, loads the level and waits one scaled
		// second rather than for the load to complete.
		if (sessionData.scene != Application.loadedLevelName)
		{
			GuiManager.ShowProgress("loading replay");
			PlayerPrefsWrapper.SetString("gameMode", "replay");
			Application.LoadLevel(sessionData.scene);
			yield return new WaitForSeconds(1f);
		}
		
		GameObject prefab = Resources.Load<GameObject>("ReplaySession");
		GameObject sessionObj = Instantiate(prefab);
		GameSession replaySession = sessionObj.GetComponent<GameSession>();
		replaySession.IsReplay = true;
		
		sessionData.SetTo(replaySession);
		
		replaySession.FillSceneInfo();
		
		// Set after SetTo and FillSceneInfo so the setter's GetLastAction and Snapshot read the
		// filled session.
		CurrentReplaySession = replaySession;
		
		FootballGoal goal = null;
		// Both teams default to Red when the goal action, the car or its owner is missing.
		FootballTeam myTeam = FootballTeam.Red;
		FootballTeam byTeam = FootballTeam.Red;
		int byCarId = -1;
		
		GotGoalAction goalAct = replaySession.GetLastAction<GotGoalAction>();
		if (goalAct == null)
		{
			Debug.LogError("Can not find action gotgoal");
		}
		else
		{
			goal = FootballGoal.Get(goalAct.GoalId);
			byCarId = goalAct.CarId;
			// The scoring car is looked up among the live session's cars, not the replay's.
			NetworkRigidbody byCar = GameSession.Instance.cars.Find(x => x.sessionId == byCarId);
			if (byCar != null && byCar.owner != null)
				byTeam = byCar.owner.team;
			if (GameSession.Instance.player != null)
				myTeam = GameSession.Instance.player.team;
		}
		
		BallStateAction first = replaySession.GetFirstAction<BallStateAction>();
		
		if (first == null)
		{
			Debug.LogError("Can not find Ball state in this replay");
			Destroy(sessionObj);
			yield break;
		}

		BallStateAction last = replaySession.GetLastAction<BallStateAction>();
		float startTime = first.TimeStart;
		float endTime = last.TimeStart;
		// The hit time is the midpoint of the first and last ball states: 10 and 14 give 12.
		float hitTime = (startTime + endTime) * 0.5f;
		
		replaySession.CurrentTime = startTime;
		
		yield return StartCoroutine(GameSession.Instance.loadShutter(goal, myTeam, byTeam));
		
		yield return StartCoroutine(GameSession.Instance.PlayReplay(replaySession, startTime, endTime, hitTime, byCarId));
	}

	/// <summary>
	/// The manager survives scene loads, so the live session and CarMain are fetched again after
	/// each load.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		CurrentSession = GameSession.Instance;
		if (CurrentSession != null)
		{
			carMain = CurrentSession.GetComponent<CarMain>();
		}
	}
	
	public static void ViewReplay(GameSessionData sessionData)
	{
		Instance.StartCoroutine(Instance.showReplay(sessionData));
	}
	
	public static List<GameSessionData> replaies;
	
	/// <summary>
	/// After the first call the cached list is returned. An empty pref yields an empty list, which
	/// is cached too.
	/// </summary>
	public static List<GameSessionData> GetReplaies()
	{
		// cache
		if (replaies != null)
		{
			return replaies;
		}
		
		string prefsReplaies = PlayerPrefsWrapper.GetString("replies", string.Empty);
		replaies = new List<GameSessionData>();
		if (string.IsNullOrEmpty(prefsReplaies))
		{
			return replaies;
		}
		
		byte[] allBytes = Convert.FromBase64String(prefsReplaies);

		MemoryStream memStream = new MemoryStream(allBytes);
		BinaryReader br = new BinaryReader(memStream);
		
		float version = br.ReadSingle();
		
		int count = br.ReadInt32();
		
		for (int i = 0; i < count; i++)
		{
			GameSessionData sessionData = new GameSessionData();
			sessionData.Read(br);
			replaies.Add(sessionData);
		}

		return replaies;
	}
	
	/// <summary>
	/// The passed list itself becomes the cache. A null or empty list writes a count of zero, so a
	/// null cache makes the next GetReplaies re-read prefs and return an empty list.
	/// </summary>
	public static void SetReplaies(List<GameSessionData> _replaies)
	{
		// update cache
		replaies = _replaies;
		
		MemoryStream memStream = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(memStream);
		
		float version = 0.1f;
		bw.Write(version);
		
		if (replaies == null || replaies.Count == 0)
		{
			bw.Write(0);
		}
		else
		{
			bw.Write(replaies.Count);
			
			for (int i = 0; i < replaies.Count; i++)
			{
				GameSessionData sessionData = replaies[i];
				sessionData.Write(bw);
			}
		}
		
		byte[] allBytes = memStream.ToArray();
		
		string prefsReplaies = Convert.ToBase64String(allBytes);
		
		PlayerPrefsWrapper.SetString("replies", prefsReplaies);
	}
}
