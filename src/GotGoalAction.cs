/*
 * Replay action that records a goal: which car (CarId) scored into which goal (GoalId). Those two
 * ints are serialized after the base fields. Start with forward true first snapshots the room
 * scores once, then moves the ball to the goal's freeze point and records the scorer. In a replay
 * session it only aims the camera and shows the capture-the-field effect. In live play it updates
 * the captured-goal lists, the room scores and the Photon room properties. Start with forward
 * false restores the snapshot, so the scores return to their values from before this goal.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GotGoalAction:GameAction
{
    /// <summary>
    /// int.MinValue means no snapshot yet. The first forward Start fills both fields, and later
    /// forward passes keep that first value, so stepping back always restores the score from before
    /// this goal.
    /// </summary>
    internal int oldRedScore = int.MinValue;
    internal int oldBlueScore = int.MinValue;

    public GotGoalAction()
    {
        // Each action subclass sets its own TypeId; this one uses 8.
        TypeId = 8;

    }

    public int CarId;
    public int GoalId;
    FootballGoal goal;

    public override int GetMemSize()
    {
        // The size must match Write: the base fields plus CarId and GoalId.
        int size = base.GetMemSize ();
        size += GameSessionUtil.GetMemSize (CarId);
        size += GameSessionUtil.GetMemSize (GoalId);
        return size;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Read expects CarId first and then GoalId, so the two orders must stay in step.
        w.Write(CarId);
        w.Write(GoalId);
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
        GoalId=r.ReadInt32();
    }

    public override GameAction Copy()
    {
        // The cached goal and the score snapshot are not copied, so the copy looks the goal up
        // again and takes its own snapshot on its first forward Start.
        return new GotGoalAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
            TypeId = this.TypeId,
            CarId=this.CarId,
            GoalId=this.GoalId
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        // Runs the forward Start at once; the coroutine yields nothing.
        Start(session,true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {

        if (forward)
        {
            if (oldRedScore == int.MinValue && oldBlueScore== int.MinValue)
            {
                oldRedScore = session.room.RedTeamScore;
                oldBlueScore = session.room.BlueTeamScore;
            }
        }
        else
        {
            // Going backward only restores the snapshot scores and refreshes the capture-the-field
            // top goals and the team rank. It returns before the ball, the goal or any list is
            // touched.
            session.room.RedTeamScore = oldRedScore;
            session.room.BlueTeamScore = oldBlueScore;

            if (session.mode == GameSession.Mode.MultiplayerCaptureTheField)
            {
                session.updateCTF_TopGoalsScore();
            }
            session.updateTeamRank();
            return;
        }

        // The goal is looked up once and cached for later forward passes.
        if (goal == null)
        {
            goal = FootballGoal.Get(GoalId);
        }

        if (goal == null)
        {
            Debug.LogError("Unable to find goal of Id " + GoalId);
            return;
        }

        if (session.myBall == null)
        {
            Debug.LogError("my ball is null");
            return;
        }
            

        NetworkBall ball = session.myBall;

        // Effects play only near the goal moment, so seeking far past it stays quiet. With TimeEnd
        // 30, CurrentTime 31.5 plays them and 33 does not. forward is always true here, because
        // the backward path has already returned.
        if (forward && session.CurrentTime < TimeEnd + 2)
        {
            goal.spawnEffect(ball.transform.position);
            goal.doCheerAnimation();
        }

        ball.transform.position = goal.freezBallPos.position;
        // In a full replay the ball stays visible and free to move; elsewhere it is hidden and
        // frozen at the goal.
        if (!GameManager.IsFullReplay)
        {
            ball.SetVisible(false);
            ball.Freez(true);
        }

        if(GoalMarker.instance)
            GoalMarker.instance.gameObject.SetActive (false);

        NetworkRigidbody car = session.cars.Find(x => x.sessionId == CarId);


        if (car != null)
        {
            if (car.owner == null)
            {
                Debug.LogError("car " + CarId + " owner is null of session "+session.name);
            }
            // lastGoaler is set even when the owner is null; ReplayGUI.Start reads it to pick the
            // scorer's name and avatar.
            session.lastGoaler = car.owner;
            if (car.owner == null)
            {
                Debug.LogError("car " + CarId + "owner is null of session " + session.name);
            }
            else if (car.owner.team == FootballTeam.Red)
            {
                session.lastRedGoalerName = car.name;
            }
            else if (car.owner.team == FootballTeam.Blue)
            {
                session.lastBlueGoalerName = car.name;
            }
            else
            {
                Debug.Log("Got goal from team of "+car.owner.team);
            }
        }
        else
        {
            Debug.LogError("car not found id is " + CarId);
        }

        // Inside a replay session no scores or captured lists change: only the camera target, the
        // goal effect and the board text change, then the method returns.
        if (session.IsReplay)
        {

            if (car != null && session.replayCamera!=null)
            {
                session.replayCamera.target = car.transform;
            }


            if (GameSession.Instance.mode == GameSession.Mode.MultiplayerCaptureTheField && car != null && car.owner != null)
            {
                if (car.owner.team == FootballTeam.Blue)
                {
                    goal.ShowBlueEffect();
                    if (goal.Board != null && car.owner!=null)
                    {
                        goal.Board.text = car.owner.name;
                        goal.Board.color = Color.blue;
                    }
                }
                else
                {
                    goal.ShowRedEffect();
                    if (goal.Board != null && car.owner!=null)
                    {
                        goal.Board.text = car.owner.name;
                        goal.Board.color = Color.red;
                    }
                }
            }
            return;
        }
        if (!session.IsReplay)
        {
            if (session.mode == GameSession.Mode.MultiplayerCaptureTheField)
            {
                // The goal is taken out of both captured lists before being added to the scorer's
                // team's list, so it belongs to at most one team. Any owner team other than Blue
                // is counted as Red.
                session.blueGoalsCaptured.Remove(goal);
                session.redGoalsCaptured.Remove(goal);
                if (car == null || car.owner == null)
                {
                    Debug.LogError("car or owner are null");
                }
                else if (car.owner.team == FootballTeam.Blue)
                {
                    goal.Board.color = Color.blue;
                    if (forward && session.CurrentTime < TimeEnd + 2)
                    {
                        goal.ShowBlueEffect();
                    }
                    session.blueGoalsCaptured.Add(goal);
                }
                else
                {
                    goal.Board.color = Color.red;
                    if (forward && session.CurrentTime < TimeEnd + 2)
                    {
                        goal.ShowRedEffect();
                    }
                    session.redGoalsCaptured.Add(goal);
                }
                if (car != null && car.owner!=null)
                {
                    goal.Board.text = car.owner.name;
                }
                
                // LastCarId is published for all four goals below, which relies on
                // FootballGoal.all having at least four entries.
                goal.LastCarId = CarId;
                session.updateCTF_TopGoalsScore();
                if (PhotonNetwork.isMasterClient && session.mode == GameSession.Mode.MultiplayerCaptureTheField)
                {
                    ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
                    customProperties["goal0_lastCarId"] = FootballGoal.all[0].LastCarId;
                    customProperties["goal0_team"] = session.GetGoalTeam(FootballGoal.all[0]);
                    customProperties["goal1_lastCarId"] = FootballGoal.all[1].LastCarId;
                    customProperties["goal1_team"] = session.GetGoalTeam(FootballGoal.all[1]);
                    customProperties["goal2_lastCarId"] = FootballGoal.all[2].LastCarId;
                    customProperties["goal2_team"] = session.GetGoalTeam(FootballGoal.all[2]);
                    customProperties["goal3_lastCarId"] = FootballGoal.all[3].LastCarId;
                    customProperties["goal3_team"] = session.GetGoalTeam(FootballGoal.all[3]);
                    PhotonNetwork.room.SetCustomProperties(customProperties, null, NetworkLobby.UseWebRooms);
                }
            }
        }

        if (!session.IsReplay)
        {
            if (session.gameType == GameSession.GameType.Multiplayer)
            {
                if (GameManager.IsFullReplay)
                {
                    if (session.mode == GameSession.Mode.MultiplayerCaptureTheField)
                    {
                        // In capture-the-field the score is the number of goals each team holds.
                        // In the other modes goal.Team is the defending side, so a goal whose team
                        // is Red adds 1 to BlueTeamScore.
                        session.room.BlueTeamScore = session.blueGoalsCaptured.Count;
                        session.room.RedTeamScore = session.redGoalsCaptured.Count;
                    }
                    else
                    {
                        if (goal.Team == FootballTeam.Red)
                        {
                            session.room.BlueTeamScore += 1;
                        }
                        else if (goal.Team == FootballTeam.Blue)
                        {
                            session.room.RedTeamScore += 1;
                        }
                    }
                }
                else
                {
                    // In live multiplayer only the master client changes the scores and pushes
                    // BlueTeamScore and RedTeamScore into the room properties; other clients leave
                    // their scores unchanged here.
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (session.mode == GameSession.Mode.MultiplayerCaptureTheField)
                        {
                            session.room.BlueTeamScore = session.blueGoalsCaptured.Count;
                            session.room.RedTeamScore = session.redGoalsCaptured.Count;
                        }
                        else
                        {
                            if (goal.Team == FootballTeam.Red)
                            {
                                session.room.BlueTeamScore += 1;
                            }
                            else if (goal.Team == FootballTeam.Blue)
                            {
                                session.room.RedTeamScore += 1;
                            }
                        }
                        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
                        customProperties["BlueTeamScore"] = session.room.BlueTeamScore;
                        customProperties["RedTeamScore"] = session.room.RedTeamScore;
                        PhotonNetwork.room.SetCustomProperties(customProperties, null, NetworkLobby.UseWebRooms);
                    }   
                }
            }
            else
            {
                // Outside multiplayer the score changes locally with the same rule: a goal of team
                // Blue credits Red.
                if (goal.Team == FootballTeam.Red)
                {
                    session.room.BlueTeamScore += 1;
                }
                else if (goal.Team == FootballTeam.Blue)
                {
                    session.room.RedTeamScore += 1;
                }
            }
            if (!session.IsReplay)
            {
                // The team rank and the session's goal handling run last, after every score for
                // this goal is final.
                session.updateTeamRank();
                session.GoalScored(this, goal, car);
            }
        }
    }

}
