/*
 * Drives a spectator camera over a game session. Start waits until GameSession.Instance exists,
 * then Open takes the director camera from SoccerCamera, creates a helper "selfie stick"
 * transform, pauses play and shows gesture tips. Touches fill rotateVector and moveVector;
 * updateMovement turns these into targetPos and targetRot by moving the stick with wall-aware
 * steps, and Update eases the camera toward that pose using real time, so it still moves while the
 * game is frozen. The pause, step and speed controls write both Settings.DirectorTimeScale and
 * GameSession.timeScale, and the shouldPlay setter swaps between the playing and paused control
 * sets.
 */
using UnityEngine;

public class SpectatorGui : MonoBehaviour {

	/// <summary>
	/// Set true by Open and false by Close; ShouldFollow reads it.
	/// </summary>
	public static bool IsVisible = false;

    /// <summary>
    /// ChangeCameraView cycles FreeView, PlayerView, SoftAttach, then back to FreeView.
    /// </summary>
    public enum CameraView {
        FreeView  = 0,
        SoftAttach = 1,
        PlayerView = 2,
    }

    private static SpectatorGui _instance;

    /// <summary>
    /// True only while open and in FreeView or SoftAttach; it dereferences instance, so Awake must
    /// have run.
    /// </summary>
    public static bool ShouldFollow {
        get {
            return IsVisible && (instance.cameraView == CameraView.FreeView || instance.cameraView == CameraView.SoftAttach);
        }
    }

	public static SpectatorGui instance {
		get {
			return _instance;
		}
	}

	public Camera cam;
	public GameObject ChangeViewButton;
	public GameObject ChangePlayerButton;

	public GameObject TimeXGui;

	public GameObject PlaypauseButton;
    public GameObject PauseButton;

	public GameObject StepButton;

	public UISlider timeSlider;

	public UILabel timeLabel;

    private void OnDestroy()
    {

        Close();

    }

	private float zoomTime;
    /// <summary>
    /// Each zoom input sets zoomTime to this; FixedUpdate counts it down and then clears both zoom
    /// amounts.
    /// </summary>
    private float zoomFadeTime = 0.2f;


    private bool gestureEnable;

	private Vector2 twoFingerDrag;

	/// <summary>
	/// Chosen playback speed, kept while paused so TogglePlayPause can apply it again; ToggleTimeX
	/// cycles it through 2, 1, 0.5, 0.25 and 0.125.
	/// </summary>
	private float timeXScale = Settings.DirectorTimeScale;
	/// <summary>
	/// Stick offset from the player car in SoftAttach; drag input moves this offset instead of the
	/// stick.
	/// </summary>
	private Vector3 attachVector;

	public CameraView cameraView = CameraView.PlayerView;
	public float movementSpeed = 10f,rotationSpeed = 10f;

	public GameObject effectsPanel;
	public GameObject[] defaultEffects;
	public Transform targetCam;

    /// <summary>
    /// Negative means no step is running; PlayStep sets 0.01 seconds of real time before time
    /// freezes again.
    /// </summary>
    private float pauseFor = -1f;
	public GameObject mobileTips;

	public PhysicMaterial mater;

	GameObject pinchTip,rotateTip,panTip;

	int pinchDone,rotateDone,panDone;

    /// <summary>
    /// Input moves this transform directly, and the camera then follows it with collision checks.
    /// </summary>
    private Transform SelfieStickObject;

	/// <summary>
	/// Update and FixedUpdate keep separate timestamps because FixedUpdate is also called from
	/// Update while GameSession.timeScale is 0.
	/// </summary>
	private float deltaTime;
	private float lastRealtime;

    private float fixedDeltaTime;
    private float lastFixedRealtime;

	private int mask;

	private Vector3 moveVector = Vector2.zero;
	private Vector2 rotateVector= Vector2.zero;

	bool focusToggled = false;
	bool blurToggled = false;
    GameSession session;

	/// <summary>
	/// Uses realtimeSinceStartup, so time scale has no effect; each call restarts the interval, so
	/// it must be called once per frame.
	/// </summary>
	private float getRealDeltaTime() {
		float dt = Time.realtimeSinceStartup - lastRealtime;
		lastRealtime = Time.realtimeSinceStartup;
		return dt;
	}

