using UnityEngine;

/// <summary>
/// The garage camera: it slowly orbits the shown car. Menus and dialogs stop the orbit for a while
/// by setting DisableRotating (seconds left); DisableGUI hides the garage's own buttons.
/// </summary>
public class CameraRotate : MonoBehaviour
{
	public static CameraRotate instance;

	public Transform target;
	public float rotateSpeed = 6f;
	public GameObject[] garageGui;

	public float DisableRotating;
	/// <summary>
	/// Seconds left before the slow orbit may go on (the player's own turning is not held).
	/// </summary>
	public float DisableAutoRotate;

	/// <summary>
	/// The camera under this pivot; its height is what MoveHeightTo and ClampCurrentHeight change.
	/// </summary>
	public GameObject cameraObject;
	public float minHeight = 0.3f;
	public float maxHeight = 3f;
	public float dragSpeed = 0.3f;

	/// <summary>
	/// Whether the player may turn the camera, and whether a turn is going on now.
	/// </summary>
	public bool inputEnabled = true;
	public bool rotatingCamera;
	/// <summary>
	/// When the player lets go after turning, the height is brought back into its range.
	/// </summary>
	public bool enableFingerUp = true;

	public string numberPlateGui = "NumberPlateGUI";

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void OnEnable()
	{
		FingerGestures.OnFingerMoveBegin += OnFingerMoveBegin;
		FingerGestures.OnFingerMove += OnFingerMove;
		FingerGestures.OnFingerMoveEnd += OnFingerMoveEnd;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerMoveBegin -= OnFingerMoveBegin;
		FingerGestures.OnFingerMove -= OnFingerMove;
		FingerGestures.OnFingerMoveEnd -= OnFingerMoveEnd;
	}

	Vector2 lastFingerPos;

	void OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
	{
		lastFingerPos = fingerPos;
		rotatingCamera = inputEnabled && DisableRotating <= 0f;
	}

	/// <summary>
	/// A horizontal drag turns the pivot, a vertical one raises or lowers the camera.
	/// </summary>
	void OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		Vector2 delta = fingerPos - lastFingerPos;
		lastFingerPos = fingerPos;
		if (!rotatingCamera || DisableRotating > 0f)
			return;
		DisableAutoRotate = 2f;
		Vector3 pivot = target != null ? target.position : transform.position;
		transform.RotateAround(pivot, Vector3.up, delta.x * dragSpeed);
		Transform cam = CameraTransform;
		if (cam != null)
			MoveHeightTo(Mathf.Clamp(cam.position.y - delta.y * dragSpeed * 0.01f, minHeight, maxHeight));
	}

	void OnFingerMoveEnd(int fingerIndex, Vector2 fingerPos)
	{
		rotatingCamera = false;
		if (enableFingerUp)
			ClampCurrentHeight();
	}

	Transform CameraTransform
	{
		get
		{
			if (cameraObject != null)
				return cameraObject.transform;
			Camera cam = GetComponentInChildren<Camera>();
			return cam != null ? cam.transform : null;
		}
	}

	/// <summary>
	/// Puts the camera at that world height, still looking at the pivot.
	/// </summary>
	public void MoveHeightTo(float height)
	{
		Transform cam = CameraTransform;
		if (cam == null)
			return;
		Vector3 p = cam.position;
		p.y = height;
		cam.position = p;
		cam.LookAt(transform.position);
	}

	public void ClampCurrentHeight()
	{
		Transform cam = CameraTransform;
		if (cam != null)
			MoveHeightTo(Mathf.Clamp(cam.position.y, minHeight, maxHeight));
	}

	void Update()
	{
		if (DisableRotating > 0f)
		{
			DisableRotating -= Time.deltaTime;
			return;
		}
		if (DisableAutoRotate > 0f)
		{
			DisableAutoRotate -= Time.deltaTime;
			return;
		}
		if (target != null)
			transform.RotateAround(target.position, Vector3.up, rotateSpeed * Time.deltaTime);
	}

	public void EnableGUI()
	{
		if (garageGui == null)
			return;
		foreach (GameObject go in garageGui)
		{
			if (go != null)
				go.SetActive(true);
		}
	}

	/// <summary>
	/// The number plate editor over the garage; the garage's buttons go while it is open.
	/// </summary>
	public void ShowNumberPlateGUI()
	{
		DisableGUI();
		GuiManager.PushGui(numberPlateGui, string.Empty);
	}

	public void DisableGUI()
	{
		if (garageGui == null)
			return;
		foreach (GameObject go in garageGui)
		{
			if (go != null)
				go.SetActive(false);
		}
	}
}
