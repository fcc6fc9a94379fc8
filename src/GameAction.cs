using System.Collections;
using System.IO;

/// <summary>
/// Base of the recorded session actions that a replay plays back. TimeStart and TimeEnd are session
/// times (GameSession.CurrentTime). The base record is TimeStart then TimeEnd, two floats; TypeId
/// is not part of it: whoever stores a list of actions writes each TypeId before the action's
/// record, and reads it first to know which action to create (as GameData does with its log).
/// </summary>
public class GameAction
{
    public int TypeId;
    public float TimeStart;
    public float TimeEnd;

    public virtual int GetMemSize()
    {
        return GameSessionUtil.GetMemSize(TimeStart) + GameSessionUtil.GetMemSize(TimeEnd);
    }

    public virtual void Write(BinaryWriter w)
    {
        w.Write(TimeStart);
        w.Write(TimeEnd);
    }

    public virtual string WriteDebug()
    {
        return GetType().Name + " TypeId " + TypeId + ", TimeStart " + TimeStart + ", TimeEnd " + TimeEnd + ", ";
    }

    public virtual void Read(BinaryReader r)
    {
        TimeStart = r.ReadSingle();
        TimeEnd = r.ReadSingle();
    }

    /// <summary>
    /// Shallow copy of the same action type.
    /// </summary>
    public virtual GameAction Copy()
    {
        return (GameAction)MemberwiseClone();
    }

    /// <summary>
    /// Run as a coroutine on the session when the action's time comes; by default it only starts the
    /// action going forward.
    /// </summary>
    public virtual IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        yield break;
    }

    /// <summary>
    /// Puts the action's effect in place; forward is false when playback goes backward over it.
    /// </summary>
    public virtual void Start(GameSession session, bool forward)
    {
    }

    /// <summary>
    /// Blends from this action towards the next one of its kind, t from 0 to 1.
    /// </summary>
    public virtual void Interpolate(GameSession session, bool forward, float t)
    {
    }

    public virtual void End(GameSession session, bool forward)
    {
    }
}
