using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a level behind the loading screen (GuiManager's progress) and takes the screen away when
/// the level is in. additive loads the level on top of the current one.
/// </summary>
public class ProgressLoadingLevel : MonoBehaviour
{
	string level;
	bool additive;

	public static void loadLevel(string level, bool additive)
	{
		GameObject go = new GameObject("ProgressLoadingLevel");
		DontDestroyOnLoad(go);
		ProgressLoadingLevel loader = go.AddComponent<ProgressLoadingLevel>();
		loader.level = level;
		loader.additive = additive;
	}

	IEnumerator Start()
	{
		Debug.Log("Loading level " + level);
		GuiManager.ShowProgress("loading");
		if (additive)
			Application.LoadLevelAdditive(level);
		else
			yield return Application.LoadLevelAsync(level);
		GuiManager.DestroyLastProgress();
		Destroy(gameObject);
	}
}
