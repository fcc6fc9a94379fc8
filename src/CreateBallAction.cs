/*
 * Records the creation of a ball for a player and replays it. Start loads a ball prefab chosen by
 * device quality, registers the ball in session.allBalls and, for the own ball, makes it
 * session.myBall. Live play sets BallId as the Photon view id, while replays disable the ball's
 * script and keep the own ball free of collisions and gravity. Balls that are not the player's own
 * are hidden, and in replays they also lose their rigidbody. In a replay, when the current session
 * already has a ball, Apply clones it through CachedApply instead of loading a prefab.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CreateBallAction : GameAction
{
    /// <summary>
    /// Looked up with session.GetPlayer to set the ball's owner.
    /// </summary>
    public int PlayerId;
    public bool Mine;
    /// <summary>
    /// Becomes the ball's sessionId and, in live play, its Photon view id. An id already present in
    /// allBalls stops Start with an error.
    /// </summary>
    public int BallId;
    /// <summary>
    /// Set by Start; CachedApply does not set it, and Copy does not carry it over.
    /// </summary>
    public NetworkBall CreatedBall;
    public CreateBallAction()
    {
        TypeId = (int)GameActions.CREATE_BALL;
    }

    #region implementation
    public override int GetMemSize()
    {
        int mem = base.GetMemSize();
        mem += GameSessionUtil.GetMemSize(PlayerId);
        mem += GameSessionUtil.GetMemSize(Mine);
        mem += GameSessionUtil.GetMemSize(BallId);
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Read must follow this order: Mine, then PlayerId, then BallId.
        w.Write(Mine);
        w.Write(PlayerId);
        w.Write(BallId);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += " Mine : " + Mine + " ,";
        s += " PlayerId : " + PlayerId + " ,";
        s += " BallId : " + BallId + " ,";
        s += System.Environment.NewLine;
        return s;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        Mine = r.ReadBoolean();
        PlayerId = r.ReadInt32();
        BallId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        return new CreateBallAction() { TimeStart = TimeStart, TimeEnd = TimeEnd, Mine = Mine, PlayerId = PlayerId, BallId = BallId };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        if (session.IsReplay)
        {
            // In replays, if the current session already has a ball, the own ball is cloned from it
            // instead of loading a prefab.
            var createdBall = GameManager.Instance.CurrentSession.myBall;
            // The source ball comes from GameManager.Instance.CurrentSession, not from the session
            // argument, and only the own ball takes this path.
            if (createdBall != null && Mine)
            {
                // The clone runs as a separate coroutine on the session, and Apply returns without
                // calling Start.
                session.StartCoroutine(CachedApply(session, createdBall.gameObject));
                yield break;
            }
        }
        Start(session, true);

        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        // Find returns a NetworkBall, and Unity's object-to-bool conversion means a found ball
        // counts as present only while its object is alive.
        bool alreadyContains = session.allBalls.Find(x => x.sessionId == BallId);
        if (alreadyContains)
        {
            Debug.LogError("session already has ball " + BallId);
            return;
        }

        // Quality thresholds: above 149 loads the full model, 100 to 149 the medium one, and 99 or
        // lower the low one. For example, 120 loads SoccerBall_MED.
        string ballName = "SoccerBall_LOW";
        if (QualityManager.DeviceQuality > 149)
        {
            ballName = "SoccerBall";
        }
        else if (QualityManager.DeviceQuality > 99)
        {
            ballName = "SoccerBall_MED";
        }
        GameObject prefab = Resources.Load<GameObject>(ballName);
        GameObject ballGo = GameSessionUtil.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, true);
        // Only live balls get the network view id; replays keep whatever the prefab has.
        if (!session.IsReplay && !GameManager.IsFullReplay)
        {
            var pv = ballGo.GetPhotonView();
            pv.viewID = BallId;
        }
        if (ballGo != null)
        {
            // Every quality variant gets the same object name.
            ballGo.name = "SoccerBall";
            NetworkBall ball = ballGo.GetComponent<NetworkBall>();
            ball.sessionId = BallId;
            GameSessionPlayer player = session.GetPlayer(PlayerId);
            if (player == null)
            {
                Debug.LogError("Can not find Player " + PlayerId + " when creating ball " + BallId);
            }
            else
            {
                ball.Owner = player;
            }
            session.allBalls.Add(ball);
            if (session.IsReplay)
            {
                ball.enabled = false;
                if (Mine)
                {
                    session.myBall = ball;
                    session.myBall.SetVisible(true);
                    // In replays the own ball has neither collisions nor gravity, so it moves only
                    // where the recorded ball states put it.
                    session.myBall.collider.enabled = false;
                    session.myBall.rigidbody.useGravity = false;
                }
                else
                {
                    ball.SetVisible(false);
                    ball.shadow.gameObject.SetActive(false);
                    ball.Wind.SetActive(false);
                    // The rigidbody is destroyed, so later code must not use rigidbody on such a
                    // ball.
                    Object.Destroy(ball.rigidbody);
                }
            }
            else
            {
                if (Mine)
                {
                    session.myBall = ball;
                    GameSession.ExecludeFromBlur(ballGo);
                    // The goal marker follows the own ball in live play.
                    GoalMarker.instance.targetToFollow = ball.transform;
                }
                else
                {
                    ball.SetVisible(false);
                    ball.shadow.gameObject.SetActive(false);
                    ball.Wind.SetActive(false);
                }
            }
            CreatedBall = ball;

            if (!session.IsReplay)
            {
                // In the SingleBFG mode even the own ball is hidden; in other modes the BFG
                // interface is hidden when its manager exists.
                if (session.mode == GameSession.Mode.SingleBFG)
                {
                    ball.SetVisible(false);
                }
                else if (BFGManager.Instance != null)
                {
                    BFGManager.Instance.HideGUI();
                }
            }
        }
        else
        {
            Debug.LogError("ball is null");
        }


        // Replayed balls and balls not owned here have their DontGoThroughThings, bouncer and
        // audio components disabled where present.
        if (session.IsReplay || !Mine)
        {
            DontGoThroughThings dgtt = ballGo.GetComponent<DontGoThroughThings>();
            if (dgtt)
            {
                dgtt.enabled = false;
            }
            SoccerBallBouncer bouncer = ballGo.GetComponent<SoccerBallBouncer>();
            if (bouncer)
            {
                bouncer.enabled = false;
            }
            AudioSource audio = ballGo.GetComponent<AudioSource>();
            if (audio)
            {
                audio.enabled = false;
            }
        }


    }


    public IEnumerator CachedApply(GameSession session, GameObject createdBall)
    {
        // Instantiated from the existing ball object rather than a prefab, so it starts from that
        // ball's current pose.
        GameObject ballGo = GameSessionUtil.Instantiate(createdBall.gameObject, createdBall.transform.position, createdBall.transform.rotation, false);
        NetworkBall ball = ballGo.GetComponent<NetworkBall>();
        session.myBall = ball;
        session.myBall.SetVisible(true);
        session.myBall.enabled = false;
        session.myBall.collider.enabled = false;
        session.myBall.rigidbody.useGravity = false;
        // Constraints are cleared in case the source ball had some set.
        session.myBall.rigidbody.constraints = RigidbodyConstraints.None;

        var originalBall = createdBall.GetComponent<NetworkBall>();
        if (originalBall != null)
        {
            ball.Owner = originalBall.Owner;
        }
        
        // The owner copied from the source ball is overwritten here with the player found by
        // PlayerId.
        session.myBall.Owner = session.GetPlayer(PlayerId);
        // Unlike Start, no duplicate BallId check is made, and the clone keeps whatever sessionId
        // it was cloned with.
        session.allBalls.Add(session.myBall);
        yield break;
    }
    #endregion implementation
}
