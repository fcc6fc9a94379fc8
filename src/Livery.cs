using UnityEngine;

/// <summary>
/// A paint job a car can wear. The basic livery is the car's own (editable in the livery editor);
/// the others are bought, and a bought one is remembered in the "<uniqueId>_purchased" pref.
/// </summary>
[System.Serializable]
public class Livery
{
	public string carId;
	public string uniqueId;
	public bool Basic;

	public bool Purchased
	{
		get { return Basic || PlayerPrefsWrapper.GetString(uniqueId + "_purchased", "false") == "true"; }
	}

	/// <summary>
	/// The livery of the car selected in the garage (null: its basic one).
	/// </summary>
	public static Livery SelectedLivery
	{
		get { return LiveryManager.Instance.GetSelectedCarLivery(CarInformations.GetSelectedCarID()); }
	}
}
