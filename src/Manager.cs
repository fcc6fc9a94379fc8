using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-flow history: the commands issued, each with the scene it was issued from. Jumping
/// straight into a room drops everything recorded after the current scene.
/// </summary>
public class Manager : MonoBehaviour
{
	class Entry
	{
		public string scene;
	}

	readonly List<Entry> commands = new List<Entry>();

	public void RemoveAllCommandsAfterScene(string scene)
	{
		int last = commands.FindLastIndex(x => x.scene == scene);
		if (last >= 0 && last < commands.Count - 1)
			commands.RemoveRange(last + 1, commands.Count - last - 1);
	}
}
