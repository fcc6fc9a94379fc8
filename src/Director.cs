using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Free-camera director. Input moves and turns a hidden SelfieStickObject transform, and targetCam
/// then chases that transform: by direct stepping while game time is frozen, and through its
/// Rigidbody while time runs.
/// </summary>
public class Director : MonoBehaviour {
	public GameObject lookatButton;
	public GameObject followButton;
	public GameObject linkButton;
	public GameObject stepButton;
	public GameObject playpauseButton;
	public GameObject pauseButton;
	public GameObject effectsPanel;
	public GameObject[] defaultEffects;
	public GameObject DOFsliderObject;
	public UISlider DOFslider;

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
	public Transform targetHelmet;

	
	/// <summary>
	/// Set true by Open and false by Close, so other code can test whether the director camera is
	/// active without holding a reference.
	/// </summary>
	public static bool IsVisible = false;

	
	private static Director _instance ;
	/// <summary>
	/// Looks the component up with FindObjectOfType on first use and caches it. It returns null
	/// while no Director exists in the scene.
	/// </summary>
	public static Director instance
	{
		get
		{
			if(_instance == null) {
				 _instance = FindObjectOfType(typeof(Director)) as Director;
				
			}
			return _instance;
		}
	}

	public float movementSpeed = 10.0f;
	public float rotationSpeed = 10.0f;

	
    bool snapShotMode = false;
    /// <summary>
    /// Entering snapshot mode changes no UI here. Leaving it redraws the look-at icons, because the
    /// shouldLookAt setter skips its icon update while snapshot mode is on.
    /// </summary>
    public bool SnapShotMode
    {
        get
        {
            return snapShotMode;
        }
        set
        {
            snapShotMode = value;
            if (!snapShotMode)
            {
                if (_shouldLookAt)
                {
                    utiles.enableChildrenByName(lookatButton.transform, true, "icon_d");
                    utiles.enableChildrenByName(lookatButton.transform, false, "icon");
                }
                else
                {
                    utiles.enableChildrenByName(lookatButton.transform, false, "icon_d");
                    utiles.enableChildrenByName(lookatButton.transform, true, "icon");
                }
            }
            else
            {
                
            }
        }
    }

    public bool controlPosition = false;
    public bool controlRotation = false;

	bool autoRotateCamera = false;
	/// <summary>
	/// Enabling sets rotateVector.x to 0.1 so updateMovement keeps orbiting, and forces look-at. It
	/// stores the camera's current position and its distance from the player car as the orbit
	/// radius. This needs targetCam and session to be set already, so call it after Open.
	/// </summary>
	public bool AutoRotateCamera{
		get{return autoRotateCamera;}
		set{
			autoRotateCamera = value;
			rotateVector.x  = autoRotateCamera ? 0.1f : 0.0f;
			if (autoRotateCamera) {
				shouldLookAt = true;
				autoRotateCameraPos = targetCam.transform.position;
				autoRotateDistance = (session.playerCar.transform.position - targetCam.transform.position).magnitude;
			}
		}
	}

	bool _shouldFollow = false;
	/// <summary>
	/// Reparenting to the car keeps the stick's world position, so it carries its current offset
	/// from the car. followHeight records the stick's height above the car at that moment.
	/// </summary>
	public bool shouldFollow{
		get{ return _shouldFollow;}
		set{
			_shouldFollow = value;
			if (_shouldFollow) {
				var savedPos = SelfieStickObject.position;
				SelfieStickObject.parent = session.playerCar.transform;
				SelfieStickObject.position = savedPos;
				followHeight = SelfieStickObject.position.y - session.playerCar.transform.position.y;
				utiles.enableChildrenByName(followButton.transform, true, "icon_d");
				utiles.enableChildrenByName(followButton.transform, false, "icon");
			} else {
				SelfieStickObject.parent = null;
				utiles.enableChildrenByName(followButton.transform, false, "icon_d");
				utiles.enableChildrenByName(followButton.transform, true, "icon");
			}
		}
	}
	bool _shouldLookAt = false;
	public bool shouldLookAt{
		get{ return _shouldLookAt;}
		set{
			_shouldLookAt = value;
			if (_shouldLookAt) {
                if (snapShotMode)
                {

                }
                else
                {
				    utiles.enableChildrenByName(lookatButton.transform, true, "icon_d");
				    utiles.enableChildrenByName(lookatButton.transform, false, "icon");
                }
			}
			else {
                if (snapShotMode)
                {

                }
                else
                {
                    utiles.enableChildrenByName(lookatButton.transform, false, "icon_d");
                    utiles.enableChildrenByName(lookatButton.transform, true, "icon");
                }
			}
		}
	}
    List<GameObject> toEnableOnClose = new List<GameObject>();

