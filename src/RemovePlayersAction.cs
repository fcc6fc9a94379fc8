/*
 * Replay action (type 15) that removes the listed player ids from the session. It is serialized as
 * a count followed by one int per id. A forward Start takes each found player out of the player,
 * team and watcher lists and keeps the object in removed at the same index. A backward Start adds
 * those objects back to playerList and to the list that matches their team. Both directions end by
 * updating the team rank.
 */
using System;
using System.Collections;
using System.IO;

public class RemovePlayersAction:GameAction
{

    public RemovePlayersAction()
    {
        TypeId = 15;

    }

    internal int[] players;
    // The players a forward Start removed, by index in players, for a backward Start to restore.
    GameSessionPlayer[] removed;
    public override int GetMemSize()
    {
        int size = base.GetMemSize ();
        // 4 bytes for the count plus 4 per id, matching Write.
        size += 4;
        if (players != null)
        {
            size += players.Length * 4;
        }
        return size;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // A null array and an empty one are both written as count 0, and Read turns a count of 0
        // back into null.
        if (players == null || players.Length == 0)
        {
            w.Write(0);
            return;
        }
        w.Write(players.Length);
        for (int n = 0; n < players.Length; n++)
        {
            w.Write(players[n]);
        }
    }

    public override string WriteDebug ()
    {
        string txt = base.WriteDebug ();
        return txt + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        int incomingPlayersCount = r.ReadInt32();
        players = incomingPlayersCount > 0 ? new int[incomingPlayersCount] : null;
        for (int n = 0; n < incomingPlayersCount; n++)
        {
            players[n] = r.ReadInt32();
        }
    }

    public override GameAction Copy()
    {
        RemovePlayersAction action = new RemovePlayersAction();
        action.TimeStart = TimeStart;
        action.TimeEnd = TimeEnd;
        action.TypeId = TypeId;
        // The copy gets its own array of ids, but not the removed players, so a backward Start on
        // it restores nobody until it has run forward.
        if (players != null && players.Length > 0)
        {
            action.players = new int[players.Length];
            for (int n = 0; n < players.Length; n++)
            {
                action.players[n] = players[n];
            }
        }
        return action;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser=false)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (players == null || players.Length == 0)
        {
            return;
        }
        // Allocated once, sized to players. A backward Start before any forward one finds only
        // null entries, which are logged and skipped.
        if (removed == null)
        {
            removed = new GameSessionPlayer[players.Length];
        }
        // Ids not found in playerList (forward) or not removed before (backward) are logged and skipped.
        for (int n = 0; n < players.Length; n++)
        {
            GameSessionPlayer player = forward ? session.playerList.Find(x => x.id == players[n]) : removed[n];
            if (player == null)
            {
                UnityEngine.Debug.LogError("Can not find player " + players[n]);
                continue;
            }

            // Forward removes the player from every list. Backward adds the player back to playerList
            // and to the team list that matches player.team.
            if (forward)
            {
                removed[n] = player;
                session.playerList.Remove(player);
                session.blueTeam.Remove(player);
                session.redTeam.Remove(player);
                session.watchers.Remove(player);
            }
            else
            {
                // A player whose team is Blue, Red or None also goes back to the matching list;
                // any other team value is restored to playerList only.
                session.playerList.Add(player);
                if (player.team == FootballTeam.Blue)
                {
                    session.blueTeam.Add(player);
                }
                else if (player.team == FootballTeam.Red)
                {
                    session.redTeam.Add(player);
                }
                else if(player.team == FootballTeam.None)
                {
                    session.watchers.Add(player);
                }
            }
        }
        session.updateTeamRank();
    }
}
