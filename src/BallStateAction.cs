/*
 * Stores one sample of the ball's position, rotation and wind flag, linked to neighboring samples
 * through Next and Prev, and moves the session ball along the path between samples. When both
 * neighbors exist, Start places the ball and computes rangeInv from the gap to Next. Apply then
 * calls Interpolate every frame while the clock lies between this sample and the next, using the
 * rangeInv that Start set. Gaps over one second are treated as jumps, not motion.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class BallStateAction : GameAction
{

    internal Vector3 Position;
    internal Quaternion Rotation;
    internal bool WindActive;

    /// <summary>
    /// Set from outside this class. A missing neighbor makes Start place the ball directly, without
    /// interpolating.
    /// </summary>
    internal BallStateAction Next;
    internal BallStateAction Prev;
    /// <summary>
    /// Holds 1 divided by the gap to Next, clamped to 0.1–1. Only Start's interpolating branch
    /// writes it, and Apply reads it.
    /// </summary>
    float rangeInv;

    public BallStateAction()
    {
        TypeId = (int)GameActions.BALL_STATE;
    }

    #region implementation
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        GameSessionUtil.Write(w, Position);
        // The rotation is packed into one 4-byte int, which GetMemSize counts as a fixed 4.
        var rot = DataCompressor.Compress(Rotation);
        w.Write(rot);
        w.Write(WindActive);
    }


    public override string WriteDebug()
    {
        string s = base.WriteDebug();

        s += Environment.NewLine;

        return s;

    }


    public override void Read(BinaryReader r)
    {
        base.Read(r);
        // Read order matches Write: position, packed rotation, then the wind flag.
        Position = GameSessionUtil.ReadVector(r);
        var rot = r.ReadInt32();
        Rotation = DataCompressor.DecompressQuaternion(rot);
        WindActive = r.ReadBoolean();
    }

    public override int GetMemSize()
    {
        int mem = base.GetMemSize();
        mem += GameSessionUtil.GetMemSize(Position);
        mem += 4; //rotation
        mem += GameSessionUtil.GetMemSize(WindActive);
        return mem;
    }

    public override GameAction Copy()
    {
        // The neighbor links and rangeInv are not copied, so a copy starts unlinked; TypeId comes
        // from the constructor.
        return new BallStateAction() { TimeStart = TimeStart, TimeEnd = TimeEnd, Position = Position, Rotation = Rotation, WindActive = WindActive };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        if (Next == null)
        {
            // No interpolation just set the ball until the end of action
            session.myBall.transform.position = Position;
        }
        else
        {
            // The loop ends as soon as the clock leaves the span from TimeStart to Next.TimeStart,
            // including when playback jumps back before this sample.
            while (session.CurrentTime <= Next.TimeStart && session.CurrentTime >= this.TimeStart)
            {
                // t is the fraction of the gap that has elapsed. With TimeStart 5, Next at 5.4,
                // rangeInv 2.5 and the clock at 5.2, t = 0.2 × 2.5 = 0.5.
                float t = (session.CurrentTime - this.TimeStart) * rangeInv;
                Interpolate(session, true, t);
                yield return null;
            }
        }

    }

    public override void Start(GameSession session, bool forward)
    {

        // Skips a stale sample. Going forward, if the next sample has already ended by the current
        // clock, this one is outdated; going backward, Prev is checked the same way.
        if (forward && Next != null && Next.TimeEnd < session.CurrentTime)
            return;
        if (!forward && Prev != null && Prev.TimeStart > session.CurrentTime)
            return;


        if (session.myBall == null)
        {
            Debug.LogError("No ball in session ");
            return;
        }
        if (Next == null || Prev == null)
        {
            // do not interpolate with null states
            session.myBall.transform.position = Position;
            session.myBall.transform.rotation = Rotation;
            // Velocities are zeroed so that physics does not carry the ball away from the placed
            // pose.
            session.myBall.rigidbody.velocity = Vector3.zero;
            session.myBall.rigidbody.angularVelocity = Vector3.zero;
        }
        else
        {
            Vector3 vel = Vector3.zero;

            // The gap is clamped: a gap of 0.05 gives a range of 0.1, and a gap of 3 gives 1.
            float range = Mathf.Clamp(Next.TimeStart - TimeStart, 0.1f, 1f);
            rangeInv = 1f / range;
            Vector3 dif = Next.Position - Position;
            // The speed is estimated from the displacement; moving 6 units over a 0.5 gap gives
            // 12.
            vel = dif / range;
            // Over one second the samples count as a jump, so the ball is stopped and the label
            // shows 0.
            if (Next.TimeStart - TimeStart > 1f)
            {
                session.myBall.rigidbody.velocity = Vector3.zero;
                session.myBall.rigidbody.angularVelocity = Vector3.zero;
                vel = Vector3.zero;
            }

            // Truncated toward zero, so 12.9 shows as 12.
            int speed = (int)(vel.magnitude);
            session.myBall.ShowLabel(speed);

            // Only the position is set here; rotation follows from Interpolate.
            session.myBall.transform.position = Position;
            // The wind effect is switched only in replays, and only when its current state differs
            // from the sample.
            if (session.IsReplay || GameManager.IsFullReplay)
            {
                if (WindActive && !session.myBall.Wind.activeSelf)
                {
                    session.myBall.Wind.SetActive(true);
                }
                else if (!WindActive && session.myBall.Wind.activeSelf)
                {
                    session.myBall.Wind.SetActive(false);
                }
            }
        }

    }

    public override void Interpolate(GameSession session, bool forward, float t)
    {
        if (Next == null)
            return;

        if (session.myBall == null)
            return;

        // Uses the same one-second threshold as Start, so across such a gap the ball is held at
        // this sample instead of sliding.
        if (Next.TimeStart - TimeStart > 1f)
        {
            session.myBall.transform.position = Position;
            session.myBall.transform.rotation = Rotation;
            session.myBall.rigidbody.velocity = Vector3.zero;
            session.myBall.rigidbody.angularVelocity = Vector3.zero;
            return;
        }

        session.myBall.transform.position = Vector3.Lerp(Position, Next.Position, t);
        session.myBall.transform.rotation = Quaternion.Lerp(Rotation, Next.Rotation, t);

    }

    #endregion implementation
}
