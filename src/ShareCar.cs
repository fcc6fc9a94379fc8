/*
 * Shows or hides a share-to-unlock button for the selected garage car, with a clicked/max label
 * and a progress bar, and opens a native share sheet with an invitation link when pressed. Update
 * re-runs OnSelectCarItem about once a second with ToggleUnlockButton's current car. That method
 * resolves the product ID (the livery's uniqueId for a non-basic livery) and looks up its
 * ProductConfiguration in NetworkChecker. It hides the button for ad-unlock products, unlocked
 * cars and unknown products, and calls UnlockCar once the share count reaches maxShareCount.
 * onShareClick records each share through GameData.Share.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ShareCar : MonoBehaviour {
	public GameObject button;
	public UILabel buttonLabel;
	public UILabel descriptionLabel;
	public UILabel adsNotLabel;
	public progressBarGUI progressBar;
	public Vector3 positionOffset;
	private CarInformations currentCar;
	private ToggleUnlockButton toggleUnlock;
	private float elapsed = 2f;
	/// <summary>
	/// The getter falls back to a scene search, and Awake overwrites the reference with this
	/// object.
	/// </summary>
	public static ShareCar _instance = null;
	public static ShareCar Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(ShareCar)) as ShareCar;
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	void Awake() {
		Instance = this;
		toggleUnlock = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
	}

	void OnEnable () {	
	}

	public void OnSelectCarItem(CarInformations currCar)
	{
		if(currCar == null) {
			SetState(false);
			return;
		}

		if(NetworkChecker.Instance == null) {
			SetState(false);
			return;
		}

		string car_id = currCar.carID;
		Livery livery = LiveryManager.Instance.GetSelectedCarLivery(car_id);
		if (livery != null && !livery.Basic) {
			car_id = livery.uniqueId;
		}
	
		// List.Find yields null when no configuration has this ID, which later sends the method to
		// the hidden branch.
		ProductConfiguration productConfiguration = NetworkChecker.Instance.productConfigurations.Find(x => x.id.Equals(car_id));
		if(productConfiguration != null){
			// Products unlocked by ads (maxAdCount above zero) never show the share button.
			if(productConfiguration.maxAdCount > 0) {
				SetState(false);
				return;
			}
		}

		if (toggleUnlock == null) {
			toggleUnlock = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
		}

		if(currCar == null) {
			SetState(false);
			return;
		}

		// unlocked
		if (livery == null) {
			// Without a livery, the car's unlocked flag alone hides the button; with a livery, the
			// livery must also be purchased.
			if (currCar.unlocked) {
				SetState(false);
				button.SetActive(false);
				return;
			}
		} else {
			if (livery.Purchased &&  currCar.unlocked) {
				SetState(false);
				button.SetActive(false);
				return;
			}
		}

		if(NetworkChecker.Instance == null){
			SetState(false);
			return;
		}
			
		currentCar = currCar;

		int clicked = 0;
		// share_clicked may be null or lack this ID; the count is then 0.
		if (GameData.Current.share_clicked != null && GameData.Current.share_clicked.ContainsKey (car_id)) {
			clicked = GameData.Current.share_clicked [car_id];
		}
		if(productConfiguration != null && clicked < productConfiguration.maxShareCount) {
			buttonLabel.text = clicked + "/" + productConfiguration.maxShareCount;
			if(progressBar) {
				// Two of five shares gives (2/5) × 100 = 40; the float cast keeps integer division
				// from truncating the ratio to 0.
				progressBar.progress = (int)(((float)clicked/productConfiguration.maxShareCount)*100.0f);
			}
			SetState(true);
		} else {
			// Shares reaching maxShareCount unlock the car, as ads reaching maxAdCount do (a car
			// without the share route, maxShareCount 0, stays locked).
			if(productConfiguration != null && productConfiguration.maxShareCount > 0)
				toggleUnlock.UnlockCar(car_id);
			SetState(false);
		}
	}

	void onShareClick() {
		if (currentCar != null) {
			Debug.Log ("Share is clicked");
			
			string car_id = currentCar.carID;
			Livery livery = LiveryManager.Instance.GetSelectedCarLivery(car_id);
			if (livery != null && !livery.Basic) {
				car_id = livery.uniqueId;
			}


			string invitationText = "Help me get a FREE CAR, Download Now";
			// The payload joins user ID, product ID and bundle identifier with semicolons and goes
			// through ToBase64 to become the URL's data parameter.
			string invitationPayload = ConfigFile.UserId + ";" + car_id + ";" + GameConfig.bundleIdentifier;
			string invitationData = invitationPayload.ToBase64();

			string invitationURL = ConfigFile.invitationPage + "?data="+invitationData;

			Debug.Log("Share button clicked ...");
			ShareSheet shareSheet = new ShareSheet();
			shareSheet.Text = invitationText;
			shareSheet.URL = invitationURL;
			NPBinding.Sharing.ShowView(shareSheet, finishedSharing);

			// The share is counted as soon as the sheet opens, whatever result finishedSharing
			// later reports.
			GameData.Share(car_id);
		} else {
			Debug.LogError("No car selected");	
		}
	}

	void finishedSharing (eShareResult _result)
	{
		Debug.Log("finishedSharing with result "+_result);
	}

	/// <summary>
	/// Disabling only deactivates the button; enabling also turns on its collider and the
	/// description label.
	/// </summary>
	void SetState(bool enable) 
	{
		button.SetActive(enable);
		if (enable == false){
			return;
		}
		button.collider.enabled = enable;
		if(descriptionLabel)
			descriptionLabel.gameObject.SetActive(enable);
	
	}

	void Update() 
	{
		elapsed += Time.deltaTime;
		// elapsed starts at 2, so the first Update runs the check at once; after that it runs each
		// time more than a second has passed.
		if (elapsed > 1){
			elapsed = 0;
		} else {
			return;
		}
		// Once a second the button follows the shown car and its share count.
		if (toggleUnlock != null)
			OnSelectCarItem(toggleUnlock.currentCar);
	}
}
