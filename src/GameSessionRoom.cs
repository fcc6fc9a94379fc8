/*
 * Holds one room's match state: Photon's built-in room info plus custom properties for track,
 * mode, team names, scores, timer and four goal slots. FillFrom fills it from a RoomInfo,
 * SetPoperties applies a property Hashtable and returns the previous values, and Copy makes a
 * field-for-field duplicate. Write and Read share one fixed binary order, GetMemSize sums sizes in
 * that order, and WriteDebug prints the same fields. Read does not keep scores or goal slots from
 * the stream but resets them on every call.
 */
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;

public class GameSessionRoom {
    /// <summary>
    /// name through visible mirror RoomInfo's built-in values; FillFrom sets them and SetPoperties
    /// has no branch for them.
    /// </summary>
    public string name;
    /// <summary>
    /// playerCount and maxPlayers come from RoomInfo itself, while PlayersCount and MaxPlayers
    /// below are separate custom properties with their own keys; maxPlayers is a byte and crosses
    /// the stream as a single byte.
    /// </summary>
    public int playerCount;
    public byte maxPlayers;
    public bool open;
    public bool isLocalClientInside;
    public bool visible;
    public bool Full;
    public double version;
    public bool sessionIsBlocked;
    public string RoomType;
    public int PlayersCount;
    public int MaxPlayers;
    public string gameTrack;
    /// <summary>
    /// Four goal slots, each a last car id and a team; Read sets every one to -1, while FillFrom
    /// falls back to 0 for a missing key.
    /// </summary>
    public int goal0_lastCarId;
    public int goal0_team;
    public int goal1_lastCarId;
    public int goal1_team;
    public int goal2_lastCarId;
    public int goal2_team;
    public int goal3_lastCarId;
    public int goal3_team;
    /// <summary>
    /// Starts at -1, the same value FillFrom passes as the fallback for GameTime.
    /// </summary>
    public int GameTime = -1;
    public int BlueTeamScore;
    public int RedTeamScore;
    public int extraTimeAdded;
    public string gameMode;
    public bool gameIsPlaying;
    public string room_password;
    public string RedTeamName;
    public string BlueTeamName;
    public string Country;
    /// <summary>
    /// The red and blue player counts are copied by Copy and set by SetPoperties; Write, Read,
    /// GetMemSize and FillFrom leave them out.
    /// </summary>
    public int RedPlayersCount;
    public int BluePlayersCount;
    /// <summary>
    /// Written first by Write and counted first by GetMemSize.
    /// </summary>
    float serializeVersion = 0.1f;
    public GameSessionRoom() {

    }
    /// <summary>
    /// Field-by-field copy; every field is a value type or an immutable string, so the result
    /// shares nothing mutable with this room.
    /// </summary>
    public GameSessionRoom Copy() {
        GameSessionRoom ret = new GameSessionRoom();
        ret.name = name;
        ret.playerCount = playerCount;
        ret.maxPlayers = maxPlayers;
        ret.open = open;
        ret.isLocalClientInside = isLocalClientInside;
        ret.visible = visible;
        ret.Full = Full;
        ret.version = version;
        ret.sessionIsBlocked = sessionIsBlocked;
        ret.RoomType = RoomType;
        ret.PlayersCount = PlayersCount;
        ret.MaxPlayers = MaxPlayers;
        ret.gameTrack = gameTrack;
        ret.goal0_lastCarId = goal0_lastCarId;
        ret.goal0_team = goal0_team;
        ret.goal1_lastCarId = goal1_lastCarId;
        ret.goal1_team = goal1_team;
        ret.goal2_lastCarId = goal2_lastCarId;
        ret.goal2_team = goal2_team;
        ret.goal3_lastCarId = goal3_lastCarId;
        ret.goal3_team = goal3_team;
        ret.GameTime = GameTime;
        ret.BlueTeamScore = BlueTeamScore;
        ret.RedTeamScore = RedTeamScore;
        ret.extraTimeAdded = extraTimeAdded;
        ret.gameMode = gameMode;
        ret.gameIsPlaying = gameIsPlaying;
        ret.room_password = room_password;
        ret.RedTeamName = RedTeamName;
        ret.BlueTeamName = BlueTeamName;
        ret.Country = Country;
        ret.RedPlayersCount = RedPlayersCount;
        ret.BluePlayersCount = BluePlayersCount;
        return ret;
    }
    /// <summary>
    /// The order and types must match Read exactly, since values carry no tags. Strings go through
    /// GameSessionUtil.WriteString while numbers and flags use BinaryWriter directly.
    /// </summary>
    public void Write(BinaryWriter w) {
        w.Write(serializeVersion);
        GameSessionUtil.WriteString(w, name);
        w.Write(playerCount);
        // One byte, matching ReadByte in Read.
        w.Write(maxPlayers);
        w.Write(open);
        w.Write(isLocalClientInside);
        w.Write(visible);
        w.Write(Full);
        // A double, unlike the float serializeVersion written first, and read back with
        // ReadDouble.
        w.Write(version);
        w.Write(sessionIsBlocked);
        GameSessionUtil.WriteString(w, RoomType);
        w.Write(PlayersCount);
        w.Write(MaxPlayers);
        GameSessionUtil.WriteString(w, gameTrack);
        w.Write(goal0_lastCarId);
        w.Write(goal0_team);
        w.Write(goal1_lastCarId);
        w.Write(goal1_team);
        w.Write(goal2_lastCarId);
        w.Write(goal2_team);
        w.Write(goal3_lastCarId);
        w.Write(goal3_team);
        w.Write(GameTime);
        w.Write(BlueTeamScore);
        w.Write(RedTeamScore);
        w.Write(extraTimeAdded);
        GameSessionUtil.WriteString(w, gameMode);
        w.Write(gameIsPlaying);
        GameSessionUtil.WriteString(w, room_password);
        GameSessionUtil.WriteString(w, RedTeamName);
        GameSessionUtil.WriteString(w, BlueTeamName);
        GameSessionUtil.WriteString(w, Country);
    }
    /// <summary>
    /// Lists the same fields Write sends, in the same order, as one comma-separated line.
    /// </summary>
    public string WriteDebug() {
        string ret = string.Empty;
        ret += "serializeVersion == " + serializeVersion + ", ";
        ret += "name == " + name + ", ";
        ret += "playerCount == " + playerCount + ", ";
        ret += "maxPlayers == " + maxPlayers + ", ";
        ret += "open == " + open + ", ";
        ret += "isLocalClientInside == " + isLocalClientInside + ", ";
        ret += "visible == " + visible + ", ";
        ret += "Full == " + Full + ", ";
        ret += "version == " + version + ", ";
        ret += "sessionIsBlocked == " + sessionIsBlocked + ", ";
        ret += "RoomType == " + RoomType + ", ";
        ret += "PlayersCount == " + PlayersCount + ", ";
        ret += "MaxPlayers == " + MaxPlayers + ", ";
        ret += "gameTrack == " + gameTrack + ", ";
        ret += "goal0_lastCarId == " + goal0_lastCarId + ", ";
        ret += "goal0_team == " + goal0_team + ", ";
        ret += "goal1_lastCarId == " + goal1_lastCarId + ", ";
        ret += "goal1_team == " + goal1_team + ", ";
        ret += "goal2_lastCarId == " + goal2_lastCarId + ", ";
        ret += "goal2_team == " + goal2_team + ", ";
        ret += "goal3_lastCarId == " + goal3_lastCarId + ", ";
        ret += "goal3_team == " + goal3_team + ", ";
        ret += "GameTime == " + GameTime + ", ";
        ret += "BlueTeamScore == " + BlueTeamScore + ", ";
        ret += "RedTeamScore == " + RedTeamScore + ", ";
        ret += "extraTimeAdded == " + extraTimeAdded + ", ";
        ret += "gameMode == " + gameMode + ", ";
        ret += "gameIsPlaying == " + gameIsPlaying + ", ";
        ret += "room_password == " + room_password + ", ";
        ret += "RedTeamName == " + RedTeamName + ", ";
        ret += "BlueTeamName == " + BlueTeamName + ", ";
        ret += "Country == " + Country + ", ";
        return ret;
    }
    /// <summary>
    /// Reads in Write's order. The leading float lands in a local named version that shadows the
    /// field, so the double is stored through this.version.
    /// </summary>
    public void Read(BinaryReader r) {
        float version = r.ReadSingle();
        name = r.ReadString();
        playerCount = r.ReadInt32();
        maxPlayers = r.ReadByte();
        open = r.ReadBoolean();
        isLocalClientInside = r.ReadBoolean();
        visible = r.ReadBoolean();
        Full = r.ReadBoolean();
        this.version = r.ReadDouble();
        sessionIsBlocked = r.ReadBoolean();
        RoomType = r.ReadString();
        PlayersCount = r.ReadInt32();
        MaxPlayers = r.ReadInt32();
        gameTrack = r.ReadString();
        goal0_lastCarId = r.ReadInt32();
        goal0_team = r.ReadInt32();
        goal1_lastCarId = r.ReadInt32();
        goal1_team = r.ReadInt32();
        goal2_lastCarId = r.ReadInt32();
        goal2_team = r.ReadInt32();
        goal3_lastCarId = r.ReadInt32();
        goal3_team = r.ReadInt32();
        GameTime = r.ReadInt32();
        BlueTeamScore = r.ReadInt32();
        RedTeamScore = r.ReadInt32();
        extraTimeAdded = r.ReadInt32();
        gameMode = r.ReadString();
        gameIsPlaying = r.ReadBoolean();
        room_password = r.ReadString();
        RedTeamName = r.ReadString();
        BlueTeamName = r.ReadString();
        Country = r.ReadString();
        // Score and goal values are read only to move past them in the stream; both scores become
        // 0 and every goal slot -1, so a room read from a stream starts with no scores or goal
        // records.
        BlueTeamScore = 0;
        RedTeamScore = 0;
        goal0_lastCarId = -1;
        goal0_team = -1;
        goal1_lastCarId = -1;
        goal1_team = -1;
        goal2_lastCarId = -1;
        goal2_team = -1;
        goal3_lastCarId = -1;
        goal3_team = -1;

    }
    /// <summary>
    /// Applies each recognised key from prop to its field and records the field's previous value
    /// under the same key, so passing the result back restores the old state. For prop {GameTime:
    /// 120} with GameTime at -1, GameTime becomes 120 and the result is {GameTime: -1}. Keys
    /// matching no branch, including built-in ones such as name or open, are ignored and absent
    /// from the result.
    /// </summary>
    internal Hashtable SetPoperties(Hashtable prop)
    {
        Hashtable origReturn = new Hashtable();
        // foreach casts each key to string, so a non-string key throws InvalidCastException.
        foreach(string key in prop.Keys)
        {
            // A null value is logged and skipped, so that field keeps its value and the key is
            // left out of the returned table.
            if(prop[key] == null)
            {
                Debug.LogError("object of key " + key + " is null");
                continue;
            }
            // Each branch stores the old value before overwriting it. Casts unbox exactly, so an
            // int field given a long, or the double version given a float, throws
            // InvalidCastException and ends the loop with earlier keys already applied.
            if(key == "Full")
            {
                origReturn[key] = Full;
                Full = (bool)prop[key];
            }else
            if(key == "version")
            {
                origReturn[key] = version;
                version = (double)prop[key];
            }else
            if(key == "sessionIsBlocked")
            {
                origReturn[key] = sessionIsBlocked;
                sessionIsBlocked = (bool)prop[key];
            }else
            if(key == "RoomType")
            {
                origReturn[key] = RoomType;
                RoomType = (string)prop[key];
            }else
            if(key == "PlayersCount")
            {
                origReturn[key] = PlayersCount;
                PlayersCount = (int)prop[key];
            }else
            if(key == "MaxPlayers")
            {
                origReturn[key] = MaxPlayers;
                MaxPlayers = (int)prop[key];
            }else
            if(key == "gameTrack")
            {
                origReturn[key] = gameTrack;
                gameTrack = (string)prop[key];
            }else
            if(key == "goal0_lastCarId")
            {
                origReturn[key] = goal0_lastCarId;
                goal0_lastCarId = (int)prop[key];
            }else
            if(key == "goal0_team")
            {
                origReturn[key] = goal0_team;
                goal0_team = (int)prop[key];
            }else
            if(key == "goal1_lastCarId")
            {
                origReturn[key] = goal1_lastCarId;
                goal1_lastCarId = (int)prop[key];
            }else
            if(key == "goal1_team")
            {
                origReturn[key] = goal1_team;
                goal1_team = (int)prop[key];
            }else
            if(key == "goal2_lastCarId")
            {
                origReturn[key] = goal2_lastCarId;
                goal2_lastCarId = (int)prop[key];
            }else
            if(key == "goal2_team")
            {
                origReturn[key] = goal2_team;
                goal2_team = (int)prop[key];
            }else
            if(key == "goal3_lastCarId")
            {
                origReturn[key] = goal3_lastCarId;
                goal3_lastCarId = (int)prop[key];
            }else
            if(key == "goal3_team")
            {
                origReturn[key] = goal3_team;
                goal3_team = (int)prop[key];
            }else
            if(key == "GameTime")
            {
                origReturn[key] = GameTime;
                GameTime = (int)prop[key];
            }else
            if(key == "BlueTeamScore")
            {
                origReturn[key] = BlueTeamScore;
                BlueTeamScore = (int)prop[key];
            }else
            if(key == "RedTeamScore")
            {
                origReturn[key] = RedTeamScore;
                RedTeamScore = (int)prop[key];
            }else
            if(key == "extraTimeAdded")
            {
                origReturn[key] = extraTimeAdded;
                extraTimeAdded = (int)prop[key];
            }else
            if(key == "gameMode")
            {
                origReturn[key] = gameMode;
                gameMode = (string)prop[key];
            }else
            if(key == "gameIsPlaying")
            {
                origReturn[key] = gameIsPlaying;
                gameIsPlaying = (bool)prop[key];
            }else
            if(key == "room_password")
            {
                origReturn[key] = room_password;
                room_password = (string)prop[key];
            }else
            if(key == "RedTeamName")
            {
                origReturn[key] = RedTeamName;
                RedTeamName = (string)prop[key];
            }else
            if(key == "BlueTeamName")
            {
                origReturn[key] = BlueTeamName;
                BlueTeamName = (string)prop[key];
            }else
            if(key == "Country")
            {
                origReturn[key] = Country;
                Country = (string)prop[key];
            }else
            if(key == "RedPlayersCount")
            {
                origReturn[key] = RedPlayersCount;
                RedPlayersCount = (int)prop[key];
            }else
            if(key == "BluePlayersCount")
            {
                origReturn[key] = BluePlayersCount;
                BluePlayersCount = (int)prop[key];
            }
        }
        return origReturn;
    }

