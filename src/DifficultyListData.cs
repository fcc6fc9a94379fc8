using UnityEngine;

/// <summary>
/// The scene's difficulty-list object (one is made when the scene has none).
/// </summary>
public class DifficultyListData : MonoBehaviour
{
	static DifficultyListData instance;

	void Awake()
	{
		instance = this;
	}

	public static DifficultyListData Get()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(DifficultyListData)) as DifficultyListData;
		if (instance == null)
			instance = new GameObject("DifficultyListData").AddComponent<DifficultyListData>();
		return instance;
	}
}
