/*
 * Holds one participant's session state: identity and flags copied from a Photon player by
 * FillFrom, per-match score counters, and local car placement data. Write and Read move a fixed
 * subset of the fields through a binary stream in one shared order. GetMemSize adds up per-field
 * sizes in that same order, and WriteDebug renders those fields as text. Copy builds a detached
 * snapshot that resets ping and master status. ResetScore, GetScore and GetStateScore work only on
 * the counters, which Write never serializes and Copy carries over only for CapturedGoals.
 */
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;

public class GameSessionPlayer {
    /// <summary>
    /// Serialized as its int value and read back with a cast, so the numeric values of FootballTeam
    /// are part of the stream format.
    /// </summary>
    public FootballTeam team;
    public bool isLocal;
    public int ping;
    public bool isMasterClient;
    public bool watcher;
    public bool SessionVip;
    public bool SessionSandKing;
    public bool SessionBeast;
    public bool SessionClubCar;
    /// <summary>
    /// Raw image bytes that travel in the stream as a length prefix followed by the bytes; the
    /// Texture2D field image is kept apart and is never written.
    /// </summary>
    public byte[] Image;
    public bool gameIsPlaying;
    public double sessionTime;
    public bool levelIsLoaded;
    public long ServerTime;
    public double version;
    public float rank;
    public bool readyToStart;
    public bool gameStarted;
    /// <summary>
    /// String fields start empty rather than null because Write passes them straight to
    /// BinaryWriter.Write(string), which throws on null.
    /// </summary>
    public string name = string.Empty;
    /// <summary>
    /// Stays -1 until the three-argument constructor or FillFrom assigns an id.
    /// </summary>
    public int id = -1;
    public string Country = string.Empty;
    public string profileId = string.Empty;
    public string bundle = string.Empty;
    public string SessionToken = string.Empty;
    public string CarID = string.Empty;
    public string platform = string.Empty;
	internal string TeamName = string.Empty;
	public string prefab = string.Empty;

	/// <summary>
	/// Always the first value Write puts in the stream, ahead of name.
	/// </summary>
	float serializeVersion = 0.1f;
	/// <summary>
	/// Together with lastBallHitTime, recorded per player but carried by none of Write, Read or
	/// Copy.
	/// </summary>
	public Vector3 lastBallHitPos;

	/// <summary>
	/// Counters read by GetScore and GetStateScore and cleared by ResetScore; CapturedGoals is
	/// cleared too but neither score method uses it.
	/// </summary>
	internal int GoalCount;
	internal int CapturedGoals;
	internal int WinCount;
	internal int LoseCount;
	internal int DrawCount;
	internal int HighScoreCount;
	internal int HattrickCount;
	internal int SaveGoalCount;
	internal int ShameGoalCount;
	internal int PoolShotCount;
	internal int OvertimeGoalCount;
	internal int LongGoalCount;
	internal float lastBallHitTime;

	internal Texture2D image;

    public GameSessionPlayer() {

    }
    /// <summary>
    /// Sets only identity; strings stay empty and counters stay 0.
    /// </summary>
    public GameSessionPlayer(bool isLocal, int id, string name) {
        this.isLocal = isLocal;
        this.id = id;
        this.name = name;
    }
    /// <summary>
    /// lastBallHitTime and lastBallHitPos are not cleared here and keep their values across a
    /// reset.
    /// </summary>
    internal void ResetScore() {
        GoalCount = 0;
        CapturedGoals = 0;
        WinCount = 0;
        LoseCount = 0;
        DrawCount = 0;
        HighScoreCount = 0;
        HattrickCount = 0;
        SaveGoalCount = 0;
        ShameGoalCount = 0;
		PoolShotCount = 0;
		OvertimeGoalCount = 0;
		LongGoalCount = 0;
    }
	/// <summary>
	/// Net goals with shame goals counted against the player, so 3 goals and 1 shame goal give 2.
	/// </summary>
	public int GetScore ()
	{
		return GoalCount - ShameGoalCount;
	}
	/// <summary>
	/// Weighted total from ScoreConfig factors. Shame goals enter twice: subtracted from GoalCount
	/// in the goal term and again multiplied by Football_Shame_Goal. For 3 goals, 1 shame goal and
	/// 1 win the result is 2*Football_Goal_Count + Football_Win + Football_Shame_Goal.
	/// </summary>
	internal int GetStateScore() {

		int res = 0;
		res += (GoalCount - ShameGoalCount) * ScoreConfig.Football_Goal_Count;
		res += WinCount * ScoreConfig.Football_Win;
		res += LoseCount * ScoreConfig.Football_Lose;
		res += DrawCount * ScoreConfig.Football_Draw;
		res += HighScoreCount * ScoreConfig.Football_Highest_Score;
		res += HattrickCount * ScoreConfig.Football_Hattrick;
		res += SaveGoalCount * ScoreConfig.Football_Save_Goal;
		res += ShameGoalCount * ScoreConfig.Football_Shame_Goal;
		res += PoolShotCount * ScoreConfig.Football_Pool_Shot_Goal;
		res += OvertimeGoalCount * ScoreConfig.Football_Overtime_Goal;
		res += LongGoalCount * ScoreConfig.Football_Long_Goal;
		
		return res;
	}

