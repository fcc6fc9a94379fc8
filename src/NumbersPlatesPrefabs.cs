using UnityEngine;

/// <summary>
/// The number plate prefabs of the cars. SetDefaultPlate gives the player's car the plate of the
/// country the server found, unless the player already chose a plate area.
/// </summary>
public class NumbersPlatesPrefabs : MonoBehaviour
{
	public static NumbersPlatesPrefabs Instance;

	/// <summary>
	/// One plate prefab per area (named after it); the first one stands for areas without their own.
	/// </summary>
	public GameObject[] plates = new GameObject[0];
	/// <summary>
	/// The children of a car that carry its plates.
	/// </summary>
	public string plateAnchor = "NumberPlate";

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Puts the area's plate on every plate anchor of the car, with the code and number written on it.
	/// </summary>
	public void LinkToCar(GameObject car, string area, string code, string number)
	{
		GameObject prefab = null;
		foreach (GameObject p in plates)
		{
			if (p != null && p.name == area)
				prefab = p;
		}
		if (prefab == null && plates.Length > 0)
			prefab = plates[0];
		foreach (Transform anchor in car.GetComponentsInChildren<Transform>(true))
		{
			if (anchor.name != plateAnchor)
				continue;
			foreach (Transform old in anchor)
				Destroy(old.gameObject);
			if (prefab == null)
				continue;
			GameObject plate = Instantiate(prefab) as GameObject;
			plate.name = area;
			plate.transform.parent = anchor;
			plate.transform.localPosition = Vector3.zero;
			plate.transform.localRotation = Quaternion.identity;
			UILabel codeLabel = utiles.findChildByName<UILabel>(plate, "label(code)", false);
			if (codeLabel != null)
				codeLabel.text = code;
			UILabel numberLabel = utiles.findChildByName<UILabel>(plate, "label(number)", false);
			if (numberLabel != null)
				numberLabel.text = number;
		}
		Debug.Log("Number plate " + area + " on " + car.name);
	}

	/// <summary>
	/// Puts the player's chosen plate area ("car_areaplate"), if any, on the car.
	/// </summary>
	public void ShowPlayerPlate(GameObject car)
	{
		string area = PlayerPrefsWrapper.GetString("car_areaplate", string.Empty);
		if (!string.IsNullOrEmpty(area))
			LinkToCar(car, area, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate);
	}

	public static void SetDefaultPlate()
	{
		if (EncryptedPlayerPrefs.GetInt("car_areaplate_setted", 0) == 1)
			return;
		string country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		if (string.IsNullOrEmpty(country) || country.Equals(ConfigFile.defaultFlag))
			return;
		PlayerPrefsWrapper.SetString("car_areaplate", country);
	}
}
