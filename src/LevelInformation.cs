/*
 * Tracks one level's lock state and its track data. On enable it reads a lock flag from prefs
 * under "<name>_locked_status" and shows the "LockLabel" child while the level is locked. A click
 * stores the track name and maximum player count for later use. Start disables the component after
 * logging, so only the first OnEnable before Start runs doUnlocking.
 */
using UnityEngine;

public class LevelInformation : MonoBehaviour {

	public string name;
	public int maxPlayers;
	public bool unlockAtStart;
	public GameObject isLockedLabelObject;
	public bool clearPrefsOnStart;
	
	public int trackIndex;
	
	[HideInInspector]
	public TrackData data;
	
	public float time = 60.0f;
	
	[HideInInspector]
	public bool isLocked = true;
	
	public bool checkForUnlockFromPref = true;

	public string key = "gameTrack";//PlayerPrefs key, see GameSession

	/// <summary>
	/// trackIndex selects an entry of TrackListData.tracks.
	/// </summary>
	public void loadLevelInfoData()
	{
		TrackListData listdata = TrackListData.Instance;
		if(trackIndex >= listdata.tracks.Length) { Debug.LogWarning("cars index is worng "); }
		data = listdata.tracks[trackIndex];
	}
	
	void Awake()
	{
		Debug.LogError("prepare to delete. should i keep this ");
	}
	
	void Start () 
	{
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}
	
	void OnEnable()
	{
		if(checkForUnlockFromPref)
		{
			doUnlocking();
		}
	}
	
	void doUnlocking()
	{
		string key = name + "_locked_status";
				
		if (unlockAtStart) 
		{
			isLocked = false;//make this accessible
			PlayerPrefsWrapper.SetString(key, "false");
		}
		else
		{
			// A missing key reads as "true", so the level stays locked; any value other than
			// "true" unlocks it.
			string haveToUnlock = PlayerPrefsWrapper.GetString(key, "true");
			if(haveToUnlock == "true") {isLocked = true;}else{isLocked = false;}
		}
						
		Transform lockLabelTransform = transform.FindChild("LockLabel");
		// A child named LockLabel overrides the label set in the Inspector.
		if(lockLabelTransform) {isLockedLabelObject = lockLabelTransform.gameObject;}
		
		// enable / disable object
		if(isLockedLabelObject) {isLockedLabelObject.SetActiveRecursively(isLocked);}
	}
	
	void OnClick()
	{
	    // Track data loads on the first click, while its name is still empty.
	    if (data.name == string.Empty)
	        loadLevelInfoData();

        PlayerPrefsWrapper.SetString(key, data.name);
        PlayerPrefsWrapper.SetInt("multiplayerMaxPlayers", data.maxPlayers);
	}

    void OnSelectItem() { }

    void OnUnSelectItem() { }
}
