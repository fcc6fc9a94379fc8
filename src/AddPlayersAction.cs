/*
 * Records a batch of session players as one replayable action. It serializes them as a count
 * followed by each player's own encoding and reads them back in that order. Start adds them to, or
 * removes them from, the session's player, team and watcher lists. Apply runs Start forward once
 * and finishes in the same frame. GetPlayersArray builds the id array on its first successful call
 * and keeps returning that array afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

// Adds players to the specified session.
public class AddPlayersAction : GameAction
{

    /// <summary>
    /// Null and empty both serialize as a zero count. Read leaves this field untouched when the
    /// stored count is zero, so a freshly constructed instance keeps null.
    /// </summary>
    public GameSessionPlayer[] players;

    /// <summary>
    /// Set once by GetPlayersArray and then returned as is. Reassigning players afterwards does not
    /// refresh it, and Copy does not carry it over.
    /// </summary>
    private int[] cachedArray = null;

    public AddPlayersAction()
    {
        TypeId = (int)GameActions.ADD_PLAYERS;
    }

    #region implementation
    public override int GetMemSize()
    {
        // The size is the base size, a 4-byte count slot, then each player's own size. For
        // example, two players of 20 bytes each add 4 + 40 = 44 bytes to the base.
        int mem = base.GetMemSize();
        mem += 4; // players != null 
        if (players != null)
        {
            for (int i = 0; i < players.Length; i++)
            {
                GameSessionPlayer player = players[i];
                mem += player.GetMemSize();
            }
        }
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Null and empty are written identically as a single int 0, so Read cannot tell them
        // apart.
        if (players == null || players.Length == 0)
        {
            w.Write(0);
            return;
        }
        // The count precedes the players so that Read knows how many to decode.
        w.Write(players.Length);
        for (int i = 0; i < players.Length; i++)
        {
            GameSessionPlayer player = players[i];
            player.Write(w);
        }
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        if (players == null || players.Length == 0)
        {
            s += "players are empty";
            return s;
        }
        s += "players count is " + players.Length;
        for (int i = 0; i < players.Length; i++)
        {
            s += Environment.NewLine;
            s += "     " + players[i].WriteDebug();
        }
        s += Environment.NewLine;
        return s;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        // A count of zero means there are no players, and the field is left as it was.
        int count = r.ReadInt32();
        if (count == 0)
            return;
        // A negative count can only come from corrupt or mismatched data, so it is rejected before
        // any player is read.
        if (count < 0)
            throw new InvalidDataException("Invalid players count " + count);
        List<GameSessionPlayer> readPlayers = new List<GameSessionPlayer>();
        for (int i = 0; i < count; i++)
        {
            GameSessionPlayer p = new GameSessionPlayer();
            p.Read(r);
            readPlayers.Add(p);
        }
        players = readPlayers.ToArray();
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        // Players join at once, with no interpolation over time.
        Start(session, true);
        yield break;
    }


    public override void Start(GameSession session, bool forward)
    {
        DoAdd(players, session, forward);
    }

    /// <summary>
    /// Forward adds each player to playerList and to its team or watcher list; backward removes
    /// them from playerList, both team lists and the watcher list.
    /// </summary>
    public static void DoAdd(GameSessionPlayer[] players, GameSession session, bool forward)
    {
        if (players == null)
            return;

        for (int i = 0; i < players.Length; i++)
        {
            GameSessionPlayer player = players[i];
            if (forward)
            {
                // A player whose id is already listed is skipped with an error, so applying the
                // same action twice does not create duplicate entries.
                if (session.playerList.Find(x => x.id == player.id) != null)
                {
                    Debug.LogError("Player with id " + player.id + " is already added");
                    continue;
                }

                session.playerList.Add(player);
                // A team value other than Blue, Red or NoneTeam still lands in playerList but in
                // no team or watcher list.
                if (player.team == FootballTeam.Blue)
                {
                    session.blueTeam.Add(player);
                }
                else if (player.team == FootballTeam.Red)
                {
                    session.redTeam.Add(player);
                }
                else if (player.team == FootballTeam.NoneTeam) // watcher
                {
                    session.watchers.Add(player);
                }

            }
            else
            {
                // Backward removal ignores the player's team and tries all four lists, so it works
                // whichever list the player was placed in.
                session.playerList.Remove(player);
                session.blueTeam.Remove(player);
                session.redTeam.Remove(player);
                session.watchers.Remove(player);

            }
        }

        // Ranks are recomputed once per batch, in either direction; a null players array returns
        // before this point.
        session.updateTeamRank();
    }

    public override GameAction Copy()
    {
        AddPlayersAction copy = new AddPlayersAction();
        copy.TimeStart = TimeStart;
        copy.TimeEnd = TimeEnd;
        copy.TypeId = TypeId;
        // An empty array becomes null in the copy, which Write treats the same way as empty.
        if (players != null && players.Length > 0)
        {
            copy.players = new GameSessionPlayer[players.Length];
            for (int i = 0; i < copy.players.Length; i++)
            {
                // Each entry holds what the player's own Copy returns, not the original object.
                copy.players[i] = players[i].Copy();
            }
        }
        return copy;
    }

    internal int[] GetPlayersArray()
    {
        // A non-null cache is returned without looking at players again. A null players array is
        // not cached, so a later assignment is still picked up.
        if (cachedArray != null)
            return cachedArray;
        if (players == null)
            return null;
        // Ids keep the player order; for example, players with ids 7 and 3 give {7, 3}.
        int[] ret = new int[players.Length];
        for (int i = 0; i < players.Length; i++)
        {
            ret[i] = players[i].id;
        }
        cachedArray = ret;
        return ret;
    }

    internal GameSessionPlayer GetPlayer(int id)
    {
        // Returns null when no player has the id, or when there are no players.
        return players == null ? null : Array.Find(players, x => x.id == id);
    }
    #endregion //implementation
}
