using UnityEngine;

/// <summary>
/// The MOGA gamepad through its Android controller service. mogaFound: the service started (and the
/// player left MOGA support on); connected: a pad is connected now.
/// </summary>
public class RelayMoga : MonoBehaviour
{
	public static RelayMoga instance;

	public bool connected;
	public bool mogaFound;

	AndroidJavaObject controller;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (PlayerPrefsWrapper.GetString("EnableMoga", "true") != "true")
			return;
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass controllerClass = new AndroidJavaClass("com.bda.controller.Controller");
		controller = controllerClass.CallStatic<AndroidJavaObject>("getInstance", activity);
		mogaFound = controller != null && controller.Call<bool>("init");
		if (mogaFound)
			GameData.MogaInitialized();
	}

	void Update()
	{
		// getState(STATE_CONNECTION) answers 1 while a pad is connected.
		connected = mogaFound && controller.Call<int>("getState", 1) == 1;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
