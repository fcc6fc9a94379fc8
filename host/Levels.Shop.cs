// The shop (NOS for coins, the currency panel, the subscription), the video ads (free NOS, the
// free-car list and its ads playlist) and sharing (the invite button, the share-a-car button), as
// the garage scene and its prefabs hold them.
using UnityEngine;

public static partial class Levels
{
	// AdManager lives on into the garage: its Update hands out the rewards of ads played there.
	[Builds(Boot, Order = 10)]
	static void AdManagerKept()
	{
		// GameObject.Find returns only active objects, so an active "AdManager" must exist when
		// this runs, or the AddComponent call throws a NullReferenceException.
		GameObject.Find("AdManager").AddComponent<DontDestroyOnLoad>();
	}

	[Builds(Garage, Order = 50)]
	static void ShopScene()
	{
		// The NGUI camera the balance buttons send their Show* messages to.
		GameObject cam = GameObject.Find("GuiCamera");
		// A camera is made only when no active "GuiCamera" is found. It is built inactive so that
		// Camera and UICamera are both on it before it wakes.
		if (cam == null)
		{
			cam = Inactive("GuiCamera");
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
		}
		// ShopGUI goes on whichever camera is used, found or new, and the buttons below get this
		// same object as cameraObj.
		cam.AddComponent<ShopGUI>();
		cam.SetActive(true);
		// Beside the garage's own buttons (hidden with them).
		Transform garage = GameObject.Find("_Inst_GarageScene").transform.Find("GarageGui");

		// All three balance buttons reuse these out variables. Each BalanceButton call overwrites
		// them, so every button's values are handed to its Buy component before the next call.
		UILabel label;
		GameObject shown, subscribed;
		GameObject nos = BalanceButton(garage, "Button(nos)", "NosCount", out label, out shown, out subscribed);
		BuyNos buyNos = nos.AddComponent<BuyNos>();
		buyNos.nosLabel = label;
		buyNos.cameraObj = cam;
		buyNos.nosObj = shown;
		buyNos.nosSubsObj = subscribed;
		// Activation comes after the BuyNos fields are set, so Awake and OnEnable, which Unity
		// runs on activation, find them filled.
		nos.SetActive(true);

		// Coins and gems are wired the same way as NOS, into fields of the same names on BuyCoin
		// and BuyGem.
		GameObject coins = BalanceButton(garage, "Button(coins)", "CoinCount", out label, out shown, out subscribed);
		BuyCoin buyCoin = coins.AddComponent<BuyCoin>();
		buyCoin.nosLabel = label;
		buyCoin.cameraObj = cam;
		buyCoin.nosObj = shown;
		buyCoin.nosSubsObj = subscribed;
		coins.SetActive(true);

		GameObject gems = BalanceButton(garage, "Button(gems)", "GemCount", out label, out shown, out subscribed);
		BuyGem buyGem = gems.AddComponent<BuyGem>();
		buyGem.nosLabel = label;
		buyGem.cameraObj = cam;
		buyGem.nosObj = shown;
		buyGem.nosSubsObj = subscribed;
		gems.SetActive(true);

		GameObject currency = Inactive("Button(currency)", garage);
		currency.AddComponent<Collider>();
		BuyCurrencyButton buyCurrency = currency.AddComponent<BuyCurrencyButton>();
		buyCurrency.coinsLabel = Child(currency.transform, "CurrencyCoins").AddComponent<UILabel>();
		buyCurrency.gemsLabel = Child(currency.transform, "CurrencyGems").AddComponent<UILabel>();
		buyCurrency.cameraObj = cam;
		currency.SetActive(true);

		GameObject videoCars = Inactive("Button(videoCars)", garage);
		videoCars.AddComponent<Collider>();
		videoCars.AddComponent<VideoCarsButton>();
		Child(videoCars.transform, "icon").AddComponent<UITextureDynamic>();
		videoCars.SetActive(true);

		GameObject share = Inactive("Button(share)", garage);
		share.AddComponent<Collider>();
		share.AddComponent<ShareButton>();
		share.SetActive(true);

		GameObject shareCarRoot = Inactive("ShareCar", garage);
		ShareCar shareCar = shareCarRoot.AddComponent<ShareCar>();
		shareCar.button = Child(shareCarRoot.transform, "Button(shareCar)");
		// The collider is added first, so Send's own check finds it and adds no second one.
		shareCar.button.AddComponent<Collider>();
		Send(shareCar.button, shareCarRoot, "onShareClick");
		shareCar.buttonLabel = Child(shareCar.button.transform, "ShareCount").AddComponent<UILabel>();
		shareCar.descriptionLabel = Child(shareCarRoot.transform, "ShareDescription").AddComponent<UILabel>();
		shareCar.descriptionLabel.text = "Share to get this car for free";
		shareCar.progressBar = ProgressBar(shareCarRoot.transform, "ShareProgress");
		shareCarRoot.SetActive(true);
	}

