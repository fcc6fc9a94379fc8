/*
 * Shows a garage tutorial panel a few seconds after start, unless it was completed for this app
 * version or skip is set, and keeps the shutter's collider off while the panel is up. Each page
 * the user selects is marked in EncryptedPlayerPrefs; once every page is marked, the continue
 * button appears and the tutorial is stored as done. Continue, also triggered by Return, hides the
 * panel, reopens the shutter and destroys this object.
 */
using UnityEngine;

public class ShowTutorial : MonoBehaviour {
	public GameObject tutorialPanel;
	public EventListener continueButton;
	public EventListener[] Pages;
	public UIGridSelected grid;
	/// <summary>
	/// Static, so other code can check whether the tutorial is on screen.
	/// </summary>
	public static bool IsVisible;
	public bool skip = false;
	public string uniqueKey = "TutorialInGarage";
	public float delay = 3f;

	void Awake() {
		// Adding the bundle version gives every app version its own key, so a new version shows
		// the tutorial again.
		uniqueKey = uniqueKey + GameConfig.bundleVersion;
		tutorialPanel.SetActive (false);

		for (int i = 0; i < Pages.Length; i++) {
			// Each page carries its index as Data, from which pageSelected builds that page's key.
			Pages [i].Data = i;
			Pages [i].OnSelect += pageSelected;
		}

		continueButton.OnClicked += (self, data) => {
			Hide();
		};
	}

	// Use this for initialization
	void Start () {
		// The decision to show or hide waits `delay` seconds; the splash background is removed at
		// that time.
		Invoke("_Start", delay);
	}

	void _Start() {
		GameObject splashBg = GameObject.Find("SplashBg");
		if (splashBg != null) {
			DestroyImmediate(splashBg);
		}
		
		int tutGarage = EncryptedPlayerPrefs.GetInt(uniqueKey);
		if (tutGarage == 1 || skip) {
			Hide();
		} else {
			Show();
		}
	}

	public void Hide() {
		tutorialPanel.SetActive (false);

		SilderShutter shutter = SilderShutter.Instance;
		if(shutter) {
			shutter.collider.enabled = true;
			// The shutter opens after its openningDuration, through Invoke on its open_now method.
			shutter.Invoke("open_now", shutter.openningDuration);

		}

		IsVisible = false;

		// Every hide destroys this object, so the tutorial appears at most once per scene load.
		DestroyObject(this.gameObject);
	}

	public void Show() {
		SilderShutter shutter = SilderShutter.Instance;
		if(shutter) {
			shutter.collider.enabled = false;
		}

		tutorialPanel.SetActive (true);

		IsVisible = true;
	}

	void pageSelected (EventListener self, object data) {
		int index = (int)self.Data; 
		EncryptedPlayerPrefs.SetInt(uniqueKey + "page" + index, 1);
		// Once the continue button is active, later page selections change nothing further.
		if (!continueButton.gameObject.activeInHierarchy) {
			for (int i = 0; i < Pages.Length; i++) {
				// Any unmarked page stops the check: with three pages, selecting pages 0 and 2
				// leaves page 1 at 0 and the button hidden.
				if (EncryptedPlayerPrefs.GetInt(uniqueKey + "page" + i, 0) == 0) {
					return;
				}
			}
			continueButton.gameObject.SetActive(true);

			EncryptedPlayerPrefs.SetInt(uniqueKey, 1);
		}
	}

	EventListener getSelected()
	{ 
		GameObject Selected = grid.Selected;
		if (Selected != null) {
			return Selected.GetComponent<EventListener>();
		}
		return null;
	}

	void Update() {
		// A/D or the arrow keys move the grid selection to the selected element's left or right
		// neighbour; Return sends OnClick to the continue button, with no error if nothing handles
		// it.
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
			EventListener elem = getSelected();
			if (elem != null && elem.left != null) {
				grid.Selected = elem.left.gameObject;
			}
		} else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
			EventListener elem = getSelected();
			if (elem != null && elem.right != null) {
				grid.Selected = elem.right.gameObject;
			}
		} else if (Input.GetKeyDown(KeyCode.Return)) {
			continueButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTutorialContinueBtnClicked(){


	}
}
