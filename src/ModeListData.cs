using UnityEngine;

/// <summary>
/// The game modes offered in the multiplayer menu, kept on one object of the scene (made empty when
/// the scene has none).
/// </summary>
public class ModeListData : MonoBehaviour
{
	static ModeListData instance;

	public ModeData[] modes = new ModeData[0];

	void Awake()
	{
		instance = this;
	}

	public static ModeListData Get()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(ModeListData)) as ModeListData;
		if (instance == null)
			instance = new GameObject("ModeListData").AddComponent<ModeListData>();
		return instance;
	}

	public static ModeData GetDataAt(int index)
	{
		ModeListData list = Get();
		if (index < 0 || index >= list.modes.Length)
		{
			Debug.LogError("ModeListData : no mode at " + index);
			return null;
		}
		return list.modes[index];
	}
}
