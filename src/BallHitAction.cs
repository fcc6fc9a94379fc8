/*
 * Records a car touching the ball, storing the car's session id and the ball velocity right after
 * the touch, and replays it by setting that velocity on the session ball. Start also recolors the
 * ball's glow, team name labels and wind effect according to the touching car's team. It then
 * updates the car's hit counters and the owner's last hit time and position, and in replays points
 * the replay camera at the ball. A hit is dropped when the clock is more than 2 past the action
 * window in the playback direction.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class BallHitAction : GameAction
{

    /// <summary>
    /// Matched against NetworkRigidbody.sessionId in session.cars to find the car that hit the
    /// ball.
    /// </summary>
    public int CarId;
    public Vector3 Vel; // Velocity of the ball after the hit

    public BallHitAction()
    {
        TypeId = (int)GameActions.BALL_HIT;
    }

    #region implementation
    public override int GetMemSize()
    {
        // Counts the same fields that Write emits: base, car id, then velocity.
        int mem = base.GetMemSize();
        mem += GameSessionUtil.GetMemSize(CarId);
        mem += GameSessionUtil.GetMemSize(Vel);
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // The order is car id, then velocity, and Read must follow the same order.
        w.Write(CarId);
        GameSessionUtil.Write(w, Vel);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "CarId " + CarId + ", Vel " + Vel;
        s += Environment.NewLine;
        return s;
    }
    public override void Read(BinaryReader r)
    {
        base.Read(r);
        CarId = r.ReadInt32();
        Vel = GameSessionUtil.ReadVector(r);
    }

    public override GameAction Copy()
    {
        return new BallHitAction() { TimeStart = TimeStart, TimeEnd = TimeEnd, TypeId = this.TypeId, CarId = CarId, Vel = Vel };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        // A hit is instantaneous, so Apply completes in the same frame.
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        // Late hits are dropped. Moving forward with TimeEnd 8, a clock at 10.5 is past 10 and the
        // hit is skipped, while 9.9 still applies. Backward mirrors this with TimeStart - 2.
        if (forward && session.CurrentTime > TimeEnd + 2f)
            return;
        if (!forward && session.CurrentTime < TimeStart - 2f)
            return;

        if (session.myBall != null)
        {
            session.myBall.rigidbody.velocity = Vel;
            // A running countdown is not restarted; it is set back to 4 only once it has reached
            // zero.
            if (session.myBall.showSpeedFor <= 0f)
            {
                session.myBall.showSpeedFor = 4f;
            }
        }

        NetworkRigidbody car = session.cars.Find(x => x.sessionId == CarId);
        if (car != null && session.myBall != null)
        {
            // A car without an owner keeps the ball's current colors but still has its hit
            // counters updated below.
            if (car.owner == null)
            {
                Debug.LogError("car owner is null for " + car.sessionId + " of session " + session.name);
            }
            else if (car.owner.team == FootballTeam.Red)
            {
                session.myBall.glow.material.color = session.myBall.glowColorRed;
                session.myBall.teamName1.color = session.myBall.teamColorRed;
                session.myBall.teamName2.color = session.myBall.teamColorRed;
                session.myBall.ChangeWindColor(session.myBall.teamColorRed);
                session.myBall.backToNormal();
            }
            else if (car.owner.team == FootballTeam.Blue)
            {
                session.myBall.glow.material.color = session.myBall.glowColorBlue;
                session.myBall.teamName1.color = session.myBall.teamColorBlue;
                session.myBall.teamName2.color = session.myBall.teamColorBlue;
                session.myBall.ChangeWindColor(session.myBall.teamColorBlue);
                session.myBall.backToNormal();
            }
            else
            {
                session.myBall.glow.material.color = session.myBall.glowColorGreen;
                session.myBall.teamName1.color = session.myBall.teamColorGreen;
                session.myBall.teamName2.color = session.myBall.teamColorGreen;
                session.myBall.ChangeWindColor(session.myBall.teamColorGreen);
            }


            // Counted only when both the car and the ball exist. An airborne car, judged by
            // carControl.grounded, also adds to the aerial count.
            car.hitBallCount++;
            if (car.carControl == null)
            {
                Debug.LogError("car control is null");
            }
            else
            {
                if (!car.carControl.grounded)
                {
                    car.aerialHitBallCount++;
                }
            }
            // AI reacts only in live play, not while a replay drives the cars.
            if (!session.IsReplay && car.ai != null)
            {
                car.ai.OnBallHit();
            }
        }

        // Runs even without a ball, so the owner's hit time is still recorded. The hit position is
        // stored only when a ball exists.
        if (car == null)
        {
            Debug.LogError("car is null");
        }
        else
        {
            if (car.owner == null)
            {
                Debug.LogError("owner is null");
            }
            else
            {
                car.owner.lastBallHitTime = TimeStart;
                if (session.myBall != null)
                {
                    car.owner.lastBallHitPos = session.myBall.transform.position;
                }
            }
        }

        if (session.IsReplay)
        {
            // The camera is retargeted only when this hit is not older than the session's last
            // recorded hit time.
            if (car != null && TimeStart >= session.lastBallHitTime)
            {
                if (session.replayCamera != null && session.myBall != null)
                {
                    session.replayCamera.target = session.myBall.transform;
                }
            }
        }
    }
    #endregion //implementation
}
