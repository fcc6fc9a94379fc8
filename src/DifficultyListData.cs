using UnityEngine;

// The difficulty levels offered for games, kept on one object of the scene (made empty when the
// scene has none).
public class DifficultyListData : MonoBehaviour
{
	static DifficultyListData instance;

	public string[] difficulties = new string[0];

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
