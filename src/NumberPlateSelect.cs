using UnityEngine;

public class NumberPlateSelect : MonoBehaviour
{

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Stores the chosen item's text key as the area plate. It is applied to the selected garage
    /// car, together with the player's current code and number.
    /// </summary>
    void OnSelectItem()
    {
        UILabelDynamic textKeyText = GetComponentInChildren<UILabelDynamic>();
        if (textKeyText)
        {
            CarInformations[] cars = FindObjectsOfType(typeof(CarInformations)) as CarInformations[];
            foreach (var car in cars)
            {
                if (car.carInstance && car.carInstance == CarInformations.garageCar)
                {
                    NumbersPlatesPrefabs numberPlatePrefabs = NumbersPlatesPrefabs.Instance;

                    if (numberPlatePrefabs)
                    {
                        PlayerPrefsWrapper.SetString("car_areaplate", textKeyText.TextKey);
                        numberPlatePrefabs.LinkToCar(car.carInstance, textKeyText.TextKey,
                                                 NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate
                            );
                        EncryptedPlayerPrefs.SetInt("car_areaplate_setted", 1);
                    }
                    // Stops at the selected car, even when no plate prefabs instance exists and
                    // nothing was applied.
                    break;
                }
            }
        }
    }

    void OnUnSelectItem()
    {

    }
}
