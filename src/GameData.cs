/*
 * Keeps one player profile per user id. Each profile records gameplay and account events as typed
 * action objects and keeps running counters, XP and achievement flags. Each static entry point
 * checks Enable and forwards to the Current profile. The profile's private method queues an action
 * and then updates its stats. A worker thread per profile drains that profile's queue in order: it
 * writes a ushort type id and the action's bytes to an append-only .data log, and pauses while an
 * upload runs or while a session locks writing. Uploads run through a GameDataUploader object
 * whose callbacks reopen the log; SetData then replaces the local stats with the server's reply
 * and saves them to the .profile file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameData
{
    /// <summary>
    /// Signature of the events below: self is the profile that raises them, and data is the value
    /// they report, such as the XP just added or the new coin balance.
    /// </summary>
    public delegate void OnEventHandler(object self, object data);

    /// <summary>
    /// Raised by addXP with the amount just added, not the new total.
    /// </summary>
    public event OnEventHandler OnAddXP;
    /// <summary>
    /// Raised by _AddCoin with the balance after the change, already floored at zero.
    /// </summary>
    public event OnEventHandler OnAddCoins;
    public event OnEventHandler OnAddGems;

    /// <summary>
    /// When false, AddAction drops every action and the entry points that test it return early.
    /// ForceAddAction ignores it, so LikeReplay still queues.
    /// </summary>
    public static bool Enable = true;

    /// <summary>
    /// Action types keyed by the ushort written before each record in the log. initTypes builds the
    /// table once, from the first worker thread, and all profiles share it.
    /// </summary>
    private static Dictionary<ushort, Type> types;
    /// <summary>
    /// Inverse of types; the worker uses it to find the id to write for an action's runtime type.
    /// </summary>
    private static Dictionary<Type, ushort> typeToId;

    /// <summary>
    /// Profiles by user id, filled lazily by Get. It is also the lock object that guards the
    /// one-time initTypes call.
    /// </summary>
    private static Dictionary<string, GameData> profiles = new Dictionary<string, GameData>();

    /// <summary>
    /// Appended to actionsToWrite and cleared whenever LockWriting turns false.
    /// </summary>
    private readonly List<ActionV0> actionsPending = new List<ActionV0>();

    /// <summary>
    /// Write queue shared by the game thread, which appends, and the worker, which reads and
    /// removes at index 0. Every change to it happens under a lock on the list itself.
    /// </summary>
    private readonly List<ActionV0> actionsToWrite = new List<ActionV0>();

    /// <summary>
    /// Written first by SaveProfile. Load compares the stored value against thresholds to skip
    /// field blocks that an older file lacks.
    /// </summary>
    private const float version = 0.8f;

    private string guid;

    private bool lockWriting;

    /// <summary>
    /// SetData sets it to the reply's level divided by 1000, so a level of 2500 becomes 2.5.
    /// </summary>
    public float Level = 1.0f;
    private int offsetOfUploaded;
    /// <summary>
    /// Appends to the .data log. The upload callbacks replace it, FlushAndClose sets it to null,
    /// and the worker checks it for null before each write.
    /// </summary>
    private BinaryWriter writer;

    /// <summary>
    /// Used only by Read and closed by Destroy.
    /// </summary>
    private BinaryReader reader;
    /// <summary>
    /// Worker running DoWriting. The constructor starts it once per profile; it ends when
    /// stopThread is set.
    /// </summary>
    private Thread workerThread;
    /// <summary>
    /// Set by Destroy. The worker tests it only in its outer loop, so it stops after the current
    /// drain and sleep.
    /// </summary>
    private bool stopThread;
    /// <summary>
    /// Bytes written by the worker: each action adds 2 for its id plus its GetBytesSize.
    /// </summary>
    public double TotalWrittenSize;
    /// <summary>
    /// Count of actions the worker has written since this profile object was created.
    /// </summary>
    public int TotalActionsWritten;
    public double TotalUploaded;
    /// <summary>
    /// True while the worker is between picking an action and finishing its write.
    /// </summary>
    public bool Writing;
    /// <summary>
    /// Length of the .data log when it was last opened, set by the constructor and the upload
    /// callbacks; it does not change as the worker appends.
    /// </summary>
    public double FileSize;
    private int readOffset;
    public int TotalActionsUploaded;
    /// <summary>
    /// While true the worker writes nothing and new actions stay queued; onSuccess and onFailed
    /// clear it.
    /// </summary>
    public bool Uploading;

    /// <summary>
    /// Rewarded-ad views per car id; VideoAdWatched compares each count with the car's maxAdCount
    /// to unlock it.
    /// </summary>
    public Dictionary<string, int> ad_video_watched_cars = new Dictionary<string, int>();

    /// <summary>
    /// SetData replaces this with the reply's own map, which may be null.
    /// </summary>
    public Dictionary<string, int> share_clicked = new Dictionary<string, int>();

    /// <summary>
    /// Four-char buffer that Read fills.
    /// </summary>
    private char[] buffer = new char[4];
    /// <summary>
    /// Set once Get has run Load, or once SetData has applied a reply, so Get never loads the same
    /// profile twice.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// Mirror of the "Coins" pref balance; _AddCoin and SetData update both together.
    /// </summary>
    public int Coins;
    public int Gems;

    public int FootballWinCount;
    public int FootballLoseCount;
    public int FootballDrawCount;
    public int CompleteGameCount;
    public int HighestScoreCount;
    public int HotTrickCount;
    public int SaveGoalCount;
    public int ShameGoalCount;
    public int PoolShotCount;
    public int OverTimeGoalsCount;
    public int LongGoalCount;
    public int ExtraTimeAddedCount;

    public int GoalsCount;

    public int Score;

    //Stat
    public float WallWalkPeriod;
    public float WallWalkPeriodOnline;
    public bool done_Goal;
    public int GoalCount;
    public int ConeEasyCount;
    public int ConeMediumCount;
    public int ConeHardCount;
    public int ConeMultiCount;
    /// <summary>
    /// MYXP and the day, week, month and competition tallies below always grow together in addXP;
    /// SetData overwrites all five from the server.
    /// </summary>
    public int MYXP;
    public int day_xp;
    public int week_xp;
    public int month_xp;
    public int competition_xp;
    public int wheelie_v1;
    public float WheeliePeriod;
    public float AirTimeBest;
    public float AirTimeTotal;
    public int Wheelie1;
    public int Wheelie2;
    public int Wheelie3;
    public int Wheelie4;
    public int TyreBurst2;
    public int TyreBurst4;
    /// <summary>
    /// Fuel in slots, possibly fractional. chargeFuelByWaitingTime regenerates it, addFuel clamps
    /// it to 0..TotalFuelSlots, and the constructor starts it at 10 before Load or SetData replace
    /// it.
    /// </summary>
    public float Fuel;
    /// <summary>
    /// Local time of the last fuel update, stored as an OLE Automation date (days as a double);
    /// waiting-time regeneration is measured from it.
    /// </summary>
    public double LastSyncTime;
    public int LevelXP;
    /// <summary>
    /// Count of coin reward ads; VideoAdWatched raises it and SetData and Load restore it.
    /// </summary>
    public int CoinAdsCount;
    // The coin balance of what the uploader read from the log: the prefs' balance then.
    internal int CoinsAtUpload;
    public int BulbBurst5;
    public int BulbBurst20;
    public int BulbBurst200;
    public int Donut10;
    public int Donut20;
    public int Donut50;
    public int FireDriftSolo;
    public int FireDriftMulti;
    public int FireDriftMulti5;
    public int VideoRecordedCount;
    public bool done_RecordVideo;
    public int CreditVisit;
    /// <summary>
    /// Text form of the server's dune value. SaveProfile writes null as an empty string.
    /// </summary>
    public string DuneTime;
    public int dune_1_seconds;
    public int dune_2_seconds;
    public int dune_3_seconds;
    public int dune_4_seconds;
    public int dune_5_seconds;
    public int snowman_hit;
    public bool done_SnowManBursted;
    public int snowman_hat_off;
    public bool done_HatsOff;
    /// <summary>
    /// SetData sets it to 1 on every reply; Load and SaveProfile carry it through the profile file.
    /// </summary>
    public int DidValidateScore;
    public int gold_medals;
    public int silver_medals;
    public int bronze_medals;

    public int ad_video_watched;
    /// <summary>
    /// Cap used until Load or SetData replace it.
    /// </summary>
    public int ad_video_watched_max = 50;
    public int profile_page_visited;
    public int falcon_sits_on_car_hood;
    public bool done_FalconSitsOnCarHood;
    public int tiger_hits;
    public bool done_TigerHits;
    /// <summary>
    /// Copied from the server by SetData; the race recorders here do not change it.
    /// </summary>
    public double raceTime;
    public int rank = 10000; // very large number
    public float driftOnlineRank;

    public bool done_BulbBurstSingle;
    public bool done_BlownTire;
    public bool done_Doughnut;
    public bool done_Wheelie;
    public bool done_SideWheel;
    public bool done_AirTime;

    /// <summary>
    /// Each flag from here on is set once its threshold is first met, and the recorders give 500 XP
    /// along with it. SetData re-derives most of them from the server's counts.
    /// </summary>
    public bool firstTimeOnlineGoal;
    public bool loneRanger;
    public bool warmingUp;
    public bool wallRun;
    public bool Nightwalker;
    public bool Daywalker;
    public bool Veteran;
    public bool KingOfTheField;
    public bool ArtisticStreak;
    public bool FlyingKick;
    public bool FlyingSave;
    public bool GoTurbo;
    public bool FlyingMarvel;
    public bool NitroHungry;
    public bool Champion;
    public bool WheelDeal;
    public bool RocketRage;
    public bool Rampage;
    public bool BeastMode;
    public bool Hattrick;

    /// <summary>
    /// Online tallies. The recorders below raise them during multiplayer sessions, and SetData and
    /// Load restore them.
    /// </summary>
    public int onlineNightModeCount;
    public int onlineDayModeCount;
    public int totalOnlineGamesCount;
    public int winOnlineGamesCount;
    public int saveDecalCount;
    public int flyGoalSaveCount;
    public int flyGoalKickCount;
    public int freeModeCount;
    public int onlineGoalsCount;
    public int freeGoalMax;
    public int onlineGoalMax;
    public float totalOnlineNosTime;
    public float sessionBestOnlineNosTime;
    public float totalOnlineJumpTime;
    public float sessionBestOnlineJumpTime;
    /// <summary>
    /// Kept only in memory: neither SaveProfile nor Load touches this list.
    /// </summary>
    public List<DriftOnlineMatch> driftOnlineMatches = new List<DriftOnlineMatch>();
    /// <summary>
    /// Opens or creates &lt;persistentDataPath&gt;/&lt;guid&gt;.data in append mode, so earlier
    /// records stay and new ones go at the end, then starts the worker that drains the queue into
    /// it. If opening fails, the exception is logged, no worker starts, and Fuel and LastSyncTime
    /// keep their field defaults, since they are set only after the thread starts.
    /// </summary>
    private GameData(string guid)
    {
        this.guid = guid;
        try
        {
            FileStream stream = new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append);

            // The length here is the log size before anything from this run is written.
            FileSize = stream.Length;

            writer = new BinaryWriter(stream);

            workerThread = new Thread(DoWriting);
            workerThread.Start();
            // Regeneration is measured from now, so time before the profile was first created
            // earns no fuel until Load or SetData replace this.
            LastSyncTime = DateTime.Now.ToOADate();
            Fuel = 10f;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// OnFuelChanged gets the change from addFuel but the full level from SetData; OnLevelChanged
    /// and OnPostGameDataReturn pass null.
    /// </summary>
    public event OnEventHandler OnFuelChanged;
    public event OnEventHandler OnLevelChanged;
    public event OnEventHandler OnPostGameDataReturn;

    /// <summary>
    /// Queues a bare base ActionV0 stamped with the current UTC time. It skips the Enable test, but
    /// AddAction still applies it.
    /// </summary>
    private void _WriteActionV0()
    {
        AddAction(new ActionV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void WriteActionV0()
    {
        Current._WriteActionV0();
    }

    /// <summary>
    /// Logs an app-start marker. Like most recorders it stamps the UTC time as an OLE Automation
    /// date.
    /// </summary>
    private void _ApplicationStarted()
    {
        if (!Enable) return;
        AddAction(new ApplicationStartedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void ApplicationStarted()
    {
        if (!Enable) return;
        Current._ApplicationStarted();
    }

    private void _CreditVisited()
    {
        if (!Enable) return;
        AddAction(new CreditVisitV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void CreditVisited()
    {
        if (!Enable) return;
        Current._CreditVisited();
    }

    /// <summary>
    /// Every sighting is logged and counted. The first one gives 500 XP and each later one 3, and
    /// the unlock is requested every time.
    /// </summary>
    private void _FalconSitsOnCarHood()
    {
        if (!Enable) return;
        AddAction(new FalconSitsOnCarHoodV1
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        if (!done_FalconSitsOnCarHood)
        {
            addXP(500);
            done_FalconSitsOnCarHood = true;
        }
        else
        {
            addXP(3);
        }

        falcon_sits_on_car_hood += 1;

        AchievementsHandler.Unlock(AchievementsHandler.Achievements.FalconSitsOnCarHood);
    }

    public static void FalconSitsOnCarHood()
    {
        if (!Enable) return;
        Current._FalconSitsOnCarHood();
    }

    /// <summary>
    /// Queues the replay bytes and metadata as one action, so the worker writes the file and
    /// thumbnail arrays into the log itself.
    /// </summary>
    private void _UploadReplay(int crc, byte[] file, byte[] thumbnail, string replayName, string arenaName, string mode, double date,
        int period, int fileSize)
    {
        AddAction(new UploadReplayV0 {
            crc = crc,
            file = file,
            thumbnail = thumbnail,
            Time = DateTime.UtcNow.ToOADate(),
            replayName = replayName,
            arenaName = arenaName,
            mode = mode,
            date = date,
            period = period,
            fileSize = fileSize
        });
    }

    public static void UploadReplay(int crc, byte[] file, byte[] thumbnail, string replayName, string arenaName, string mode, double date,
        int period, int fileSize)
    {
        Debug.Log("Uploading Replay crc : " + crc + ", file : " + file + ", replayName : " + replayName + ", arenaName : " + arenaName +
                  ", mode : " + mode + ", date : " + date + ",period : " + period + ", fileSize : " + fileSize);
        Current._UploadReplay(crc, file, thumbnail, replayName, arenaName, mode, date, period, fileSize);
    }

    /// <summary>
    /// Goes through ForceAddAction, so a like is queued even while Enable is false; the static
    /// LikeReplay does not test Enable either.
    /// </summary>
    private void _LikeReplay(string userId, string bundle, int crc)
    {
        ForceAddAction(new LikeReplayV0
        {
            id = userId,
            bundle = bundle,
            crc = crc,
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void LikeReplay(string userId, string bundle, int crc)
    {
        Current._LikeReplay(userId, bundle, crc);
    }

    /// <summary>
    /// Locks log writing for the whole session: actions still queue, but the worker writes none
    /// until SessionFinished or SessionClosedByUser unlocks it, and then writes them in their
    /// original order. The new session object holds per-session counts, such as goals, donuts and
    /// bursts, that other recorders read through currentSession.
    /// </summary>
    private void _SessionStarted(GameSession.GameType gameType, GameSession.Mode mode, SessionV0.GameDifficulty difficulty, string car, string track)
    {
        if (!Enable) return;
        LockWriting = true;
        currentSession = new SessionV0 { GameType = gameType, Mode = mode, Difficulty = difficulty };
        // Every started session is appended here, and nothing here removes one.
        sessions.Add(currentSession);

        AddAction(new SessionStartedV4
        {
            Time = DateTime.UtcNow.ToOADate(),
            mode = mode,
            gameType = gameType,
            difficulty = difficulty,
            car = car,
            track = track
        });
    }

    public static void SessionStarted(GameSession.GameType gameType, GameSession.Mode mode, SessionV0.GameDifficulty difficulty, string track = null)
    {
        if (!Enable) return;
        // The car comes from the "car_body_model" pref, falling back to
        // CreateCarAction.defaultCar; a null or empty track falls back to the loaded scene name.
        string car = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        if (string.IsNullOrEmpty(track))
            track = Application.loadedLevelName;

        Current._SessionStarted(gameType, mode, difficulty, car, track);
    }

    /// <summary>
    /// The finish record is queued before unlocking, so it lands behind the session's other actions
    /// and the worker writes them all in order. Once currentSession is cleared, recorders that test
    /// it return early, while those that read it directly need a new session first.
    /// </summary>
    private void _SessionFinished()
    {
        if (!Enable) return;
        AddAction(new SessionFinishedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
        LockWriting = false;
        currentSession = null;
    }

    /// <summary>
    /// Records a multiplayer result along with the profile ids of the other players, leaving out
    /// entries with no id and the local user from ConfigFile.UserId.
    /// </summary>
    private void _MultiplayerSessionFinishedRewards(List<GameSessionPlayer> players, int maxTeamCount, int pRank, bool winner, int clubId)
    {
        if (!Enable) return;
        string myPlayerId = ConfigFile.UserId;
        List<string> playerIds = new List<string>();
        foreach (var it in players)
        {
            if (!string.IsNullOrEmpty(it.profileId) && it.profileId != myPlayerId)
            {
                playerIds.Add(it.profileId);
            }
        }
        // The rank and team count are cast to byte, which keeps only the low 8 bits: a rank of 300
        // would be stored as 44.
        AddAction(new MultiplayerSessionFinishedRewardsV1
        {
            Time = DateTime.UtcNow.ToOADate(),
            playerRank = (byte)pRank,
            isWinner = winner,
            maxTeamCount = (byte)maxTeamCount,
            playersIds = playerIds,
            clubId = clubId
        });
    }

    public static void MultiPlayerSessionFinishedRewards(List<GameSessionPlayer> players, int maxTeamCount, int playerRank, bool isWinner, int clubId)
    {
        if (!Enable) return;
        Current._MultiplayerSessionFinishedRewards(players, maxTeamCount, playerRank, isWinner, clubId);
    }

    public static void SessionFinished()
    {
        if (!Enable) return;
        Current._SessionFinished();
    }

    /// <summary>
    /// Unlocks writing like _SessionFinished, but clears the session before queuing the close
    /// record; that record is still written after the session's earlier actions.
    /// </summary>
    private void _SessionClosedByUser()
    {
        if (!Enable) return;
        currentSession = null;
        AddAction(new SessionClosedByUserV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
        LockWriting = false;
    }

    public static void SessionClosedByUser()
    {
        if (!Enable) return;
        Current._SessionClosedByUser();
    }

    /// <summary>
    /// Sets LockWriting without clearing it, so this record and every later action stay queued
    /// until a session end unlocks writing.
    /// </summary>
    private void _DeductFuel()
    {
        if (!Enable) return;
        LockWriting = true;
        AddAction(new DeductFuelV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    /// <summary>
    /// Spends one slot before logging. addFuel first credits the waiting time since LastSyncTime,
    /// then subtracts 1 and clamps, so 0.4 fuel ends at 0, not -0.6.
    /// </summary>
    public static void DeductFuel()
    {
        if (!Enable) return;
        Current.addFuel(-1);
        Current._DeductFuel();
    }

    private void _ConeSpawnedAt(Vector3 pos)
    {
        if (!Enable) return;
        AddAction(new ConeSpawnedV0
        {
            pos = pos,
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void ConeSpawnedAt(Vector3 pos)
    {
        if (!Enable) return;
        Current._ConeSpawnedAt(pos);
    }

    private void _ItemSpawnedAt(Vector3 pos, int item)
    {
        if (!Enable) return;
        AddAction(new ItemSpawnedV0
        {
            pos = pos,
            item = item,
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void ItemSpawnedAt(Vector3 pos, int item)
    {
        if (!Enable) return;

        Current._ItemSpawnedAt(pos, item);
    }

    /// <summary>
    /// Maps pickup names to the ids that ItemSpawnedAt and ItemCollectedAt carry: "1Nos" is 0,
    /// "1Smoke" is 1, "10XP" is 2, and any other name is -1.
    /// </summary>
    public static int GetItemID(string item)
    {
        if (item == "1Nos")
            return 0;
        if (item == "1Smoke")
            return 1;
        if (item == "10XP")
            return 2;

        return -1;
    }

    private void _ConeCollectedAt(Vector3 pos)
    {
        if (!Enable) return;
        AddAction(new ConeCollectedV0
        {
            pos = pos,
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void ConeCollectedAt(Vector3 pos)
    {
        if (!Enable) return;
        Current._ConeCollectedAt(pos);
    }

    /// <summary>
    /// Goals outside a session are neither logged nor counted.
    /// </summary>
    private void _GoalAt(Vector3 pos, string byPlayer, int team, int goal, bool grounded)
    {
        if (!Enable) return;
        if (currentSession == null)
            return;
        AddAction(new GoalV2
        {
            pos = pos,
            Time = DateTime.UtcNow.ToOADate(),
            byPlayer = byPlayer,
            team = team,
            goal = goal,
            grounded = grounded
        });

        // Online goals unlock FirstOnlineGoal on the first ever, then Rampage at 10 and BeastMode
        // at 15 goals scored within this one session.
        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            onlineGoalsCount += 1;
            currentSession.onlineGoalCount += 1;

            if (!firstTimeOnlineGoal)
            {
                firstTimeOnlineGoal = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.FirstOnlineGoal);
            }

            if (!Rampage && currentSession.onlineGoalCount >= 10)
            {
                Rampage = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.Rampage);
            }
            if (!BeastMode && currentSession.onlineGoalCount >= 15)
            {
                BeastMode = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.BeastMode);
            }
        }

        // In single free mode, 10 goals in one session unlock LoneRanger.
        if (currentSession.Mode == GameSession.Mode.SingleFree)
        {
            currentSession.freeGoalCount += 1;
            if (!loneRanger && currentSession.freeGoalCount >= 10)
            {
                loneRanger = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.LoneRanger);
            }
        }
    }

    public static void GoalAt(Vector3 pos, string byPlayer, int team, int goal, bool grounded)
    {
        if (!Enable) return;
        Current._GoalAt(pos, byPlayer, team, goal, grounded);
    }

    /// <summary>
    /// The win is logged before the session check, so a win outside a session is recorded but not
    /// counted.
    /// </summary>
    private void _FootballWin()
    {
        if (!Enable) return;
        AddAction(new FootballWinV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession == null)
        {
            Debug.LogError("currentSession == null");
            return;
        }

        // Online wins unlock WarmingUp on the first, KingOfTheField at 30 and Champion at 100,
        // each checked against the lifetime online total.
        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            winOnlineGamesCount += 1;
            if (!warmingUp)
            {
                warmingUp = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.WarmingUp);
            }

            if (!KingOfTheField && winOnlineGamesCount >= 30)
            {
                KingOfTheField = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.KingOfTheField);
            }

            if (!Champion && winOnlineGamesCount >= 100)
            {
                Champion = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.Champion);
            }
        }

        // Only multiplayer or single free wins add to FootballWinCount, and each gives 1 XP.
        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
           currentSession.Mode == GameSession.Mode.SingleFree)
        {
            FootballWinCount += 1;
            addXP(1);
        }
    }
    /// <summary>
    /// Logged whether or not a session is open, and counted only for multiplayer or single free
    /// sessions; _FootballDraw follows the same rule.
    /// </summary>
    private void _FootballLose()
    {
        if (!Enable) return;
        AddAction(new FootballLoseV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession == null)
        {
            Debug.LogError("currentSession == null");
            return;
        }

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            FootballLoseCount += 1;
        }
    }
    private void _FootballDraw()
    {
        if (!Enable) return;
        AddAction(new FootballDrawV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession == null)
        {
            Debug.LogError("currentSession == null");
            return;
        }

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            FootballDrawCount += 1;
        }
    }

    public static void FootballWin()
    {
        if (!Enable) return;
        Current._FootballWin();
    }

    public static void FootballLose()
    {
        if (!Enable) return;
        Current._FootballLose();
    }

    public static void FootballDraw()
    {
        if (!Enable) return;
        Current._FootballDraw();
    }

    public static void CompleteGame()
    {
        if (!Enable) return;
        Current._CompleteGame();
    }

    /// <summary>
    /// Needs an open session, since it reads currentSession without a check. Multiplayer games
    /// count toward Veteran at 100.
    /// </summary>
    private void _CompleteGame()
    {
        if (!Enable) return;
        AddAction(new CompleteGameV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            CompleteGameCount += 1;
        }

        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            totalOnlineGamesCount++;
            if (!Veteran && totalOnlineGamesCount >= 100)
            {
                Veteran = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.Veteran);
            }

            // The loaded scene decides the tally: "SoccerDrift" counts as day and
            // "SoccerDrift_Night" as night, each unlocking its achievement at 10 games, and any
            // other scene counts for neither.
            if (Application.loadedLevelName.Equals("SoccerDrift"))
            {
                onlineDayModeCount++;

                if (!Daywalker && onlineDayModeCount >= 10)
                {
                    Daywalker = true;
                    addXP(500);
                    AchievementsHandler.Unlock(AchievementsHandler.Achievements.DayWalker);
                }
            }
            else if (Application.loadedLevelName.Equals("SoccerDrift_Night"))
            {
                onlineNightModeCount++;
                if (!Nightwalker && onlineNightModeCount >= 10)
                {
                    Nightwalker = true;
                    addXP(500);
                    AchievementsHandler.Unlock(AchievementsHandler.Achievements.NightWalker);
                }
            }
        }
    }

    public static void SaveDecal()
    {
        if (!Enable) return;
        Current._SaveDecal();
    }

    /// <summary>
    /// Every saved decal is counted, but only the first gives XP and the ArtisticStreak unlock.
    /// </summary>
    private void _SaveDecal()
    {
        if (!Enable) return;
        AddAction(new SaveDecalV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        saveDecalCount++;

        if (!ArtisticStreak)
        {
            ArtisticStreak = true;
            addXP(500);
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.ArtisticStreak);
        }
    }

    public static void NosOn()
    {
        if (!Enable) return;
        Current._NosOn();
    }

    /// <summary>
    /// Time.time when nos was last turned on; _NosOff subtracts it to get the burn length.
    /// </summary>
    float nosOnTime;
    private void _NosOn()
    {
        if (!Enable) return;
        nosOnTime = Time.time;

        AddAction(new NosOnV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
    }

    public static void NosOff()
    {
        if (!Enable) return;
        Current._NosOff();
    }

    /// <summary>
    /// The off event is logged even outside a session, but only timed inside one.
    /// </summary>
    private void _NosOff()
    {
        if (!Enable) return;
        AddAction(new NosOffV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        float nosUseTime = Time.time - nosOnTime;

        if (currentSession == null)
            return;

        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            totalOnlineNosTime += nosUseTime;
            Debug.Log(string.Format("<Color=blue>totalOnlineNosTime {0}</color>", totalOnlineNosTime));

            // GoTurbo unlocks once online nos time reaches 5 minutes: with 290 s banked, a 12 s
            // burn makes 302 s and unlocks it.
            if (!GoTurbo && (totalOnlineNosTime / 60) >= 5)
            {
                GoTurbo = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.GoTurbo);
            }
        }
    }

    /// <summary>
    /// Time.time of the last jump start, read by _JumpOff.
    /// </summary>
    float jumpOnTime;
    public static void JumpOn(Vector3 pos)
    {
        if (!Enable) return;
        Current._JumpOn(pos);
    }

    private void _JumpOn(Vector3 pos)
    {
        if (!Enable) return;
        jumpOnTime = Time.time;

        AddAction(new JumpOnV0
        {
            postion = pos,
            Time = DateTime.UtcNow.ToOADate(),
        });
    }

    public static void JumpOff(Vector3 pos)
    {
        if (!Enable) return;
        Current._JumpOff(pos);
    }

    /// <summary>
    /// Unlike _NosOff, this returns before logging when no session is open. Multiplayer air time
    /// accumulates, and FlyingMarvel unlocks at 10 minutes (600 s) in total.
    /// </summary>
    private void _JumpOff(Vector3 pos)
    {
        if (!Enable) return;

        if (currentSession == null)
            return;

        AddAction(new JumpOffV0
        {
            postion = pos,
            Time = DateTime.UtcNow.ToOADate(),
        });
        float jumpTime = Time.time - jumpOnTime;

        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            totalOnlineJumpTime += jumpTime;
            if (!FlyingMarvel && (totalOnlineJumpTime / 60) >= 10)
            {
                FlyingMarvel = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.FlyingMarvel);
            }
        }
    }

    public static void HighestScore()
    {
        if (!Enable) return;
        Current._HighestScore();
    }

    /// <summary>
    /// Needs an open session, since currentSession is read without a check; the same holds for the
    /// pool shot, overtime, long goal and extra time recorders below.
    /// </summary>
    private void _HighestScore()
    {
        if (!Enable) return;
        AddAction(new HighestScoreV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            HighestScoreCount += 1;
        }
    }

    public static void HotTrick()
    {
        if (!Enable) return;
        Current._HotTrick();
    }

    /// <summary>
    /// Needs a session. Only multiplayer hat tricks are counted, and the first one unlocks
    /// Hattrick.
    /// </summary>
    private void _HotTrick()
    {
        if (!Enable) return;
        AddAction(new HotTrickV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            HotTrickCount += 1;
            if (!Hattrick)
            {
                Hattrick = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.Hattrick);
            }
        }
    }

    public static void SaveGoal(Vector3 ballPos, Vector3 ballDir, int goal, bool grounded)
    {
        if (!Enable) return;
        Current._SaveGoal(ballPos, ballDir, goal, grounded);
    }

    /// <summary>
    /// Needs a session. A save made while not grounded in a multiplayer match counts as a flying
    /// save, and the first unlocks FlyingSave.
    /// </summary>
    private void _SaveGoal(Vector3 ballPos, Vector3 ballDir, int goal, bool grounded)
    {
        if (!Enable) return;
        AddAction(new SaveGoalV1
        {
            ballPos = ballPos,
            ballDir = ballDir,
            goal = goal,
            grounded = grounded,
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            SaveGoalCount += 1;
        }

        if (!grounded && currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            flyGoalSaveCount++;
            if (!FlyingSave)
            {
                FlyingSave = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.FlyingSave);
            }
        }
    }

    public static void ShameGoal()
    {
        if (!Enable) return;
        Current._ShameGoal();
    }

    /// <summary>
    /// Unlike most football recorders, this one tolerates a missing session: the record is still
    /// logged and only the count is skipped.
    /// </summary>
    private void _ShameGoal()
    {
        if (!Enable) return;
        AddAction(new ShameGoalV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession != null)
        {
            if (currentSession.GameType == GameSession.GameType.Multiplayer ||
                currentSession.Mode == GameSession.Mode.SingleFree)
            {
                ShameGoalCount += 1;
            }
        }
    }

    public static void PoolShotGoal(float carHitTime, float ballHitTime)
    {
        if (!Enable) return;
        Current._PoolShotGoal(carHitTime, ballHitTime);
    }

    /// <summary>
    /// Stores both hit times in the record; the stat itself is only a count.
    /// </summary>
    private void _PoolShotGoal(float carHitTime, float ballHitTime)
    {
        if (!Enable) return;
        AddAction(new PoolShotGoalV0
        {
            carHitTime = carHitTime,
            ballHitTime = ballHitTime,
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            PoolShotCount += 1;
        }
    }

    public static void OvertimeGoal()
    {
        if (!Enable) return;
        Current._OvertimeGoal();
    }

    private void _OvertimeGoal()
    {
        if (!Enable) return;
        AddAction(new OvertimeGoalV0
        {
            Time = DateTime.UtcNow.ToOADate(),
        });
        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            OverTimeGoalsCount += 1;
        }
    }

    public static void LongGoal(Vector3 hitPos)
    {
        if (!Enable) return;
        Current._LongGoal(hitPos);
    }

    private void _LongGoal(Vector3 hitPos)
    {
        if (!Enable) return;
        AddAction(new LongGoalV0
        {
            hitPos = hitPos,
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            LongGoalCount += 1;
        }
    }

    public static void ExtraTimeAdded(float period)
    {
        if (!Enable) return;
        Current._ExtraTimeAdded(period);
    }

    private void _ExtraTimeAdded(float period)
    {
        if (!Enable) return;
        AddAction(new ExtraTimeAddedV0
        {
            period = period,
            Time = DateTime.UtcNow.ToOADate(),
        });

        if (currentSession.GameType == GameSession.GameType.Multiplayer ||
            currentSession.Mode == GameSession.Mode.SingleFree)
        {
            ExtraTimeAddedCount += 1;
        }
    }

    /// <summary>
    /// Applies the pickup by the ids GetItemID assigns: 0 adds 10 nos and 1 adds 10 smoke through
    /// rInput, 2 gives 10 XP, and 3 or any other id is only logged.
    /// </summary>
    private void _ItemCollectedAt(Vector3 pos, int item)
    {
        if (!Enable) return;
        AddAction(new ItemCollectedV0
        {
            pos = pos,
            item = item,
            Time = DateTime.UtcNow.ToOADate()
        });

        if (item == 0)
        {
            // rInput is a Unity object, so this test also fails once that object has been
            // destroyed.
            if (rInput)
                rInput.AddNos(10);
        }
        else if (item == 1)
        {
            if (rInput)
                rInput.AddSmoke(10);
        }
        else if (item == 2)
        {
            Current.addXP(10);
        }
        else if (item == 3)
        {
        }
    }

    public static void ItemCollectedAt(Vector3 pos, int item)
    {
        if (!Enable) return;
        Current._ItemCollectedAt(pos, item);
    }

    private void _FireDrift()
    {
        if (!Enable) return;
        AddAction(new FireDriftV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void FireDrift()
    {
        if (!Enable) return;
        Current._FireDrift();
    }

    /// <summary>
    /// Donuts outside a session are ignored entirely, with no log and no count.
    /// </summary>
    private void _Donut()
    {
        if (!Enable) return;

        if (currentSession == null)
            return;

        AddAction(new DonutV2
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        currentSession.Donut++;
        // The tiers are checked independently: every 50th donut gives 5 XP, every 20th 1 XP and
        // every 10th bumps Donut10, so the 100th donut hits all three for 6 XP.
        if (currentSession.Donut % 50 == 0)
        {
            Donut50++;
            addXP(5);
        }
        if (currentSession.Donut % 20 == 0)
        {
            Donut20++;
            addXP(1);
        }
        if (currentSession.Donut % 10 == 0)
        {
            Donut10++;
        }
        // The first donut ever also gives 500 XP; afterwards the unlock is requested on every
        // call.
        if (!done_Doughnut)
        {
            addXP(500);
            done_Doughnut = true;
        }
        if (done_Doughnut)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.Doughnut);
        }
    }

    public static void Donut()
    {
        if (!Enable) return;
        Current._Donut();
    }

    /// <summary>
    /// The balance lives in the "Coins" pref: the change is added to it and floored at 0, so 20
    /// coins minus 50 leaves 0, while the log still records the full -50.
    /// </summary>
    private void _AddCoin(int coinCount)
    {
        if (!Enable) return;
        AddAction(new AddCoinV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            coinCount = coinCount,
        });
        int oldCoins = PlayerPrefsWrapper.GetInt("Coins");
        int newCoins = oldCoins + coinCount;
        if (newCoins < 0)
            newCoins = 0;
        PlayerPrefsWrapper.SetInt("Coins", newCoins);
        this.Coins = newCoins;

        if (OnAddCoins != null)
            OnAddCoins(this, Coins);
    }

    public static void AddCoin(int coinCount)
    {
        if (!Enable) return;
        Current._AddCoin(coinCount);
    }

    private void _BuyFromVM(string product_id)
    {
        if (!Enable) return;
        AddAction(new BuyFromVMV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            productId = product_id
        });
    }

    public static void BuyFromVM(string product_id)
    {
        if (!Enable) return;
        Current._BuyFromVM(product_id);
    }

    private void _Share(string guid)
    {
        if (!Enable) return;
        AddAction(new ShareV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            guid = guid
        });
    }

    public static void Share(string product)
    {
        if (!Enable) return;
        Current._Share(product);
    }

    private void _FacebookLogin(string fb_id)
    {
        if (!Enable) return;
        AddAction(new FacebookLoginV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            fb_id = fb_id
        });
    }

    public static void FacebookLogin(string fb_id)
    {
        if (!Enable) return;
        Current._FacebookLogin(fb_id);
    }

    private void _FacebookInvite(string[] friends)
    {
        if (!Enable) return;
        AddAction(new FacebookInviteV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            friends = friends
        });
    }

    public static void FacebookInvite(string[] friends)
    {
        if (!Enable) return;
        Current._FacebookInvite(friends);
    }

    private void _FacebookSetFriends(string[] friends)
    {
        if (!Enable) return;
        AddAction(new FacebookSetFriendsV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            friends = friends
        });
    }

    public static void FacebookSetFriends(string[] friends)
    {
        if (!Enable) return;
        Current._FacebookSetFriends(friends);
    }

    /// <summary>
    /// Every wheelie's length adds to WheeliePeriod, but only those of at least one second give 1
    /// XP and count in wheelie_v1.
    /// </summary>
    private void _Wheelie(float period)
    {
        if (!Enable) return;
        AddAction(new WheelieV1
        {
            Time = DateTime.UtcNow.ToOADate(),
            period = period
        });
        WheeliePeriod += period;

        if (period >= 1)
        {
            addXP(1);
            wheelie_v1 += 1;
        }
    }

    public static void Wheelie(float period)
    {
        if (!Enable) return;
        Current._Wheelie(period);
    }

    /// <summary>
    /// Air time under one second is neither logged nor totaled. Longer spells add to the total, may
    /// set a new best, and give 500 XP the first time.
    /// </summary>
    private void _AirTime(float period)
    {
        if (!Enable) return;
        if (period >= 1)
        {
            AddAction(new AirTimeV0
            {
                Time = DateTime.UtcNow.ToOADate(),
                period = period,
            });

            AirTimeTotal += period;
            if (period > AirTimeBest)
            {
                AirTimeBest = period;
            }

            if (!done_AirTime)
            {
                addXP(500);
                done_AirTime = true;
            }

        }

        if (done_AirTime)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.AirTime);
        }
    }

    public static void AirTime(float period)
    {
        if (!Enable) return;
        Current._AirTime(period);
    }

    /// <summary>
    /// The length adds to WallWalkPeriod before the session check. In multiplayer the online total
    /// unlocks WallRun at 5 minutes (300 s).
    /// </summary>
    private void _Wall_Walk(float period)
    {
        if (!Enable) return;
        AddAction(new WallWalkV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            period = period
        });

        WallWalkPeriod += period;


        // Outside a session the walk is logged and added to the offline total, but not to the
        // online one.
        if (currentSession == null) {
            Debug.LogError("_Wall_Walk -> current session is null ");
            return;
        }

        if (currentSession.GameType == GameSession.GameType.Multiplayer)
        {
            WallWalkPeriodOnline += period;

            if (!wallRun && (WallWalkPeriodOnline / 60) >= 5)
            {
                wallRun = true;
                addXP(500);
                AchievementsHandler.Unlock(AchievementsHandler.Achievements.WallRun);
            }
        }

    }

    public static void Wall_Walk(float period)
    {
        if (!Enable) return;
        Current._Wall_Walk(period);
    }

    /// <summary>
    /// Wheelies of a second or more need an open session. Front and rear share done_Wheelie, so the
    /// first of either gives the 500 XP only once.
    /// </summary>
    private void _Wheelie_Front(float period)
    {
        if (!Enable) return;
        if (period >= 1)
        {
            AddAction(new WheelieFrontV0
            {
                Time = DateTime.UtcNow.ToOADate()
            });

            currentSession.WheelieFront++;
            if (!done_Wheelie)
            {
                addXP(500);
                done_Wheelie = true;
            }

        }
        if (done_Wheelie)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.Wheelie);
        }
    }

    /// <summary>
    /// Logs the front wheelie and then a general wheelie of the same length, so one call can queue
    /// two actions and also adds to WheeliePeriod; the rear and side entry points do the same.
    /// </summary>
    public static void Wheelie_Front(float period)
    {
        if (!Enable) return;
        Current._Wheelie_Front(period);
        Current._Wheelie(period);
    }

    private void _Wheelie_Rear(float period)
    {
        if (!Enable) return;
        if (period >= 1)
        {
            AddAction(new WheelieRearV0
            {
                Time = DateTime.UtcNow.ToOADate()
            });
            currentSession.WheelieRear++;

            if (!done_Wheelie)
            {
                addXP(500);
                done_Wheelie = true;
            }
        }
        if (done_Wheelie)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.Wheelie);
        }
    }

    public static void Wheelie_Rear(float period)
    {
        if (!Enable) return;
        Current._Wheelie_Rear(period);
        Current._Wheelie(period);
    }

    private void _Wheelie_Side(float period)
    {
        if (!Enable) return;
        if (period >= 1)
        {
            AddAction(new WheelieSideV0
            {
                Time = DateTime.UtcNow.ToOADate()
            });
            currentSession.WheelieSide++;

            if (!done_SideWheel)
            {
                addXP(500);
                done_SideWheel = true;
            }
        }
        if (done_SideWheel)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.SideWheel);
        }
    }

    public static void Wheelie_Side(float period)
    {
        if (!Enable) return;
        Current._Wheelie_Side(period);
        Current._Wheelie(period);
    }

    /// <summary>
    /// The count argument is not used: each call is one burst in the current session, which must be
    /// open.
    /// </summary>
    private void _TyreBurst(int count)
    {
        if (!Enable) return;
        AddAction(new TyreBurstV2
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        currentSession.TyreBurst++;

        // Every 4th burst gives TyreBurst4 and 2 XP, and every 2nd gives TyreBurst2 and 1 XP, so
        // the 4th burst earns 3 XP.
        if (currentSession.TyreBurst % 4 == 0)
        {
            TyreBurst4 += 1;
            addXP(2);
        }

        if (currentSession.TyreBurst % 2 == 0)
        {
            TyreBurst2 += 1;
            addXP(1);
        }

        if (!done_BlownTire)
        {
            addXP(500);
            done_BlownTire = true;
        }
        if (done_BlownTire)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.BlownTire);
        }
    }

    public static void TyreBurst(int count)
    {
        if (!Enable) return;
        Current._TyreBurst(count);
    }

    /// <summary>
    /// Needs an open session.
    /// </summary>
    private void _BulbBurst()
    {
        if (!Enable) return;
        AddAction(new BulbBurstV2
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        currentSession.BulbBurst++;
        // Session bursts reward in tiers: every 200th gives 10 XP, every 20th 1 XP, and every 5th
        // bumps BulbBurst5, so the 200th burst earns 11 XP and bumps all three counters.
        if (currentSession.BulbBurst % 200 == 0)
        {
            BulbBurst200 += 1;
            addXP(10);
        }
        if (currentSession.BulbBurst % 20 == 0)
        {
            BulbBurst20 += 1;
            addXP(1);
        }
        if (currentSession.BulbBurst % 5 == 0)
        {
            BulbBurst5 += 1;
        }

        if (!done_BulbBurstSingle)
        {
            addXP(500);
            done_BulbBurstSingle = true;
        }
        if (done_BulbBurstSingle)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.BulbBurstSingle);
        }
    }

    public static void BulbBurst()
    {
        if (!Enable) return;
        Current._BulbBurst();
    }

    /// <summary>
    /// Gives 500 XP the first time and 1 XP after; every hit is counted.
    /// </summary>
    private void _SnowManBursted()
    {
        if (!Enable) return;
        AddAction(new SnowManBurstedV2
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        if (!done_SnowManBursted)
        {
            addXP(500);
            done_SnowManBursted = true;
        }
        else
        {
            addXP(1);
        }

        snowman_hit += 1;
        if (done_SnowManBursted)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.SnowManBursted);
        }
    }

    public static void SnowManBursted()
    {
        if (!Enable) return;
        Current._SnowManBursted();
    }

    private void _MogaInitialized()
    {
        if (!Enable) return;
        AddAction(new MogaInitializedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void MogaInitialized()
    {
        if (!Enable) return;
        Current._MogaInitialized();
    }

    /// <summary>
    /// Gives 500 XP the first time and 5 XP after; every hat knocked off is counted.
    /// </summary>
    private void _HatsOff()
    {
        if (!Enable) return;
        AddAction(new HatsOffV1
        {
            Time = DateTime.UtcNow.ToOADate()
        });
        if (!done_HatsOff)
        {
            addXP(500);
            done_HatsOff = true;

        }
        else
        {
            addXP(5);
        }

        snowman_hat_off += 1;
        if (done_HatsOff)
        {
            AchievementsHandler.Unlock(AchievementsHandler.Achievements.HatsOff);
        }
    }

    public static void HatsOff()
    {
        if (!Enable) return;
        Current._HatsOff();
    }

    private void _NosUsed()
    {
        if (!Enable) return;
        AddAction(new NosUsedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
        // One NOS of the balance (bought minus consumed) is used up, while there is one.
        int consumed = PlayerPrefsWrapper.GetInt("ConsumedNos");
        if (PlayerPrefsWrapper.GetInt("NOS") > consumed)
            PlayerPrefsWrapper.SetInt("ConsumedNos", consumed + 1);
    }

    public static void NosUsed()
    {
        if (!Enable) return;
        Current._NosUsed();
    }

    private void _SupplyUsed()
    {
        if (!Enable) return;
        AddAction(new SupplyUsedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void SupplyUsed()
    {
        if (!Enable) return;
        Current._SupplyUsed();
    }

    private void _LikeUsed(string id, string bundle)
    {
        if (!Enable) return;
        AddAction(new LikeUsedV0
        {
            Time = DateTime.UtcNow.ToOADate(),
            id = id,
            bundle = bundle
        });
    }

    public static void LikeUsed(string id, string bundle)
    {
        if (!Enable) return;
        Current._LikeUsed(id, bundle);
    }

    private void _SmokeUsed()
    {
        if (!Enable) return;
        AddAction(new SmokeUsedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void SmokeUsed()
    {
        if (!Enable) return;
        Current._SmokeUsed();
    }

    private void _EffectUsed()
    {
        if (!Enable) return;
        AddAction(new EffectUsedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void EffectUsed()
    {
        if (!Enable) return;
        Current._EffectUsed();
    }

    /// <summary>
    /// The dune, race and race2 records stamp Time.time, the seconds since the game started, rather
    /// than the UTC date used elsewhere; the start is also kept for scoring the finish.
    /// </summary>
    private void _DuneStart()
    {
        if (!Enable) return;
        AddAction(new DuneStartV0
        {
            Time = Time.time
        });

        duneTimeStart = Time.time;
    }

    public static void DuneStart()
    {
        if (!Enable) return;
        Current._DuneStart();
    }

    /// <summary>
    /// The run is logged first and recordCount is cast to short.
    /// </summary>
    private void _DuneFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        AddAction(new DuneFinishV1
        {
            Time = Time.time,
            recordCount = (short)_recordCount,
            recordPos = _recordPos,
            recordVel = _recordVel
        });

        // Without any start (-1) the run is not scored. Otherwise it is scored by elapsed time:
        // under 2 s gives 7 XP, under 3 s 4, under 4 s 2, under 5 s 1, and 5 s or more nothing, so
        // a 2.5 s run earns 4 XP. A finish is always timed from the latest start.
        if (duneTimeStart == -1) return;
        float period = Time.time - duneTimeStart;
        if (period < 2)
            addXP(7);
        else if (period < 3)
            addXP(4);
        else if (period < 4)
            addXP(2);
        else if (period < 5)
            addXP(1);
    }

    public static void DuneFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        Current._DuneFinish(_recordPos, _recordVel, _recordCount);
    }

    private void _RaceStart()
    {
        if (!Enable) return;
        AddAction(new RaceStartV0
        {
            Time = Time.time
        });

        raceTimeStart = Time.time;

    }

    public static void RaceStart()
    {
        if (!Enable) return;
        Current._RaceStart();
    }

    /// <summary>
    /// Logs and scores like _DuneFinish, timed from raceTimeStart.
    /// </summary>
    private void _RaceFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        AddAction(new RaceFinishV1
        {
            Time = Time.time,
            recordCount = (short)_recordCount,
            recordPos = _recordPos,
            recordVel = _recordVel
        });

        if (raceTimeStart == -1) return;
        float period = Time.time - raceTimeStart;
        if (period < 2)
            addXP(7);
        else if (period < 3)
            addXP(4);
        else if (period < 4)
            addXP(2);
        else if (period < 5)
            addXP(1);
    }

    public static void RaceFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        Current._RaceFinish(_recordPos, _recordVel, _recordCount);
    }

    private void _Race2Start()
    {
        if (!Enable) return;
        AddAction(new Race2StartV0
        {
            Time = Time.time
        });

        race2TimeStart = Time.time;

    }

    public static void Race2Start()
    {
        if (!Enable) return;
        Current._Race2Start();
    }

    /// <summary>
    /// Logs and scores like _DuneFinish, timed from race2TimeStart.
    /// </summary>
    private void _Race2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        AddAction(new Race2FinishV1
        {
            Time = Time.time,
            recordCount = (short)_recordCount,
            recordPos = _recordPos,
            recordVel = _recordVel
        });

        if (race2TimeStart == -1) return;
        float period = Time.time - race2TimeStart;
        if (period < 2)
            addXP(7);
        else if (period < 3)
            addXP(4);
        else if (period < 4)
            addXP(2);
        else if (period < 5)
            addXP(1);
    }

    public static void Race2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
    {
        if (!Enable) return;
        Current._Race2Finish(_recordPos, _recordVel, _recordCount);
    }

    /// <summary>
    /// Adds the same amount to lifetime XP and to the day, week, month and competition tallies;
    /// SetData later replaces all five with the server's figures.
    /// </summary>
    public void addXP(int count)
    {
        MYXP += count;
        day_xp += count;
        week_xp += count;
        month_xp += count;
        competition_xp += count;
        if (OnAddXP != null) OnAddXP(this, count);

    }

    /// <summary>
    /// A whole slot is needed: 0.99 fuel is not enough.
    /// </summary>
    public bool hasFuel()
    {
        return Fuel >= 1;
    }

    /// <summary>
    /// Credits one slot per NetworkChecker.FuelSlotRefillTime minutes waited since LastSyncTime,
    /// then restarts the clock.
    /// </summary>
    private void chargeFuelByWaitingTime()
    {
        TimeSpan dur = DateTime.Now.Subtract(DateTime.FromOADate(LastSyncTime));
        // With a refill time of 15, a 30 minute wait adds 2 slots; the sum is not clamped here,
        // which addFuel then does.
        float fuelCharge = ((float)dur.TotalSeconds / 60f) / NetworkChecker.FuelSlotRefillTime;
        Current.Fuel += fuelCharge;
        LastSyncTime = DateTime.Now.ToOADate();

    }

    /// <summary>
    /// Settles waiting-time regeneration first, then applies the change, so the clamp covers both
    /// the regenerated fuel and the change itself.
    /// </summary>
    public void addFuel(float value)
    {
        chargeFuelByWaitingTime();
        // Clamped to 0..TotalFuelSlots: with 5 slots, 4.5 plus 1 gives 5. Handlers receive the
        // requested change, not the new level.
        Fuel = Mathf.Clamp(Fuel + value, 0f, NetworkChecker.TotalFuelSlots);
        LastSyncTime = DateTime.Now.ToOADate();
        if (OnFuelChanged != null) OnFuelChanged(this, value);
    }

    /// <summary>
    /// Gives 500 XP the first time and 1 after; the unlock is requested on every hit.
    /// </summary>
    private void _TigerHits()
    {
        if (!Enable) return;
        AddAction(new TigerHitsV1
        {
            Time = DateTime.UtcNow.ToOADate()
        });
        if (!done_TigerHits)
        {
            addXP(500);
            done_TigerHits = true;
        }
        else
        {
            addXP(1);
        }
        tiger_hits += 1;
        AchievementsHandler.Unlock(AchievementsHandler.Achievements.TigerHits);
    }

    public static void TigerHits()
    {
        if (!Enable) return;
        Current._TigerHits();
    }

    private void _VideoAdWatched(string car, bool nosReward, string adNetwork, bool fuelReward, bool coinsReward)
    {
        if (!Enable) return;
        AddAction(new VideoAdWatchedV4
        {
            Time = DateTime.UtcNow.ToOADate(),
            car = car,
            nosReward = nosReward,
            adNetwork = adNetwork,
            fuelReward = fuelReward,
            coinsReward = coinsReward
        });

    }

    /// <summary>
    /// The ad is logged first, then the reward is paid.
    /// </summary>
    public static void VideoAdWatched(string car, bool nosReward, string adNetwork, bool fuelReward, bool coinsReward)
    {
        if (!Enable) return;
        Current._VideoAdWatched(car, nosReward, adNetwork, fuelReward, coinsReward);

        // An empty car means a general reward ad. The view counts in ad_video_watched and each
        // chosen reward is paid and shown: nos as +5 in the "NOS" pref, fuel as one slot through
        // addFuel, and coins through AddCoin.
        if (string.IsNullOrEmpty(car))
        {
            Current.ad_video_watched += 1;
            if (nosReward)
            {
                int number = PlayerPrefsWrapper.GetInt("NOS");
                PlayerPrefsWrapper.SetInt("NOS", number + 5);
                GameObject ob = GuiManager.ShowYouGotNosFromVideoAd();
                GuiManager.SetGui(ob, string.Empty);
            }

            if (fuelReward)
            {
                Current.addFuel(1f);
                GameObject ob = GuiManager.ShowYouGotFuelFromVideoAd();
                GuiManager.SetGui(ob, string.Empty);
            }

            if (coinsReward)
            {
                Current.CoinAdsCount += 1;
                // AddCoin queues its own AddCoinV0 record, so a coin reward ad writes two records.
                AddCoin(AdManager.CoinsPerVideoAd);
                GameObject ob = GuiManager.ShowYouGotCoinsFromVideoAd(AdManager.CoinsPerVideoAd);
                GuiManager.SetGui(ob, string.Empty);
            }
        }
        else
        {
            // The car's entry is created before the product lookup, so an unknown car still gets a
            // zero entry.
            if (!Current.ad_video_watched_cars.ContainsKey(car))
                Current.ad_video_watched_cars[car] = 0;

            // The count rises only for cars with a product configuration.
            ProductConfiguration pc = NetworkChecker.Instance.GetProductConfigById(car);
            if (pc != null)
            {
                int max_car_ad = pc.maxAdCount;
                Current.ad_video_watched_cars[car] += 1;
                // This car unlocks once its count reaches maxAdCount and the unlock button exists;
                // later ads keep counting.
                if (Current.ad_video_watched_cars[car] >= max_car_ad &&
                    ToggleUnlockButton.Instance != null)
                {
                    ToggleUnlockButton.Instance.UnlockCar(car);
                }
            }
            else
            {
                Debug.LogError("Car is not found = " + car);
            }
        }
    }

    /// <summary>
    /// Gives 500 XP the first time and 1 after; the unlock is requested every time.
    /// </summary>
    private void _VideoRecorded()
    {
        if (!Enable) return;
        AddAction(new VideoRecordedV1
        {
            Time = DateTime.UtcNow.ToOADate()
        });

        if (!done_RecordVideo)
        {
            addXP(500);
            done_RecordVideo = true;
        }
        else
        {
            addXP(1);
        }

        VideoRecordedCount += 1;

        AchievementsHandler.Unlock(AchievementsHandler.Achievements.RecordVideo);
    }

    public static void VideoRecorded()
    {
        if (!Enable) return;
        Current._VideoRecorded();
    }

    /// <summary>
    /// The profile for ConfigFile.UserId, created and loaded on first access through Get.
    /// </summary>
    public static GameData Current
    {
        get
        {
            return Get(ConfigFile.UserId);
        }
    }

    /// <summary>
    /// Creates the profile on first request, which opens its log and starts its worker.
    /// </summary>
    public static GameData Get(string guid)
    {
        if (!profiles.ContainsKey(guid))
        {
            profiles[guid] = new GameData(guid);
        }

        // Load runs at most once. loaded is set even when Load fails, so a missing profile file is
        // not retried. Load opens the .profile named by ConfigFile.UserId.
        if (!profiles[guid].loaded)
        {
            profiles[guid].Load();
            profiles[guid].loaded = true;
        }

        return profiles[guid];
    }

    public string Guid
    {
        get
        {
            return guid;
        }
    }

    /// <summary>
    /// While true, the worker pauses.
    /// </summary>
    public bool LockWriting
    {
        get
        {
            return lockWriting;
        }
        set
        {
            if (lockWriting == value)
            {
                return;
            }

            lockWriting = value;
            // Turning writing back on moves actionsPending onto the end of the queue; setting the
            // current value again does nothing.
            if (!lockWriting)
            {
                lock (actionsToWrite)
                {
                    actionsToWrite.AddRange(actionsPending);
                }
                actionsPending.Clear();
            }
        }
    }

    /// <summary>
    /// Worker loop for one profile. Each pass writes queued actions oldest first while no upload
    /// runs and writing is not locked, then flushes and sleeps 100 ms before checking again.
    /// </summary>
    private void DoWriting()
    {
        // The type tables are built on first use by a worker thread, under a lock, as two profiles'
        // threads may start at once.
        lock (profiles)
        {
            if (types == null)
            {
                initTypes();
            }
        }

        try
        {
            while (!stopThread)
            {
                // An upload or a session lock ends the drain early and leaves the rest of the
                // actions queued for a later pass.
                while (actionsToWrite.Count > 0 && !Uploading && !LockWriting)
                {
                    if (this == null)
                    {
                        Debug.LogError("GameData is null , Stop thread");
                        break;
                    }
                    try
                    {
                        Type type = typeof(ActionV0);
                        ActionV0 action = null;
                        lock (actionsToWrite)
                        {
                            // The head is only read here and is removed after its write, so an
                            // action whose write throws stays at the head of the queue.
                            action = actionsToWrite[0];
                            type = action.GetType();
                        }
                        // Types are matched exactly, so a subclass needs its own entry. An
                        // unregistered action is dropped with an error instead of blocking the
                        // queue.
                        if (!types.ContainsValue(type))
                        {
                            Debug.LogError("Type " + type + " Not found");
                            lock (actionsToWrite)
                            {
                                actionsToWrite.RemoveAt(0);
                            }
                            continue;
                        }

                        Writing = true;
                        // Each record is the 2-byte id followed by the action's own bytes; the id
                        // maps back through types to the class that owns the rest.
                        ushort id = typeToId[type];

                        // With no writer, the action stays queued and the loop tries it again.
                        if (writer == null) continue;
                        writer.Write(id);

                        if (writer == null) continue;
                        action.Write(writer);

                        lock (actionsToWrite)
                        {
                            actionsToWrite.RemoveAt(0);
                        }

                        TotalActionsWritten++;
                        // An action of 8 bytes adds 10: 2 for the id plus its size.
                        TotalWrittenSize += 2 + action.GetBytesSize();
                        Writing = false;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Writing = false;
                    }
                }

                try
                {
                    // Pushes the pass's writes to the file before sleeping.
                    if (writer != null) writer.Flush();
                    Thread.Sleep(100);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Queues an action for the worker, or drops it when Enable is false; the list lock lets any
    /// thread call this.
    /// </summary>
    public void AddAction(ActionV0 act)
    {
        if (!Enable) return;
        lock (actionsToWrite)
        {
            actionsToWrite.Add(act);
        }
    }

    /// <summary>
    /// True while the worker has queued actions to write, that is while writing is not locked.
    /// </summary>
    internal bool ActionsToWrite
    {
        get
        {
            lock (actionsToWrite)
            {
                return actionsToWrite.Count > 0 && !LockWriting;
            }
        }
    }

    /// <summary>
    /// Queues even when Enable is false.
    /// </summary>
    public void ForceAddAction(ActionV0 act)
    {
        lock (actionsToWrite)
        {
            actionsToWrite.Add(act);
        }
    }

    /// <summary>
    /// Writes eight raw bytes straight to the log on the caller's thread, with no type id and
    /// outside the queue.
    /// </summary>
    public void ConeCollected(long time)
    {
        writer.Write(time);
    }

    public ActionV0 ReadAction()
    {
        return new ActionV0();
    }

    public List<Action> ReadActions(int count)
    {
        return new List<Action>();
    }

    /// <summary>
    /// Returns false at the end of the reader's stream; otherwise reads up to four chars into
    /// buffer.
    /// </summary>
    private bool Read()
    {
        if (reader.PeekChar() < 0)
        {
            return false;
        }

        reader.Read(buffer, 0, 4);
        return true;
    }

    /// <summary>
    /// Stops the worker after its current pass and closes the log writer and any reader; the
    /// profile stays in profiles.
    /// </summary>
    public void Destroy()
    {
        stopThread = true;
        if (writer != null) writer.Close();
        if (reader != null) reader.Close();
    }

    /// <summary>
    /// Stops and closes every profile created so far.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (GameData profile in profiles.Values)
        {
            profile.Destroy();
        }
    }

    /// <summary>
    /// Fixes the id of each action type in the log. Every record stores its id, so an existing id
    /// must keep its type, and a new action class needs an unused id. Ids absent here, such as 70
    /// to 72, map to no type.
    /// </summary>
    private static void initTypes()
    {
        types = new Dictionary<ushort, Type>();
        types[0] = typeof(ActionV0);
        types[1] = typeof(SessionStartedV0);
        types[2] = typeof(SessionFinishedV0);
        types[3] = typeof(ConeSpawnedV0);
        types[4] = typeof(ConeCollectedV0);
        types[5] = typeof(FireDriftV0);
        types[6] = typeof(DonutV0);
        types[7] = typeof(WheelieV0);
        types[8] = typeof(TyreBurstV0);
        types[9] = typeof(BulbBurstV0);
        types[10] = typeof(SnowManBurstedV0);
        types[11] = typeof(VideoRecordedV0);
        types[12] = typeof(CreditVisitV0);
        types[13] = typeof(SessionClosedByUserV0);
        types[14] = typeof(NosUsedV0);

        types[15] = typeof(DonutV01);
        types[16] = typeof(TyreBurstV01);
        types[17] = typeof(BulbBurstV01);
        types[18] = typeof(SnowManBurstedV01);

        types[19] = typeof(DuneStartV0);
        types[20] = typeof(DuneFinishV0);
        types[21] = typeof(DuneFinishV1);
        types[22] = typeof(SessionStartedV1);

        types[23] = typeof(SmokeUsedV0);
        types[24] = typeof(VideoAdWatchedV0);
        types[25] = typeof(ApplicationStartedV0);

        types[26] = typeof(ProfilePageVisitedV0);
        types[27] = typeof(FalconSitsOnCarHoodV0);

        types[28] = typeof(HatsOffV0);

        types[29] = typeof(RaceStartV0);
        types[30] = typeof(RaceFinishV0);
        types[31] = typeof(RaceFinishV1);

        types[32] = typeof(TigerHitsV0);
        types[33] = typeof(VideoAdWatchedV1);


        types[34] = typeof(WheelieFrontV0);
        types[35] = typeof(WheelieRearV0);
        types[36] = typeof(WheelieSideV0);
        types[37] = typeof(TigerHitsV1);
        types[38] = typeof(FalconSitsOnCarHoodV1);
        types[39] = typeof(HatsOffV1);
        types[40] = typeof(SnowManBurstedV2);

        types[41] = typeof(VideoRecordedV1);
        types[42] = typeof(ItemSpawnedV0);
        types[43] = typeof(ItemCollectedV0);

        types[44] = typeof(BulbBurstV2);
        types[45] = typeof(TyreBurstV2);
        types[46] = typeof(DonutV2);

        types[47] = typeof(EffectUsedV0);
        types[48] = typeof(WheelieV1);

        types[49] = typeof(MogaInitializedV0);

        types[50] = typeof(SupplyUsedV0);
        types[51] = typeof(LikeUsedV0);

        types[52] = typeof(Race2StartV0);
        types[53] = typeof(Race2FinishV1);

        types[54] = typeof(AirTimeV0);

        types[55] = typeof(GoalV0);

        types[56] = typeof(FootballWinV0);
        types[57] = typeof(FootballLoseV0);
        types[58] = typeof(FootballDrawV0);

        types[59] = typeof(CompleteGameV0);
        types[60] = typeof(HighestScoreV0);
        types[61] = typeof(HotTrickV0);
        types[62] = typeof(SaveGoalV0);
        types[63] = typeof(ShameGoalV0);
        types[64] = typeof(PoolShotGoalV0);
        types[65] = typeof(OvertimeGoalV0);
        types[66] = typeof(LongGoalV0);
        types[67] = typeof(ExtraTimeAddedV0);

        types[68] = typeof(GoalV1);

        types[69] = typeof(WallWalkV0);
        types[73] = typeof(NosOnV0);
        types[74] = typeof(NosOffV0);
        types[75] = typeof(SaveDecalV0);
        types[76] = typeof(SaveGoalV1);
        types[77] = typeof(GoalV2);
        types[78] = typeof(JumpOnV0);
        types[79] = typeof(JumpOffV0);
        types[80] = typeof(SessionStartedV3);
        types[81] = typeof(VideoAdWatchedV2);
        types[82] = typeof(AddCoinV0);
        types[84] = typeof(ShareV0);
        types[85] = typeof(FacebookLoginV0);
        types[86] = typeof(FacebookInviteV0);

        types[89] = typeof(FacebookSetFriendsV0);
        types[92] = typeof(VideoAdWatchedV3);

        types[93] = typeof(DeductFuelV0);
        types[94] = typeof(SessionStartedV4);

        types[95] = typeof(MultiplayerSessionFinishedRewardsV0);
        types[96] = typeof(BuyFromVMV0);

        types[101] = typeof(VideoAdWatchedV4);
        types[102] = typeof(MultiplayerSessionFinishedRewardsV1);
        types[103] = typeof(UploadReplayV0);
        types[104] = typeof(LikeReplayV0);

        // Inverts the table; each type above appears under one id, so each maps back to exactly
        // one.
        typeToId = new Dictionary<Type, ushort>();
        foreach (KeyValuePair<ushort, Type> p in types)
            typeToId[p.Value] = p.Key;

    }

    /// <summary>
    /// Unlike Upload, this skips the Enable test. Both need a proper user id, and both also refresh
    /// the posted name.
    /// </summary>
    public static void ForceUpload()
    {
        if (!ConfigFile.HasProperId) return;
        Current.force_upload(null, null);
        NamePoster.UpdateName();
    }

    public static void Upload(Action OnSucess = null, Action OnFailed = null)
    {
        if (!Enable) return;
        if (!ConfigFile.HasProperId) return;
        Current.upload(OnSucess, OnFailed);
        NamePoster.UpdateName();
    }

    public static void UploadEmptyData()
    {
        if (!Enable) return;
        Current.uploadEmptyData();
    }

    /// <summary>
    /// An upload has ended: unpause the worker and reopen the log for appending, refreshing
    /// FileSize; onFailed does the same.
    /// </summary>
    private void onSuccess()
    {
        Uploading = false;

        FileStream stream = new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append);

        FileSize = stream.Length;

        writer = new BinaryWriter(stream);
    }

    private void onFailed()
    {
        Uploading = false;
        FileStream stream = new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append);

        FileSize = stream.Length;

        writer = new BinaryWriter(stream);
    }

    /// <summary>
    /// A second call while Uploading is logged and refused.
    /// </summary>
    private void upload(Action _onSuccess, Action _onFailed)
    {
        if (!Enable) return;

        if (Uploading)
        {
            Debug.LogError("Already uploading");
            return;
        }

        try
        {
            // The uploader lives on its own object that survives scene loads. This profile's
            // callbacks are subscribed before the caller's, so the log is reopened before the
            // caller's callback runs.
            var ob = new GameObject();
            Object.DontDestroyOnLoad(ob);
            ob.name = "uploader";
            var uploader = ob.AddComponent<GameDataUploader>();

            uploader.Profile = this;
            uploader.OnSucceed += onSuccess;
            uploader.OnFailed += onFailed;
            if (_onSuccess != null) uploader.OnSucceed += _onSuccess;
            if (_onFailed != null) uploader.OnFailed += _onFailed;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Same as upload, but without the Enable test.
    /// </summary>
    private void force_upload(Action _onSuccess, Action _onFailed)
    {
        if (Uploading)
        {
            Debug.LogError("Already uploading");
            return;
        }

        try
        {
            var ob = new GameObject();
            Object.DontDestroyOnLoad(ob);
            ob.name = "uploader";
            var uploader = ob.AddComponent<GameDataUploader>();

            uploader.Profile = this;
            uploader.OnSucceed += onSuccess;
            uploader.OnFailed += onFailed;
            if (_onSuccess != null) uploader.OnSucceed += _onSuccess;
            if (_onFailed != null) uploader.OnFailed += _onFailed;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Posts a minimal request from a coroutine on a throwaway helper object, which the coroutine
    /// destroys when the request ends.
    /// </summary>
    private void uploadEmptyData()
    {
        var ob = new GameObject();
        Object.DontDestroyOnLoad(ob);
        ob.name = "uploaderEmpty";
        var helper = ob.AddComponent<GameDataHelper>();
        helper.StartCoroutine(uploadEmptyData(ob));
    }

    /// <summary>
    /// If building the form throws, the exception is logged and the request is still sent with
    /// whatever fields were added.
    /// </summary>
    private IEnumerator uploadEmptyData(GameObject obj)
    {
        WWWForm form = new WWWForm();
        try
        {
            form.AddField("user", ConfigFile.UserId);
            form.AddField("accessToken", ConfigFile.UserToken);
            string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
            form.AddField("userName", playerName);
            // This guid comes from the "GUI" pref, not from this profile's id.
            string guid = PlayerPrefsWrapper.GetString("GUI", string.Empty);
            form.AddField("guid", guid);
            form.AddField("version", 14);
            form.AddField("bundle", GameConfig.bundleIdentifier);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        string url = ConfigFile.SERVER_URL + "PostGameData";
        var www = RequestManager.Get(url, form);
        yield return www;
        Object.Destroy(obj);

    }

    /// <summary>
    /// Clears the field before closing, so the worker's null checks see no writer instead of a
    /// closed one; closing also closes the log stream.
    /// </summary>
    public void FlushAndClose()
    {
        BinaryWriter oldwriter = writer;
        writer = null;

        if (oldwriter != null)
        {
            oldwriter.Flush();
            oldwriter.Close();
        }
    }

    /// <summary>
    /// Reads a public field by name through reflection; an unknown name logs an error and returns a
    /// boxed 0.
    /// </summary>
    public object GetFieldValue(string name)
    {
        var field = GetType().GetField(name);
        if (field == null)
        {
            Debug.LogError("field " + name + " is not fount in " + GetType());
            return 0;
        }
        return field.GetValue(this);
    }

    /// <summary>
    /// Replaces local stats with the server reply: counters are copied, fuel and level arrive
    /// scaled by 1000, and achievement flags are re-derived from counts. Listeners are notified and
    /// the profile is saved last.
    /// </summary>
    public void SetData(PostGameDataReturn postReply)
    {
        FootballWinCount = postReply.achivements.football_win;
        FootballLoseCount = postReply.achivements.football_lose;
        FootballDrawCount = postReply.achivements.football_draw;
        CompleteGameCount = postReply.achivements.football_complete_game;
        HighestScoreCount = postReply.achivements.football_highest_score;
        HotTrickCount = postReply.achivements.football_hot_trick;
        SaveGoalCount = postReply.achivements.football_save_goal;
        ShameGoalCount = postReply.achivements.football_shame_goal;
        PoolShotCount = postReply.achivements.football_pool_shot_goal;
        OverTimeGoalsCount = postReply.achivements.football_overtime_goal;
        LongGoalCount = postReply.achivements.football_long_goal;
        ExtraTimeAddedCount = postReply.achivements.football_extra_time_added;

        GoalsCount = postReply.achivements.football_goal_count;
        Score = postReply.achivements.football_score;

        //game stats
        done_Goal = postReply.achivements.done_goal;
        GoalCount = postReply.achivements.goal_count;

        //stats
        ConeMultiCount = postReply.multi_score + postReply.achivements.multi_cones;
        ConeHardCount = postReply.hard_score + postReply.achivements.hard_cones;
        ConeMediumCount = postReply.medium_score + postReply.achivements.medium_cones;
        ConeEasyCount = postReply.easy_score + postReply.achivements.easy_cones;

        // Overwrites the XP added locally since the log was read with the server's totals.
        MYXP = postReply.score;
        day_xp = postReply.day_score;
        week_xp = postReply.week_score;
        month_xp = postReply.month_score;
        competition_xp = postReply.competition_score;
        Coins = postReply.achivements.coins;
        Gems = postReply.achivements.gems;
        // The balance labels read these prefs. The server's coins count what the uploaded log
        // earned and spent; what changed here since that log was read is added on.
        int coinsChanged = PlayerPrefsWrapper.GetInt("Coins") - PlayerPrefsWrapper.GetInt("ConsumedCoins") - CoinsAtUpload;
        // With CoinsAtUpload 100, no consumed coins and 130 in the pref now, 30 were earned since
        // the upload; a server balance of 250 then becomes 280.
        PlayerPrefsWrapper.SetInt("Coins", Coins + coinsChanged);
        PlayerPrefsWrapper.SetInt("ConsumedCoins", 0);
        PlayerPrefsWrapper.SetInt("Gems", Gems);

        // A reply fuel of 2500 gives 2.5 slots. LastSyncTime restarts here, so regeneration counts
        // from this reply, and OnFuelChanged gets the full level rather than a change.
        Fuel = postReply.fuel / 1000f;
        LastSyncTime = DateTime.Now.ToOADate();


        Debug.Log("Got fuel " + Fuel + " of change time " + DateTime.Now);

        if (OnFuelChanged != null) OnFuelChanged(this, Fuel);

        // Same scaling: a reply level of 1500 gives 1.5.
        Level = postReply.level / 1000f;

        if (OnLevelChanged != null) OnLevelChanged(this, null);

        LevelXP = postReply.level_xp;
        CoinAdsCount = postReply.coin_ads_count;

        Debug.Log("Got level ==================================== " + Level);

        wheelie_v1 = postReply.achivements.wheelie_v1;
        WheeliePeriod = (float)postReply.achivements.wheelie;
        WallWalkPeriod = (float)postReply.achivements.football_wall_walk;
        AirTimeBest = (float)postReply.achivements.air_time_best;
        AirTimeTotal = (float)postReply.achivements.air_time_total;
        Wheelie1 = postReply.achivements.wheelie_1;
        Wheelie2 = postReply.achivements.wheelie_2;
        Wheelie3 = postReply.achivements.wheelie_3;
        Wheelie4 = postReply.achivements.wheelie_4;

        done_Wheelie = postReply.achivements.done_Wheelie;
        done_SideWheel = postReply.achivements.done_SideWheel;
        done_BlownTire = postReply.achivements.done_BlownTire;
        TyreBurst2 = postReply.achivements.two_tyres_burst;
        TyreBurst4 = postReply.achivements.four_tyres_burst;

        done_BulbBurstSingle = postReply.achivements.done_BulbBurstSingle;
        BulbBurst5 = postReply.achivements.airport_burst_5;
        BulbBurst20 = postReply.achivements.airport_burst_20;
        BulbBurst200 = postReply.achivements.airport_burst_200;

        done_Doughnut = postReply.achivements.done_Doughnut;
        Donut10 = postReply.achivements._360_10;
        Donut20 = postReply.achivements._360_20;
        Donut50 = postReply.achivements._360_50;

        FireDriftSolo = postReply.achivements.fire_drift_solo;
        FireDriftMulti = postReply.achivements.fire_drift_multi;
        FireDriftMulti5 = postReply.achivements.fire_drift_multi_5;
        VideoRecordedCount = postReply.achivements.video_recorded;

        done_RecordVideo = postReply.achivements.done_RecordVideo;

        CreditVisit = postReply.achivements.credit_visit;

        DuneTime = postReply.achivements.dune.ToString();
        dune_1_seconds = postReply.achivements.dune_1_seconds;
        dune_2_seconds = postReply.achivements.dune_2_seconds;
        dune_3_seconds = postReply.achivements.dune_3_seconds;
        dune_4_seconds = postReply.achivements.dune_4_seconds;
        dune_5_seconds = postReply.achivements.dune_5_seconds;

        snowman_hit = postReply.achivements.snowman_hit;
        done_SnowManBursted = postReply.achivements.done_SnowManBursted;
        snowman_hat_off = postReply.achivements.snowman_hat_off;
        done_HatsOff = postReply.achivements.done_HatsOff;

        DidValidateScore = 1;

        gold_medals = postReply.gold_medals;
        silver_medals = postReply.silver_medals;
        bronze_medals = postReply.bronze_medals;

        ad_video_watched_max = postReply.ad_video_watched_max;
        // The watched count sums the reply's two ad counters.
        ad_video_watched = postReply.achivements.ad_video_watched + postReply.achivements.ad_video_watched_v1;
        // These maps are the reply's own objects; the share map is null if the reply has none. A
        // reply without the car map gives an empty one, as VideoAdWatched looks cars up in it.
        ad_video_watched_cars = postReply.achivements.car_ad_video_watched ?? new Dictionary<string, int>();

        profile_page_visited = postReply.achivements.profile_page_visited;

        falcon_sits_on_car_hood = postReply.achivements.falcon_sits_on_car_hood;
        done_FalconSitsOnCarHood = postReply.achivements.done_FalconSitsOnCarHood;

        tiger_hits = postReply.achivements.tiger_hits;
        done_TigerHits = postReply.achivements.done_TigerHits;

        raceTime = postReply.achivements.race;

        rank = postReply.rank;

        loaded = true;
        share_clicked = postReply.achivements.share_clicked;

        totalOnlineNosTime = (float)postReply.achivements.online_nos_time_total;
        sessionBestOnlineNosTime = (float)postReply.achivements.online_nos_time_max;
        totalOnlineJumpTime = (float)postReply.achivements.online_jump_time_total;
        sessionBestOnlineJumpTime = (float)postReply.achivements.online_jump_time_max;
        WallWalkPeriodOnline = (float)postReply.achivements.online_wallwalk;
        totalOnlineGamesCount = postReply.achivements.online_game_count;
        onlineDayModeCount = postReply.achivements.online_day_count;
        onlineNightModeCount = postReply.achivements.online_night_count;
        winOnlineGamesCount = postReply.achivements.online_win;
        saveDecalCount = postReply.achivements.save_decal;
        onlineGoalsCount = postReply.achivements.online_goal;
        // The flags below use the same thresholds as the recorders.
        firstTimeOnlineGoal = onlineGoalsCount > 0;

        freeModeCount = postReply.achivements.lone_ranger_count;
        freeGoalMax = postReply.achivements.free_goal_max;
        onlineGoalMax = postReply.achivements.online_goal_max;

        // LoneRanger and the streak flags read the server's best counts rather than this
        // session's.
        loneRanger = freeGoalMax >= 10;
        warmingUp = winOnlineGamesCount > 0;
        wallRun = ((WallWalkPeriodOnline / 60f) >= 5);
        Nightwalker = onlineNightModeCount >= 10;
        Daywalker = onlineDayModeCount >= 10;
        Veteran = totalOnlineGamesCount >= 100;
        KingOfTheField = winOnlineGamesCount >= 30;
        ArtisticStreak = saveDecalCount > 0;

        flyGoalKickCount = postReply.achivements.fly_kick_count;
        FlyingKick = flyGoalKickCount > 0;

        flyGoalSaveCount = postReply.achivements.fly_save_count;
        FlyingSave = flyGoalSaveCount > 0;

        GoTurbo = ((totalOnlineNosTime / 60f) >= 5);
        FlyingMarvel = ((totalOnlineJumpTime / 60f) >= 10);
        // Both read the session best halved, so NitroHungry needs 20 and RocketRage 100: a 40 s
        // best gives NitroHungry only.
        NitroHungry = ((sessionBestOnlineNosTime / 2f) >= 10);
        Champion = winOnlineGamesCount >= 100;
        WheelDeal = postReply.achivements.done_wheeldeal;
        RocketRage = ((sessionBestOnlineNosTime / 2f) >= 50);
        Rampage = onlineGoalMax >= 10;
        BeastMode = onlineGoalMax >= 15;

        // Hattrick depends on the total hat trick count copied above.
        Hattrick = HotTrickCount > 0;

        if (OnPostGameDataReturn != null)
        {
            OnPostGameDataReturn(this, null);
        }

        // Saved only after listeners ran, so any state they change in their handlers is saved too.
        SaveProfile();
    }

    /// <summary>
    /// Reads fields in SaveProfile's order. A block is read only if the stored version exceeds the
    /// one that introduced it, so an older file keeps defaults for fields it lacks. If the file
    /// cannot be opened, every field keeps its current value; on a read error, fields read so far
    /// keep their file values.
    /// </summary>
    private void Load()
    {
        FileStream stream = null;
        try
        {
            string userId = ConfigFile.UserId;
            stream = new FileStream(Application.persistentDataPath + "/" + userId + ".profile",
                FileMode.Open);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }

        BinaryReader bReader = null;

        try
        {
            bReader = new BinaryReader(stream);
            // The first four bytes hold the version float that SaveProfile writes.
            float _version = bReader.ReadSingle();

            // The version is a float and is compared with float literals: a double literal would
            // let a 0.6f file (about 0.600000024) pass "> 0.6" and read fields it lacks.
            if (_version > 0.7f)
            {
                Coins = bReader.ReadInt32();
                Gems = bReader.ReadInt32();
            }

            if (_version > 0.6f)
            {
                FootballWinCount = bReader.ReadInt32();
                FootballLoseCount = bReader.ReadInt32();
                FootballDrawCount = bReader.ReadInt32();
                CompleteGameCount = bReader.ReadInt32();
                HighestScoreCount = bReader.ReadInt32();
                HotTrickCount = bReader.ReadInt32();
                SaveGoalCount = bReader.ReadInt32();
                ShameGoalCount = bReader.ReadInt32();
                PoolShotCount = bReader.ReadInt32();
                OverTimeGoalsCount = bReader.ReadInt32();
                LongGoalCount = bReader.ReadInt32();
                ExtraTimeAddedCount = bReader.ReadInt32();
                GoalsCount = bReader.ReadInt32();
                Score = bReader.ReadInt32();
            }

            if (_version > 0.5f)
            {
                done_Goal = bReader.ReadBoolean();
                GoalCount = bReader.ReadInt32();
            }

            ConeEasyCount = bReader.ReadInt32();
            ConeMediumCount = bReader.ReadInt32();
            ConeHardCount = bReader.ReadInt32();
            ConeMultiCount = bReader.ReadInt32();

            MYXP = bReader.ReadInt32();
            day_xp = bReader.ReadInt32();
            week_xp = bReader.ReadInt32();
            month_xp = bReader.ReadInt32();

            wheelie_v1 = bReader.ReadInt32();

            WheeliePeriod = bReader.ReadSingle();
            if (_version > 0.6f)
            {
                WallWalkPeriod = bReader.ReadSingle();
            }
            if (_version > 0.4f)
            {
                AirTimeBest = bReader.ReadSingle();
                AirTimeTotal = bReader.ReadSingle();
            }
            Wheelie1 = bReader.ReadInt32();
            Wheelie2 = bReader.ReadInt32();
            Wheelie3 = bReader.ReadInt32();
            Wheelie4 = bReader.ReadInt32();

            if (_version > 0.3f)
            {
                done_Wheelie = bReader.ReadBoolean();
                done_SideWheel = bReader.ReadBoolean();
                done_BlownTire = bReader.ReadBoolean();
            }

            TyreBurst2 = bReader.ReadInt32();
            TyreBurst4 = bReader.ReadInt32();

            if (_version > 0.3f)
            {
                done_BulbBurstSingle = bReader.ReadBoolean();
            }

            BulbBurst5 = bReader.ReadInt32();
            BulbBurst20 = bReader.ReadInt32();
            BulbBurst200 = bReader.ReadInt32();

            if (_version > 0.3f)
            {
                done_Doughnut = bReader.ReadBoolean();
            }

            Donut10 = bReader.ReadInt32();
            Donut20 = bReader.ReadInt32();
            Donut50 = bReader.ReadInt32();

            FireDriftSolo = bReader.ReadInt32();
            FireDriftMulti = bReader.ReadInt32();
            FireDriftMulti5 = bReader.ReadInt32();
            VideoRecordedCount = bReader.ReadInt32();

            if (_version > 0.3f)
            {
                done_RecordVideo = bReader.ReadBoolean();
            }

            CreditVisit = bReader.ReadInt32();

            DuneTime = bReader.ReadString();

            dune_1_seconds = bReader.ReadInt32();
            dune_2_seconds = bReader.ReadInt32();
            dune_3_seconds = bReader.ReadInt32();
            dune_4_seconds = bReader.ReadInt32();
            dune_5_seconds = bReader.ReadInt32();

            snowman_hit = bReader.ReadInt32();
            if (_version > 0.3f)
            {
                done_SnowManBursted = bReader.ReadBoolean();
            }
            snowman_hat_off = bReader.ReadInt32();

            if (_version > 0.3f)
            {
                done_HatsOff = bReader.ReadBoolean();
            }

            DidValidateScore = bReader.ReadInt32();

            gold_medals = bReader.ReadInt32();
            silver_medals = bReader.ReadInt32();
            bronze_medals = bReader.ReadInt32();

            ad_video_watched_max = bReader.ReadInt32();
            ad_video_watched = bReader.ReadInt32();

            profile_page_visited = bReader.ReadInt32();

            falcon_sits_on_car_hood = bReader.ReadInt32();
            if (_version > 0.3f)
            {
                done_FalconSitsOnCarHood = bReader.ReadBoolean();
            }

            if (_version > 0.1f)
            {
                tiger_hits = bReader.ReadInt32();
                if (_version > 0.3f)
                {
                    done_TigerHits = bReader.ReadBoolean();
                }

                rank = bReader.ReadInt32();
            }

            // The car map is stored as a count followed by that many name and count pairs; a file
            // of version 0.2 or lower keeps the map already held.
            if (_version > 0.2f)
            {
                ad_video_watched_cars = new Dictionary<string, int>();
                int size = bReader.ReadInt32();
                for (int i = 0; i < size; i++)
                {
                    string carName = bReader.ReadString();
                    ad_video_watched_cars[carName] = bReader.ReadInt32();
                }
            }
            // From here on, fields are read for every version.
            firstTimeOnlineGoal = bReader.ReadBoolean();
            loneRanger = bReader.ReadBoolean();
            warmingUp = bReader.ReadBoolean();
            WallWalkPeriodOnline = bReader.ReadSingle();
            wallRun = bReader.ReadBoolean();
            Nightwalker = bReader.ReadBoolean();
            Daywalker = bReader.ReadBoolean();
            Veteran = bReader.ReadBoolean();

            onlineNightModeCount = bReader.ReadInt32();
            onlineDayModeCount = bReader.ReadInt32();
            totalOnlineGamesCount = bReader.ReadInt32();
            KingOfTheField = bReader.ReadBoolean();
            winOnlineGamesCount = bReader.ReadInt32();
            ArtisticStreak = bReader.ReadBoolean();
            FlyingKick = bReader.ReadBoolean();
            FlyingSave = bReader.ReadBoolean();
            saveDecalCount = bReader.ReadInt32();

            flyGoalSaveCount = bReader.ReadInt32();
            flyGoalKickCount = bReader.ReadInt32();

            freeModeCount = bReader.ReadInt32();
            onlineGoalsCount = bReader.ReadInt32();

            totalOnlineNosTime = bReader.ReadSingle();
            sessionBestOnlineNosTime = bReader.ReadSingle();
            totalOnlineJumpTime = bReader.ReadSingle();
            sessionBestOnlineJumpTime = bReader.ReadSingle();
            GoTurbo = bReader.ReadBoolean();
            FlyingMarvel = bReader.ReadBoolean();
            NitroHungry = bReader.ReadBoolean();
            Champion = bReader.ReadBoolean();
            WheelDeal = bReader.ReadBoolean();
            RocketRage = bReader.ReadBoolean();
            Rampage = bReader.ReadBoolean();
            BeastMode = bReader.ReadBoolean();
            Hattrick = bReader.ReadBoolean();

            Fuel = bReader.ReadSingle();
            LastSyncTime = bReader.ReadDouble();
            Level = bReader.ReadSingle();
            LevelXP = bReader.ReadInt32();
            CoinAdsCount = bReader.ReadInt32();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        // Closing the reader also closes the file stream.
        bReader.Close();
    }

    /// <summary>
    /// Overwrites the .profile for ConfigFile.UserId with the full current layout, version first,
    /// in the exact order Load reads. If the open fails, the old file is kept and the method
    /// returns.
    /// </summary>
    public void SaveProfile()
    {
        FileStream stream = null;
        try
        {
            string userId = ConfigFile.UserId;
            stream = new FileStream(Application.persistentDataPath + "/" + userId + ".profile",
                FileMode.Create);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }

        BinaryWriter bWriter = null;

        try
        {
            bWriter = new BinaryWriter(stream);
            // The version must come first, since Load reads it before anything else.
            bWriter.Write(version);

            bWriter.Write(Coins);
            bWriter.Write(Gems);
            bWriter.Write(FootballWinCount);
            bWriter.Write(FootballLoseCount);
            bWriter.Write(FootballDrawCount);
            bWriter.Write(CompleteGameCount);
            bWriter.Write(HighestScoreCount);
            bWriter.Write(HotTrickCount);
            bWriter.Write(SaveGoalCount);
            bWriter.Write(ShameGoalCount);
            bWriter.Write(PoolShotCount);
            bWriter.Write(OverTimeGoalsCount);
            bWriter.Write(LongGoalCount);
            bWriter.Write(ExtraTimeAddedCount);

            bWriter.Write(GoalsCount);
            bWriter.Write(Score);

            bWriter.Write(done_Goal);
            bWriter.Write(GoalCount);
            bWriter.Write(ConeEasyCount);
            bWriter.Write(ConeMediumCount);
            bWriter.Write(ConeHardCount);
            bWriter.Write(ConeMultiCount);
            bWriter.Write(MYXP);

            bWriter.Write(day_xp);
            bWriter.Write(week_xp);
            bWriter.Write(month_xp);

            bWriter.Write(wheelie_v1);

            bWriter.Write(WheeliePeriod);
            bWriter.Write(WallWalkPeriod);
            bWriter.Write(AirTimeBest);
            bWriter.Write(AirTimeTotal);

            bWriter.Write(Wheelie1);
            bWriter.Write(Wheelie2);
            bWriter.Write(Wheelie3);
            bWriter.Write(Wheelie4);

            bWriter.Write(done_Wheelie);
            bWriter.Write(done_SideWheel);
            bWriter.Write(done_BlownTire);

            bWriter.Write(TyreBurst2);
            bWriter.Write(TyreBurst4);

            bWriter.Write(done_BulbBurstSingle);
            bWriter.Write(BulbBurst5);
            bWriter.Write(BulbBurst20);
            bWriter.Write(BulbBurst200);

            bWriter.Write(done_Doughnut);
            bWriter.Write(Donut10);
            bWriter.Write(Donut20);
            bWriter.Write(Donut50);

            bWriter.Write(FireDriftSolo);
            bWriter.Write(FireDriftMulti);
            bWriter.Write(FireDriftMulti5);
            bWriter.Write(VideoRecordedCount);

            bWriter.Write(done_RecordVideo);
            bWriter.Write(CreditVisit);

            // BinaryWriter throws on a null string, so null is written as empty; car names below
            // get the same treatment.
            if (string.IsNullOrEmpty(DuneTime))
            {
                bWriter.Write(string.Empty);
            }
            else
            {
                bWriter.Write(DuneTime);
            }


            bWriter.Write(dune_1_seconds);
            bWriter.Write(dune_2_seconds);
            bWriter.Write(dune_3_seconds);
            bWriter.Write(dune_4_seconds);
            bWriter.Write(dune_5_seconds);

            bWriter.Write(snowman_hit);
            bWriter.Write(done_SnowManBursted);
            bWriter.Write(snowman_hat_off);
            bWriter.Write(done_HatsOff);

            bWriter.Write(DidValidateScore);

            bWriter.Write(gold_medals);
            bWriter.Write(silver_medals);
            bWriter.Write(bronze_medals);

            bWriter.Write(ad_video_watched_max);
            bWriter.Write(ad_video_watched);
            bWriter.Write(profile_page_visited);
            bWriter.Write(falcon_sits_on_car_hood);
            bWriter.Write(done_FalconSitsOnCarHood);
            bWriter.Write(tiger_hits);
            bWriter.Write(done_TigerHits);
            bWriter.Write(rank);

            // A null map is written as zero entries, matching the count Load reads back.
            if (ad_video_watched_cars == null || ad_video_watched_cars.Count == 0)
            {
                bWriter.Write(0);
            }
            else
            {
                bWriter.Write(ad_video_watched_cars.Count);
                List<string> keys = ad_video_watched_cars.Keys.ToList<string>();

                for (int i = 0; i < ad_video_watched_cars.Count; i++)
                {
                    string carName = keys[i];
                    if (string.IsNullOrEmpty(carName))
                        bWriter.Write(string.Empty);
                    else
                        bWriter.Write(carName);

                    bWriter.Write(ad_video_watched_cars[carName]);
                }
            }

            bWriter.Write(firstTimeOnlineGoal);
            bWriter.Write(loneRanger);
            bWriter.Write(warmingUp);
            bWriter.Write(WallWalkPeriodOnline);
            bWriter.Write(wallRun);
            bWriter.Write(Nightwalker);
            bWriter.Write(Daywalker);
            bWriter.Write(Veteran);

            bWriter.Write(onlineNightModeCount);
            bWriter.Write(onlineDayModeCount);
            bWriter.Write(totalOnlineGamesCount);
            bWriter.Write(KingOfTheField);
            bWriter.Write(winOnlineGamesCount);
            bWriter.Write(ArtisticStreak);
            bWriter.Write(FlyingKick);
            bWriter.Write(FlyingSave);
            bWriter.Write(saveDecalCount);

            bWriter.Write(flyGoalSaveCount);
            bWriter.Write(flyGoalKickCount);

            bWriter.Write(freeModeCount);
            bWriter.Write(onlineGoalsCount);

            bWriter.Write(totalOnlineNosTime);
            bWriter.Write(sessionBestOnlineNosTime);
            bWriter.Write(totalOnlineJumpTime);
            bWriter.Write(sessionBestOnlineJumpTime);
            bWriter.Write(GoTurbo);
            bWriter.Write(FlyingMarvel);
            bWriter.Write(NitroHungry);
            bWriter.Write(Champion);
            bWriter.Write(WheelDeal);
            bWriter.Write(RocketRage);
            bWriter.Write(Rampage);
            bWriter.Write(BeastMode);
            bWriter.Write(Hattrick);

            bWriter.Write(Fuel);
            bWriter.Write(LastSyncTime);
            bWriter.Write(Level);
            bWriter.Write(LevelXP);
            bWriter.Write(CoinAdsCount);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        bWriter.Close();
    }

    private void _ProfilePageVisited()
    {
        if (!Enable) return;
        AddAction(new ProfilePageVisitedV0
        {
            Time = DateTime.UtcNow.ToOADate()
        });
    }

    public static void ProfilePageVisited()
    {
        if (!Enable) return;
        Current._ProfilePageVisited();
    }

    /// <summary>
    /// The open session, or null outside one; several recorders read it without a check and need it
    /// set.
    /// </summary>
    private SessionV0 currentSession = null;
    public RelayGUIInput rInput;
    List<SessionV0> sessions = new List<SessionV0>();


    /// <summary>
    /// Start times for scoring finishes; -1 means no start has happened yet.
    /// </summary>
    float duneTimeStart = -1;
    float raceTimeStart = -1;
    float race2TimeStart = -1;
}
