/*
 * Stores one sample of a car's pose and driver inputs, linked to neighboring samples through Prev
 * and Next, and drives the matching session car with them. Start finds the car by CarId, caching
 * its NetworkRigidbody and CarControl, and then places it. Apply blends pose and inputs toward
 * Next each frame while the clock is between the two samples, then waits for a fixed update and
 * calls End. Apply freezes the car over gaps longer than one second; Start and Interpolate treat
 * gaps over half a second as jumps.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class CarStateAction : GameAction
{
    internal int CarId;
    internal Vector3 Position;
    internal Quaternion Rotation;
    internal float MotorInput = 0f;
    internal float SteerInput = 0f;
    internal float BrakeInput = 0f;
    internal float HandbrakeInput = 0f;

    internal CarStateAction Prev;
    internal CarStateAction Next;

    /// <summary>
    /// Found lazily in session.cars by CarId and then kept. A copy starts without it.
    /// </summary>
    internal NetworkRigidbody rigid;
    /// <summary>
    /// Taken from the car object on first use. While it is null, input writes are skipped.
    /// </summary>
    CarControl carControl;
    public CarStateAction()
    {
        TypeId = (int)GameActions.CAR_STATE;
    }

    #region implementation
    public override int GetMemSize()
    {
        // A fixed layout: base, car id and position, then 4 bytes of packed rotation and 4 bytes
        // holding all four inputs.
        int mem = base.GetMemSize();
        mem += GameSessionUtil.GetMemSize(CarId);
        mem += GameSessionUtil.GetMemSize(Position);
        mem += 4; //rotation
        mem += 4; //motor,steer, brake, handbrake
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
        GameSessionUtil.Write(w, Position);
        var rot = DataCompressor.Compress(Rotation);
        w.Write(rot);
        // Steer goes through CompressS and comes back through DecompressSFloat, while the other
        // three inputs use Compress and DecompressFloat. Each pair must stay matched.
        byte motor = DataCompressor.Compress(MotorInput);
        byte steer = DataCompressor.CompressS(SteerInput);
        byte brake = DataCompressor.Compress(BrakeInput);
        byte handbrake = DataCompressor.Compress(HandbrakeInput);
        // Four one-byte inputs are packed into a single int, and Read splits them back with
        // DecodeFromInt in the same motor, steer, brake, handbrake order.
        int data = DataCompressor.MakeInt(motor, steer, brake, handbrake);
        w.Write(data);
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
        CarId = r.ReadInt32();
        Position = GameSessionUtil.ReadVector(r);
        var rot = r.ReadInt32();
        Rotation = DataCompressor.DecompressQuaternion(rot);
        int data = r.ReadInt32();
        byte motor = 0, steer = 0, brake = 0, handbrake = 0;
        DataCompressor.DecodeFromInt(data, ref motor,ref steer,ref brake, ref handbrake);
        MotorInput = DataCompressor.DecompressFloat(motor);
        SteerInput = DataCompressor.DecompressSFloat(steer);
        BrakeInput = DataCompressor.DecompressFloat(brake);
        HandbrakeInput = DataCompressor.DecompressFloat(handbrake);
    }

    public override GameAction Copy()
    {
        // TypeId comes from the constructor; the links, rigid and carControl are left unset.
        return new CarStateAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            CarId = CarId,
            Position = Position,
            Rotation = Rotation,
            MotorInput = MotorInput,
            SteerInput = SteerInput,
            BrakeInput = BrakeInput,
            HandbrakeInput = HandbrakeInput,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        // There is nothing to blend for the last sample or an unresolved car, but Apply still
        // waits for a fixed update and calls End.
        if (Next == null || rigid == null)
        {
        }
        else
        {
            // A gap over one second moves the car straight to Next's pose and freezes it, so
            // physics does not move it during the wait.
            if (Next.TimeStart > TimeStart + 1f)
            {
                rigid.rigidbody.position = Next.Position;
                rigid.rigidbody.rotation = Next.Rotation;
                rigid.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
            else
            {
                // A normal gap releases the constraints, undoing any earlier freeze.
                rigid.rigidbody.constraints = RigidbodyConstraints.None;
                // Unlike the ball, this range is not clamped. A gap of 0.25 gives rangeInv 4, so a
                // clock 0.1 past TimeStart gives t = 0.4.
                float range = Next.TimeStart - TimeStart;
                float rangeInv = 1f / range;
                while (session.CurrentTime <= Next.TimeStart && session.CurrentTime >= this.TimeStart)
                {
                    float t = (session.CurrentTime - this.TimeStart) * rangeInv;
                    Interpolate(session, true, t);
                    yield return null;
                }
            }
        }

        // End runs after the next physics step and resolves the car and its control again if Start
        // could not.
        yield return new WaitForFixedUpdate();
        End(session, true);
    }

    public override void Start(GameSession session, bool forward)
    {
        // Uses the same staleness rule as the ball: going forward, this sample is skipped when
        // Next has already ended.
        if (forward && Next != null && Next.TimeEnd < session.CurrentTime)
            return;
        if (!forward && Prev != null && Prev.TimeStart > session.CurrentTime)
            return;

        if (rigid == null)
        {
            rigid = session.cars.Find(x => x.sessionId == CarId);
        }
        if (rigid == null)
        {
            Debug.LogWarning("rigid is null for car " + CarId);
            return;
        }

        if (carControl == null)
        {
            carControl = rigid.GetComponent<CarControl>();
        }
        if (Prev == null || Next == null)
        {
            // do not interpolate with null states
            rigid.transform.position = Position;
            rigid.transform.rotation = Rotation;
            rigid.rigidbody.velocity = Vector3.zero;
            rigid.rigidbody.angularVelocity = Vector3.zero;
            // With a neighbor missing, the car is parked with no throttle or steering and with
            // brake and handbrake fully applied.
            setInput(0f,0f,1f,1f);

        }
        else
        {
            // Replays reveal a hidden car when a linked sample reaches it.
            if (session.IsReplay)
            {
                if (!rigid.visible)
                {
                    rigid.setVisible(true);
                }
            }
            // Here the pose goes through the rigidbody, whereas the unlinked branch above sets the
            // transform.
            rigid.rigidbody.position = Position;
            rigid.rigidbody.rotation = Rotation;
            setInput(MotorInput, SteerInput, BrakeInput, HandbrakeInput);
            // Gaps over half a second stop the car so that it does not coast between distant
            // samples.
            if (Next.TimeStart - TimeStart > 0.5f)
            {
                rigid.rigidbody.velocity = Vector3.zero;
                rigid.rigidbody.angularVelocity = Vector3.zero;
            }
        }


    }

    void setInput(float motor, float steer, float brake, float handbrake)
    {
        if (carControl != null)
        {
            carControl.motorInput = motor;
            carControl.steerInput = steer;
            carControl.brakeInput = brake;
            carControl.handbrakeInput = handbrake;
        }
    }

    public override void Interpolate(GameSession session, bool forward, float t)
    {
        if (Next == null)
            return;

        if (rigid == null)
            return;

        // Over half a second the car stays parked at this sample for the whole gap, in the same
        // state Start uses for an unlinked sample.
        if (Next.TimeStart - TimeStart > 0.5)
        {
            rigid.transform.position = Position;
            rigid.transform.rotation = Rotation;
            rigid.rigidbody.velocity = Vector3.zero;
            rigid.rigidbody.angularVelocity = Vector3.zero;
            setInput(0f, 0f, 1f, 1f);
            return;
        }
        

        if (carControl != null)
        {
            // Inputs blend linearly; for example, motor 0.2 toward 1.0 at t = 0.5 gives 0.6.
            carControl.motorInput = MotorInput + (Next.MotorInput - MotorInput) * t;
            carControl.steerInput = SteerInput + (Next.SteerInput - SteerInput) * t;
            carControl.brakeInput = BrakeInput + (Next.BrakeInput - BrakeInput) * t;
            carControl.handbrakeInput = HandbrakeInput + (Next.HandbrakeInput - HandbrakeInput) * t;
            carControl.gearInput = 1;
        }


        if (rigid != null)
        {
            Vector3 pos = Vector3.Lerp(Position, Next.Position, t);
            // Velocity is derived from this frame's step, so moving 0.5 in 0.02 gives 25. The
            // 0.001 floor prevents dividing by a zero frame time.
            float deltaTime = Mathf.Max(Time.deltaTime, 0.001f);
            rigid.rigidbody.velocity = (pos - rigid.transform.position) / deltaTime;
            rigid.transform.position = pos;
            // Rotation uses Slerp, while the ball samples use Lerp.
            Quaternion rot = Quaternion.Slerp(Rotation, Next.Rotation, t);
            rigid.transform.rotation = rot;
        }

    }

    public override void End(GameSession session, bool forward)
    {

        if (rigid == null)
            rigid = session.cars.Find(x => x.sessionId == CarId);

        if (carControl == null && rigid != null)
        {
            carControl = rigid.GetComponent<CarControl>();
        }
    }
    #endregion //implementation
}
