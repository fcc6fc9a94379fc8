/*
 * Runs the club-event screen in the same page style as club creation. Create chooses among three
 * pages: an owner with no event sees the form if any event tier is bought and the registration
 * info page otherwise, and an owner with an event already sees its title. buyEvent goes through
 * ToggleUnlockButton, whose verification event opens the form. A picture chosen from the Android
 * album is loaded into eventImage and sent along when the form is submitted. OnEnable and
 * OnDisable attach and detach the creation result and album events.
 */
using Prime31;
using UnityEngine;


public class CreateEvent : MonoBehaviour
{
	private static	CreateEvent			_instance = null;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached after that.
	/// </summary>
	public static	CreateEvent			instance
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CreateEvent>();
			}
			return _instance;
		}
	}
	
	public UIInputDynamic			titleInput;
	
	public UITexture		image;
	public UIButtonMessage	uploadImageButton;
	
	public GameObject		registerationInfoPage;
	public GameObject		createEventPage;
	public GameObject		alreadyRegisteredPage;

	/// <summary>
	/// Holds the album picture between imageLoaded and OnSubmit; it stays null when none was
	/// chosen.
	/// </summary>
	private Texture2D		eventImage = null;
	
	//------------------------------------------------
	public void Create()
	{
		// All pages are hidden first, so the early return below leaves none visible.
		registerationInfoPage.SetActive(false);
		createEventPage.SetActive(false);
		alreadyRegisteredPage.SetActive(false);
		
		if (DriftClubManager.instance.ownedClub == null)
		{
			Debug.LogError("CreateEvent : You can't come to this gui if you don't own any club");
			return;
		}
		
		
		// The event is looked up on joinedClub, not ownedClub, so joinedClub must be non-null here
		// as well.
		if (DriftClubManager.instance.joinedClub.club_event == null)
		{					
			// Any one of the three bought tiers is enough to open the form.
			if (DriftClubManager.boughtEventPremium || DriftClubManager.boughtEventGold || DriftClubManager.boughtEventPlatinum) {
				SetupEventsGUI();
			} else {
				registerationInfoPage.SetActive(true);
			}
		} else {
			Debug.Log("Modify Event");
			alreadyRegisteredPage.SetActive(true);
			alreadyRegisteredPage.GetComponentInChildren<UILabel>().text = "You already in Event " + DriftClubManager.instance.joinedClub.club_event.title;
		}
	}
	//------------------------------------------------
	public void	Upgrade()
	{
		// Upgrade acts only when an event already exists; otherwise it does nothing.
		if (DriftClubManager.instance.joinedClub.club_event != null)
		{
			if (DriftClubManager.boughtEventPremium || DriftClubManager.boughtEventGold || DriftClubManager.boughtEventPlatinum) {
				SetupEventsGUI();
			} else {
				registerationInfoPage.SetActive(true);
				createEventPage.SetActive(false);
				alreadyRegisteredPage.SetActive(false);
			}
		}
	}
	//------------------------------------------------
	private void	Close()
	{
		// Leaves this screen by switching the UI handler to the My Club tab.
		DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.myClub.gameObject);
	}
	//------------------------------------------------
	void OnEnable()
	{		
		DriftClubManager.OnCreateEvent		+= OnCreateEvent;
		EtceteraAndroidManager.albumChooserSucceededEvent		+= imageLoaded;
	}
	//------------------------------------------------
	void OnDisable()
	{
		DriftClubManager.OnCreateEvent		-= OnCreateEvent;
		EtceteraAndroidManager.albumChooserSucceededEvent		-= imageLoaded;
	}
	//------------------------------------------------
	public void		Refresh()
	{
		if (!gameObject.activeSelf) {
			return;
		}
		
	}
	//------------------------------------------------
	private void	SetupEventsGUI()
	{		
		createEventPage.SetActive(true);
	}
	//------------------------------------------------
	public void buyEvent(string id)
	{
		// Attached before the purchase starts, with the product id passed through;
		// OnBuyEventSucceed detaches it after one run.
		ToggleUnlockButton.OnInAppVerificationComplete += OnBuyEventSucceed;		
		ToggleUnlockButton.Instance.OnClubEventBuy ( id );
	}
	//------------------------------------------------
	void OnBuyEventSucceed()
	{
		ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyEventSucceed;		
				
		registerationInfoPage.SetActive(false);
		alreadyRegisteredPage.SetActive(false);
		createEventPage.SetActive(true);
	}
	//------------------------------------------------
	private	void	OnSubmit()
	{
		// The title is required. The event gets the tier bought for it, Free when none was.
		if (titleInput.text.Trim().Length == 0) {
			GuiManager.ShowCreateEventError("Title is missing");
			return;
		}
		DriftClubEvent clubEvent = new DriftClubEvent();
		// Precedence is Platinum, then Gold, then Premium; with both Gold and Premium bought, the
		// event is Gold.
		clubEvent.type = DriftClubManager.boughtEventPlatinum ? DriftClubEventType.Platinum : DriftClubManager.boughtEventGold ? DriftClubEventType.Gold :
			DriftClubManager.boughtEventPremium ? DriftClubEventType.Premium : DriftClubEventType.Free;
		// The trimmed title is stored, so "  Night Run " becomes "Night Run".
		clubEvent.title = titleInput.text.Trim();
		clubEvent.description = string.Empty;
		// eventImage is still null here when no picture was chosen.
		DriftClubManager.instance.CreateEvent(clubEvent, eventImage);
	}
	//------------------------------------------------
	private	void	OnCreateEvent(string error)
	{
		if (string.IsNullOrEmpty(error)) {
			
			// Success reads the title from joinedClub.club_event, so the manager must have stored
			// the new event there first.
			GuiManager.ShowCreateEventMessage(gameObject, DriftClubManager.instance.joinedClub.club_event.title);
		} else {
						
			GuiManager.ShowCreateEventError(error);
		}	
	}
	//------------------------------------------------
	private	void	OnCreateClubEventOK()
	{
		registerationInfoPage.SetActive(false);
		alreadyRegisteredPage.SetActive(false);
		createEventPage.SetActive(false);
	}
	//------------------------------------------------
	private void UploadImage()
	{
		// Opens the Android album picker; the chosen path comes back through the album event to
		// imageLoaded.
		EtceteraAndroid.promptForPictureFromAlbum("albumImage.png");
	}
	//------------------------------------------------
	void	loadEventImage(Texture2D event_image)
	{
		if (image == null) {
			
			// Falls back to a child named "avatar" when no texture widget is assigned.
			image = utiles.findChildByName<UITexture>(this, "avatar");
		}
		
		if (image != null && event_image != null) {
			
			Material		profileMat = new Material(Shader.Find("Unlit/Transparent Colored"));
			
			profileMat.mainTexture = event_image;			
			
			image.material = profileMat;
			
		}
		
	}
	//------------------------------------------------
	public void imageLoaded( string imagePath ) 
	{
		// An empty path logs and leaves any earlier eventImage in place.
		if(string.IsNullOrEmpty(imagePath)){			
			Debug.LogError("imagePath is null");
			return;
		}
		
		Debug.Log( "albumChooserSucceededEvent: " + imagePath );
		Debug.Log( "image size: " + EtceteraAndroid.getImageSizeAtPath( imagePath ) );
		
		// The picked file is rescaled on disk before it is read into a texture.
		EtceteraAndroid.scaleImageAtPath( imagePath, 0.1f );
		
		// A failed load sets eventImage to null, so a later submit sends no image.
		eventImage = EtceteraAndroid.textureFromFileAtPath( imagePath );	
		
		if ( eventImage != null)
		{
			loadEventImage(eventImage);
		}
		else
		{
			Debug.LogError("EtceteraAndroid.textureFromFileAtPath : " + imagePath + " is null...");
		}
	}
	//------------------------------------------------
}