	private bool _shouldPlay = true;
	/// <summary>
	/// true means the game runs and the manual camera buttons are hidden. false shows them and
	/// stops the session warning.
	/// </summary>
	public bool shouldPlay{
		get{ return _shouldPlay;}
		set{
			_shouldPlay = value;
			if(_shouldPlay) {
                utiles.findChildByName<UISlicedSprite>(playpauseButton, "icon", true).spriteName = "pause_icon";

				HideAllControls();
			}else{
                utiles.findChildByName<UISlicedSprite>(playpauseButton, "icon", true).spriteName = "play_icon";

				ShowAllControls();
			}
			if(!_shouldPlay) GameSession.Instance.StopWarning();
		}
	}

	Transform SelfieStickObject;
	/// <summary>
	/// Per-axis input: x moves along camRight, y along camUp, z along the camera's forward vector
	/// (zoom). Buttons set each axis to -1, 0 or 1.
	/// </summary>
	Vector3 moveVector = Vector2.zero;
	Vector2 rotateVector = Vector2.zero;

	float deltaTime = 0;
	float realdt = 0;
	/// <summary>
	/// A negative value means no single step is pending. PlayStep sets it to 0.01 real seconds, and
	/// FixedUpdate counts it down and then freezes time again.
	/// </summary>
	float pauseFor = -1f;
	public int scrollSpeed = 1;
	/// <summary>
	/// Close may call TogglePlayPause, so the time scale is reset to 1 afterwards to leave the game
	/// running.
	/// </summary>
	void OnDestroy() {
		Close();
		Settings.DirectorTimeScale = 1;
		snapShotMode = false;
		UnregisterInput();
	}
	/// <summary>
	/// Uses real time, so it still advances while Time.timeScale is 0. Each call resets the
	/// baseline: calls at 10.00 s and then 10.02 s return 0.02.
	/// </summary>
	float getRealDeltaTime(){
		float dt = Time.realtimeSinceStartup - realdt;
		realdt = Time.realtimeSinceStartup;
		return dt;
	}
	int mask;
	float zoomFadeTime = 0.2f;
	public DepthOfFieldScatter dof;
	void Awake () {
		var mainCamera = GameObject.Find("MainCamera");
		dof = mainCamera.GetComponent<DepthOfFieldScatter>();
		// Bit mask so the raycasts in this class hit only the wall and ground layers.
		mask = (1 << LayerMask.NameToLayer("wall")) | (1 << LayerMask.NameToLayer("ground"));
		realdt = Time.realtimeSinceStartup;
		RegisterInput();
		useKeyboard = false;
	}
	/// <summary>
	/// Copied from Settings when the component is created. ToggleTimeX only steps onward from 1,
	/// 0.5, 0.25 or 0.125.
	/// </summary>
	private float timeXScale = Settings.DirectorTimeScale;

	/// <summary>
	/// Runs game time at scale 1 for 0.01 real seconds. FixedUpdate then sets both time scales back
	/// to 0, but only when offline.
	/// </summary>
	private void PlayStep(){
		Debug.Log("PlayStep Clicked");
		GameSession.timeScale = 1;
		Settings.DirectorTimeScale = 1;

		pauseFor = 0.01f;
		if(shouldPlay){
			utiles.findChildByName<UISlicedSprite>(playpauseButton, "icon", true).spriteName = "pause_icon";
		}else{
			utiles.findChildByName<UISlicedSprite>(playpauseButton, "icon", true).spriteName = "play_icon";
		}
	}

	bool focusToggled = false;
	/// <summary>
	/// defaultEffects must hold at least three entries: index 0 is focus, 1 is blur and 2 is the
	/// DOF toggle.
	/// </summary>
	void FocusClicked(){
		focusToggled = !focusToggled;
		EffectsManager.instance.ToggleFilter(EffectType.Dof,focusToggled);
		utiles.findChildByName(defaultEffects[0],"icon_d",false).SetActive(focusToggled);
		utiles.findChildByName(defaultEffects[0],"icon",false).SetActive(!focusToggled);
	}

	bool blurToggled = false;
	void BlurClicked(){
		blurToggled = !blurToggled;
		EffectsManager.instance.ToggleFilter(EffectType.Blur,blurToggled);
		utiles.findChildByName(defaultEffects[1],"icon_d",false).SetActive(blurToggled);
		utiles.findChildByName(defaultEffects[1],"icon",false).SetActive(!blurToggled);
	}

