/*
 * Keeps a shared list of locked cars that can be won by watching ads, and switches the garage
 * "free car" button on or off to match. Start reads the network checker's product configurations
 * and walks the garage car grid. It keeps each locked car whose id matches a configuration with a
 * positive ad count, and disables the button when there are none. UnlockCar later removes a car
 * from that list and disables the button once the list is empty. The Instance property finds the
 * button under the garage scene object, and other code reaches it that way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Garage button that opens the free-car screen. It is disabled, with the greyed icon, when no
/// locked car has a matching product configuration with ads to watch (maxAdCount above 0).
/// </summary>
public class VideoCarsButton : MonoBehaviour
{
private static VideoCarsButton _instance = null;
    public static VideoCarsButton Instance
    {
	    	get
	    	{
		    	// A cached instance is returned at once. Otherwise the button is searched for
		    	// under the "_Inst_GarageScene" object. If that search finds nothing, _instance
		    	// stays null and the next get searches again.
		    	if (_instance != null) return _instance;
			
				GameObject scene = GameObject.Find("_Inst_GarageScene");
				if(scene != null)
				{
				    _instance = utiles.findChildByName< VideoCarsButton >(scene, "Button(videoCars)");
				    return _instance;
				}
				else
				{
					Debug.LogError("VideoCarsButton instance is null!!!");
					return null;
				}
		    }
			set { _instance = value; }
	    
	    	
   }
   
   /// <summary>
   /// Locked cars whose product configuration asks for ads. It is shared by all callers and set back to
   /// null when the button is destroyed.
   /// </summary>
   public static List<CarInformations> VideoCars;
   
   
   UIGridSelected grid;
   
    void Start()
    {
		// Assigned before any early return, so Instance points at this button even when setup
		// stops below.
		Instance = this;
    	if((NetworkChecker.Instance == null) || (NetworkChecker.Instance.productConfigurations == null) || NetworkChecker.Instance.productConfigurations.Count == 0)
    	{
    		if(NetworkChecker.Instance == null)
    		{
    			Debug.Log("NetworkChecker.Instance == null");
    		}
    		else if(NetworkChecker.Instance.productConfigurations == null)
    		{
    			Debug.Log("NetworkChecker.Instance.productConfigurations == null");
    		}
    		else if(NetworkChecker.Instance.productConfigurations.Count == 0)
    		{
    			Debug.Log("NetworkChecker.Instance.productConfigurations.Count == 0");
    		}
    		
    		// Returning here leaves VideoCars as it was before this call, which is null if no
    		// earlier Start has filled it.
    		SetState(false);
    		return;
    	}
    	// Each Start replaces the shared list rather than adding to an earlier one.
    	VideoCars = new List<CarInformations>();
	
		GameObject scene = GameObject.Find("_Inst_GarageScene");
		if(scene != null)
		{
		    GameObject carView = utiles.findChildByName(scene, "carView");
		    grid = utiles.findChildByName<UIGridSelected>(carView, "camera");
		    if(grid != null)
		    {
			    for(int i = 0; i < grid.SortedChilds.Count; i++)
			    {
				    GameObject child = grid.SortedChilds[i].gameObject;
    
				    CarInformations carInformations = child.GetComponent<CarInformations>();
				    
				    
				   
				    string key = carInformations.carName + "_locked_status";
				    // Lock state is stored as a string, and a missing key defaults to "true". A
				    // car with no saved state therefore counts as locked, and only the exact text
				    // "true" counts as locked.
				    bool locked = PlayerPrefsWrapper.GetString(key, "true") == "true";
				    if(locked == false)
				    {
				    	continue;
				    }
				    
				    string car_id = carInformations.carID;
				    // For this bundle id, configuration ids carry a "DWS_" prefix, so carID "12"
				    // is looked up as "DWS_12". The list still stores the car itself, whose carID
				    // has no prefix.
				    if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				    {
				    	car_id = "DWS_" + car_id;
				    }
				    
				    
				    // A configuration with the right id but maxAdCount 0 does not qualify the car.
				    if((NetworkChecker.Instance != null) && NetworkChecker.Instance.productConfigurations.Find(x => x.id.Equals(car_id) && x.maxAdCount > 0) != null)
				    {
				    	VideoCars.Add(carInformations);
				    }
			    }
		    }
		}
    	 
    	 
    	 // This is also reached when the scene or the grid was not found, because the list then
    	 // stays empty.
    	 if(VideoCars.Count == 0)
    	 {
    	 	Debug.Log("VideoCars.Count == 0");
    	 	SetState(false);
    	 }
    }
    
    private UnityEngine.Collider _collider;
    /// <summary>
    /// The first call looks up the Collider and caches it for later calls.
    /// </summary>
    public Collider collider
    {
        get
        {
            if (_collider == null)
                _collider = GetComponent<Collider>();
            return _collider;
        }
    }

    
    void OnClick()
    {
    	 CameraRotate cameraRotateScript = GameObject.FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
	   // The CameraRotate GUI is turned off before the "VideoCars" screen opens, and rotation is
	   // then held off with a value of 1000.
	   if( cameraRotateScript )
	       cameraRotateScript.DisableGUI();
     
     GuiManager.SetGui("VideoCars", string.Empty);
   
            CameraRotate.instance.DisableRotating = 1000f;
    }
    
    void OnDestroy()
    {
    	// Clears the shared list when the button goes away, so a later Start builds it afresh.
    	VideoCars = null;
    }
    
    void SetState(bool state)
    {
    	// Turning the collider off stops the button from receiving clicks, and the icon switches
    	// between "freecar" and "freecar_d" to match.
    	collider.enabled = state;
    	if(state)
    	{
    		utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar";
    	}
    	else
    	{
    		utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar_d";
    	}
    }
    
    public static void UnlockCar(string carId)
    {
    	// Matching uses the car's unprefixed carID. An unknown id leaves the list unchanged, but
    	// the emptiness check below still runs.
    	CarInformations carInformations = VideoCars.Find(x => x.carID.Equals(carId));
		if(carInformations != null)
		{
			VideoCars.Remove(carInformations);
		}
    	
    	if((VideoCars.Count == 0) && (Instance != null))
    	{
    		 Debug.Log("VideoCars.Count == 0 && Instance != null");
    	 	Instance.SetState(false);
    	}
    }
    
}
