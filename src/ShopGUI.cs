using UnityEngine;

/// <summary>
/// Opens the shop screens that the balance buttons ask for (BuyNos, BuyCoin, BuyGem and
/// BuyCurrencyButton send their Show* message to the object holding it): the NOS panel
/// "BuyNosGUI", and the currency panel "BuyCurrencyGUI" on its "Gold" (coins) or "Credits" (gems)
/// tab. It asks the server for the coin prices when it starts, and refreshes the balance labels
/// when the server's balances arrive.
/// </summary>
public class ShopGUI : MonoBehaviour
{
	public const string NosPanel = "BuyNosGUI";
	public const string CurrencyPanel = "BuyCurrencyGUI";
	public const string GoldTab = "Gold";

	GameData profile;

	void Start()
	{
		InAppRecieptManager.GetProductPrices();
	}

	void OnEnable()
	{
		profile = GameData.Current;
		profile.OnPostGameDataReturn += OnPostGameDataReturn;
	}

	void OnDisable()
	{
		profile.OnPostGameDataReturn -= OnPostGameDataReturn;
	}

	void OnPostGameDataReturn(object self, object data)
	{
		GuiManager.UpdateNose();
	}

	void ShowBuyNosGUI()
	{
		GuiManager.SetGui(NosPanel, string.Empty);
	}

	void ShowBuyCoinGUI()
	{
		ShowBuyCurrencyGUI(GoldTab);
	}

	void ShowBuyGemGUI()
	{
		ShowBuyCurrencyGUI("Credits");
	}

	/// <summary>
	/// Any tab other than "Gold" opens the gems ("Credits") page.
	/// </summary>
	void ShowBuyCurrencyGUI(string tab)
	{
		GameObject gui = GuiManager.SetGui(CurrencyPanel, string.Empty);
		BuyCurrency currency = gui.GetComponent<BuyCurrency>();
		UIRadioButton button = tab == GoldTab ? currency.goldButton : currency.creditsButton;
		// As a click on the tab: the radio button lights and its page shows.
		button.SendMessage("OnClick");
	}
}