	bool DOFToggled = false;
	void DOFClicked(){
		DOFToggled = !DOFToggled;
		EffectsManager.instance.ToggleFilter(9,DOFToggled);
		utiles.findChildByName(defaultEffects[2],"icon_d",false).SetActive(DOFToggled);
		utiles.findChildByName(defaultEffects[2],"icon",false).SetActive(!DOFToggled);
		// The focal-length slider is shown only while DOF is on. ShowAllControls keeps the same
		// rule.
		DOFsliderObject.gameObject.SetActive(DOFToggled);
	}

	float Dofvalue=0f;
	public UILabel dofValueLabel;
	/// <summary>
	/// Maps the slider value onto a focal length by multiplying by 30. For example, 0.5 gives 15
	/// and the label "15"; 0.2 gives 6 and the label "06" because of the "00" format.
	/// </summary>
	void DOFChange(float val){
		Dofvalue = val * 30;
		dofValueLabel.text = Dofvalue.ToString("00");
		dof.focalLength = Dofvalue;
	}

	/// <summary>
	/// Turns off finger-drag camera rotation while the slider is held, so dragging the slider does
	/// not also turn the camera.
	/// </summary>
	void OnDOFSliderPressed(){
		mouseMovement = false;
	}

	void OnDOFSliderReleased(){
		mouseMovement = true;
	}

	/// <summary>
	/// Cycles the replay speed 1 → 0.5 → 0.25 → 0.125 → 1. While time is frozen (DirectorTimeScale
	/// 0), only timeXScale changes, and TogglePlayPause applies it on resume. Any other stored
	/// value matches no branch and leaves everything unchanged.
	/// </summary>
	public void ToggleTimeX(){
		if(timeXScale == 1){
			if(Settings.DirectorTimeScale>0) Settings.DirectorTimeScale = 0.5f;
			timeXScale = 0.5f;
			utiles.findChildByName<UILabelDynamic>(timeXGui, "label", false).TextKey = "0.5x";
		} else if (timeXScale == 0.5f){
			if(Settings.DirectorTimeScale>0) Settings.DirectorTimeScale = 0.25f;
			timeXScale = 0.25f;
			utiles.findChildByName<UILabelDynamic>(timeXGui, "label", false).TextKey = "0.25x";
		} else if (timeXScale == 0.25f){
			if(Settings.DirectorTimeScale>0) Settings.DirectorTimeScale = 0.125f;
			timeXScale = 0.125f;
			utiles.findChildByName<UILabelDynamic>(timeXGui, "label", false).TextKey = "0.125x";
		} else if (timeXScale == 0.125f) {
			if(Settings.DirectorTimeScale>0) Settings.DirectorTimeScale = 1.0f;
			timeXScale = 1.0f;
			utiles.findChildByName<UILabelDynamic>(timeXGui, "label", false).TextKey = "1x";
		}
	}
		
	public GameObject timeXGui;	
	/// <summary>
	/// The resume work runs only when currently paused. It applies the chosen speed, restores car
	/// controls outside full replays and hides the link button. If the game itself is paused, it
	/// sends OnClick and OnPress to the "Pause Button" object.
	/// </summary>
	public void TogglePlayPause(){		
		if(!shouldPlay){			
			playpauseButton.SetActive(false);		
			Settings.DirectorTimeScale = timeXScale;		
			GameSession.timeScale = Settings.DirectorTimeScale;		
			
			if (!GameManager.IsFullReplay) {		
				CarControls.instance.gameObject.SetActive(true);		
			}		
			
			if (GameSession.Instance.gamePaused){		
				GameObject pauseBtn = GameObject.Find("Pause Button");		
				pauseBtn.SendMessage("OnClick");		
				pauseBtn.SendMessage("OnPress",true);		
			}		
			
			linkButton.SetActive(false);	
			//Turn off Nos[For Relay And JoystickController]
			if(RelayGUIInput.instance != null){
				RelayGUIInput.instance.NosOff();
			}
		}		
		shouldPlay = true;		
	}

	/// <summary>
	/// Time is frozen only when not connected to Photon; while connected the simulation keeps
	/// running and only the UI switches to paused.
	/// </summary>
	public void PauseClicked(){
		playpauseButton.SetActive(true);
		if(!PhotonNetwork.connected) {
			Settings.DirectorTimeScale = 0;
			GameSession.timeScale = 0;
		}

		if (!GameManager.IsFullReplay) 
		{
			CarControls.instance.gameObject.SetActive(false);
		}
		shouldPlay = false;

	}