	// A balance button: the count under "balance", and the badge shown instead while subscribed.
	static GameObject BalanceButton(Transform parent, string name, string count, out UILabel label, out GameObject shown, out GameObject subscribed)
	{
		// The button is returned inactive; the caller adds its Buy component and then activates
		// it.
		GameObject button = Inactive(name, parent);
		button.AddComponent<Collider>();
		shown = Child(button.transform, "balance");
		label = Child(shown.transform, count).AddComponent<UILabel>();
		subscribed = Child(button.transform, "subscribed");
		subscribed.AddComponent<UILabel>().text = "Unlimited";
		return button;
	}

	// A button (with its collider) that sends method to target on a click.
	static GameObject Send(GameObject button, GameObject target, string method)
	{
		// A collider is added only when the button has none, so a button that already got one
		// keeps a single collider.
		if (button.GetComponent<Collider>() == null) button.AddComponent<Collider>();
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = method;
		// The method returns the button so a caller can keep it, as the coin video's adButton
		// does.
		return button;
	}

	static progressBarGUI ProgressBar(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		progressBarGUI bar = go.AddComponent<progressBarGUI>();
		bar.bar = Child(go.transform, "bar").transform;
		return bar;
	}

	[Builds(Garage, Order = 51)]
	static void ShopPrefabs()
	{
		// The NOS panel: the four packs (priced in coins by the server) and the free-NOS offer.
		GameObject nos = Inactive(ShopGUI.NosPanel);
		BuyNosGUI nosGui = nos.AddComponent<BuyNosGUI>();
		// Each pack's button sends OnNosBuy with its product id to the panel. The Price label that
		// NosPack returns goes into the matching nosXValue field of BuyNosGUI.
		nosGui.nos25Value = NosPack(nos, "Nos25", InAppProducts.NosInApp25);
		nosGui.nos75Value = NosPack(nos, "Nos75", InAppProducts.NosInApp75);
		nosGui.nos150Value = NosPack(nos, "Nos150", InAppProducts.NosInApp150);
		nosGui.nos500Value = NosPack(nos, "Nos500", InAppProducts.NosInApp500);
		GameObject freeNos = Child(nos.transform, "FreeNosMessage");
		freeNos.AddComponent<FreeNosMessage>();
		Child(freeNos.transform, "Message").AddComponent<UILabel>().text = "Watch a video or share the game to get 5 NOS.";
		Send(Child(freeNos.transform, "WatchAd"), freeNos, "OnWatchAdClicked");
		Send(Child(freeNos.transform, "ShareNos"), freeNos, "OnShareClicked");
		Send(Child(freeNos.transform, "CloseFreeNos"), freeNos, "OnCloseClicked");
		// The free-NOS message starts hidden, and the FreeNos button below shows it. Its three
		// buttons send their handlers to the message object itself.
		freeNos.SetActive(false);
		GameObject openFreeNos = Child(nos.transform, "FreeNos");
		openFreeNos.AddComponent<Collider>();
		openFreeNos.AddComponent<UIButtonActivate>().target = freeNos;
		Child(nos.transform, "Back").AddComponent<BackWhenClicked>();
		Prefab(ShopGUI.NosPanel, nos);

		// The currency panel: coins ("Gold": the coin video and the subscription) and gems ("Credits").
		GameObject panel = Inactive(ShopGUI.CurrencyPanel);
		BuyCurrency buyCurrency = panel.AddComponent<BuyCurrency>();
		GameObject tabs = Child(panel.transform, "Tabs");
		GameObject gold = Child(panel.transform, "GoldPage");
		GameObject credits = Child(panel.transform, "CreditsPage");
		// Each tab is a radio button whose Tab component holds its page. The gold tab takes its
		// name from ShopGUI.GoldTab, and the credits tab is named "Credits".
		buyCurrency.goldButton = TabButton(tabs, ShopGUI.GoldTab, gold);
		buyCurrency.creditsButton = TabButton(tabs, "Credits", credits);
		buyCurrency.coinsLabel = Child(gold.transform, "Coins").AddComponent<UILabel>();
		buyCurrency.gemsLabel = Child(credits.transform, "Gems").AddComponent<UILabel>();
		GameObject coinsVideo = Child(gold.transform, "CoinsVideo");
		// The watch button sends OnWatchCoinsAd to the CoinsVideo object. Send returns that
		// button, so LoadAd gets it as adButton.
		coinsVideo.AddComponent<LoadAd>().adButton = Send(Child(coinsVideo.transform, "WatchCoinsAd"), coinsVideo, "OnWatchCoinsAd");
		GameObject subscriptionButton = Child(gold.transform, "Button(subscription)");
		subscriptionButton.AddComponent<Collider>();
		BuySubscription subscription = subscriptionButton.AddComponent<BuySubscription>();
		subscription.button = Child(subscriptionButton.transform, "Subscribe");
		subscription.enable = Child(subscriptionButton.transform, "SubscriptionOn");
		subscription.disable = Child(subscriptionButton.transform, "SubscriptionOff");
		Child(panel.transform, "Back").AddComponent<BackWhenClicked>();
		Prefab(ShopGUI.CurrencyPanel, panel);

		// The free-car list: a button for each car that ads unlock.
		GameObject list = Inactive("VideoCars");
		GameObject cars = Child(list.transform, "Cars");
		GameObject template = Child(cars.transform, "CarTemplate");
		template.AddComponent<CarButton>();
		Send(template, list, "OnCarClicked");
		// The car template is hidden and handed to VideoCarsGUI; clicks on it send OnCarClicked to
		// the list root.
		template.SetActive(false);
		list.AddComponent<VideoCarsGUI>().template = template;
		Child(list.transform, "Back").AddComponent<BackWhenClicked>();
		Prefab("VideoCars", list);

		// The countdown between two ads of a car's playlist.
		GameObject playlist = Inactive("AdsPlaylist (UI)");
		AdsPlaylist ads = playlist.AddComponent<AdsPlaylist>();
		ads.textLabel = Child(playlist.transform, "Countdown").AddComponent<UILabel>();
		ads.progressBar = ProgressBar(playlist.transform, "Progress");
		ads.carButton = Child(playlist.transform, "Car").AddComponent<CarButton>();
		// Close sends the message "Close" to the playlist root, where AdsPlaylist sits.
		Send(Child(playlist.transform, "Close"), playlist, "Close");
		Prefab("AdsPlaylist (UI)", playlist);
	}

	static UILabel NosPack(GameObject panel, string name, string productId)
	{
		GameObject button = Child(panel.transform, name);
		button.AddComponent<Collider>();
		UIButtonMessageParam message = button.AddComponent<UIButtonMessageParam>();
		message.target = panel;
		message.functionName = "OnNosBuy";
		message.param = productId;
		// The method returns the Price label under the button, not the button itself.
		return Child(button.transform, "Price").AddComponent<UILabel>();
	}

	static UIRadioButton TabButton(GameObject tabs, string name, GameObject page)
	{
		GameObject button = Child(tabs.transform, name);
		button.AddComponent<Collider>();
		button.AddComponent<Tab>().page = page;
		// The method returns the radio button added last, while the Tab component holds the page
		// the tab belongs to.
		return button.AddComponent<UIRadioButton>();
	}
}
