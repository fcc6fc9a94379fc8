/*
 * Runs a free spectator camera that follows the session's ball or a chosen car. Open takes the
 * soccer camera's director transform, gives it a Rigidbody and SphereCollider, and prepares a
 * guide transform (SelfieStickObject); Close removes the physics parts again. Button handlers and
 * optional keyboard input only set moveVector and rotateVector. Each movement step moves the guide
 * from those values, with raycasts against the wall and ground layers, and turns it toward the
 * look-at point. It then pulls the camera after the guide, by physics forces, or by direct
 * interpolation when the session time scale is zero. Timing uses real time throughout.
 */
using UnityEngine;
using System.Collections.Generic;

public class WatcherGui : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened instance; the static camera helpers do nothing while it is
    /// null.
    /// </summary>
    public static WatcherGui instance;

    public GameObject lookatButton;
    public GameObject followButton;
    public GameObject linkButton;
    public GameObject stepButton;

    public GameObject playpauseButton;
    public GameObject pauseButton;

    public GameObject effectsPanel;
    public GameObject[] defaultEffects;

    public GameObject moveLeftButton;
    public GameObject moveRightButton;
    public GameObject moveUpButton;
    public GameObject moveDownButton;

    public GameObject rotateLeftButton;
    public GameObject rotateRightButton;
    public GameObject rotateUpButton;
    public GameObject rotateDownButton;

    public GameObject zoomInButton;
    public GameObject zoomOutButton;

    public Transform targetCam;
    private bool snapShotMode;
    public bool SnapShotMode
    {
        set
        {
            snapShotMode = value;
        }
        get
        {
            return snapShotMode;
        }
    }
    
    private bool autoRotateCamera;
    private Vector3 autoRotateCameraPos = Vector3.zero;
    private float autoRotateDistance = 1;
    public bool AutoRotateCamera
    {
        set
        {
            autoRotateCamera = value;
            // Enabling feeds a constant sideways rotation input of 0.1, which updateMovement turns
            // into a slow orbit, and disabling clears it. Enabling needs targetCam and Target,
            // since it stores the camera position and its distance to the target as the orbit
            // radius.
            rotateVector.x = autoRotateCamera ? 0.1f : 0;
            if (autoRotateCamera == true)
            {
                autoRotateCameraPos = targetCam.transform.position;
                autoRotateDistance = (Target.transform.position - targetCam.transform.position).magnitude;
            }
        }
        get
        {
            return autoRotateCamera;
        }
    }

    public Transform targetHelmet;

    private float followHeight;

    public bool controlPosition = false;
    public bool controlRotation = false;

    public PhysicMaterial mater;

    private Rigidbody rig;
    private SphereCollider sp;
    private Transform SelfieStickObject;

    private void OnDestroy()
    {
        Close();
    }

    float deltaTime;
    float lastRealtime;

    float getRealDeltaTime()
    {
        // Returns the real seconds since the previous call and restarts the measurement, so it
        // ignores Time.timeScale. Awake and Open reset lastRealtime so the first step does not
        // include time spent closed.
        float dt = Time.realtimeSinceStartup - lastRealtime;
        lastRealtime = Time.realtimeSinceStartup;
        return dt;
    }
    
    public float movementSpeed = 10;
    public float rotationSpeed = 10;


    private Vector3 moveVector = Vector3.zero;
    private Vector2 rotateVector = Vector2.zero;

    private float lookAtDistance = 1;

    /// <summary>
    /// Clearance kept between the camera and walls or ground, used by moveWithCollision and by the
    /// placement in Open.
    /// </summary>
    private float colliderRadius = 1;
    private int mask = 0;

    public GameObject Target;
    public NetworkRigidbody TargetCar;
    public GameObject LikeButton;

    public UILabel TargetLabel;    

    private Vector3 camRight;
    private Vector3 camUp;

    void Awake()
    {
        // Layer mask with the wall and ground bits set; every raycast in this class tests only
        // those layers.
        mask = 1 << LayerMask.NameToLayer("wall") | 1 << LayerMask.NameToLayer("ground");
        lastRealtime = Time.realtimeSinceStartup;
        instance = this;
    }

    #region Buttons
    void Start()
    {
        Open();
        AdManager.ShowBannerAd(GoogleMobileAds.Api.AdPosition.Bottom);
        LikeButton.gameObject.SetActive(false);
    }

    bool focusToggled;
    void FocusClicked()
    {
        focusToggled = !focusToggled;
        // The icon pair under defaultEffects[0] swaps to show the new state, so that slot must
        // hold the focus control; BlurClicked uses slot 1 the same way.
        EffectsManager.instance.ToggleFilter(EffectType.Dof, focusToggled);

        utiles.findChildByName(defaultEffects[0], "icon_d", false).SetActive(focusToggled);
        utiles.findChildByName(defaultEffects[0], "icon", false).SetActive(!focusToggled);
    }

    void LikeClicked()
    {
        if (InitializeMultiplayerTimeTrialMode.instance != null && TargetCar != null)
        {
            InitializeMultiplayerTimeTrialMode.instance.Like(TargetCar);
            // The button hides after one like, and TogglePlayPause shows it again only for a car
            // whose likes are zero.
            LikeButton.SetActive(false);
        }
    }

    bool blurToggled;
    void BlurClicked()
    {
        blurToggled = !blurToggled;
        EffectsManager.instance.ToggleFilter(EffectType.Blur, blurToggled);

        utiles.findChildByName(defaultEffects[1], "icon_d", false).SetActive(blurToggled);
        utiles.findChildByName(defaultEffects[1], "icon", false).SetActive(!blurToggled);
    }

    /// <summary>
    /// Cycles Target through the ball and then each session car, wrapping from the last car back to
    /// the ball: with [ball, car0, car1], car1 goes to ball and ball goes to car0. A Target not in
    /// the list is kept and an error is logged.
    /// </summary>
    public void TogglePlayPause()
    {
        GameSession session = GameSession.Instance;
        if (session == null) return;
        if (session.myBall == null) return;

        List<GameObject> targets = new List<GameObject>();
        targets.Add(session.myBall.gameObject);
        for (int i = 0; i < session.cars.Count; i++)
        {
            targets.Add(session.cars[i].gameObject);
        }

        if (Target == targets[targets.Count - 1])
        {
            Target = targets[0];
            TargetCar = Target.GetComponent<NetworkRigidbody>();
        }
        else
        {
            int index = targets.FindIndex(x => x == Target);
            if (index != -1)
            {
                Target = targets[index + 1];
                TargetCar = Target.GetComponent<NetworkRigidbody>();
            }
            else Debug.LogError("Can not find target in list");
        }

        if (TargetCar != null) TargetLabel.text = TargetCar.owner.name;
        else TargetLabel.text = string.Empty;
        LikeButton.gameObject.SetActive((TargetCar != null && TargetCar.likes == 0));
    }

    void ToggleLookAt()
    {
    }
    bool _link = false;
    public bool link
    {
        get { return _link; }
        set
        {
            _link = value;
        }
    }
    void ToggleLink()
    {
        link = !link;
    }
    #endregion

    void HideAllControls()
    {
        moveUpButton.SetActive(false);
        moveDownButton.SetActive(false);
        moveLeftButton.SetActive(false);
        moveRightButton.SetActive(false);
        rotateUpButton.SetActive(false);
        rotateDownButton.SetActive(false);
        rotateLeftButton.SetActive(false);
        rotateRightButton.SetActive(false);
        zoomInButton.SetActive(false);
        zoomOutButton.SetActive(false);
        timeXGui.SetActive(false);
        stepButton.SetActive(false);
        lookatButton.SetActive(false);
        followButton.SetActive(false);
        effectsPanel.SetActive(false);
        foreach (GameObject go in defaultEffects)
        {
            go.SetActive(false);
        }
    }

    void ShowAllControls()
    {
        if (PhotonNetwork.connected == false)
        {
            stepButton.SetActive(true);
            timeXGui.SetActive(true);
        }
        else
        {
            stepButton.SetActive(false);
            timeXGui.SetActive(false);
        }

        // Only the move, rotate and zoom buttons and the step and time controls are restored; the
        // look-at, follow, effects panel and defaultEffects stay as HideAllControls left them.
        moveUpButton.SetActive(true);
        moveDownButton.SetActive(true);
        moveLeftButton.SetActive(true);
        moveRightButton.SetActive(true);
        rotateUpButton.SetActive(true);
        rotateDownButton.SetActive(true);
        rotateLeftButton.SetActive(true);
        rotateRightButton.SetActive(true);
        zoomInButton.SetActive(true);
        zoomOutButton.SetActive(true);
    }

    public static void EnableCamera()
    {
        if (instance == null) return;
        instance.GetComponentInChildren<Camera>().enabled = true;
    }

    public static void DisableCamera()
    {
        if (instance == null) return;
        instance.GetComponentInChildren<Camera>().enabled = false;
    }

    public void Open()
    {
        if (Target == null && GameSession.Instance.myBall != null)
        {
            Target = GameSession.Instance.myBall.gameObject;
            TargetLabel.text = string.Empty;
        }
        lastRealtime = Time.realtimeSinceStartup;

        if (targetHelmet == null)
        {
            if (Target != null)
                targetHelmet = utiles.findChildByName<Transform>(Target.transform, "HelmetLookat", false);
        }

        // The camera starts from the soccer camera's current pose.
        targetCam = SoccerCamera.Instance.DirectorObj;
        targetCam.position = SoccerCamera.Instance.transform.position;
        targetCam.rotation = SoccerCamera.Instance.transform.rotation;
        // The guide is created once and reused across Open and Close; Close leaves it on the target.
        if (SelfieStickObject == null)
        {
            SelfieStickObject = new GameObject("SelfieStickObject").transform;
            SelfieStickObject.position = targetCam.position;
            SelfieStickObject.rotation = targetCam.rotation;
        }
        SelfieStickObject.parent = null;
        // If the camera already carries a Rigidbody, Open logs an error and stops here, skipping
        // the collider, guide placement and button setup below.
        Rigidbody existingRig = targetCam.GetComponent<Rigidbody>();
        if (existingRig != null)
        {
            Debug.LogError("targetCam already has rigidbody");
            return;
        }

        // Gravity is off and drag is high, so the body slows quickly once updateMovement stops
        // pushing it; interpolation smooths its motion between physics steps.
        rig = targetCam.gameObject.AddComponent<Rigidbody>();
        rig.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rig.useGravity = false;
        rig.mass = 1f;
        rig.drag = 10;
        rig.angularDrag = 10;
        rig.interpolation = RigidbodyInterpolation.Interpolate;

        sp = targetCam.gameObject.AddComponent<SphereCollider>();
        sp.radius = 1;
        sp.material = mater;
        if (SelfieStickObject != null && targetCam != null)
        {
            // Re-placing the guide on the camera drops any position it took while parented to the
            // target.
            SelfieStickObject.position = targetCam.position;
            SelfieStickObject.rotation = targetCam.rotation;
        }
        if (PhotonNetwork.connected)
        {
            stepButton.SetActive(false);
            timeXGui.SetActive(false);
        }

        if (Target != null)
        {
        Vector3 center = Target.transform.position;
            Vector3 toCam = targetCam.position - center;
            RaycastHit hitInfo;
            // A ray from the target toward the camera puts the camera colliderRadius in front of
            // the first wall or ground hit: with the target at the origin, the camera 10 units out
            // and a wall at 6, the camera ends at 5.
            if (Physics.Raycast(center, toCam, out hitInfo, toCam.magnitude, mask))
            {
                targetCam.position = hitInfo.point - toCam.normalized * colliderRadius;
            }
        }

        utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
        utiles.enableChildrenByName(linkButton.transform, !link, "icon");
        linkButton.SetActive(false);
    }

    public void Close()
    {
        // Teardown stops recording, resets effects and destroys the Rigidbody and SphereCollider
        // added by Open. The guide is then parented to the target so it travels with it until the
        // next Open.
        EveryplayManager.StopRecord();
        if (EffectsManager.instance != null)
        {
            EffectsManager.instance.ResetAll();
        }

        DestroyObject(rig);
        DestroyObject(sp);
        if (Target != null & SelfieStickObject != null)
        {
            SelfieStickObject.parent = Target.transform;
        }
    }

    public GameObject timeXGui;

    /// <summary>
    /// Each button handler sets one axis to ±1 while pressed and 0 on release; the opposite button
    /// on the same axis overwrites the value, and releasing either one zeroes the axis.
    /// </summary>
    void rotateLeft(bool flag)
    {
        if (flag)
        {
            rotateVector.x = -1;
        }
        else
        {
            rotateVector.x = 0;
        }
    }

    void rotateRight(bool flag)
    {
        if (flag)
        {
            rotateVector.x = 1;
        }
        else
        {
            rotateVector.x = 0;
        }
    }

    void rotateUp(bool flag)
    {
        if (flag)
        {
            rotateVector.y = 1;
        }
        else
        {
            rotateVector.y = 0;
        }
    }

    void rotateDown(bool flag)
    {
        if (flag)
        {
            rotateVector.y = -1;
        }
        else
        {
            rotateVector.y = 0;
        }
    }

    void moveLeft(bool flag)
    {
        if (flag)
        {
            moveVector.x = -1;
        }
        else
        {
            moveVector.x = 0;
        }
        // The camera's right axis is captured at press and release, so a held move keeps one
        // direction even if the camera turns meanwhile.
        camRight = targetCam.right;
    }

    void moveRight(bool flag)
    {
        if (flag)
        {
            moveVector.x = 1;
        }
        else
        {
            moveVector.x = 0;
        }
        camRight = targetCam.right;
    }
    void moveUp(bool flag)
    {
        if (flag)
        {
            moveVector.y = 1;
        }
        else
        {
            moveVector.y = 0;
        }
        camUp = targetCam.up;
    }
    void moveDown(bool flag)
    {
        if (flag)
        {
            moveVector.y = -1;
        }
        else
        {
            moveVector.y = 0;
        }
        camUp = targetCam.up;
    }
    void zoomOut(bool flag)
    {
        if (flag)
        {
            moveVector.z = -1;
        }
        else
        {
            moveVector.z = 0;
        }
    }
    void zoomIn(bool flag)
    {
        if (flag)
        {
            moveVector.z = 1;
        }
        else
        {
            moveVector.z = 0;
        }
    }

    /// <summary>
    /// Keyboard input is off unless this flag is set; when on, Update rewrites the move and rotate
    /// values every frame, overriding the buttons.
    /// </summary>
    bool useKeyboard = false;

    /// <summary>
    /// Each counter rises on key down and falls on key up, and an axis is the difference of its
    /// pair: holding Right alone gives 1 - 0 = 1, and holding both arrows gives 0.
    /// </summary>
    int _moveLeft = 0;
    int _moveRight = 0;
    int _moveUp = 0;
    int _moveDown = 0;
    int _rotateUp = 0;
    int _rotateDown = 0;
    int _zoomIn = 0;
    int _zoomOut = 0;

    int _rotateRight = 0;
    int _rotateLeft = 0;

    private Vector3 currentLookAt;
    private Vector3 oldPos;
    private Quaternion olrRot;

    void Update()
    {
        if (Target == null && GameSession.Instance.myBall != null)
        {
            Target = GameSession.Instance.myBall.gameObject;
            TargetCar = null;
            TargetLabel.text = string.Empty;
        }
        // When the session time scale is zero, the movement step also runs once per frame from
        // here; its real-time delta keeps each call's step sized to the time since the previous
        // call.
        if (GameSession.timeScale == 0) FixedUpdate();        

        // While linked, the camera snaps to the guide every frame, and updateMovement applies no
        // physics steering in that case.
        if (link)
        {
            targetCam.position = SelfieStickObject.position;
            targetCam.rotation = SelfieStickObject.rotation;
        }
        if (useKeyboard)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _moveLeft++;
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                _moveLeft--;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                _moveRight++;
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                _moveRight--;
            }
            camRight = targetCam.right;
            moveVector.x = _moveRight - _moveLeft;

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                _moveUp++;
            }
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                _moveUp--;
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                _moveDown++;
            }
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                _moveDown--;
            }
            camUp = targetCam.up;
            moveVector.y = _moveUp - _moveDown;

            if (Input.GetKeyDown(KeyCode.W))
            {
                _rotateUp++;
            }
            if (Input.GetKeyUp(KeyCode.W))
            {
                _rotateUp--;
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                _rotateDown++;
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                _rotateDown--;
            }
            rotateVector.y = _rotateUp - _rotateDown;

            if (Input.GetKeyDown(KeyCode.D))
            {
                _rotateRight++;
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                _rotateRight--;
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                _rotateLeft++;
            }
            if (Input.GetKeyUp(KeyCode.A))
            {
                _rotateLeft--;
            }
            rotateVector.x = _rotateRight - _rotateLeft;

            if (Input.GetKeyDown(KeyCode.Z))
            {
                _zoomIn++;
            }
            if (Input.GetKeyUp(KeyCode.Z))
            {
                _zoomIn--;
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                _zoomOut++;
            }
            if (Input.GetKeyUp(KeyCode.X))
            {
                _zoomOut--;
            }
            moveVector.z = _zoomIn - _zoomOut;
            
        }        
    }

    void FixedUpdate()
    {
        deltaTime = getRealDeltaTime();    
        if (targetCam == null) return;
        updateMovement();
        
        // Once the camera is farther than 3.4 units from the look-at point while the link button
        // is visible, the link is dropped, the button hidden and its icons reset.
        float dist = (targetCam.position - getLookAtPos()).magnitude;
        if (dist < 3.2f)
        {
            
        }
        else if (dist > 3.4f && linkButton.activeSelf)
        {
            linkButton.SetActive(false);
            link = false;
            utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
            utiles.enableChildrenByName(linkButton.transform, !link, "icon");
        }
    }

    private Vector3 getLookAtPos()
    {
        if (targetHelmet != null)
        {
            return targetHelmet.position;
        }
        else if (Target != null)
        {
            return Target.transform.position;
        }
        return Vector3.zero;
    }

    void updateMovement()
    {
        if (SelfieStickObject == null) return;

        // Translation input scaled by 5 per real second: holding Right with a 0.02 s step moves
        // the guide 0.1 units along camRight. vDamp is a tenth of the current velocity, reversed,
        // and brakes the physics pulls below.
        Vector3 move = (camUp * moveVector.y + camRight * moveVector.x + targetCam.forward * moveVector.z) * deltaTime * 5f;
        Vector3 vDamp = -0.1f * rig.velocity;
        Vector3 vSpeed = 2.0f * move;

        if (move != Vector3.zero)
        {
            moveWithCollision(SelfieStickObject, move);
        }

        // Rotation input slides the guide along its own up and right axes, and turning it back
        // toward the look-at point makes that slide an orbit around the target.
        move = (SelfieStickObject.up * rotateVector.y + SelfieStickObject.right * rotateVector.x) * deltaTime * 5f;
        if (move != Vector3.zero)
        {
            moveWithCollision(SelfieStickObject, move);
            if (link)
            {
                SelfieStickObject.LookAt(getLookAtPos());
            }
        }
        
        // Unlinked, the guide faces the look-at point every step; linked, it turns only after a
        // rotation move.
        if (!link)
        {
            SelfieStickObject.LookAt(this.getLookAtPos());
        }

        if (GameSession.timeScale == 0)
        {
            // Each call closes 5 × deltaTime of the gap to the guide, about 10 percent at 0.02 s,
            // and slerps the rotation by 3 × deltaTime.
            moveWithCollision(targetCam, (SelfieStickObject.position - targetCam.position) * deltaTime * 5f);
            targetCam.rotation = Quaternion.Slerp(targetCam.rotation, SelfieStickObject.rotation, deltaTime * 3f);
        }
        else
        {
            if (link)
            {

            }
            else
            {
                Vector3 lookAtPos = getLookAtPos();

                // The cross products of matching camera and guide axes give an angular velocity
                // that turns the camera toward the guide's orientation. A velocity change of three
                // times the position gap, plus damping, pulls it toward the guide.
                Vector3 angularUp = 10 * Vector3.Cross(targetCam.forward, SelfieStickObject.forward);
                Vector3 angularRight = 10 * Vector3.Cross(targetCam.right, SelfieStickObject.right);
                rig.angularVelocity = angularUp + angularRight;

                vSpeed = 3 * (SelfieStickObject.position - targetCam.position);
                rig.AddForce(vSpeed + vDamp, ForceMode.VelocityChange);
            }
        }

        if (autoRotateCamera)
        {
            if (GameSession.timeScale > 0)
            {
                // Needs Target to be set. Rotation input moves the orbit point along the camera's
                // axes, and after projection the body is pushed with twice the remaining gap plus
                // damping.
                Vector3 targetPos = Target.transform.position;
                move = (targetCam.up * rotateVector.y + targetCam.right * rotateVector.x) * deltaTime * 5f;
                autoRotateCameraPos += move;
                // Projecting back onto a sphere of the stored radius around the target keeps the
                // orbit distance fixed.
                autoRotateCameraPos = targetPos + (autoRotateCameraPos - targetPos).normalized * autoRotateDistance;
                vSpeed = 2.0f * (autoRotateCameraPos - targetCam.position);
                rig.AddForce(vSpeed + vDamp, ForceMode.VelocityChange);
            }
        }
        
    }
    
    /// <summary>
    /// Casts along the move for its length plus colliderRadius. On a hit, the part of the move
    /// along the hit normal is removed and the rest is tried with a second cast; if that cast is
    /// blocked too, nothing moves. For example, a move of (1, 0, 1) against a wall with normal (-1,
    /// 0, 0) becomes (0, 0, 1).
    /// </summary>
    private void moveWithCollision(Transform obj, Vector3 move)
    {
        RaycastHit hitInfo;
        if (!Physics.Raycast(obj.position, move, out hitInfo, move.magnitude + colliderRadius, mask))
        {
            obj.position += move;
        }
        else
        {
            Vector3 hitMove = Vector3.Dot(hitInfo.normal, move) * hitInfo.normal;
            Vector3 newMove = move - hitMove;
            if (!Physics.Raycast(obj.position, newMove, out hitInfo, newMove.magnitude + colliderRadius, mask))
            {
                obj.position += newMove;
            }
        }
    }

    /// <summary>
    /// Wraps an angle into min to max by steps of 360 and, when it fits nowhere, returns the nearer
    /// bound. With -30 to 30, an angle of 100 wraps back to 100 and returns 30, while 200 is at
    /// least 180 past the midpoint and returns -30.
    /// </summary>
    private float ClampAngle(float a, float min, float max)
    {
        while (max < min)
        {
            max = max + 360;
        }
        while (a > max)
        {
            a = a - 360;
        }
        while (a < min)
        {
            a = a + 360;
        }

        if (a > max)
        {            
            if (a - (max + min) * 0.5f < 180)
                return max;
            else return min;
        }
        return a;
    }
}