    /// <summary>
    /// Sums per-field sizes from GameSessionUtil in the same order as Write, with serializeVersion
    /// passed through the helper.
    /// </summary>
    internal int GetMemSize ()
    {
        int size = 0;
        size += GameSessionUtil.GetMemSize(serializeVersion);
        size += GameSessionUtil.GetMemSize(name);
        size += GameSessionUtil.GetMemSize(playerCount);
        size += GameSessionUtil.GetMemSize(maxPlayers);
        size += GameSessionUtil.GetMemSize(open);
        size += GameSessionUtil.GetMemSize(isLocalClientInside);
        size += GameSessionUtil.GetMemSize(visible);
        size += GameSessionUtil.GetMemSize(Full);
        size += GameSessionUtil.GetMemSize(version);
        size += GameSessionUtil.GetMemSize(sessionIsBlocked);
        size += GameSessionUtil.GetMemSize(RoomType);
        size += GameSessionUtil.GetMemSize(PlayersCount);
        size += GameSessionUtil.GetMemSize(MaxPlayers);
        size += GameSessionUtil.GetMemSize(gameTrack);
        size += GameSessionUtil.GetMemSize(goal0_lastCarId);
        size += GameSessionUtil.GetMemSize(goal0_team);
        size += GameSessionUtil.GetMemSize(goal1_lastCarId);
        size += GameSessionUtil.GetMemSize(goal1_team);
        size += GameSessionUtil.GetMemSize(goal2_lastCarId);
        size += GameSessionUtil.GetMemSize(goal2_team);
        size += GameSessionUtil.GetMemSize(goal3_lastCarId);
        size += GameSessionUtil.GetMemSize(goal3_team);
        size += GameSessionUtil.GetMemSize(GameTime);
        size += GameSessionUtil.GetMemSize(BlueTeamScore);
        size += GameSessionUtil.GetMemSize(RedTeamScore);
        size += GameSessionUtil.GetMemSize(extraTimeAdded);
        size += GameSessionUtil.GetMemSize(gameMode);
        size += GameSessionUtil.GetMemSize(gameIsPlaying);
        size += GameSessionUtil.GetMemSize(room_password);
        size += GameSessionUtil.GetMemSize(RedTeamName);
        size += GameSessionUtil.GetMemSize(BlueTeamName);
        size += GameSessionUtil.GetMemSize(Country);
        return size;
    }

