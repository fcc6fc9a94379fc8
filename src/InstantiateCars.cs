/*
 * Builds the garage car selector. Awake registers the static Instance and hides the selector.
 * Start then instantiates the car prefab under this object, hands it to the selector, and hides
 * cars listed in saved prefs. It preselects the player's saved car, then a newly unlocked car if
 * one is recorded, and only then shows the selector. Both car lists are comma-separated car IDs in
 * EncryptedPlayerPrefs, trimmed before comparison.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class InstantiateCars : MonoBehaviour 
{
	public static InstantiateCars Instance = null;
    private string defaultHiddenCarsAndroid = string.Empty;
    private string defaultHiddenCars = string.Empty;

	
	// the car prefab
	public GameObject Prefab;
	
	// as its common to do so anyways, we'll store these two objects within this script
	public UIGridSelected camera;
	
	public ToggleUnlockButton unlockButton;
	
	public GameObject[] HideGuiObjects;
	public AnimationClip animClip;
    public AnimationClip animClipBurjAlArab;
	
	// the instantiated object	
	internal GameObject theCars;
	
	void Awake()
	{
        Instance = this;
        // Kept inactive until Start has finished hiding and preselecting cars.
        camera.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		// simply instantiate our prefab
		theCars = Instantiate(Prefab);
		
		// turn it into its PROPER FORM
		theCars.transform.parent = this.transform;
		
		// Instantiate appends "(Clone)" to the name; this restores the prefab's name.
		theCars.name = Prefab.name;
		
		// finally, attach the object to its selector
		camera.nodesParent = theCars;
		CheckHiddenCars();
        // The garage opens on the player's car; a new car selected below still wins.
        string playerCar = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        // GetComponentsInChildren skips inactive objects by default, so a car hidden by
        // CheckHiddenCars cannot be preselected.
        foreach (CarInformations c in camera.nodesParent.GetComponentsInChildren<CarInformations>())
            if (c.carName == playerCar)
                camera.ForceSelected(c.gameObject);
        SelectNewCarAvailable();
        camera.gameObject.SetActive(true);
	}
	
	public void CheckHiddenCars() 
	{	
		CarInformations.UnlockButton = unlockButton;
        // Restarts the default list on each call, so repeated calls do not append IDs twice.
        defaultHiddenCars = defaultHiddenCarsAndroid;
		
		for (int i = 0; i < CarInformations.all.Count; i++)
		{
			CarInformations c = CarInformations.all[i];
			
			c.HideGuiObjectsIfLocked = HideGuiObjects;
            if (c.defaultHidden)
            {
                defaultHiddenCars += c.carID + ",";
            }
		}

        if (!string.IsNullOrEmpty(defaultHiddenCars))
        {
            // Drops the trailing comma, e.g. "c1,c4," becomes "c1,c4".
            defaultHiddenCars = defaultHiddenCars.Substring(0, defaultHiddenCars.Length - 1);
            Debug.Log("defaultHiddenCars : " + defaultHiddenCars);
        }

        // The built default applies only when no "HideCars" value is saved; a saved value replaces
        // it entirely.
        string hiddenCars = EncryptedPlayerPrefs.GetString("HideCars", defaultHiddenCars);
        Debug.Log("Hide cars : " + hiddenCars);
        if (!string.IsNullOrEmpty(hiddenCars))
        {
            string[] cars = hiddenCars.Split(',');
            cars = cars.Select(x => x.Trim()).ToArray();

            var tempCars = new List<string>(cars);
            for (int i = 0; i < CarInformations.all.Count; i++)
            {
                CarInformations c = CarInformations.all[i];

                if (tempCars.Contains(c.carID))
                {
                    // Hides its entry (and the car under it) so it cannot be chosen.
                    c.gameObject.SetActive(false);
                }
            }
        }
        // Called only after every listed car has been deactivated.
        camera.CalculatedSorted();
	}

    /// <summary>
    /// Only the first listed ID counts: "c3, c7" trims to ["c3","c7"] and only c3 is selected.
    /// Clearing "NewCars" on a match means the selection happens once. If no car matches, the value
    /// stays saved.
    /// </summary>
    public void SelectNewCarAvailable()
    {
        var cars = camera.nodesParent.GetComponentsInChildren<CarInformations>();
        var newCars = EncryptedPlayerPrefs.GetString("NewCars", string.Empty);

        if (!string.IsNullOrEmpty(newCars))
        {
            Debug.Log("New cars available : " + newCars);
            string[] tempCars = newCars.Split(',');
            tempCars = tempCars.Select(x => x.Trim()).ToArray();

            for (int i = 0; i < cars.Length; i++)
            {
                // Every car gets the unselect message, whether or not it has a receiver.
                cars[i].SendMessage("OnUnSelectItem", SendMessageOptions.DontRequireReceiver);
                
                if (cars[i].carID.Equals(tempCars[0]))
                {
                    camera.ForceSelected(cars[i].gameObject);
                    PlayCarAnim(cars[i].carInstance);
                    EncryptedPlayerPrefs.SetString("NewCars", string.Empty);
                }
            }
        }
    }
	
	/// <summary>
	/// The child to remove depends on the loaded scene; a "DeliveryStand" child is removed too, and
	/// a null car does nothing.
	/// </summary>
	public void RemoveDeliveryMan(GameObject selectedCar)
	{
		if(selectedCar == null) { return; }
		
        string name = "DeliveryMan";
        if (Application.loadedLevelName.Equals("MainMenuBurjAlArab"))
        {
            name = "DeliveryHelicopter";
        }

        GameObject deliveryMan = utiles.findChildByName(selectedCar, name, false);
		if(deliveryMan != null) { Destroy(deliveryMan); }


        GameObject deliveryStand = utiles.findChildByName(selectedCar, "DeliveryStand", false);
        if (deliveryStand != null) { Destroy(deliveryStand); }
	}
	
	/// <summary>
	/// Only writes an error-level log entry; the given car is not touched.
	/// </summary>
	public void PlayCarAnim(GameObject car)
	{
        Debug.LogError("=================== Animation disabled for TL ====================");
	}
	
	/// <summary>
	/// Runs from the component's Inspector context menu on the current garage car.
	/// </summary>
	[ContextMenu("playCarAnm")]
	void playCarAnim()
	{
		if(CarInformations.garageCar == null)
		{
			Debug.LogError("garage car is null");
			return;
		}
		
		PlayCarAnim(CarInformations.garageCar);
	}
}
