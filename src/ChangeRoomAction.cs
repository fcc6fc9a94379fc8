/*
 * Records a change to the room's property table and replays it through session.room.SetPoperties.
 * The table returned by that call is kept, so a backward Start can hand it back. Serialization is
 * delegated to the HashtableExt extensions. Apply does nothing during replays.
 */
using Hashtable = ExitGames.Client.Photon.Hashtable;
using System.Collections;
using System.IO;
using System;

public class ChangeRoomAction : GameAction
{
    internal Hashtable prop;
    /// <summary>
    /// Filled by a forward Start with what SetPoperties returns, and passed back by a backward
    /// Start.
    /// </summary>
    internal Hashtable oldProp;

    public ChangeRoomAction()
    {
        TypeId = (int)GameActions.ROOM_CHANGED;
    }

    public override int GetMemSize()
    {
        int mem = base.GetMemSize();
        // A missing table is created here and counted as empty, which adds only its 4-byte count.
        if (prop == null)
            prop = new Hashtable();
        mem += prop.GetMemSize();
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        prop.Write(w);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += prop.WriteDebug();
        s += Environment.NewLine;
        return s;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        // A fresh table is read every time, replacing any earlier one rather than merging into it.
        prop = new Hashtable();
        prop.Read(r);
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        if (session.IsReplay)
            yield break;
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (forward)
        {
            oldProp = session.room.SetPoperties(prop);
        }
        else
        {
            session.room.SetPoperties(oldProp);
        }
    }

    public override GameAction Copy()
    {
        // The copy gets its own table through HashtableExt.Copy; oldProp is not carried over.
        return new ChangeRoomAction() { TimeStart = TimeStart, TimeEnd = TimeEnd, TypeId = TypeId, prop = prop.Copy() };
    }
}
