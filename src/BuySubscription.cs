/*
 * Switches the subscription offer on or off from ToggleUnlockButton.Subscribed each time the
 * object is enabled. A click opens the purchase dialog, and _OnBuy requests the three-month
 * subscription.
 */
using UnityEngine;

public class BuySubscription : MonoBehaviour {
	
	public GameObject button;
	public GameObject enable;
	public GameObject disable;
	
	private Collider _collider;
	
	/// <summary>
	/// The Collider is looked up lazily and cached on first access.
	/// </summary>
	public	Collider	collider
	{
		get {
			if (_collider == null) _collider = GetComponent<Collider>();
			return _collider;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable()
	{
		Setup();
	}
	
	void OnDisable()
	{
	}
	
	public void Setup()
	{
		Debug.Log("------Buy Subscription --- SETUP -- Subscribed ? " + ToggleUnlockButton.Subscribed);
		// Subscribed players get no buy button, a disabled collider so it cannot be clicked, and
		// the enable object in place of disable.
		button.SetActive(!ToggleUnlockButton.Subscribed);
		collider.enabled = !ToggleUnlockButton.Subscribed;
		
		enable.SetActive(ToggleUnlockButton.Subscribed);
		disable.SetActive(!ToggleUnlockButton.Subscribed);
	}
	
	void OnClick()
	{
		GuiManager.ShowBuySubscription(gameObject);
	}
	
	void _OnBuy()
	{
		ToggleUnlockButton.Instance.OnSubscription(InAppProducts.Subscription3Months);
	}
}