    private float getRealFixedDeltaTime()
    {
        float dt = Time.realtimeSinceStartup - lastFixedRealtime;
        lastFixedRealtime = Time.realtimeSinceStartup;
        return dt;
    }

	void Awake () {

		// Camera raycasts hit only the "wall" and "ground" layers.
		mask = 1 << LayerMask.NameToLayer("wall") | 1 << LayerMask.NameToLayer("ground");
		lastRealtime = Time.realtimeSinceStartup;
		_instance = this;

		useKeyboard = false;


	}
    System.Collections.IEnumerator Start()
    {

        // Polls once per frame until a session exists, because Open and the labels read it.
        while (session == null) {

            session = GameSession.Instance;
            yield return null;
        }

        Open();

        AdManager.ShowBannerAd(GoogleMobileAds.Api.AdPosition.Bottom);
    }

	private void ChangeCameraView() {
        if (cameraView == CameraView.FreeView) {
			cameraView = CameraView.PlayerView;
		} else if (cameraView == CameraView.PlayerView) {
			cameraView = CameraView.SoftAttach;

            // Entering SoftAttach with no car picks one through ChangePlayer before the offset is
            // built.
            if (session.playerCar == null) {

                ChangePlayer();
            }

			// Ball at (10,0,0) and car at the origin give a unit direction (1,0,0) and an offset
			// of (-2,0,0); the next line raises it to (-2,2,0).
			attachVector = session.myBall == null ? -session.playerCar.transform.forward * 2 : -(session.myBall.transform.position - session.playerCar.transform.position).normalized * 2; //用自己的球到playerCar向量的反向*2作为初始化的攻击向量
			attachVector.y = 2;

		} else if (cameraView == CameraView.SoftAttach) {
			cameraView = CameraView.FreeView;

		}else {
            Debug.LogError("cameraView is " + cameraView);
        }

		refreshCameViewLabel();
	}

	private void refreshCameViewLabel() {
		ChangeViewButton.GetComponentInChildren<UILabel>().text = cameraView.ToString();
	}

	/// <summary>
	/// Picks the next car in session.cars and wraps from the last to the first; with three cars,
	/// index 1 goes to 2 and index 2 goes to 0. No selection picks the first car.
	/// </summary>
	private void ChangePlayer() {

        GameSession session = GameSession.Instance;

        if (session == null) {

            return;
        }

        // With no session or no cars, nothing is selected and the label is left as it was.
        if (session.cars.Count == 0) {

            return;
        }

		var list = new System.Collections.Generic.List<GameObject>();

		for (int i = 0; i < session.cars.Count; i++) {
			list.Add((session.cars[i]).gameObject);
		} 

		if (session.PlayerCar == null) {
			session.PlayerCar = list[0].gameObject;
		} else {

            if (session.PlayerCar == list[list.Count - 1]) {

                session.PlayerCar = list[0].gameObject;
            } else {

                // The last car was handled above, so targetIndex + 1 stays in range; a car that is
                // not in the list is logged and kept.
                int targetIndex = list.FindIndex(x => x == session.PlayerCar);
                if (targetIndex != -1) {

                    session.PlayerCar = list[targetIndex + 1].gameObject;

                }else {
                    Debug.LogError("Can not find target in list");
                }
            }
		}

		refreshPlayerLabel();


	}


	private void refreshPlayerLabel() {

        if (session.PlayerCar != null) {
            ChangePlayerButton.GetComponentInChildren<UILabel>().text = session.rigidPlayer.owner.name;
        }else {
            ChangePlayerButton.GetComponentInChildren<UILabel>().text = string.Empty;
        }

	}