    /// <summary>
    /// Builds a new instance field by field, with ping set to 0 and isMasterClient to false instead
    /// of copied. Image and image are assigned by reference, so the copy shares the same array and
    /// texture. Of the counters only CapturedGoals carries over; realOwner, position, rotation and
    /// last-hit data keep their defaults.
    /// </summary>
    public GameSessionPlayer Copy() {
        GameSessionPlayer ses = new GameSessionPlayer();
        ses.name = name;
        ses.id = id;
        ses.team = team;
		ses.CapturedGoals = CapturedGoals;
        ses.isLocal = isLocal;
        ses.ping = 0;
        ses.isMasterClient = false;
        ses.watcher = watcher;
        ses.SessionVip = SessionVip;
        ses.SessionSandKing = SessionSandKing;
        ses.SessionBeast = SessionBeast;
        ses.SessionClubCar = SessionClubCar;
        ses.Image = Image;
        ses.Country = Country;
        ses.profileId = profileId;
        ses.bundle = bundle;
        ses.gameIsPlaying = gameIsPlaying;
        ses.sessionTime = sessionTime;
        ses.levelIsLoaded = levelIsLoaded;
        ses.ServerTime = ServerTime;
        ses.SessionToken = SessionToken;
        ses.version = version;
        ses.rank = rank;
        ses.readyToStart = readyToStart;
        ses.CarID = CarID;
        ses.gameStarted = gameStarted;
        ses.platform = platform;
        ses.TeamName = TeamName;
        ses.image = image;
        return ses;
    }
    /// <summary>
    /// The order and types here must match Read exactly, since the stream carries no field tags.
    /// The float header comes first, then identity, flags, the image block and the remaining
    /// values.
    /// </summary>
    public void Write(BinaryWriter w) {
        w.Write(serializeVersion);
        w.Write(name);
        w.Write(id);
        w.Write((int)team);
        w.Write(isLocal);
        w.Write(ping);
        w.Write(isMasterClient);
        w.Write(watcher);
        w.Write(SessionVip);
        w.Write(SessionSandKing);
        w.Write(SessionBeast);
        w.Write(SessionClubCar);
        // Null and empty images both become a single length of 0 with no bytes after it, which
        // Read treats as no image.
        if (Image == null || Image.Length == 0) {
            w.Write(0);
        }
        else {
            w.Write(Image.Length);
            w.Write(Image);
        }
        w.Write(Country);
        w.Write(profileId);
        w.Write(bundle);
        w.Write(gameIsPlaying);
        w.Write(sessionTime);
        w.Write(levelIsLoaded);
        w.Write(ServerTime);
        w.Write(SessionToken);
        w.Write(version);
        w.Write(rank);
        w.Write(readyToStart);
        w.Write(CarID);
        w.Write(gameStarted);
        w.Write(platform);
        w.Write(TeamName);
    }
    /// <summary>
    /// Builds one comma-separated text line of the serialized fields for logging; for an image it
    /// shows only its byte count.
    /// </summary>
    public string WriteDebug() {
        string ret = string.Empty;
        ret += "serializeVersion == " + serializeVersion + ", ";
        ret += "name == " + name + ", ";
        ret += "id == " + id + ", ";
        ret += "team == " + team + ", ";
        ret += "isLocal == " + isLocal + ", ";
        ret += "ping == " + ping + ", ";
        ret += "isMasterClient == " + isMasterClient + ", ";
        ret += "watcher == " + watcher + ", ";
        ret += "SessionVip == " + SessionVip + ", ";
        ret += "SessionSandKing == " + SessionSandKing + ", ";
        ret += "SessionBeast == " + SessionBeast + ", ";
        ret += "SessionClubCar == " + SessionClubCar + ", ";
        ret += "SessionClubCar == " + SessionClubCar + ", ";
        if (Image == null || Image.Length == 0) {
            ret += "no image, ";
        }
        else {
            ret += "image size " + Image.Length;
        }
        ret += "Country == " + Country + ", ";
        ret += "profileId == " + profileId + ", ";
        ret += "bundle == " + bundle + ", ";
        ret += "gameIsPlaying == " + gameIsPlaying + ", ";
        ret += "sessionTime == " + sessionTime + ", ";
        ret += "levelIsLoaded == " + levelIsLoaded + ", ";
        ret += "ServerTime == " + ServerTime + ", ";
        ret += "SessionToken == " + SessionToken + ", ";
        ret += "version == " + version + ", ";
        ret += "rank == " + rank + ", ";
        ret += "readyToStart == " + readyToStart + ", ";
        ret += "CarID == " + CarID + ", ";
        ret += "gameStarted == " + gameStarted + ", ";
        ret += "platform == " + platform + ", ";
        ret += "teamName == " + TeamName + ", ";
        return ret;
    }
    /// <summary>
    /// Consumes values in the order Write produces them. The first float goes into a local named
    /// version that shadows the field, so the double further down is stored through this.version.
    /// </summary>
    public void Read(BinaryReader r) {
        float version = r.ReadSingle();
        name = r.ReadString();
        id = r.ReadInt32();
        team = (FootballTeam)r.ReadInt32();
        isLocal = r.ReadBoolean();
        ping = r.ReadInt32();
        isMasterClient = r.ReadBoolean();
        watcher = r.ReadBoolean();
        SessionVip = r.ReadBoolean();
        SessionSandKing = r.ReadBoolean();
        SessionBeast = r.ReadBoolean();
        SessionClubCar = r.ReadBoolean();
        // Image length prefix; image bytes are read only when it is above 0.
        int len = r.ReadInt32();
        if (len > 0) {
            Image = ReadImageBytes(r, len);
        }
        Country = r.ReadString();
        profileId = r.ReadString();
        bundle = r.ReadString();
        gameIsPlaying = r.ReadBoolean();
        sessionTime = r.ReadDouble();
        levelIsLoaded = r.ReadBoolean();
        ServerTime = r.ReadInt64();
        SessionToken = r.ReadString();
        this.version = r.ReadDouble();
        this.rank = r.ReadSingle();
        readyToStart = r.ReadBoolean();
        CarID = r.ReadString();
        gameStarted = r.ReadBoolean();
        platform = r.ReadString();
        TeamName = r.ReadString();
        // isMasterClient is read to keep the stream position aligned, then forced to false, so a
        // deserialized player never claims master status.
        isMasterClient = false;
    }
    /// <summary>
    /// Reads len bytes in chunks of at most 81920, looping because BinaryReader.Read may return
    /// fewer bytes than asked. For len 200000 the reads are 81920, 81920 and 36160; for len 100 the
    /// buffer holds only 100 bytes. If a read yields 0 before len is reached, the loop stops and
    /// the returned array is shorter than len.
    /// </summary>
    private static byte[] ReadImageBytes(BinaryReader r, int len) {
        using (MemoryStream ms = new MemoryStream()) {
            byte[] buf = new byte[System.Math.Min(len, 81920)];
            int remaining = len;
            while (remaining > 0) {
                int n = r.Read(buf, 0, System.Math.Min(remaining, buf.Length));
                if (n <= 0) {
                    break;
                }
                ms.Write(buf, 0, n);
                remaining -= n;
            }
            return ms.ToArray();
        }
    }
    /// <summary>
    /// Sums per-field sizes from GameSessionUtil in the same order as Write; the leading 4 is the
    /// byte size of the float header, which is not passed through the helper.
    /// </summary>
    internal int GetMemSize() {
        int size = 0;
        size += 4; // version
        size += GameSessionUtil.GetMemSize(name);
        size += GameSessionUtil.GetMemSize(id);
        size += GameSessionUtil.GetMemSize(team);
        size += GameSessionUtil.GetMemSize(isLocal);
        size += GameSessionUtil.GetMemSize(ping);
        size += GameSessionUtil.GetMemSize(isMasterClient);
        size += GameSessionUtil.GetMemSize(watcher);
        size += GameSessionUtil.GetMemSize(SessionVip);
        size += GameSessionUtil.GetMemSize(SessionSandKing);
        size += GameSessionUtil.GetMemSize(SessionBeast);
        size += GameSessionUtil.GetMemSize(SessionClubCar);
        size += GameSessionUtil.GetMemSize(Image);
        size += GameSessionUtil.GetMemSize(Country);
        size += GameSessionUtil.GetMemSize(profileId);
        size += GameSessionUtil.GetMemSize(bundle);
        size += GameSessionUtil.GetMemSize(gameIsPlaying);
        size += GameSessionUtil.GetMemSize(sessionTime);
        size += GameSessionUtil.GetMemSize(levelIsLoaded);
        size += GameSessionUtil.GetMemSize(ServerTime);
        size += GameSessionUtil.GetMemSize(SessionToken);
        size += GameSessionUtil.GetMemSize(version);
        size += GameSessionUtil.GetMemSize(rank);
        size += GameSessionUtil.GetMemSize(readyToStart);
        size += GameSessionUtil.GetMemSize(CarID);
        size += GameSessionUtil.GetMemSize(gameStarted);
        size += GameSessionUtil.GetMemSize(platform);
        size += GameSessionUtil.GetMemSize(TeamName);
        return size;
    }

