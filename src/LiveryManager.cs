using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The liveries of every car, and which one each car wears (the "<carId>_livery" pref holds its
/// uniqueId; none means the basic one).
/// </summary>
public class LiveryManager : MonoBehaviour
{
	static LiveryManager instance;

	public List<Livery> liveries = new List<Livery>();

	public static LiveryManager Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(LiveryManager)) as LiveryManager;
			if (instance == null)
				instance = new GameObject("LiveryManager").AddComponent<LiveryManager>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public Livery GetSelectedCarLivery(string carId)
	{
		string id = PlayerPrefsWrapper.GetString(carId + "_livery", string.Empty);
		if (string.IsNullOrEmpty(id))
			return null;
		return liveries.Find(x => x.carId == carId && x.uniqueId == id);
	}
}