    /// <summary>
    /// Takes name, counts, open, visible and the inside flag straight from RoomInfo, then each
    /// custom value by key through Get with a fallback. The fallbacks are false, 0 or null except
    /// GameTime, whose -1 matches the field initializer. RedPlayersCount and BluePlayersCount are
    /// not touched here.
    /// </summary>
    public void FillFrom (RoomInfo photonRoom) {
        name = photonRoom.name;
        playerCount = photonRoom.playerCount;
        maxPlayers = photonRoom.maxPlayers;
        open = photonRoom.open;
        isLocalClientInside = photonRoom.isLocalClientInside;
        visible = photonRoom.visible;
        Full = photonRoom.Get<bool> ("Full", fallback: false);
        version = photonRoom.Get<double> ("version", fallback: 0);
        sessionIsBlocked = photonRoom.Get<bool> ("sessionIsBlocked", fallback: false);
        RoomType = photonRoom.Get<string> ("RoomType", fallback: null);
        PlayersCount = photonRoom.Get<int> ("PlayersCount", fallback: 0);
        MaxPlayers = photonRoom.Get<int> ("MaxPlayers", fallback: 0);
        gameTrack = photonRoom.Get<string> ("gameTrack", fallback: null);
        goal0_lastCarId = photonRoom.Get<int> ("goal0_lastCarId", fallback: 0);
        goal0_team = photonRoom.Get<int> ("goal0_team", fallback: 0);
        goal1_lastCarId = photonRoom.Get<int> ("goal1_lastCarId", fallback: 0);
        goal1_team = photonRoom.Get<int> ("goal1_team", fallback: 0);
        goal2_lastCarId = photonRoom.Get<int> ("goal2_lastCarId", fallback: 0);
        goal2_team = photonRoom.Get<int> ("goal2_team", fallback: 0);
        goal3_lastCarId = photonRoom.Get<int> ("goal3_lastCarId", fallback: 0);
        goal3_team = photonRoom.Get<int> ("goal3_team", fallback: 0);
        GameTime = photonRoom.Get<int> ("GameTime", fallback: -1);
        BlueTeamScore = photonRoom.Get<int> ("BlueTeamScore", fallback: 0);
        RedTeamScore = photonRoom.Get<int> ("RedTeamScore", fallback: 0);
        extraTimeAdded = photonRoom.Get<int> ("extraTimeAdded", fallback: 0);
        gameMode = photonRoom.Get<string> ("gameMode", fallback: null);
        gameIsPlaying = photonRoom.Get<bool> ("gameIsPlaying", fallback: false);
        room_password = photonRoom.Get<string> ("room_password", fallback: null);
        RedTeamName = photonRoom.Get<string> ("RedTeamName", fallback: null);
        BlueTeamName = photonRoom.Get<string> ("BlueTeamName", fallback: null);
        Country = photonRoom.Get<string> ("Country", fallback: null);
    }
}
