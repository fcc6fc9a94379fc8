/*
 * Keeps a physics ball in step across Photon clients. The owner streams its time, position,
 * velocity, last hit and a timestamp. Receivers store that as a State, snap to it when the spot is
 * clear of cars, goals and walls, and measure the lag. Static fields shared by every ball track
 * which ball was hit last. The local player's ball steers its velocity toward that ball in Update.
 * Collisions with cars claim the ball and report hits. Labels show either the speed or the field
 * side.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon;
using System;

public class NetworkBall : Photon.MonoBehaviour
{
    /// <summary>
    /// Milliseconds, compared against Delay. It is also divided by 1000 to throttle the high-delay
    /// message to one per 1.2 s.
    /// </summary>
    private const int maxLag = 1200;

    private MeshRenderer[] _renderers;
    /// <summary>
    /// Lazily cached, and re-queried while the cache is still empty.
    /// </summary>
    private MeshRenderer[] renderers
    {
        get
        {
            if (_renderers == null || _renderers.Length == 0)
            {
                _renderers = GetComponentsInChildren<MeshRenderer>();
            }
            return _renderers;
        }
    }

    public Color teamColorGreen = Color.green;
    public Color teamColorRed = Color.red;
    public Color teamColorBlue = Color.blue;

    public Color glowColorGreen = Color.green;
    public Color glowColorRed = Color.red;
    public Color glowColorBlue = Color.blue;

    /// <summary>
    /// Session time of the last serialize read or write. Update on the master treats a gap over 1 s
    /// as a stale leader.
    /// </summary>
    public float lastPhotonUpdateTime;

    /// <summary>
    /// One received snapshot: serverTime is the sender's session time, clientTime is the local
    /// receive time, and delay is the measured lag in ms.
    /// </summary>
    internal class State
    {
        internal float serverTime;
        internal float clientTime;
        internal Vector3 pos, vel;
        internal float delay;
    }

    /// <summary>
    /// Bitmask of the wall and ground layers, used by CheckSphere and by both raycasts.
    /// </summary>
    private int mask;
    private int carBodyLayer;
    private int goalLayer;
    private int ghostLayer;
    private int soccerBallLayer;
    private int ballColliderLayer;

    /// <summary>
    /// Set from each received update and advanced by Time.deltaTime in Update. CurrentServerTime
    /// minus state.serverTime is therefore the seconds since that snapshot. For example, a snapshot
    /// at 10.0 followed by 0.25 s of frames gives 0.25.
    /// </summary>
    private float CurrentServerTime;
    private State prevState, state;

    /// <summary>
    /// The my* values are what this client sends when it owns a ball. The others hold the newest
    /// hit seen from any source. Times are compared as uint.
    /// </summary>
    public static int myLastHitBallTime = 0, myLastHitter = -1;
    public static int lastHitBallTime = 0, lastHitter = -1;

    public static NetworkBall lastBallHitted = null;

    /// <summary>
    /// Lag of the last received update in ms. It is zero on the writing side.
    /// </summary>
    public int Delay = 0;

    /// <summary>
    /// The ball last received from the master client. switchToBall checks its Delay.
    /// </summary>
    private static NetworkBall masterBall;

    internal class NetworkBallHit
    {
        internal uint time;
        internal NetworkBall ball;
    }

    /// <summary>
    /// While false, hitHistory stays empty and Update takes the single-leader path.
    /// </summary>
    private static bool enableHitHistory = false;

    internal static LinkedList<NetworkBallHit> hitHistory = new LinkedList<NetworkBallHit>();

    private Vector3 lastVel;
    internal Vector3 lastrecordedPos;
    internal PhotonPlayer photonOwner;

    private static bool disableOnLag = false;

    private static bool extrapolateUsingDelay = false;


    /// <summary>
    /// Session time when the high-delay warning was last shown.
    /// </summary>
    private static float lastConnectionLostMessageTime = 0;

    public static void ClearHits()
    {
        lastBallHitted = null;
        hitHistory.Clear();
    }

    /// <summary>
    /// Cancels any pending reset before scheduling a new one, so repeated calls restart the 3 s
    /// wait instead of stacking.
    /// </summary>
    public void backToNormal()
    {
        CancelInvoke("_backToNormal");
        Invoke("_backToNormal", 3);
    }

    /// <summary>
    /// Invoked by name from backToNormal, so renaming it breaks that call.
    /// </summary>
    public void _backToNormal()
    {
        glow.material.color = glowColorGreen;
        teamName1.color = teamColorGreen;
        teamName2.color = teamColorGreen;
        ChangeWindColor(teamColorGreen);
    }

    internal class BallHit
    {
        public NetworkBall ball;
        public float time;
    }

    private Rigidbody _rigidbody;
    /// <summary>
    /// Hides the inherited member. It caches GetComponent and re-queries while the cache is null.
    /// </summary>
    public new Rigidbody rigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    private Collider _collider;
    new public Collider collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    public GameSessionPlayer Owner;

    public UILabel teamName1;
    public UILabel teamName2;

    public MeshRenderer glow;

    /// <summary>
    /// Assigned to rigidbody.drag on every Update of the local ball.
    /// </summary>
    public float PhysicsDrag = 0.1f;
    public float SyncDrag = 0.5f;

    /// <summary>
    /// Multiplier applied to the velocity after each prediction step of up to 0.05 s in predictPos.
    /// </summary>
    public float VelPredictionDamping = 0.9f;

    public Projector shadow;

    public int sessionId;

    public GameObject Wind;

    public void ChangeWindColor(Color newColor)
    {
        // Passing true includes inactive children, so the trails are recoloured even while Wind is
        // switched off.
        TrailRenderer[] trails = Wind.GetComponentsInChildren<TrailRenderer>(true);
        foreach (TrailRenderer trail in trails)
        {
            trail.material.color = newColor;
        }
    }

    void Awake()
    {
        // Resolves the layer indices once. Then the ghost layer stops colliding with itself,
        // balls, car bodies, ball colliders and the default layer 0, so ghost objects pass through
        // all of them.
        mask = 1 << LayerMask.NameToLayer("wall") | 1 << LayerMask.NameToLayer("ground");
        carBodyLayer = LayerMask.NameToLayer("carbody");
        goalLayer = LayerMask.NameToLayer("goal");
        ghostLayer = LayerMask.NameToLayer("ghost");
        soccerBallLayer = LayerMask.NameToLayer("soccerball");
        ballColliderLayer = LayerMask.NameToLayer("BallCollider");

        Physics.IgnoreLayerCollision(ghostLayer, ghostLayer);
        Physics.IgnoreLayerCollision(soccerBallLayer, ghostLayer);
        Physics.IgnoreLayerCollision(carBodyLayer, ghostLayer);
        Physics.IgnoreLayerCollision(carBodyLayer, ghostLayer);
        Physics.IgnoreLayerCollision(ballColliderLayer, ghostLayer);
        Physics.IgnoreLayerCollision(0, ghostLayer);
    }

    GameSession session;

    void Start()
    {
        // The serialize and collision handlers fetch it again if it is still null.
        session = GameSession.Instance;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Clears the shared hit state at the start of a round. lastHitter and hitHistory are not
    /// touched here.
    /// </summary>
    public static void Reset()
    {
        myLastHitBallTime = 0;
        myLastHitter = -1;
        lastHitBallTime = 0;
        lastBallHitted = null;
    }

    /// <summary>
    /// Remote copies move to the ghost layer and lose their shadow and wind. The owner's copy keeps
    /// its settings.
    /// </summary>
    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        if (photonView.isMine)
        {
        }
        else
        {
            gameObject.layer = ghostLayer;
            shadow.gameObject.SetActive(false);
            Wind.SetActive(false);
        }
    }

    /// <summary>
    /// The write and read branches must serialize the same fields in the same order: time,
    /// position, velocity, hit time, hitter, timestamp.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (session == null)
        {
            session = GameSession.Instance;
        }

        if (stream.isWriting)
        {
            Vector3 pos = transform.position;
            Vector3 vel = rigidbody.velocity;

            var ct = session.CurrentTime;
            stream.Serialize(ref ct);
            stream.Serialize(ref pos);
            stream.Serialize(ref vel);
            stream.Serialize(ref myLastHitBallTime);
            stream.Serialize(ref myLastHitter);
            // Sender clock in ms. The reader subtracts it from its own Photon time to get Delay.
            int timestamp = PhotonNetwork.TimeInMilliSeconds;
            stream.Serialize(ref timestamp);
            lastPhotonUpdateTime = session.CurrentTime;
            Delay = 0;
        }
        else
        {
            if (session == null)
            {
                session = GameSession.Instance;
            }

            Vector3 pos = Vector3.zero;
            Vector3 vel = Vector3.zero;

            stream.Serialize(ref CurrentServerTime);
            stream.Serialize(ref pos);
            stream.Serialize(ref vel);

            // The owner resends its latest hit time in every update.
            int hitTime = 0, hitter = -1;
            stream.Serialize(ref hitTime);
            stream.Serialize(ref hitter);

            prevState = state;
            state = new State() { pos = pos, serverTime = CurrentServerTime, vel = vel, clientTime = session.CurrentTime };

            // Only a strictly newer hit is accepted, so a hit repeated in later updates fires
            // BallHit just once. Unsigned comparison ranks a negative int such as -5 above 0.
            if ((uint)hitTime > (uint)lastHitBallTime)
            {
                lastBallHitted = this;
                lastHitBallTime = hitTime;
                lastHitter = hitter;
                if (GameSession.Instance != null)
                {
                    GameSession.Instance.BallHit(lastHitter, vel);
                }

                if (enableHitHistory)
                {
                    hitHistory.AddLast(new NetworkBallHit() { ball = this, time = (uint)hitTime });
                }
            }

            lastPhotonUpdateTime = session.CurrentTime;

            // Radius is 0.15 times scale.z, for example 0.3 at scale 2. The received position and
            // velocity are applied only when that sphere touches no car, goal, wall or ground.
            // Otherwise the local state is kept for this update.
            if (!Physics.CheckSphere(pos, transform.localScale.z * 0.15f, (1 << carBodyLayer | 1 << goalLayer | mask)))
            {
                transform.position = pos;
                if (rigidbody != null)
                    rigidbody.velocity = vel;
            }

            int timestamp = 0;
            stream.Serialize(ref timestamp);

            // Example: timestamp 50000 received at 50120 gives a Delay of 120 ms.
            Delay = PhotonNetwork.TimeInMilliSeconds - timestamp;
            state.delay = Delay;

            // Only the master's ball drives the lag warning. It shows while Delay is at least 1200
            // ms, and no more than once per 1.2 s of session time.
            if (photonView.owner == PhotonNetwork.masterClient)
            {
                masterBall = this;
                if (Delay >= maxLag && session.CurrentTime - lastConnectionLostMessageTime >= maxLag / 1000f)
                {
                    GuiManager.ShowHighDelay();
                    lastConnectionLostMessageTime = session.CurrentTime;
                }
            }
        }
    }

    /// <summary>
    /// Linear search of the session's balls by owner. Returns null if no ball matches.
    /// </summary>
    private static NetworkBall Get(PhotonPlayer player)
    {
        for (int i = 0; i < GameSession.Instance.allBalls.Count; i++)
        {
            if (GameSession.Instance.allBalls[i].photonView.owner == player)
            {
                return GameSession.Instance.allBalls[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Seconds left to show the speed. FixedUpdate counts it down.
    /// </summary>
    internal float showSpeedFor = 0;
    internal int lastVel_int;

    internal void ShowSpeed(int vel)
    {
        if (this.showSpeedFor <= 0)
        {
            return;
        }
        // The labels are rewritten only when the whole-number speed changes.
        if (lastVel_int != vel)
        {
            teamName1.text = vel.ToString(); // Speed
            teamName2.text = vel.ToString(); // Speed

            lastVel_int = vel;
        }
    }

    /// <summary>
    /// Zero means no side has been drawn yet, which forces the next ShowSide to redraw.
    /// </summary>
    private float lastSide = 0;

    internal void ShowSide()
    {
        if (session == null)
        {
            return;
        }
        // Signed distance along the centre spawn's forward axis. Its sign tells which half of the
        // field the ball is in.
        float side = Vector3.Dot(transform.position - session.CenterSpawn.position,
            session.CenterSpawn.forward);

        // Redraws only on the first call or when the ball crosses the centre. For example, side 3
        // gives ":(" on label 1 and ":)" on label 2.
        if (lastSide == 0 || Mathf.Sign(side) != Mathf.Sign(lastSide))
        {
            teamName1.text = side > 0 ? ":(" : ":)";
            teamName2.text = side > 0 ? ":)" : ":(";
            lastSide = side;
        }
    }

    internal void ShowLabel(int vel)
    {
        if (this.showSpeedFor > 0)
        {
            ShowSpeed(vel);
        }
        else
        {
            ShowSide();
        }
    }

    void FixedUpdate()
    {
        int vel = 0;
        if (showSpeedFor > 0)
        {
            showSpeedFor -= Time.fixedDeltaTime;
            vel = (int)rigidbody.velocity.magnitude;
            // When the timer runs out, resetting lastSide makes ShowSide redraw at once over the
            // leftover speed text.
            if (showSpeedFor < 0)
            {
                lastSide = 0;
            }
        }

        // In a full replay the timer still counts down, but the labels are left as they are.
        if (GameManager.IsFullReplay)
        {
            return;
        }

        ShowLabel(vel);
    }

    /// <summary>
    /// Records the local hit time. In multiplayer the hit is accepted only if it is newer than any
    /// hit seen so far; other game types always accept it. An accepted hit makes the ball the
    /// shared leader and starts a 4 s speed display on myBall if none is running. The whole step is
    /// skipped when disableOnLag is set and the master lags over maxLag.
    /// </summary>
    private static void switchToBall(NetworkBall ball, bool showSpeed = true)
    {
        if (disableOnLag && masterBall != null && masterBall.Delay > maxLag)
        {
            return;
        }
        myLastHitBallTime = PhotonNetwork.TimeInMilliSeconds;
        if (GameSession.Instance.gameType != GameSession.GameType.Multiplayer
            || (uint)myLastHitBallTime > (uint)lastHitBallTime)
        {
            lastBallHitted = ball;
            lastHitBallTime = PhotonNetwork.TimeInMilliSeconds;
            if (enableHitHistory)
            {
                hitHistory.AddLast(new NetworkBallHit() { ball = lastBallHitted, time = (uint)lastHitBallTime });
            }


            if (showSpeed)
            {
                if (GameSession.Instance.myBall.showSpeedFor <= 0)
                {
                    GameSession.Instance.myBall.showSpeedFor = 4;
                }
            }
        }
    }

    /// <summary>
    /// Visible puts the ball on the soccerball layer and turns its renderers on. Invisible puts it
    /// on the ghost layer, turns renderers off and hides the shadow and wind. Labels, glow and
    /// shadow then follow the flag. Exceptions are logged and not rethrown, so a failure can leave
    /// some changes applied.
    /// </summary>
    public void SetVisible(bool visible)
    {
        try
        {
            if (visible) // change to visible
            {
                MeshRenderer[] rends = renderers;
                if (rends != null && rends.Length > 0)
                {
                    foreach (MeshRenderer rend in rends)
                    {
                        rend.enabled = true;
                    }
                }
                this.gameObject.layer = soccerBallLayer;
                this.teamName1.gameObject.layer = soccerBallLayer;
                this.teamName2.gameObject.layer = soccerBallLayer;
            }
            else // change to invsible
            {
                MeshRenderer[] rends = renderers;
                if (rends != null && rends.Length > 0)
                {
                    foreach (MeshRenderer rend in rends)
                    {
                        rend.enabled = false;
                    }
                }
                this.gameObject.layer = ghostLayer;
                this.teamName1.gameObject.layer = ghostLayer;
                this.teamName2.gameObject.layer = ghostLayer;

                if (shadow)
                {
                    shadow.gameObject.SetActive(false);
                }
                Wind.SetActive(false);
            }
            teamName1.gameObject.SetActive(visible);
            teamName2.gameObject.SetActive(visible);
            glow.gameObject.SetActive(visible);
            if (shadow)
            {
                shadow.gameObject.SetActive(visible);
            }
        }
        catch (Exception exp)
        {
            Debug.LogException(exp);
        }
    }

    /// <summary>
    /// Unlike Pause, this does not store the velocity, and unfreezing clears every constraint.
    /// </summary>
    public void Freez(bool state)
    {
        if (state == true)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation; // Constraint force
        }
        else
        {
            rigidbody.constraints = RigidbodyConstraints.None; // Unconstraint force
        }
    }

    /// <summary>
    /// Set to 1 when another car touches this ball and counted down each frame of the local ball.
    /// </summary>
    private float dampFor = -1;

    /// <summary>
    /// Three stages. The master's own ball reclaims the lead when no leader exists or the leader
    /// has been silent for over 1 s. Every ball advances CurrentServerTime. Only myBall then steers
    /// toward the leader.
    /// </summary>
    void Update()
    {
        if (session.myBall == this)
        {
            lastVel = rigidbody.velocity;
        }

        if (PhotonNetwork.isMasterClient && photonView.isMine)
        {
            if (lastBallHitted == null || session.CurrentTime - lastBallHitted.lastPhotonUpdateTime > 1)
            {
                // Passing false skips the speed label. Refreshing the time afterwards stops the
                // check from firing again on the next frame. If switchToBall returned early
                // because of lag, lastBallHitted can still be null.
                switchToBall(this, false);
                if (lastBallHitted != null)
                {
                    lastBallHitted.lastPhotonUpdateTime = session.CurrentTime;
                }
                else
                {
                    Debug.LogError("lastBallHitted is null");
                }
            }
        }

        // Advanced on every ball, because the local ball reads the leader's value for
        // extrapolation.
        CurrentServerTime += Time.deltaTime;
        if (session.myBall != this)
        {
            return;
        }

        dampFor -= Time.deltaTime;

        Vector3 curPos;
        float serverTimeDiff;

        // When this ball is the leader, or no leader exists, physics alone moves it.
        if (lastBallHitted == null || lastBallHitted == this)
        {
            rigidbody.drag = PhysicsDrag;
            return;
        }

        rigidbody.drag = PhysicsDrag;

        if (enableHitHistory)
        {
            LinkedListNode<NetworkBallHit> node = hitHistory.First;
            while (node != null)
            {
                var hit = node.Value;
                // Drops entries more than 1 ms older than the newest hit, from the front of the
                // list, until it reaches a recent one.
                if ((uint)(lastHitBallTime - hit.time) > 1)
                {
                    hitHistory.Remove(node);
                    node = hitHistory.First;
                }
                else
                {
                    break;
                }
            }

            serverTimeDiff = 0;
            prdSrvPos = Vector3.zero;
            curPos = Vector3.zero;
            for (node = hitHistory.First; node != null; node = node.Next)
            {
                var hit = node.Value;
                // Averages each listed ball's time since its snapshot. For example, 0.1 and 0.3
                // give 0.2. The averaged extrapolated positions then become the target.
                serverTimeDiff += hit.ball.CurrentServerTime - hit.ball.state.serverTime;
            }
            serverTimeDiff /= hitHistory.Count;

            for (node = hitHistory.First; node != null; node = node.Next)
            {
                var hit = node.Value;
                prdSrvPos += hit.ball.state.pos + hit.ball.state.vel * serverTimeDiff;
            }
            prdSrvPos /= hitHistory.Count;

            curPos = rigidbody.position + rigidbody.velocity * Time.deltaTime;
        }
        else
        {
            serverTimeDiff = 0;
            if (lastBallHitted == null || lastBallHitted.state == null)
            {
                Debug.LogError("lastBallHitted is null " + (lastBallHitted == null) + " ");
            }
            else if (extrapolateUsingDelay)
            {
                // Adds the stored delay of the last snapshot to the elapsed sender time.
                serverTimeDiff = lastBallHitted.CurrentServerTime - lastBallHitted.state.serverTime + lastBallHitted.state.delay;
            }
            else
            {
                serverTimeDiff = lastBallHitted.CurrentServerTime - lastBallHitted.state.serverTime;
            }

            if (lastBallHitted != null)
            {
                prdSrvPos = predictPos(lastBallHitted.state, serverTimeDiff);
                curPos = rigidbody.position + rigidbody.velocity * Time.deltaTime;

                // The leader's current transform position and this rigidbody's position are the
                // values used below.
                prdSrvPos = lastBallHitted.transform.position;
                curPos = rigidbody.position;
            }
            else
            {
                prdSrvPos = Vector3.zero;
                curPos = Vector3.zero;
            }
        }

        // Gap plus leader velocity. For example, target (10,0,0), own position (8,0,0) and leader
        // velocity (5,0,0) give (7,0,0). lastBallHitted is non-null here because of the earlier
        // return.
        Vector3 newVel = prdSrvPos - curPos + lastBallHitted.rigidbody.velocity;
        float magnitude = newVel.magnitude;
        // Beyond 5 units, if a raycast along newVel reaches a wall or the ground, only the hit
        // point is stored. Otherwise the ball slerps toward the target at 2×deltaTime and copies
        // the leader's velocity. Within 5 units it takes newVel directly.
        if ((prdSrvPos - transform.position).magnitude > 5)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, newVel.normalized, out hit, magnitude, mask))
            {
                wallCollisionPoint = hit.point;
            }
            else
            {
                wallCollisionPoint = Vector3.zero;
                transform.position = Vector3.Slerp(transform.position, prdSrvPos, Time.deltaTime * 2);
                rigidbody.velocity = lastBallHitted.rigidbody.velocity;
            }
        }
        else
        {
            rigidbody.velocity = newVel;
        }
    }

    /// <summary>
    /// Counts a save when the ball was heading at the player's own goal before a contact and no
    /// longer is. Both the pre-contact speed (lastVel, stored each Update) and the current speed
    /// must be at least 5. Each direction is checked with a 50-unit raycast against the goal layer.
    /// </summary>
    void checkSaveGoalState(Vector3 col_normal)
    {
        Vector3 lastVelNormalized = lastVel;
        if (lastVelNormalized.magnitude < 5)
        {
            return;
        }

        lastVelNormalized = lastVelNormalized.normalized;
        Vector3 curBallVelNormalized = rigidbody.velocity;
        if (curBallVelNormalized.magnitude < 5)
        {
            return;
        }
        curBallVelNormalized = curBallVelNormalized.normalized;

        GameSession session = GameSession.Instance;

        Debug.DrawLine(transform.position, transform.position + Vector3.up, Color.red, 5);
        Debug.DrawLine(transform.position, transform.position + lastVelNormalized * 50, Color.red, 5);

        RaycastHit hitBefore;
        bool goalBefore = Physics.Raycast(transform.position,
            lastVelNormalized, out hitBefore, 50, 1 << goalLayer);
        RaycastHit hitAfter;
        bool goalAfter = Physics.Raycast(transform.position,
            curBallVelNormalized, out hitAfter, 50, 1 << goalLayer);

        if (goalBefore && !goalAfter)
        {
            GameObject goalObject = hitBefore.collider.gameObject;

            CarControl carControl = session.carControl;
            // A red player's own goal is RedGoal; any other team uses BlueGoal.
            FootballGoal teamGoal = (session.player.team == FootballTeam.Red
                ? FootballGoal.RedGoal : FootballGoal.BlueGoal);
            if (teamGoal != null && goalObject == teamGoal.gameObject)
            {
                // Counts as grounded when there is no CarControl.
                bool grounded = true;
                if (carControl != null)
                    grounded = carControl.grounded;

                // The save is written to GameData only when the session should add to the
                // leaderboard. The achievement and the count happen regardless.
                if (session != null && session.shouldAddToLeaderboard)
                {
                    GameData.SaveGoal(transform.position, lastVelNormalized,
                        (int)teamGoal.Team, grounded);
                }

                GuiManager.ShowInGameAchievement("SaveGoal");
                session.player.SaveGoalCount++;
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Only contacts whose root object is on the car-body layer are handled.
        if (col.gameObject.transform.root.gameObject.layer != carBodyLayer)
        {
            return;
        }
        if (session == null)
        {
            session = GameSession.Instance;
        }
        // The owner claims the ball when the local car drives into it. A contact from any other
        // car only sets dampFor. Either way the hitting car's sessionId is stored and reported.
        if (photonView != null && photonView.isMine)
        {
            if (RelayGUIInput.instance.CarObject == col.gameObject.transform.root.gameObject)
            {
                // Positive when the car's velocity points along the relative velocity. For
                // example, (10,0,0) and (8,0,0) give 80.
                float impact = Vector3.Dot(col.rigidbody.velocity, col.relativeVelocity);

                if (impact > 0f)
                {
                    switchToBall(this);
                }

                checkSaveGoalState(col.contacts[0].normal);
            }
            else if (col.gameObject.transform.root.gameObject.layer == carBodyLayer)
            {
                dampFor = 1;
            }

            if (col.gameObject.transform.root.gameObject.layer == carBodyLayer)
            {
                NetworkRigidbody networkCar = col.gameObject.transform.root.gameObject.GetComponent<NetworkRigidbody>();
                myLastHitter = networkCar.sessionId;
                GameSession.Instance.BallHit(networkCar.sessionId, rigidbody.velocity);
            }
        }
        else if (session.gameType != GameSession.GameType.Multiplayer)
        {
            if (col.gameObject.transform.root.gameObject.layer == carBodyLayer)
            {
                float impact = Vector3.Dot(col.rigidbody.velocity, col.relativeVelocity);

                if (impact > 0f)
                {
                    switchToBall(this);
                }
            }

            if (col.gameObject.transform.root.gameObject.layer == carBodyLayer)
            {
                NetworkRigidbody networkCar = col.gameObject.transform.root.gameObject.GetComponent<NetworkRigidbody>();
                if (networkCar.teleported)
                {
                    myLastHitter = networkCar.sessionId;
                    GameSession.Instance.BallHit(networkCar.sessionId, rigidbody.velocity);
                }
            }
        }
    }

    /// <summary>
    /// Beyond 5 s it extrapolates in a straight line. Otherwise it steps at most 0.05 s at a time,
    /// damping the velocity after each step. For example, t = 0.12 with speed 10 and damping 0.9
    /// advances 0.5 + 0.45 + 0.162 = 1.112.
    /// </summary>
    Vector3 predictPos(State state, float t)
    {
        if (t > 5)
        {
            return state.pos + state.vel * t;
        }

        if (state == null)
        {
            Debug.LogError("========= state is null ==========");
            return transform.position;
        }

        float elapsed = 0;
        Vector3 pos = state.pos;
        Vector3 vel = state.vel;
        while (elapsed < t)
        {
            float dt = Mathf.Min(t - elapsed, 0.05f);
            pos = pos + vel * dt;
            vel = vel * VelPredictionDamping;
            elapsed += dt;
        }
        return pos;
    }

    private Vector3 pauseVel;
    private Vector3 pauseAngularVel;

    /// <summary>
    /// Stores both velocities so Resume can restore them. Resume without an earlier Pause restores
    /// zero vectors.
    /// </summary>
    public void Pause()
    {
        pauseVel = rigidbody.velocity;
        pauseAngularVel = rigidbody.angularVelocity;
        rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
    }

    public void Resume()
    {
        rigidbody.constraints = RigidbodyConstraints.None;
        rigidbody.velocity = pauseVel;
        rigidbody.angularVelocity = pauseAngularVel;
    }

    /// <summary>
    /// Gizmo colours: owned balls are drawn with alpha 150 and remote ones with alpha 50. Green or
    /// red marks the current leader; white marks the others.
    /// </summary>
    private Color32 mineActive = new Color32(0, 255, 0, 150);
    private Color32 mineNonActive = new Color32(255, 255, 255, 150);
    private Color32 notMineActive = new Color32(255, 0, 0, 50);
    private Color32 notMineNotActive = new Color32(255, 255, 255, 50);


    /// <summary>
    /// Drawn only in play mode. Owned balls also show the steering target in yellow and the last
    /// wall hit in red.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (photonView == null)
        {
            return;
        }

        float size = 1;

        if (photonView.isMine)
        {
            if (this == NetworkBall.lastBallHitted)
            {
                Gizmos.color = mineActive;
                Gizmos.DrawSphere(transform.position, size);
            }
            else
            {
                Gizmos.color = mineNonActive;
                Gizmos.DrawSphere(transform.position, size);
            }

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(prdSrvPos, size * 0.3f);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(wallCollisionPoint, size * 0.31f);
        }
        else
        {
            if (this == NetworkBall.lastBallHitted)
            {
                Gizmos.color = notMineActive;
                Gizmos.DrawSphere(transform.position, size);
            }
            else
            {
                Gizmos.color = notMineNotActive;
                Gizmos.DrawSphere(transform.position, size);
            }
        }
    }

    /// <summary>
    /// Steering target from the local ball's Update, also drawn by the gizmos.
    /// </summary>
    private Vector3 prdSrvPos;
    /// <summary>
    /// Where the raycast toward the target last struck a wall or the ground. It is zero when the
    /// last check found nothing.
    /// </summary>
    private Vector3 wallCollisionPoint;
};
