/*
 * Replay action (type 17) that makes a car jump, given the car's session id and force and torque
 * vectors in the car's local space. The Apply coroutine applies the impulses only when all four
 * wheels touch the ground, adding extra roll or flip impulses when jumpCount reaches 2. About 0.1
 * s later it turns on the car's Jumper and, for the local car, records the jump state. It then
 * polls every frame until all four wheels touch the ground again, and resets the jump counters on
 * landing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class JumpAction:GameAction
{
    public JumpAction()
    {
        TypeId = 17;

    }

    public int CarId;
    public Vector3 JumpVector = Vector3.zero;
    public Vector3 TorqueVector = Vector3.zero;

    /// <summary>
    /// Counts the same three values that Write emits: CarId and two vectors.
    /// </summary>
    public override int GetMemSize()
    {
        int size = base.GetMemSize ();
        size += GameSessionUtil.GetMemSize (CarId);
        size += GameSessionUtil.GetMemSize (JumpVector);
        size += GameSessionUtil.GetMemSize (TorqueVector);
        return size;
    }
    public override GameAction Copy()
    {
        return new JumpAction()
                {
                    TimeStart = TimeStart, 
                    TimeEnd = TimeEnd, 
                    TypeId = TypeId, 
                    CarId = CarId, 
                    JumpVector=this.JumpVector, 
                    TorqueVector=this.TorqueVector
                };
    }
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
        // Read reads CarId, JumpVector and TorqueVector in this order, so the two must stay in
        // step.
        GameSessionUtil.Write(w,JumpVector);
        GameSessionUtil.Write(w,TorqueVector);
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        CarId=r.ReadInt32();
        JumpVector = GameSessionUtil.ReadVector(r);
        TorqueVector = GameSessionUtil.ReadVector(r);
    }


    public override IEnumerator Apply(GameSession session, bool invokedByUser)
    {


        NetworkRigidbody car = session.cars.Find(x=>x.sessionId==CarId);
        if (car == null)
        {
            Debug.LogError("Can not find car " + CarId);
            yield break;
        }

        if (car.carControl == null)
        {
            Debug.LogError("Car control is null");
            yield break;
        }
        
        Jumper jumper=null;
        // The car counts as grounded only when all four wheels report ground contact.
        bool onGround = car.carControl.wheelFlOnGround && car.carControl.wheelFrOnGround && car.carControl.wheelRlOnGround && car.carControl.wheelRrOnGround;
        bool allowSecondJump = false;
        // allowSecondJump is a local false, so impulses are applied only from the ground.
        if (onGround || allowSecondJump)
        {
            car.jumpCount++;
            car.lastJumpTime = Time.time;
            car.rigidbody.AddRelativeForce(JumpVector, ForceMode.Impulse);
            car.rigidbody.AddRelativeTorque(TorqueVector, ForceMode.Impulse);

            // When jumpCount is 2, steering beyond 0.1 in either direction adds a roll: steering
            // left (below -0.1) gives +300000 torque about local z and a -50000 push on local x,
            // and steering right mirrors both.
            if (car.jumpCount == 2)
            {
                if (car.carControl.steerInput < -0.1)
                {
                    car.rigidbody.AddRelativeTorque(new Vector3(0, 0, 300000), ForceMode.Impulse);
                    car.rigidbody.AddRelativeForce(new Vector3(-50000, 0, 0), ForceMode.Impulse);
                }
                else if (car.carControl.steerInput > 0.1)
                {
                    car.rigidbody.AddRelativeTorque(new Vector3(0, 0, -300000), ForceMode.Impulse);
                    car.rigidbody.AddRelativeForce(new Vector3(50000, 0, 0), ForceMode.Impulse);
                }


                // With throttle above 0.1, gear -1 adds a backward flip (torque -300000 about x,
                // push -40000 on z) and any positive gear adds the forward flip.
                if (car.carControl.motorInput > .1)
                {
                    if (car.carControl.gearInput == -1)
                    {
                        car.rigidbody.AddRelativeTorque(new Vector3(-300000, 0, 0), ForceMode.Impulse);
                        car.rigidbody.AddRelativeForce(new Vector3(0, 0, -40000), ForceMode.Impulse);
                    }
                    else if (car.carControl.gearInput > 0)
                    {
                        car.rigidbody.AddRelativeTorque(new Vector3(300000, 0, 0), ForceMode.Impulse);
                        car.rigidbody.AddRelativeForce(new Vector3(0, 0, 40000), ForceMode.Impulse);
                    }
                }
            }
            
            // During the 0.1 s wait the car object can be destroyed, and Unity's null comparison
            // then reports it as null, hence the check.
            yield return new WaitForSeconds(0.1f);
            if (car==null)
            {
                Debug.LogError("car is null");
                yield break;
            }

            jumper = car.transform.GetComponentInChildren<Jumper>();
            if(jumper)
                jumper.JumpOn();
            // Only the locally owned car stores its jump state and vectors.
            if (car.IsMine)
            {
                car.IsJumping = true;
                car.JumpVector = JumpVector;
                car.JumpTorqueVector = TorqueVector;
            }
            // The camera shake pulses for 0.1 s only for the local car outside replays, and
            // GameData.JumpOn then records where the jump happened.
            if (car.IsMine && !session.IsReplay)
            {
                SoccerCamera.Instance.ShakeCam(true);
                yield return new WaitForSeconds(0.1f);
                SoccerCamera.Instance.ShakeCam(false);
                if (car == null)
                {
                    Debug.LogError("car is null");
                    yield break;
                }
                GameData.JumpOn(car.rigidbody.position);
            }
            
        }

        // This loop is polled once per frame while the car exists, and runs even when no impulse
        // was applied. Landing resets jumpCount and lastJumpTime to 0.
        while (car != null)
        {
            onGround = car.carControl.wheelFlOnGround && car.carControl.wheelFrOnGround && car.carControl.wheelRlOnGround && car.carControl.wheelRrOnGround;
            if (onGround)
            {
                car.jumpCount = 0;
                car.lastJumpTime = 0;
                if (jumper != null)
                {
                    jumper.JumpOff();
                }
                if (car.IsMine)
                {
                    car.IsJumping = false;
                }
                // Landing gives the same 0.1 s shake and records the landing position through
                // GameData.JumpOff, again only for the local car outside replays.
                if (car.IsMine  && !session.IsReplay)
                {
                    SoccerCamera.Instance.ShakeCam(true);
                    yield return new WaitForSeconds(0.1f);
                    SoccerCamera.Instance.ShakeCam(false);
                    if(car==null)
                    {
                        Debug.LogError("car is null");
                    }
                    else
                    {
                        GameData.JumpOff(car.rigidbody.position);
                    }
                }
                yield break;
            }
            yield return null;
        }
    }

}
