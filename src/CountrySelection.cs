using System;
using UnityEngine;

/// <summary>
/// The country picker: a grid of flag cells (flagInformation). Picking one tells OnSelection the
/// cell's flag file name (e.g. "flag_de") and closes the picker.
/// </summary>
public class CountrySelection : MonoBehaviour
{
	public Action<string> OnSelection;

	/// <summary>
	/// Sent by the flag grid for the picked cell.
	/// </summary>
	void OnSelectItem(GameObject flag)
	{
		flagInformation info = flag.GetComponent<flagInformation>();
		if (info == null)
		{
			return;
		}
		Debug.Log("CountrySelection : " + info.fileName);
		if (OnSelection != null)
		{
			OnSelection(info.fileName);
		}
		GuiManager.Pop();
	}

	void OnClose()
	{
		GuiManager.Pop();
	}
}