	/// <summary>
	/// Settings.DirectorTimeScale is changed only while it is positive (playing); while paused only
	/// timeXScale changes, and TogglePlayPause applies it on resume. A value outside the five
	/// listed leaves everything as it is.
	/// </summary>
	public void ToggleTimeX() {

		if (timeXScale == 2) {
			if (Settings.DirectorTimeScale > 0) {
				Settings.DirectorTimeScale = 1;
			}
			timeXScale = 1;
			utiles.findChildByName<UILabelDynamic>(TimeXGui, "label").TextKey = "1x";
		}else if (timeXScale == 1) {
			if (Settings.DirectorTimeScale > 0) {
				Settings.DirectorTimeScale = 0.5f;
			}
			timeXScale = 0.5f;
			utiles.findChildByName<UILabelDynamic>(TimeXGui, "label").TextKey = "0.5x";
		}else if (timeXScale == 0.5f) {
			if (Settings.DirectorTimeScale > 0) {
				Settings.DirectorTimeScale = 0.25f;
			}
			timeXScale = 0.25f;
			utiles.findChildByName<UILabelDynamic>(TimeXGui, "label").TextKey = "0.25x";

		}else if (timeXScale == 0.25f) {
			if (Settings.DirectorTimeScale > 0) {
				Settings.DirectorTimeScale = 0.125f;
			}
			timeXScale = 0.125f;
			utiles.findChildByName<UILabelDynamic>(TimeXGui, "label").TextKey = "0.125x";
		}else if (timeXScale == 0.125f) {
			if (Settings.DirectorTimeScale > 0) {
				Settings.DirectorTimeScale = 2;
			}
			timeXScale = 2;
			utiles.findChildByName<UILabelDynamic>(TimeXGui, "label").TextKey = "2x";
		}
	}

	/// <summary>
	/// Acts only when paused: it applies the stored speed to both time scales and restores car
	/// controls except in full replays or for watchers. It always ends with shouldPlay true, which
	/// shows the playing controls.
	/// </summary>
	public void TogglePlayPause() {

		if (!shouldPlay) {

            PlaypauseButton.SetActive(false);

			Settings.DirectorTimeScale = timeXScale;

			GameSession.timeScale = Settings.DirectorTimeScale;

            if (!GameManager.IsFullReplay && !GameManager.isWatcher) {
                CarControls.instance.gameObject.SetActive(true);
            }

			// When the session itself is paused, a click on the "Pause Button" object is simulated
			// through SendMessage to unpause it.
			if (GameSession.Instance.gamePaused) {
				GameObject pauseBtn = GameObject.Find("Pause Button");
				pauseBtn.SendMessage("OnClick");
				pauseBtn.SendMessage("OnPress",true);
			}


			if (RelayGUIInput.instance != null)
				RelayGUIInput.instance.NosOff();
		}

		shouldPlay = true;
	}

    /// <summary>
    /// 点击 Pause时的设置
    /// </summary>
	public void PauseClicked() {

		// Time freezes only when not connected to Photon; online, only the controls and icon
		// change.
		PlaypauseButton.SetActive(true);
		if (!PhotonNetwork.connected) {
			Settings.DirectorTimeScale = 0;
			GameSession.timeScale = 0;
		}

        if (!GameManager.IsFullReplay) {
            CarControls.instance.gameObject.SetActive(false);
        }

        shouldPlay = false;
	}
   
    /// <summary>
    /// Runs at scale 1 for pauseFor seconds of real time; FixedUpdate then freezes time again when
    /// offline.
    /// </summary>
    private void PlayStep() {

		Debug.Log("PlayStep Clicked");

		GameSession.timeScale = 1;
		Settings.DirectorTimeScale = 1;
        pauseFor = 0.01f;

		if (shouldPlay) {
			utiles.findChildByName<UISlicedSprite>(PlaypauseButton, "icon", true).spriteName = "pause_icon";
		}else {
			utiles.findChildByName<UISlicedSprite>(PlaypauseButton, "icon", true).spriteName = "play_icon";
		}


	}

	private void FocusClicked() {

		focusToggled = !focusToggled;

		EffectsManager.instance.ToggleFilter(EffectType.Dof, focusToggled);

		utiles.findChildByName(defaultEffects[0], "icon_d").SetActive(focusToggled);
		utiles.findChildByName(defaultEffects[0], "icon").SetActive(!focusToggled);

	}

	private void BlurClicked() {
		blurToggled = !blurToggled;
		EffectsManager.instance.ToggleFilter(EffectType.Blur, blurToggled);

		utiles.findChildByName(defaultEffects[1], "icon_d").SetActive(blurToggled);
		utiles.findChildByName(defaultEffects[1], "icon").SetActive(!blurToggled);
	}