	/// <summary>
	/// The Photon player that FillFrom last read from.
	/// </summary>
	public PhotonPlayer realOwner;
	/// <summary>
	/// Copies Photon's built-in name, ID, isLocal and master flag, then each custom property whose
	/// key is present, else 0, false, null or empty. Values are unboxed with exact casts, so a
	/// present key holding another type throws InvalidCastException. profileId comes from the
	/// custom key ID, separate from the numeric id. Session, version, rank and start fields are
	/// left as they were.
	/// </summary>
	public void FillFrom(PhotonPlayer photonPlayer) {
        name = photonPlayer.name;
        id = photonPlayer.ID;
        team = (FootballTeam)(photonPlayer.customProperties.ContainsKey("FootballTeam") ? (int)photonPlayer.customProperties["FootballTeam"] : 0);
        isLocal = photonPlayer.isLocal;
        ping = photonPlayer.customProperties.ContainsKey("ping") ? (int)photonPlayer.customProperties["ping"] : 0;
        isMasterClient = photonPlayer.isMasterClient;
        watcher = photonPlayer.customProperties.ContainsKey("watcher") ? (bool)photonPlayer.customProperties["watcher"] : false;
        SessionVip = photonPlayer.customProperties.ContainsKey("SessionVip") ? (bool)photonPlayer.customProperties["SessionVip"] : false;
        SessionSandKing = photonPlayer.customProperties.ContainsKey("SessionSandKing") ? (bool)photonPlayer.customProperties["SessionSandKing"] : false;
        SessionBeast = photonPlayer.customProperties.ContainsKey("SessionBeast") ? (bool)photonPlayer.customProperties["SessionBeast"] : false;
        SessionClubCar = photonPlayer.customProperties.ContainsKey("SessionClubCar") ? (bool)photonPlayer.customProperties["SessionClubCar"] : false;
        Image = photonPlayer.customProperties.ContainsKey("Image") ? (byte[])photonPlayer.customProperties["Image"] : null;
        Country = photonPlayer.customProperties.ContainsKey("Country") ? (string)photonPlayer.customProperties["Country"] : string.Empty;
        profileId = photonPlayer.customProperties.ContainsKey("ID") ? (string)photonPlayer.customProperties["ID"] : string.Empty;
        bundle = photonPlayer.customProperties.ContainsKey("bundle") ? (string)photonPlayer.customProperties["bundle"] : string.Empty;
        TeamName = photonPlayer.customProperties.ContainsKey ("TeamName") ? (string)photonPlayer.customProperties ["TeamName"] : string.Empty;
		realOwner = photonPlayer;
    }
	/// <summary>
	/// These placement, customization and AI fields are held locally; Write, Read and Copy leave
	/// them out.
	/// </summary>
	public Quaternion rot;
	public Vector3 pos;
	public string customizationFile;
	public bool isAI;
	internal bool carCreationStarted;
}
