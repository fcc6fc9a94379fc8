using UnityEngine;

/// <summary>
/// The game's track list, kept on one object of the scene (made empty when the scene has none).
/// </summary>
public class TrackListData : MonoBehaviour
{
	public static TrackListData Instance;

	public TrackData[] tracks = new TrackData[0];

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public static TrackListData Get()
	{
		if (Instance == null)
			Instance = FindObjectOfType(typeof(TrackListData)) as TrackListData;
		if (Instance == null)
			Instance = new GameObject("TrackListData").AddComponent<TrackListData>();
		return Instance;
	}

	/// <summary>
	/// The track of that name, or null.
	/// </summary>
	public static TrackData GetDataOf(string name)
	{
		foreach (TrackData t in Get().tracks)
		{
			if (t != null && t.name == name)
				return t;
		}
		return null;
	}
}