	/// <summary>
	/// Prefers the selected car, then the local ball; returns null when neither exists.
	/// </summary>
	private GameObject getTarget() {
        if (session.PlayerCar != null) {
            return session.PlayerCar;
        }else if (session.myBall != null) {
            return session.myBall.gameObject;
        }

        return null;
	}


	private float lookAtDistance = 1f;
	/// <summary>
	/// Clearance kept between the camera and any wall or ground hit.
	/// </summary>
	private float colliderRadius = 1f;

	[ContextMenu("Open")]
	public void Open() {

        IsVisible = true;

		lastRealtime = Time.realtimeSinceStartup;

        // The director camera starts at the live soccer camera's pose.
        targetCam = SoccerCamera.Instance.DirectorObj;
        targetCam.position = SoccerCamera.Instance.transform.position;
        targetCam.rotation = SoccerCamera.Instance.transform.rotation;

		// Created once and reused by later Open calls.
		if (SelfieStickObject == null) {
			SelfieStickObject = new GameObject("SpectatorSelfieStickObject").transform;
			SelfieStickObject.position = targetCam.position;
			SelfieStickObject.rotation = targetCam.rotation;
		}

        Rigidbody rb = targetCam.GetComponent<Rigidbody>();
        // With a Rigidbody present, Open stops here, before the pose, tips, pause and labels are
        // set up.
        if (rb != null) {
            Debug.LogError("targetCam already has rigidbody");
            return;
        }


        if (SelfieStickObject != null && targetCam != null) {
            SelfieStickObject.position = targetCam.position;
            SelfieStickObject.rotation = targetCam.rotation;
        }

		GameObject target = getTarget();
		if (target != null) {
			RaycastHit hit;
			Vector3 startPos = target.transform.position;
			Vector3 dir = (targetCam.position - startPos);

			// A ray from the target toward the camera; if wall or ground lies between them, the
			// camera is placed colliderRadius in front of the hit point so the target stays
			// visible.
			if (Physics.Raycast(startPos, dir, out hit, dir.magnitude, mask)) {
				targetCam.position = (hit.point - (dir.normalized * colliderRadius));
			}
		}
		// Update eases the camera toward this pose until updateMovement sets one (never in PlayerView).
		targetPos = targetCam.position;
		targetRot = targetCam.rotation;

		gestureEnable = true;

		mobileTips.SetActive(true);
		panTip = utiles.findChildByName(mobileTips, "swipe");
		rotateTip = utiles.findChildByName(mobileTips, "rotate");
		pinchTip = utiles.findChildByName(mobileTips, "zoom");

		// Open leaves play paused, so the paused control set is showing.
		PauseClicked();
		refreshTips();
		refreshCameViewLabel();
		refreshPlayerLabel();

        // The time slider and label appear only in full replays.
        if (!GameManager.IsFullReplay)
        {
            timeSlider.gameObject.SetActive(false);
            timeLabel.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Starts true, so Close calls TogglePlayPause only after a pause.
	/// </summary>
	bool _shouldPlay = true;
	public bool shouldPlay {
		get {
			return _shouldPlay;
		}
		// Each assignment updates the icon and swaps the control sets; false also stops the
		// session warning.
		set {

			_shouldPlay = value;

			if (_shouldPlay) {
				utiles.findChildByName<UISlicedSprite>(PlaypauseButton, "icon", true).spriteName = "pause_icon";
				HideAllControls();
			}else {
				utiles.findChildByName<UISlicedSprite>(PlaypauseButton, "icon", true).spriteName = "play_icon";
				ShowAllControls();
			}

            if (!_shouldPlay) {
                GameSession.Instance.StopWarning();
            }
		}
	}

	public void Close() {
        IsVisible = false;
		EveryplayManager.StopRecord();

        if (EffectsManager.instance != null)
        {
            EffectsManager.instance.ResetAll();
        }

		// If paused, the TogglePlayPause below then replaces this 1 with timeXScale.
		Settings.DirectorTimeScale = 1f;

		if (!shouldPlay) {
			TogglePlayPause();
		}

	}

	void Update() {

		deltaTime = getRealDeltaTime();

		// Speed ramps toward its target by a real-time fraction of the gap: with movementSpeed 10
		// and 0.1 s frames it goes 0, 1, 1.9. It drops to 0 as soon as input stops.
		if (moveVector == Vector3.zero) {

			smoothedMovementSpeed = 0;

		}else {

			smoothedMovementSpeed += (movementSpeed - smoothedMovementSpeed) * deltaTime;

		}

		if (rotateVector == Vector2.zero) {

			smoothedRotationSpeed = 0;

		}else {

			smoothedRotationSpeed += (rotationSpeed - smoothedRotationSpeed) * deltaTime;

		}

        bool shouldReplayEnable = true;

        // The camera is forced on; the slider and pause colliders change only when it changes.
        if (cam.enabled != shouldReplayEnable) {
            cam.enabled = shouldReplayEnable;
            timeSlider.collider.enabled = shouldReplayEnable;
            PauseButton.collider.enabled = shouldReplayEnable;
        }


		if (targetCam == null) {
			return;
		}

		updateFingersInput();

		GameObject target = getTarget();
     
        // Keeps the stick pose and step countdown running while the session is frozen.
        if (GameSession.timeScale == 0) {
            FixedUpdate();
        }


		if (useKeyboard) { //暂时没用
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                _zoomIn = movementSpeed * 5;
                zoomTime = zoomFadeTime;
                checkPinchIsDone();
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                _zoomOut = movementSpeed * 5;
                zoomTime = zoomFadeTime;
                checkPinchIsDone();
            }

		    moveVector.z = _zoomIn - _zoomOut;

		}

		// Input halves every frame, so a push of 8 fades 8, 4, 2 after touches stop.
		if (gestureEnable) {

			moveVector *=0.5f;
			rotateVector *=0.5f;
			_zoomOut *=0.5f;
			_zoomIn *=0.5f;
			zoomTime*=0.5f;
		}

        GameSession session = TakeThings.instance.mainSession;

        if (GameManager.IsFullReplay && GameManager.PauseReplay == false) {

            RefreshTime(session.CurrentTime);
        }

       

		// The factor is clamped to 1; at 0.02 s a frame the camera covers 10% of the remaining
		// distance and 6% of the remaining rotation.
		targetCam.position = Vector3.Lerp(targetCam.position, targetPos, Mathf.Clamp01(deltaTime * 5f));
		targetCam.rotation = Quaternion.Slerp(targetCam.rotation, targetRot, Mathf.Clamp01(deltaTime * 3f));
	}

	private void RefreshTime(float time) {

		// Slider value is the share of GameManager.lastTime already played.
		timeSlider.sliderValue = time / GameManager.lastTime;
		timeLabel.text = GameSessionUtil.SecondsToTimeString(time);
	}

	void FixedUpdate() {

        fixedDeltaTime = getRealFixedDeltaTime();

        if (pauseFor > 0)
        {

            pauseFor -= fixedDeltaTime;
            // Once the step time runs out, time freezes again offline; online the game keeps
            // running.
            if (pauseFor < 0 && !PhotonNetwork.connected)
            {
                GameSession.timeScale = 0;
                Settings.DirectorTimeScale = 0;
            }
        }

        // Zoom amounts are cleared when zoomTime reaches zero.
        if (_zoomOut > 0 || _zoomIn > 0) {
            if (zoomTime > 0) {
                zoomTime -= fixedDeltaTime;

                if (zoomTime <= 0) {
                    zoomTime = _zoomOut = _zoomIn = 0;
                }
			}
		}

		if (targetCam == null) {
			return;
		}

		updateMovement();       
	}
    /// <summary>
    /// 锁定目标摄像机至视角
    /// </summary>
	private void updateMovement() {
     
        if (SelfieStickObject == null)
        {
            return;
        }

        // PlayerView leaves the stick and the target pose untouched.
        if (cameraView == CameraView.PlayerView) {

            return;
        }

		Vector3 move;

		// moveVector is in camera axes: x right, y up, z forward.
		Vector3 dtMoveVector = (targetCam.up * moveVector.y + targetCam.right * moveVector.x + targetCam.forward * moveVector.z);

		if (dtMoveVector != Vector3.zero) { //用户指令Move不为空，使用指令移动

            dtMoveVector = dtMoveVector * fixedDeltaTime * smoothedMovementSpeed;
            move = getSafeMove(SelfieStickObject, dtMoveVector);

			// FreeView moves the stick itself; SoftAttach moves the offset, and the block below
			// then pulls the stick toward car plus offset.
			if (cameraView == CameraView.FreeView) {
				SelfieStickObject.position += move;
			} else {
				attachVector += move;
			}
		}

		if (cameraView == CameraView.SoftAttach && session.playerCar != null) {
			move = getSafeMove(SelfieStickObject, (session.playerCar.transform.position + attachVector) - SelfieStickObject.transform.position);
			SelfieStickObject.position += move;
		}

		// Vertical drag turns about the stick's own right axis; horizontal drag turns about world
		// up.
		SelfieStickObject.RotateAround(SelfieStickObject.right, -rotateVector.y * smoothedRotationSpeed * fixedDeltaTime);
		SelfieStickObject.RotateAround(Vector3.up, rotateVector.x * smoothedRotationSpeed * fixedDeltaTime);


		// The camera's target is also checked against walls, so the stick can pass where the
		// camera stops.
		move = getSafeMove(targetCam, SelfieStickObject.position - targetCam.position);

		targetPos = targetCam.position + move;
		targetRot = SelfieStickObject.rotation;

	}

	private float smoothedMovementSpeed, smoothedRotationSpeed;

	private Vector3 targetPos;
	private Quaternion targetRot;

	private void OnReplaySliderChanged(float value)
	{
		GameManager.Seek(value);
	}

	/// <summary>
	/// Casts along the move plus colliderRadius; on a hit, the part along the surface normal is
	/// removed so the move slides along it, and if that still hits, it returns zero. A move of
	/// (1,0,-1) against a normal of (0,0,1) becomes (1,0,0).
	/// </summary>
	private Vector3 getSafeMove(Transform obj, Vector3 move) {

		RaycastHit hit;

		if (Physics.Raycast(obj.position, move, out hit, move.magnitude + colliderRadius, mask)) {

			Vector3 proj = Vector3.Dot(hit.normal, move) * hit.normal;

			move -= proj;
			if (Physics.Raycast (obj.position, move, out hit, move.magnitude + colliderRadius, mask)) {

				return Vector3.zero;

			}
		}

		return move;
	}

	/// <summary>
	/// Wraps a by 360 into min to max, or snaps to the nearer bound if it falls outside; with -30
	/// and 30, a 100 gives 30 and a 200 gives -30.
	/// </summary>
	private float ClampAngle(float a, float min, float max) {
		while (max < min)
			max += 360f;
		while (a > max)
			a -= 360f;
		while (a < min)
			a += 360f;

		if (a > max) {
			if ((a - ((max + min) / 2.0f)) < 180.0f) {
				return (max);
			} else {
				return (min);
			}
		}

		return (a);

	}

	void refreshTips() {

		// A stored 1 means that gesture was already done, so its tip stays hidden.
		rotateDone = PlayerPrefsWrapper.GetInt("Spectator_RotateTip",0);
		pinchDone = PlayerPrefsWrapper.GetInt("Spectator_PinchTip",0);
		panDone = PlayerPrefsWrapper.GetInt("Spectator_PanTip",0);

		if (gestureEnable) {
			rotateTip.SetActive(rotateDone == 1 ? false : true);
			pinchTip.SetActive(pinchDone == 1 ? false : true);
			panTip.SetActive(panDone == 1 ? false : true);
		}else {
			rotateTip.SetActive(false);
			pinchTip.SetActive(false);
			panTip.SetActive(false);
		}
	}

	/// <summary>
	/// One finger rotates by 0.02 of its drag. Two fingers pan by the sum of their drags and zoom
	/// by the size of their difference times movementSpeed: drags of (10,0) and (-10,0) give no pan
	/// and a zoom of 20 × 10 = 200.
	/// </summary>
	void updateFingersInput() {

		if (FingerGestures.Instance == null) {
			return;
		}
		if (!gestureEnable) {
			return;
		}

		FingerGestures.Finger finger = null;
		FingerGestures.Finger secondFinger = null;

		if (FingerGestures.Touches.Count > 0) {
			finger = FingerGestures.Touches[0];
		}
		if (FingerGestures.Touches.Count > 1) {
			secondFinger = FingerGestures.Touches[1];
		}

        Vector2 firstDelta = Vector2.zero;
        Vector2 secondDelta = Vector2.zero;

		if (FingerGestures.Touches.Count == 1) {

            // Only a moving finger counts; other phases leave a zero delta.
            if (finger.Phase == FingerGestures.FingerPhase.Move){
                firstDelta = finger.DeltaPosition;
			}

			Vector2 rotateDelta = firstDelta*0.02f;

            rotateVector.x = rotateDelta.x;
            rotateVector.y = rotateDelta.y;

			if (rotateDone == 0) {
				PlayerPrefsWrapper.SetInt("Spectator_RotateTip",1);
				rotateDone = 1;
				FadeOutTexture fader = rotateTip.GetComponent<FadeOutTexture>();
				if (fader) {
					fader.StartFading();
				}
			}
        }
        else if (FingerGestures.Touches.Count == 2)
        {

			if (finger.Phase == FingerGestures.FingerPhase.Move){
				firstDelta = finger.DeltaPosition;
			}

			if (secondFinger.Phase == FingerGestures.FingerPhase.Move){
				secondDelta = secondFinger.DeltaPosition;
			}

			Vector2 panDelta = (secondDelta + firstDelta);

            moveVector.x = panDelta.x;
            moveVector.y = panDelta.y;

			if (panDone == 0) {
				// The pan tip fades once one frame's combined drag passes 50.
				if ((secondDelta + firstDelta).magnitude>50) {
					PlayerPrefsWrapper.SetInt("Spectator_PanTip",1);
					panDone = 1;
					FadeOutTexture fader = panTip.GetComponent<FadeOutTexture>();
					if (fader) {
						fader.StartFading();
					}
				}
			}

			float dist = (secondDelta - firstDelta).magnitude;

            moveVector.z = dist * movementSpeed;

            zoomTime = zoomFadeTime;

			if (dist > 50f) {

				checkPinchIsDone();
			}

            // If the fingers were closer than at the last check, the zoom is reversed;
            // twoFingerDrag starts at zero, so the first two-finger frame always zooms forward.
            Vector2 fingerGap = (secondFinger.PreviousPosition - finger.PreviousPosition);
            if (fingerGap.magnitude < twoFingerDrag.magnitude) {
            	moveVector.z = -moveVector.z;
            }

            twoFingerDrag = fingerGap;
        }
    }

	/// <summary>
	/// Marks the pinch tip as done and fades it; this happens only once.
	/// </summary>
	void checkPinchIsDone() {

		if (pinchDone == 0) {
			PlayerPrefsWrapper.SetInt("Spectator_PinchTip",1);
			pinchDone = 1;
			FadeOutTexture fader = pinchTip.GetComponent<FadeOutTexture>();
			if (fader) {
				fader.StartFading();
			}
		}
	}

	void HideAllControls() {
		ChangeViewButton.SetActive(false);
		ChangePlayerButton.SetActive(false);

		TimeXGui.SetActive(false);
		StepButton.SetActive(false);

		effectsPanel.SetActive(false);
		foreach(GameObject g in defaultEffects) {
			g.SetActive(false);
		}
		// While playing, only the pause button stays visible.
		PauseButton.SetActive(true);
	}

	void ShowAllControls() {

		// Step and speed controls are offered only when not connected to Photon.
		if (!PhotonNetwork.connected) {
			StepButton.SetActive(true);
			TimeXGui.SetActive(true);
		}else {
			StepButton.SetActive(false);
			TimeXGui.SetActive(false);
		}
		
		ChangeViewButton.SetActive(true);
		ChangePlayerButton.SetActive(true);

		effectsPanel.SetActive(true);
		foreach(GameObject g in defaultEffects) {
			g.SetActive(true);
		}
		PauseButton.SetActive(false);
	}


	bool useKeyboard;
	int _moveLeft = 0,_moveRight = 0,_moveUp = 0,_moveDown = 0,_rotateUp = 0,_rotateDown = 0,_rotateRight = 0,_rotateLeft = 0;
	/// <summary>
	/// Scroll-wheel zoom amounts; they halve each frame and are cleared when zoomTime runs out.
	/// </summary>
	float _zoomIn = 0,_zoomOut = 0;

    Vector3 currentLookAt;

	Vector3 oldPos;
	Quaternion olrRot;

}
