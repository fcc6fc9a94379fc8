/*
 * Sends OnPress(true) to the first special-action button that is active in the hierarchy, so one
 * call fires whichever special action is currently shown. The static instance is found in the
 * scene on first use and cached.
 */
using UnityEngine;

public class SpecialActionGroup : MonoBehaviour {
	private static SpecialActionGroup _instance;
	
	public UIButtonMessage[] specialbuttons;
	
	public static SpecialActionGroup instance {
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<SpecialActionGroup>();
			}
			
			return _instance;
		}
	}

	public void FireActiveAction()
	{
		// When several buttons are active, array order decides which one fires.
		foreach (UIButtonMessage button in specialbuttons) {
			if(button.gameObject.activeInHierarchy){
				button.gameObject.SendMessage("OnPress", true);
				break;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
