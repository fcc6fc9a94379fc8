using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a multiplayer level (or the garage after leaving a room) behind a loading screen;
/// levelLoaded turns true once the level is in.
/// </summary>
public class ProgressLoadingMultiLevel : MonoBehaviour
{
	public static bool levelLoaded = true;

	string level;

	public static void loadLevel(string level)
	{
		levelLoaded = false;
		GameObject go = new GameObject("ProgressLoadingMultiLevel");
		DontDestroyOnLoad(go);
		go.AddComponent<ProgressLoadingMultiLevel>().level = level;
	}

	IEnumerator Start()
	{
		Debug.Log("Loading multiplayer level " + level);
		yield return Application.LoadLevelAsync(level);
		levelLoaded = true;
		Destroy(gameObject);
	}
}
