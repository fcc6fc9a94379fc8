using UnityEngine;
using System.Collections;

// Loads a level behind the loading screen (GuiManager's progress) and takes the screen away when
// the level is in; isLoading is true meanwhile. additive loads the level on top of the current one.
public class ProgressLoadingLevel : MonoBehaviour
{
	public static bool isLoading;

	string level;
	bool additive;

	public static void loadLevel(string level, bool additive)
	{
		isLoading = true;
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
		isLoading = false;
		GuiManager.DestroyLastProgress();
		Destroy(gameObject);
	}
}
