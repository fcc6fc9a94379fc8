using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rim in the livery editor's rim panel. A locked rim can be tried on but is not kept.
/// </summary>
public class WheelButton : MonoBehaviour
{
	public static List<WheelButton> all = new List<WheelButton>();

	public int WheelType;
	public bool unlockedByDefault;

	bool isUnlocked
	{
		get { return unlockedByDefault || PlayerPrefsWrapper.GetString("wheel_" + WheelType + "_unlocked", "false") == "true"; }
	}

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void OnClick()
	{
		if (ProjectorNGUI.Instance == null)
			return;
		GuiManager.DestroyLastMessage();
		if (!isUnlocked)
			GuiManager.ShowLabelMesasge("WheelLocked");
		ProjectorNGUI.Instance.OnWheelPressed(WheelType, isUnlocked);
	}
}
