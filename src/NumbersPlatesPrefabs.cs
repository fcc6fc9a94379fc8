using UnityEngine;

// The number plate prefabs of the cars. SetDefaultPlate gives the player's car the plate of the
// country the server found, unless the player already chose a plate area.
public class NumbersPlatesPrefabs : MonoBehaviour
{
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
