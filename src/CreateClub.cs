/*
 * Drives the club-creation screen by showing one of three pages. The registration info page
 * appears when no club is bought, the creation form after a purchase, and the owner's club info
 * once a club exists. OnEnable chooses the page from DriftClubManager's ownedClub and boughtClub,
 * and subscribes to the creation and Google billing events that OnDisable removes. A purchase runs
 * through ToggleUnlockButton, whose verification event opens the form. Submitting builds a
 * DriftClub and passes it to DriftClubManager.CreateClub, and the OnCreateClub handler then shows
 * a message or an error. The static buyInProgress flag keeps the Buy button hidden across
 * re-enables while a purchase is pending.
 */
using Prime31;
using UnityEngine;

public class CreateClub : MonoBehaviour
{
	private static	CreateClub			_instance = null;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached after that; it stays null while no
	/// CreateClub exists in the scene.
	/// </summary>
	public static	CreateClub			instance
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CreateClub>();
			}
			return _instance;
		}
	}

	public UIInput			nameInput;
	public UIInput			titleInput;
	public UIInput			descInput;
	
	public UITexture		avatarImage;
	public UICheckbox		isPublic;
	
	public GameObject		registerationInfoPage;
	public GameObject		createClubPage;
	public GameObject		alreadyRegisteredPage;
	public GameObject		infoPage;

	void OnEnable()
	{		
		loadAvatar(AvatarManager.myAvatarLarge);

		// All pages are hidden first, so the branches below leave exactly one page visible.
		registerationInfoPage.SetActive(false);
		createClubPage.SetActive(false);
		alreadyRegisteredPage.SetActive(false);
		
		if (DriftClubManager.instance.ownedClub == null)
		{						
			if (DriftClubManager.boughtClub) {
				createClubPage.SetActive(true);
			} else {
				ShowRegisterationInfoPage();
			}
		} else {
			Debug.Log("Modify Club");
			ShowAlreadyRegisteredPage();
		}

		// The flag is static, so the button stays hidden even if this screen was closed and
		// reopened during a purchase.
		utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(!buyInProgress);

		// These subscriptions pair with the removals in OnDisable, so handlers are not added twice
		// when the screen is re-enabled.
		DriftClubManager.OnCreateClub	+= OnCreateClub;
		
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedAndroid;
	}
	//-------------------------------------------------
	void OnDisable()
	{
		DriftClubManager.OnCreateClub	-= OnCreateClub;
		
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedAndroid;
	}
	//-------------------------------------------------
	public void		Refresh()
	{
		if (!gameObject.activeSelf) {
			return;
		}
	}
	//-------------------------------------------------
	private void		purchaseSucceededEvent(GooglePurchase purchase)
	{
	}
	//-------------------------------------------------
	private void		purchaseFailedAndroid(string error, int response)
	{
		// A failed Android purchase brings the Buy button back so the player can try again.
		utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(true);
	}
	//-------------------------------------------------
	private void		ShowInfo()
	{
		GameObject go = (GameObject)Instantiate(infoPage);
		// Gives the copy the prefab's name, dropping the "(Clone)" suffix Unity adds to
		// instantiated objects.
		go.name = infoPage.name;
		
		GuiManager.PushGui(go, "(DriftClub)");
	}
	//-----------------------------------------------
	public static bool buyInProgress = false;
	private void 	buyClub ()
	{		
		Debug.LogError ("buyClub");
		// The handler is attached before the purchase starts, so a verification that completes
		// right away is not missed.
		ToggleUnlockButton.OnInAppVerificationComplete += OnBuyClubSucceed;

		buyInProgress = true;
		ToggleUnlockButton.Instance.OnClubBuy (null, null);
		utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(false);
	}
	//-----------------------------------------------
	void 	OnBuyClubSucceed ()
	{
		buyInProgress = false;
		Debug.LogError ("OnBuyClubSucceed");
		// Detaching here makes the handler run once per purchase.
		ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyClubSucceed;

		registerationInfoPage.SetActive(false);
		alreadyRegisteredPage.SetActive(false);
		createClubPage.SetActive (true);
	}
	//-----------------------------------------------
	private	void	OnSubmit()
	{
		
		string	error = string.Empty;
		
		// The name is the only required field; title and description may be empty.
		if (nameInput.text.Length < 1) {
			
			error = "Name is missing";
		}
		
		if (string.IsNullOrEmpty(error)) {

			DriftClub			myClub = new DriftClub();
			
			myClub.name = nameInput.text;
			myClub.title = titleInput.text;
			myClub.description = descInput.text;			
			myClub.isPublic = isPublic.isChecked;
			
			// Nothing changes locally here; the result arrives later through the OnCreateClub
			// event.
			DriftClubManager.instance.CreateClub(myClub, null);
		} else {
			
			GuiManager.ShowCreateClubError(error);
		}
	}
	//-----------------------------------------------
	private void 	OnRejoin ()
	{
		// Needs ownedClub to be set, and rejoins with its stored name and password.
		DriftClubManager.instance.JoinClub(DriftClubManager.instance.ownedClub.club_info.name, DriftClubManager.instance.ownedClub.club_info.password, null, null);
	}

	//-----------------------------------------------
	private	void	OnCreateClub(string error)
	{
		Debug.LogError ("OnCreateClub 1 ");
		// An empty error means success. The message reads ownedClub, so the manager must have
		// stored the new club before raising the event.
		if (string.IsNullOrEmpty(error)) {
			
			string message = DriftClubManager.instance.ownedClub.club_info.name + " Club created successfully.";
			if (!DriftClubManager.instance.ownedClub.club_info.isPublic) {
				message += "\n Your Password is : " + DriftClubManager.instance.ownedClub.club_info.password;
			}
			
			GuiManager.ShowCreateClubMessage(gameObject, message);
		} else {
			
			GuiManager.ShowCreateClubError(error);
		}	
	}
	//-----------------------------------------------
	private	void	OnCreateClubOK()
	{
		registerationInfoPage.SetActive(false);
		createClubPage.SetActive(false);
		
		ShowAlreadyRegisteredPage();
	}
	//-----------------------------------------------
	private void	ShowAlreadyRegisteredPage()
	{
		// The label shows the club name, plus ".\nPIN : " and the password for private clubs, e.g.
		// "Kings.\nPIN : 1234".
		alreadyRegisteredPage.SetActive(true);
		
		string club_info = DriftClubManager.instance.ownedClub.club_info.name;
		if (!DriftClubManager.instance.ownedClub.club_info.isPublic) {
			
			club_info += ".\nPIN : " + DriftClubManager.instance.ownedClub.club_info.password;
		}
		
		utiles.findChildByName<UILabel>(alreadyRegisteredPage, "Label : yourclubinfo").text = club_info;
	}
	//-----------------------------------------------
	private void	ShowRegisterationInfoPage()
	{
		registerationInfoPage.SetActive(true);
	}
	//-----------------------------------------------
	void	loadAvatar(Texture2D image)
	{
		if (avatarImage == null) {
			
			// Falls back to a child named "avatar" when none is assigned.
			avatarImage = utiles.findChildByName<UITexture>(this, "avatar");
		}
		
		if (avatarImage != null && image != null) {
			
			// Each call builds a new unlit transparent material around the texture; a null image
			// leaves the current one.
			Material		profileMat = new Material(Shader.Find("Unlit/Transparent Colored"));
			
			profileMat.mainTexture = image;
			
			avatarImage.material = profileMat;
			
		}
		
	}
	//-----------------------------------------------	
}
