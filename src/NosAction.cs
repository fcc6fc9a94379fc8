/*
 * Replay actions that turn a car's nos boost on (NosOnAction, type 9) and off (NosOffAction, type
 * 11) through session.switchNos. Each action is linked to its neighbours through Prev and Next,
 * and a Start is skipped when a neighbour already settles the state at the current time. NosOn
 * passes forward to switchNos, and NosOff passes !forward, so stepping backward over an off action
 * turns nos back on. The base Write and Read handle only the base fields, and each subclass writes
 * or reads CarId after them.
 */
using UnityEngine;
using System.IO;
using System.Collections;
public class NosAction : GameAction
{
    internal int CarId;
    internal NosAction Prev, Next;

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

    }
    public override string WriteDebug ()
    {
        string txt = base.WriteDebug ();
        return txt + System.Environment.NewLine;
    }
    public override void Read(BinaryReader r)
    {
        base.Read(r);
    }

    /// <summary>
    /// CarId is counted here in the base size, while the subclasses are the ones that serialize it.
    /// </summary>
    public override int GetMemSize()
    {
        int size = base.GetMemSize ();
        size += GameSessionUtil.GetMemSize (CarId);
        return size;
    }
}

public class NosOnAction : NosAction
{

    public NosOnAction()
    {
        TypeId = 9;

    }
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
    }
    public override string WriteDebug ()
    {
        string txt = base.WriteDebug ();
        return txt + System.Environment.NewLine;
    }


    public override void Read(BinaryReader r)
    {
        base.Read(r);
        CarId=r.ReadInt32();
    }
    NetworkRigidbody car;
    public override GameAction Copy()
    {
        return new NosOnAction()
        {
            TimeStart=TimeStart,
            TimeEnd=TimeEnd,
            TypeId=TypeId,
            CarId=CarId
        };
    }
    public override IEnumerator Apply(GameSession session, bool invokedByUser)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        // Skipped when the next nos action has already ended before the current time, since that
        // later action sets the state. For example, seeking forward to 50 with Next.TimeEnd 40
        // changes nothing here.
        if(forward && Next!=null && Next.TimeEnd<session.CurrentTime)
        {
            return;
        }
        // Backward mirror: skipped when the previous action starts after the current time.
        if (!forward && Prev!=null && Prev.TimeStart > session.CurrentTime)
        {
            return ;
        }
        // The car is found by session id once and then cached.
        if (car == null)
        {
            car = session.cars.Find(x => x.sessionId == CarId);
        }

        if (car == null)
        {
            Debug.LogError("Can not find car " + CarId +" of session "+session.name);
            return ;
        }
        session.switchNos(car,forward);
    }

}

public class NosOffAction : NosAction
{

    public NosOffAction()
    {
        TypeId = 11;

    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
    }
    public override string WriteDebug ()
    {
        string txt = base.WriteDebug ();
        return txt + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        CarId=r.ReadInt32();
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (forward && Next!=null && Next.TimeEnd < session.CurrentTime)
        {
            return;
        }
        if (!forward && Prev!=null && Prev.TimeStart > session.CurrentTime)
        {
            return;
        }

        if (car == null)
        {
            car = session.cars.Find(x => x.sessionId == CarId);
        }

        if (car == null)
        {
            Debug.LogError("Can not find car " + CarId);
            return;
        }
        // Inverted on purpose: playing forward through an off action turns nos off, and playing
        // backward turns it on.
        session.switchNos(car,!forward);
    }

    NetworkRigidbody car;
}
