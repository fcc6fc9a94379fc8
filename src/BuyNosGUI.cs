/*
 * Fills four NOS pack labels once on Start with prices taken from the server price list. OnNosBuy
 * forwards a purchase to ToggleUnlockButton with "coins" as the currency.
 */
using UnityEngine;

public class BuyNosGUI : MonoBehaviour {

	public UILabel nos25Value;
	public UILabel nos75Value;
	public UILabel nos150Value;
	public UILabel nos500Value;
	
	string[] NosItemIds = {
		InAppProducts.NosInApp25,
		InAppProducts.NosInApp75,
		InAppProducts.NosInApp150,
		InAppProducts.NosInApp500,
	};
	
	// Use this for initialization
	void Start () {
		
		nos25Value.text = GetPrice(InAppProducts.NosInApp25);
		nos75Value.text = GetPrice(InAppProducts.NosInApp75);
		nos150Value.text = GetPrice(InAppProducts.NosInApp150);
		nos500Value.text = GetPrice(InAppProducts.NosInApp500);
	}
	
	/// <summary>
	/// Matches productId case-insensitively. It returns the coin price only when an entry exists
	/// and its price is above zero, and otherwise returns "Buy", including when the list has not
	/// loaded yet.
	/// </summary>
	string GetPrice(string id)
	{
		if (InAppRecieptManager.Instance != null && InAppRecieptManager.Instance.ProductPriceFromServer != null)
		{
			VMPrice p = InAppRecieptManager.Instance.ProductPriceFromServer.Find(x => x.productId.Equals(id, System.StringComparison.InvariantCultureIgnoreCase));
			if (p != null && p.coins > 0)
				return p.coins.ToString ();
		}
		return "Buy";
	}
	
	void OnNosBuy(string id)
	{
		if (ToggleUnlockButton.Instance != null)
			ToggleUnlockButton.Instance.OnNosBuy(id, "coins");
	}
}