	/// <summary>
	/// Saved to PlayerPrefs and read back by Open, so the follow and look-at choices survive
	/// between openings.
	/// </summary>
	void ToggleFollow(){
		shouldFollow = !shouldFollow;
		PlayerPrefsWrapper.SetInt("DirectorShouldFollow",shouldFollow?1:0);
	}
	void ToggleLookAt(){
		shouldLookAt = !shouldLookAt;
		PlayerPrefsWrapper.SetInt("DirectorShouldLookAt",shouldLookAt?1:0);
	}

	bool _link = false;
	/// <summary>
	/// While linked, Update copies the stick's pose straight onto the camera. Linking also turns
	/// follow on, so the stick travels with the car.
	/// </summary>
	public bool link{
		get{ return _link;}
		set{
			_link = value;
			PlayerPrefsWrapper.SetInt("DirectorLink",link?1:0);
			utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
			utiles.enableChildrenByName(linkButton.transform, !link, "icon");
			if(link && !shouldFollow){
				ToggleFollow();
			}
		}
	}
	void ToggleLink(){
		link = !link;
	}
	void HideAllControls() {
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
		foreach(var item in defaultEffects){
			item.SetActive(false);
		}
		if(DOFslider){
			DOFslider.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Frame stepping and the speed control appear only offline, matching PauseClicked, which
	/// freezes time only offline.
	/// </summary>
	void ShowAllControls() {
		if(!PhotonNetwork.connected) {
			stepButton.SetActive(true);
			timeXGui.SetActive(true);
		} else {
			stepButton.SetActive(false);
			timeXGui.SetActive(false);
		}
		lookatButton.SetActive(true);
		followButton.SetActive(true);
		effectsPanel.SetActive(true);
		foreach(var item in defaultEffects){
			item.SetActive(true);
		}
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
		if(DOFslider != null){
			DOFslider.gameObject.SetActive(DOFToggled);
		}
	}
	/// <summary>
	/// Points the camera at a car's "HelmetLookat" child if one exists. An existing stick that has
	/// a parent is moved under the new car with the same local offset, which keeps the same
	/// framing. A stick without a parent stays where it is. With no stick yet, the car is searched
	/// for one, and if none is found a new one is created at the camera's pose.
	/// </summary>
	void setTarget(GameObject car){
		if(car == null){
			Debug.LogError("Car object is null");
			return;
		}
		
		targetHelmet = utiles.findChildByName<Transform>(car.transform,"HelmetLookat",false);
		if(SelfieStickObject != null){
			if(SelfieStickObject.transform.parent != null){
				var pos = SelfieStickObject.transform.localPosition;
				var rot = SelfieStickObject.transform.localRotation;
				SelfieStickObject.transform.parent = car.transform;
				
				SelfieStickObject.transform.localPosition = pos;
				SelfieStickObject.transform.localRotation = rot;
			}
		}
		else{
			SelfieStickObject = utiles.findChildByName<Transform>(car, "SelfieStickObject", false);
			if(SelfieStickObject == null){
				SelfieStickObject = new GameObject("SelfieStickObject").transform;
				SelfieStickObject.position = targetCam.position;
				SelfieStickObject.rotation = targetCam.rotation;
			}
		}
	}

	Rigidbody rig;
	SphereCollider sp;

	/// <summary>
	/// Order matters here. The camera pose comes from SoccerCamera before setTarget, which may
	/// place a new stick at that pose. Physics components are added, and Close destroys them. Saved
	/// toggles are restored, the director opens paused, and the camera is pulled out of walls.
	/// </summary>
	[ContextMenu("Open")]
	public void Open(){
		
		if(session == null){
			session = GameSession.Instance;
		}
		IsVisible = true;
		realdt = Time.realtimeSinceStartup;
		targetCam = SoccerCamera.Instance.DirectorObj;

		targetCam.position = SoccerCamera.Instance.transform.position;
		targetCam.rotation = SoccerCamera.Instance.transform.rotation;
		
		setTarget(session.playerCar);

		// A newly added body has no gravity and heavy drag, so it moves only through the forces
		// that updateMovement applies.
		rig = targetCam.GetComponent<Rigidbody>();
		if(rig == null){
			rig = targetCam.gameObject.AddComponent<Rigidbody>();
			rig.collisionDetectionMode = CollisionDetectionMode.Continuous;
			rig.useGravity = false;
			rig.mass = 1;
			rig.drag = 10;
			rig.angularDrag = 10;
			rig.interpolation = RigidbodyInterpolation.Interpolate;
		}
		sp = targetCam.gameObject.AddComponent<SphereCollider>();
		sp.radius = 1f;
		sp.material = mater;

		shouldLookAt = PlayerPrefsWrapper.GetInt("DirectorShouldLookAt",0) == 1;
		shouldFollow = PlayerPrefsWrapper.GetInt("DirectorShouldFollow",0) == 1;
		link = PlayerPrefsWrapper.GetInt("DirectorLink",0) == 1;
		if(!shouldFollow){
			SelfieStickObject.position = targetCam.position;
			SelfieStickObject.rotation = targetCam.rotation;
		}
		if(PhotonNetwork.connected){
			stepButton.SetActive(false);
			timeXGui.SetActive(false);
		}

		if(EffectsManager.instance != null)EffectsManager.instance.ResetAll();
		PauseClicked();
		RaycastHit hit;
		Vector3 p1 = session.playerCar.transform.position;
		Vector3 dir = targetCam.position - p1;
		// Casts from the car toward the camera. If a wall or ground is in between, the camera
		// moves to one collider radius in front of the hit. For example, with the camera 10 units
		// out and a hit at 6, it ends 5 units from the car.
		if (Physics.Raycast(p1, dir, out hit, dir.magnitude,mask))
		{
			targetCam.position = hit.point - dir.normalized * colliderRadius;
		}
		utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
		utiles.enableChildrenByName(linkButton.transform, !link, "icon");
		linkButton.SetActive(false);
		// Hides the change-target button only if it was visible, and records it so Close can show
		// it again.
		if(GUIManager.instance != null && GUIManager.instance.ChangeTargetButton != null && GUIManager.instance.ChangeTargetButton.gameObject.activeInHierarchy)
		{
			GUIManager.instance.ChangeTargetButton.gameObject.SetActive(false);
			toEnableOnClose.Add(GUIManager.instance.ChangeTargetButton.gameObject);
		}
		if(FullReplayGUI.instance != null) FullReplayGUI.instance.close();
		session.openReplayButton.SetActive(false);
	}
	/// <summary>
	/// Destroys the Rigidbody and collider added by Open and resumes play if paused. If there is no
	/// stick or no RelayGUIInput instance, it returns before reparenting the stick, restoring
	/// hidden buttons and reopening the replay GUI.
	/// </summary>
	public void Close(){
		IsVisible = false;
		EveryplayManager.StopRecord();
		if(EffectsManager.instance != null)EffectsManager.instance.ResetAll();
		Object.DestroyImmediate(rig);
		Object.DestroyImmediate(sp);
		if(!shouldPlay) TogglePlayPause();

		if(SelfieStickObject == null)
		{
			return;
		}


		if(RelayGUIInput.instance == null)
		{
			return;
		}
		
		SelfieStickObject.parent = session.playerCar.transform;

		for(int i =0 ;i<toEnableOnClose.Count ;i++)
		{
			toEnableOnClose[i].SetActive(true);
		}
		toEnableOnClose.Clear();

		if(FullReplayGUI.instance != null) FullReplayGUI.instance.open();
		session.openReplayButton.SetActive(true);
	}
	GameSession session;

	Vector3 camRight;
	Vector3 camUp;
	/// <summary>
	/// Counts of presses. Button handlers add 1 on press and subtract 1 on release, and the
	/// keyboard path sets them to 0 or 1. FixedUpdate clears the zoom counts when a scroll zoom
	/// times out.
	/// </summary>
	int _moveLeft;
	int _moveRight;
	int _moveUp;
	int _moveDown;
	int _rotateUp;
	int _rotateDown;
	int _zoomIn;
	int _zoomOut;
	int _rotateRight;
	int _rotateLeft;
	/// <summary>
	/// Sets the axis directly, so releasing either opposite button zeroes the axis even if the
	/// other is still held.
	/// </summary>
	void rotateLeft(bool flag){
		if(flag){
			rotateVector.x = -1;
		}else{
			rotateVector.x = 0;
		}
		_rotateLeft += flag?1:-1;
	}
	void rotateRight(bool flag){
		if(flag){
			rotateVector.x = 1;
		}else{
			rotateVector.x = 0;
		}
		_rotateRight += flag?1:-1;
	}
	void rotateUp(bool flag){
		if(flag){
			rotateVector.y = 1;
		}else{
			rotateVector.y = 0;
		}
		_rotateUp += flag?1:-1;
	}
	void rotateDown(bool flag){
		if(flag){
			rotateVector.y = -1;
		}else{
			rotateVector.y = 0;
		}
		_rotateDown += flag?1:-1;
	}
	void moveLeft(bool flag){
		if(flag){
			moveVector.x = -1;
		}else{
			moveVector.x = 0;
		}
		// The camera's right vector is captured at press time, so a button move keeps its world
		// direction even if the camera turns during the hold.
		camRight = targetCam.right;
		_moveLeft += flag?1:-1;
	}
	void moveRight(bool flag){
		if(flag){
			moveVector.x = 1;
		}else{
			moveVector.x = 0;
		}
		camRight = targetCam.right;
		_moveRight += flag?1:-1;
	}
	void moveUp(bool flag){
		if(flag){
			moveVector.y = 1;
		}else{
			moveVector.y = 0;
		}
		camUp = targetCam.up;
		_moveUp += flag?1:-1;
	}
	void moveDown(bool flag){
		if(flag){
			moveVector.y = -1;
		}else{
			moveVector.y = 0;
		}
		camUp = targetCam.up;
		_moveDown += flag?1:-1;
	}
	void zoomIn(bool flag){
		if(flag){
			moveVector.z = 1;
		}else{
			moveVector.z = 0;
		}
		_zoomIn += flag?1:-1;
	}
	void zoomOut(bool flag){
		if(flag){
			moveVector.z = -1;
		}else{
			moveVector.z = 0;
		}
		_zoomOut += flag?1:-1;
	}
	private float colliderRadius = 1f;
	bool useKeyboard = false;
	float zoomTime = 0.0f;
	/// <summary>
	/// Unity does not run FixedUpdate while Time.timeScale is 0, so it is called here to keep the
	/// camera moving in a frozen replay.
	/// </summary>
	void Update(){
		
		if(GameSession.timeScale == 0){
			FixedUpdate();			
		}
		
		if(link){
			targetCam.position = SelfieStickObject.position;
			targetCam.rotation = SelfieStickObject.rotation;
		}
		// Keyboard control works only when useKeyboard is on (Awake turns it off), the game is
		// paused and auto-rotate is off. Opposite keys cancel out: holding A and D gives
		// moveVector.x = 0.
		if(useKeyboard && !shouldPlay &&!autoRotateCamera){
			if(Input.GetKeyDown(KeyCode.A)){
				_moveLeft = 1;
			}
			if(Input.GetKeyUp(KeyCode.A)){
				_moveLeft = 0;
			}
			if(Input.GetKeyDown(KeyCode.D)){
				_moveRight = 1;
			}
			if(Input.GetKeyUp(KeyCode.D)){
				_moveRight = 0;
			}
			camRight = targetCam.right;
			moveVector.x = _moveRight-_moveLeft;

			
			if(Input.GetKeyDown(KeyCode.W)){
				_moveUp = 1;
			}
			if(Input.GetKeyUp(KeyCode.W)){
				_moveUp = 0;
			}
			if(Input.GetKeyDown(KeyCode.S)){
				_moveDown = 1;
			}
			if(Input.GetKeyUp(KeyCode.S)){
				_moveDown = 0;
			}
			camUp = targetCam.up;
			moveVector.y = _moveUp-_moveDown;
			// A scroll tick sets the zoom count to scrollSpeed and starts a zoomFadeTime countdown
			// that stops the zoom. The arrow keys set zoomTime to 0, so they zoom until released.
			if (Input.GetAxis("Mouse ScrollWheel") > 0){
				_zoomIn = scrollSpeed;
				zoomTime = zoomFadeTime;
			}
			if(Input.GetKeyDown(KeyCode.UpArrow)){
				_zoomIn = 1;
				zoomTime = 0f;
			}
			if(Input.GetKeyUp(KeyCode.UpArrow)){
				_zoomIn = 0;
			}
			if (Input.GetAxis("Mouse ScrollWheel") < 0){
				_zoomOut = scrollSpeed;
				zoomTime = zoomFadeTime;
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)){
				_zoomOut = 1;
				zoomTime = 0f;
			}
			if(Input.GetKeyUp(KeyCode.DownArrow)){
				_zoomOut = 0;
			}
			moveVector.z = _zoomIn - _zoomOut;

		}
		// Return clears the UI selection.
		if(Input.GetKeyDown(KeyCode.Return)){
			UICamera.selectedObject = null;
		}
	}
	
	Vector3 autoRotateCameraPos;
	float autoRotateDistance = 1.0f;
	private bool mouseMovement = true;
	/// <summary>
	/// Counts down a pending single step and, offline, refreezes time when it expires. It then
	/// times out scroll zoom. With zoomTime at 0.2 and steps of 0.02 s, both zoom counts clear
	/// after about ten steps.
	/// </summary>
	void FixedUpdate(){
		
		deltaTime = getRealDeltaTime();
		if(pauseFor > 0)
		{
			pauseFor -= deltaTime;
			if(pauseFor < 0 && !PhotonNetwork.connected){
				GameSession.timeScale = 0;
				Settings.DirectorTimeScale = 0;
			}
		}
		if(_zoomOut >0 || _zoomIn >0){
			if(zoomTime>0){
				zoomTime -= deltaTime;
				if(zoomTime <= 0){
					zoomTime =  _zoomOut = _zoomIn =0;
				}
			}
		}
		
		if(targetCam == null) return;
		
		updateMovement();

		// Hysteresis keeps the link button from flickering. It appears within 3.2 units of the
		// look-at point while paused. Beyond 3.4 units it hides and unlinks. Between the two,
		// nothing changes.
		var err = targetCam.position - getLookAtPos();
		if(err.magnitude < 3.2f) {
			if (!linkButton.activeSelf && !shouldPlay) {
				linkButton.SetActive(true);
			}
		} else if(err.magnitude > 3.4f) {
			if (linkButton.activeSelf) {
				linkButton.SetActive(false);
				link = false;
				utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
				utiles.enableChildrenByName(linkButton.transform, !link, "icon");
			}
		}
	}
	/// <summary>
	/// Prefers the helmet point found in setTarget and falls back to the car's origin.
	/// </summary>
	Vector3 getLookAtPos() {
		// try helmet
		if(targetHelmet != null) return targetHelmet.position;
		return session.playerCar.transform.position;
	}

	float followHeight;

	float lookAtDistance = 1.0f;
	public PhysicMaterial mater;
	Vector3 currentLookAt;
	Vector3 oldPos;
	Quaternion olrRot;
	/// <summary>
	/// First moves the stick from input, then moves the camera toward the stick. For example,
	/// moveVector.x = 1 with a 0.02 s step moves the stick 0.1 units along camRight. It returns
	/// early if Open has not created the Rigidbody.
	/// </summary>
	void updateMovement(){
		if(rig == null){
			Debug.LogError("rig is null");
			return;
		}
		Vector3 move = (((camUp * (moveVector.y)) + (camRight * (moveVector.x)) + (targetCam.forward * (moveVector.z))) * deltaTime * 5);
		Vector3 vDamp = -0.1f * rig.velocity;
		Vector3 vSpeed = (2f)*(move);
		if(move != Vector3.zero){
			moveWithCollision(SelfieStickObject,move);
		}

		// With look-at on, rotate input slides the stick sideways or up. The later LookAt re-aims
		// it, so the result is an orbit around the target. With look-at off, the stick turns in
		// place about world up and its own right axis.
		move = ((SelfieStickObject.up*(rotateVector.y)) + (SelfieStickObject.right*(rotateVector.x))) * deltaTime * 5;
		if(move != Vector3.zero){
			if(shouldLookAt){
				moveWithCollision(SelfieStickObject,move);
				if(link){
					SelfieStickObject.LookAt(getLookAtPos());
				}
			}else{
				SelfieStickObject.RotateAround(Vector3.up,rotateVector.x*rotationSpeed*deltaTime);
				SelfieStickObject.RotateAround(SelfieStickObject.right,-rotateVector.y*rotationSpeed*deltaTime);
			}
			
		}
		if(shouldLookAt && !link){
			
			SelfieStickObject.LookAt(getLookAtPos());
		}
		// While frozen, the camera covers a 5·dt share of the gap and slerps its rotation toward
		// the stick's. While running and unlinked, the Rigidbody gets the motion instead.
		if(GameSession.timeScale == 0){
			moveWithCollision(targetCam,(SelfieStickObject.position-targetCam.position)*deltaTime*5);
			targetCam.rotation = Quaternion.Slerp(targetCam.rotation,SelfieStickObject.rotation,deltaTime * 3f);

		}else if(!link){
			var lookAtPos = getLookAtPos();

			// The cross product of the two forward vectors gives the axis that turns the camera
			// toward the stick's facing. Its length grows with the angle between them, up to 90°,
			// which sets the turn speed.
			var angularUp = 10 * Vector3.Cross(targetCam.forward,SelfieStickObject.forward);
			var angularRight = 10 * Vector3.Cross(targetCam.right,SelfieStickObject.right);
			rig.angularVelocity = angularUp+angularRight;

			// Velocity change of 3 times the gap minus 0.1 times the current velocity. A 2-unit
			// gap at rest adds 6 units per second.
			vSpeed = (3 * (SelfieStickObject.position - targetCam.position));
			rig.AddForce(vSpeed + vDamp,ForceMode.VelocityChange);
		}
		
		if(autoRotateCamera && GameSession.timeScale >0){
			var prevPos = session.playerCar.transform.position;
			
			var move2 = ((targetCam.up*(rotateVector.y)) + (targetCam.right*(rotateVector.x))) * deltaTime * 5;
			autoRotateCameraPos += move2;
			
			// Advances along the camera's right vector, then projects back onto a sphere of
			// autoRotateDistance around the car's current position, so the orbit radius stays
			// constant as the car moves.
			autoRotateCameraPos = prevPos+((autoRotateCameraPos-prevPos).normalized * autoRotateDistance);
			
			vSpeed = (2f)*(autoRotateCameraPos - targetCam.position);
			rig.AddForce(vSpeed + vDamp,ForceMode.VelocityChange);
		}

	}

	/// <summary>
	/// Casts along the move, extended by the collider radius. When blocked, it removes the part of
	/// the move along the hit normal and tries once more, which gives sliding along walls. For
	/// example, a move of (1,0,-1) against a normal of (0,0,1) becomes (1,0,0). If the second cast
	/// also hits, the object stays put.
	/// </summary>
	void moveWithCollision(Transform obj, Vector3 move){
			RaycastHit hit;
			if (!Physics.Raycast (obj.position, move, out hit, move.magnitude+colliderRadius, mask)) {
				obj.position += move;
			} else {
				Vector3 secMove = Vector3.Dot(hit.normal,move) * hit.normal;
				move -= secMove;
				if (!Physics.Raycast (obj.position, move, out hit, move.magnitude+colliderRadius, mask)) {
					obj.position += move;
				}
			}
	}
	
	/// <summary>
	/// Shifts a by 360° steps into [min, max]. If it still lies outside, it returns the bound whose
	/// side it is on relative to the midpoint. For example, with a range of ±30, 100 gives 30 and
	/// 200 gives -30.
	/// </summary>
	float ClampAngle(float a, float min, float max) {
        for(; max < min; max += 360f) ;
        for(; a > max; a -= 360f) ;
        for(; a < min; a += 360f) ;
        if (a > max) {
            if (a - ((max + min) * 0.5f) < 180f)
                return max;
            return min;
        }
        return a;
    }

	// Touch Input
	
	void RegisterInput()
	{
		// Subscribed in Awake and removed in OnDestroy. These are static events, so they keep
		// calling this object until they are removed.
		FingerGestures.OnFingerMoveBegin += FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd += FingerGestures_OnFingerMoveEnd;
	}
	
	void UnregisterInput()
	{
		FingerGestures.OnFingerMoveBegin -= FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd -= FingerGestures_OnFingerMoveEnd;
	}
	Vector2 start = new Vector2();
	
	/// <summary>
	/// Records where the drag started. Every later move is measured from this point.
	/// </summary>
	void FingerGestures_OnFingerMoveBegin (int fingerIndex, Vector2 fingerPos)
	{
		start = fingerPos;
	}

	public float panSpeed = 1;
	/// <summary>
	/// Uses the total offset from the drag start rather than the per-frame change, so holding the
	/// finger off-centre keeps the camera turning. With panSpeed 1, a drag 50 px left gives
	/// rotateVector.x = 0.5 with look-at on and -0.5 with it off.
	/// </summary>
	void FingerGestures_OnFingerMove (int fingerIndex, Vector2 fingerPos){
		if(mouseMovement){
			int dir = 1;
			if(!shouldLookAt){
				dir = -1;
			}
			rotateVector = dir*(start-fingerPos)*(panSpeed/100);	
		}
	}
	
	/// <summary>
	/// Lifting the finger stops the rotation. This also clears any auto-rotate drift until
	/// AutoRotateCamera is set again.
	/// </summary>
	void FingerGestures_OnFingerMoveEnd (int fingerIndex, Vector2 fingerPos)
	{
		rotateVector = Vector2.zero;
	}
}
