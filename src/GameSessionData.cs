using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A recorded match (or the part of it a goal replay shows) that can be saved and played back: the
/// scene, the kind of game, the room and the actions in time order. Each action is stored as its
/// TypeId then its own record; reading creates the action class that has that TypeId.
/// </summary>
public class GameSessionData
{
    float serializeVersion = 0.1f;
    public string scene = string.Empty;
    public GameSession.GameType gameType;
    public GameSession.Mode mode;
    public GameSessionRoom room = new GameSessionRoom();
    public List<GameAction> actions = new List<GameAction>();

    static Dictionary<int, Type> actionTypes;

    /// <summary>
    /// Actions that set up the match (players, cars, balls, room changes) are kept whatever their
    /// time, so a replay of a window still has everything it shows.
    /// </summary>
    static readonly int[] setupTypes = { (int)GameActions.ADD_PLAYERS, (int)GameActions.CREATE_BALL, (int)GameActions.ROOM_CHANGED, (int)GameActions.CREATE_CAR, 15 };

    public GameSessionData()
    {
    }

    /// <summary>
    /// The session's play from the time from on. Of the chained actions before it (states, boosts)
    /// only the latest of each chain is kept, so cars and ball start where they were; other earlier
    /// events are left out.
    /// </summary>
    public GameSessionData(GameSession session, float from)
    {
        scene = Application.loadedLevelName;
        gameType = session.gameType;
        mode = session.mode;
        room = session.room.Copy();
        List<GameAction> all = new List<GameAction>(session.history);
        all.AddRange(session.actions);
        Dictionary<string, GameAction> lastBefore = new Dictionary<string, GameAction>();
        List<GameAction> kept = new List<GameAction>();
        foreach (GameAction a in all)
        {
            if (a.TimeStart >= from || Array.IndexOf(setupTypes, a.TypeId) >= 0)
            {
                kept.Add(a);
                continue;
            }
            string chain = ChainKey(a);
            if (chain != null)
                lastBefore[chain] = a;
        }
        kept.AddRange(lastBefore.Values);
        kept.Sort((x, y) => x.TimeStart.CompareTo(y.TimeStart));
        foreach (GameAction a in kept)
            actions.Add(a.Copy());
    }

    static string ChainKey(GameAction a)
    {
        System.Reflection.FieldInfo prev = a.GetType().GetField("Prev", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        if (prev == null)
            return null;
        System.Reflection.FieldInfo car = prev.DeclaringType.GetField("CarId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        return prev.DeclaringType.Name + (car != null ? ":" + car.GetValue(a) : string.Empty);
    }

    /// <summary>
    /// Gives the session this match: its room and kind, and copies of the actions, chained, waiting
    /// in time order.
    /// </summary>
    public void SetTo(GameSession session)
    {
        session.gameType = gameType;
        session.mode = mode;
        session.room = room.Copy();
        session.actions.Clear();
        session.history.Clear();
        List<GameAction> sorted = new List<GameAction>(actions);
        sorted.Sort((x, y) => x.TimeStart.CompareTo(y.TimeStart));
        List<GameAction> linked = new List<GameAction>();
        foreach (GameAction a in sorted)
        {
            GameAction copy = a.Copy();
            copy.TypeId = a.TypeId;
            GameSession.LinkToPrevious(copy, linked);
            linked.Add(copy);
            session.actions.AddLast(copy);
        }
        session.Snapshot = this;
    }

    public void Write(BinaryWriter w)
    {
        w.Write(serializeVersion);
        GameSessionUtil.WriteString(w, scene);
        w.Write((int)gameType);
        w.Write((int)mode);
        room.Write(w);
        w.Write(actions.Count);
        foreach (GameAction a in actions)
        {
            w.Write(a.TypeId);
            a.Write(w);
        }
    }

    public void Read(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        {
            Read(new BinaryReader(ms));
        }
    }

    public void Read(BinaryReader r)
    {
        float version = r.ReadSingle();
        scene = r.ReadString();
        gameType = (GameSession.GameType)r.ReadInt32();
        mode = (GameSession.Mode)r.ReadInt32();
        room = new GameSessionRoom();
        room.Read(r);
        int count = r.ReadInt32();
        if (count < 0)
            throw new InvalidDataException("Invalid actions count " + count);
        actions = new List<GameAction>(count);
        for (int i = 0; i < count; i++)
        {
            int typeId = r.ReadInt32();
            GameAction a = CreateAction(typeId);
            a.Read(r);
            actions.Add(a);
        }
    }

    /// <summary>
    /// The action class of a TypeId: every GameAction class of the game whose constructor sets that
    /// id. A record with no known id cannot be skipped (records carry no length), so it ends the read.
    /// </summary>
    public static GameAction CreateAction(int typeId)
    {
        if (actionTypes == null)
        {
            Dictionary<int, Type> found = new Dictionary<int, Type>();
            foreach (Type t in typeof(GameAction).Assembly.GetTypes())
            {
                if (t.IsAbstract || !typeof(GameAction).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                GameAction sample = (GameAction)Activator.CreateInstance(t);
                if (sample.TypeId != 0 && !found.ContainsKey(sample.TypeId))
                    found[sample.TypeId] = t;
            }
            actionTypes = found;
        }
        Type type;
        if (!actionTypes.TryGetValue(typeId, out type))
            throw new InvalidDataException("Unknown action type " + typeId);
        GameAction action = (GameAction)Activator.CreateInstance(type);
        action.TypeId = typeId;
        return action;
    }
}
