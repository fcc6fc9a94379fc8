/*
 * Puts the Everyplay button into its unavailable state. Show, called from Start, turns Everyplay
 * off in EveryplayManager, disables the click collider and sets the icon texture to Everyplay_d.
 * OnClick only logs.
 */
using UnityEngine;

public class ShowEveryplay : MonoBehaviour {

	private Collider _collider;

	/// <summary>
	/// The collider is looked up on first use and cached.
	/// </summary>
	public Collider collider {
		get {
			if(_collider == null){
				_collider = GetComponent<Collider>();
			}

			return _collider;
		}
	}

	// Use this for initialization
	void Start () 
	{
		Show();
	}
	
	public void Show()
	{
		this.gameObject.SetActive (true);
		Debug.Log("Everyplay not supported for this device");
		EveryplayManager.EnableEveryplay = false;
		collider.enabled = false;
		
		utiles.findChildByName<UITextureDynamic>(gameObject, "icon").File = "Everyplay_d";
	}

	public void OnClick()
	{
		Debug.Log ("OnEveryPlay");
		Debug.LogError ("Deprecated...");
	}
}
