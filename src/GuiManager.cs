using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screens and dialogs. Open guis form a stack: SetGui replaces it, PushGui adds on top. Each Show*
/// builds a dialog object (labels and buttons as children) and opens it; a button's OnClick closes
/// its dialog and sends the caller's message back to the caller's object. Progress indicators are
/// kept apart and removed by DestroyLastProgress or when their time runs out.
/// </summary>
public class GuiManager : MonoBehaviour
{
	public static GuiManager instance;

	static List<GameObject> guis = new List<GameObject>();
	/// <summary>
	/// The gui to go back to, per entry of guis.
	/// </summary>
	static List<string> backs = new List<string>();
	static List<GameObject> progress = new List<GameObject>();
	/// <summary>
	/// Short label messages (ShowLabelMesasge), newest last.
	/// </summary>
	static List<GameObject> labelMessages = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	#region Gui stack

	public static void SetGui(GameObject gui, string back)
	{
		for (int i = 0; i < guis.Count; i++)
		{
			if (guis[i] != null && guis[i] != gui)
				Destroy(guis[i]);
		}
		guis.Clear();
		backs.Clear();
		Add(gui, back);
	}

	public static GameObject SetGui(string prefab, string back)
	{
		GameObject gui = Load(prefab);
		SetGui(gui, back);
		return gui;
	}

	public static void PushGui(GameObject gui, string back)
	{
		Remove(gui);
		Add(gui, back);
	}

	public static GameObject PushGui(string prefab, string back)
	{
		GameObject gui = Load(prefab);
		PushGui(gui, back);
		return gui;
	}

	/// <summary>
	/// A button's message (UIButtonMessageParam with the gui's name as param, this object as target):
	/// opens that gui over the others.
	/// </summary>
	void OpenGui(string prefab)
	{
		PushGui(prefab, string.Empty);
	}

	public static void ClearGui()
	{
		for (int i = 0; i < guis.Count; i++)
		{
			if (guis[i] != null)
				Destroy(guis[i]);
		}
		guis.Clear();
		backs.Clear();
	}

	static void Add(GameObject gui, string back)
	{
		guis.Add(gui);
		backs.Add(back);
		gui.SetActive(true);
	}

	static void Remove(GameObject gui)
	{
		int i = guis.IndexOf(gui);
		if (i >= 0)
		{
			guis.RemoveAt(i);
			backs.RemoveAt(i);
		}
		progress.Remove(gui);
	}

	static GameObject Load(string prefab)
	{
		GameObject gui = Instantiate(Resources.Load(prefab, typeof(GameObject))) as GameObject;
		gui.name = prefab;
		Attach(gui);
		return gui;
	}

	/// <summary>
	/// Guis live under the manager's object when there is one.
	/// </summary>
	static void Attach(GameObject gui)
	{
		if (instance != null)
			gui.transform.parent = instance.transform;
	}

	static void Close(GameObject gui)
	{
		Remove(gui);
		Destroy(gui);
	}

	public static void DestroyLastProgress()
	{
		progress.RemoveAll(p => p == null);
		if (progress.Count > 0)
			Close(progress[progress.Count - 1]);
	}

	/// <summary>
	/// Closes the top gui. When nothing is left under it, the gui it names as its back is opened,
	/// or, with no back and no gui still shown, the garage's own buttons come back.
	/// </summary>
	public static void Pop()
	{
		if (guis.Count == 0)
			return;
		int last = guis.Count - 1;
		GameObject gui = guis[last];
		string back = backs[last];
		Close(gui);
		if (guis.Count == 0 && !string.IsNullOrEmpty(back))
			SetGui(back, string.Empty);
		else if (!guis.Exists(g => g != null) && CameraRotate.instance != null)
			CameraRotate.instance.EnableGUI();
	}

	/// <summary>
	/// The back key: it leaves the top gui.
	/// </summary>
	public static void OnEscape()
	{
		Debug.Log("GuiManager : escape");
		Pop();
	}

	/// <summary>
	/// Closes the top gui when it is a message box (a dialog with answer buttons).
	/// </summary>
	public static void DestroyOkMessage()
	{
		if (guis.Count == 0)
			return;
		GameObject top = guis[guis.Count - 1];
		if (top == null || top.GetComponentInChildren<DialogButton>() != null)
			Close(top);
	}

	/// <summary>
	/// Closes the newest label message still shown.
	/// </summary>
	public static void DestroyLastMessage()
	{
		labelMessages.RemoveAll(m => m == null);
		if (labelMessages.Count > 0)
		{
			GameObject m = labelMessages[labelMessages.Count - 1];
			labelMessages.RemoveAt(labelMessages.Count - 1);
			Close(m);
		}
	}

	#endregion

	#region Dialog building

	struct Choice
	{
		public string text;
		public GameObject target;
		public string method;
		public Action action;
	}

	static Choice Button(string text)
	{
		return new Choice { text = text };
	}

	static Choice Button(string text, GameObject target, string method)
	{
		return new Choice { text = text, target = target, method = method };
	}

	static Choice Button(string text, Action action)
	{
		return new Choice { text = text, action = action };
	}

	/// <summary>
	/// Sends its dialog's answer when clicked, after closing the dialog: the button's
	/// message_button_element holds the caller (sender) and the message it answers with (command).
	/// The first answer also keeps the dialog's "don't ask again" boxes.
	/// </summary>
	public class DialogButton : MonoBehaviour
	{
		public GameObject dialog;
		public Action action;

		void OnClick()
		{
			Close(dialog);
			message_button_element element = GetComponent<message_button_element>();
			if (element.type == message_button_element.ElementType.Button1)
			{
				foreach (DontAskAgain box in dialog.GetComponentsInChildren<DontAskAgain>(true))
					box.Save();
			}
			if (element.sender != null && !string.IsNullOrEmpty(element.command))
				element.sender.SendMessage(element.command);
			if (action != null)
				action();
		}
	}

	/// <summary>
	/// Closes its dialog once the given real time has passed, whatever the time scale.
	/// </summary>
	public class DialogTimeout : MonoBehaviour
	{
		public float closeAt;

		void Update()
		{
			if (Time.realtimeSinceStartup >= closeAt)
				Close(gameObject);
		}
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static GameObject Build(string name, string title, string message, Choice[] buttons)
	{
		GameObject dialog = new GameObject(name);
		Attach(dialog);
		string log = "Dialog: " + name;
		if (!string.IsNullOrEmpty(title))
		{
			Label(dialog, "Title", title);
			log += " | " + title;
		}
		Label(dialog, "Message", message);
		log += " | " + message;
		for (int i = 0; i < buttons.Length; i++)
		{
			Choice c = buttons[i];
			UILabel label = Label(dialog, c.text, c.text);
			message_button_element element = label.gameObject.AddComponent<message_button_element>();
			element.type = i == 0 ? message_button_element.ElementType.Button1 : message_button_element.ElementType.Button2;
			element.Text = c.text;
			element.sender = c.target;
			element.command = c.method ?? string.Empty;
			DialogButton button = label.gameObject.AddComponent<DialogButton>();
			button.dialog = dialog;
			button.action = c.action;
			log += " [" + c.text + "]";
		}
		Debug.Log(log);
		return dialog;
	}

	/// <summary>
	/// A dialog on top of the open guis.
	/// </summary>
	static GameObject Open(string name, string title, string message, params Choice[] buttons)
	{
		GameObject dialog = Build(name, title, message, buttons);
		Add(dialog, string.Empty);
		return dialog;
	}

	/// <summary>
	/// A message without buttons that goes away by itself.
	/// </summary>
	static GameObject Timed(string name, string message, float seconds)
	{
		GameObject dialog = Build(name, null, message, new Choice[0]);
		dialog.AddComponent<DialogTimeout>().closeAt = Time.realtimeSinceStartup + seconds;
		return dialog;
	}

	static GameObject Progress(string name, string message, float timeout)
	{
		GameObject dialog = Build(name, null, message, new Choice[0]);
		if (timeout > 0)
			dialog.AddComponent<DialogTimeout>().closeAt = Time.realtimeSinceStartup + timeout;
		progress.Add(dialog);
		return dialog;
	}

	#endregion

	#region Progress

	public static GameObject ShowConnecting(float timeout)
	{
		return Progress("Connecting", "Connecting...", timeout);
	}

	public static GameObject ShowConnectingSmallIcon(float timeout)
	{
		return Progress("ConnectingSmallIcon", "Connecting...", timeout);
	}

	public static GameObject ShowConnectingToServer(GameObject target)
	{
		return Progress("ConnectingToServer", "Connecting to server...", 0);
	}

	/// <summary>
	/// A progress with the given text (e.g. "loading replay"), open until DestroyLastProgress.
	/// </summary>
	public static GameObject ShowProgress(string message)
	{
		return Progress("Progress", message, 0);
	}

	#endregion

	#region Sign-in and profile

	public static GameObject ShowBetaTestersMessage(GameObject target, string title, string message, string method, string buttonText)
	{
		return Open("BetaTestersMessage", title, message, Button(buttonText, target, method));
	}

	public static GameObject ShowYouMustSignIn(GameObject target)
	{
		return Open("YouMustSignIn", null, "You must sign in to continue.", Button("Sign in", target, "SignIn"), Button("Cancel"));
	}

	public static GameObject ShowConnectThenTryAgain(GameObject target)
	{
		return Open("ConnectThenTryAgain", null, "No internet connection. Connect, then try again.", Button("Try again", target, "AskSignIn"), Button("Cancel"));
	}

	public static GameObject ShowSignOutConfirmation(GameObject target)
	{
		return Open("SignOutConfirmation", null, "Are you sure you want to sign out?", Button("OK", target, "DoSignOut"), Button("Cancel"));
	}

	public static GameObject ShowProfileIsReloaded(GameObject target)
	{
		return Open("ProfileIsReloaded", null, "You signed in with another account. Its profile is reloaded.", Button("OK"));
	}

	public static GameObject ShowNameSuccessfullyUpdated()
	{
		return Open("NameSuccessfullyUpdated", null, "Your name was successfully updated.", Button("OK"));
	}

	public static GameObject ShowBanMessage(GameObject target, string message, string timeLeft)
	{
		return Open("BanMessage", "You are banned", message + "\nTime left: " + timeLeft, Button("OK"));
	}

	public static GameObject ShowCustomLabelMesasge(string message)
	{
		return Open("CustomLabelMessage", null, message, Button("OK"));
	}

	public static GameObject ShowCustomLabelMesasge(string message, Color color)
	{
		GameObject dialog = ShowCustomLabelMesasge(message);
		utiles.findChildByName<UILabel>(dialog, "Message", false).color = color;
		return dialog;
	}

	#endregion

	#region Ads and rewards

	public static GameObject ShowNoAdAvailable()
	{
		return Open("NoAdAvailable", null, "No video ad is available right now. Please try again later.", Button("OK"));
	}

	public static GameObject ShowDontSkipVideoAd()
	{
		return Open("DontSkipVideoAd", null, "Don't skip the video ad: watch it to the end to get your reward.", Button("OK"));
	}

	public static GameObject ShowYouGotNosFromVideoAd()
	{
		return Open("YouGotNosFromVideoAd", null, "You got NOS from the video ad.", Button("OK"));
	}

	public static GameObject ShowYouGotFuelFromVideoAd()
	{
		return Open("YouGotFuelFromVideoAd", null, "You got fuel from the video ad.", Button("OK"));
	}

	public static GameObject ShowYouGotCoinsFromVideoAd(int coins)
	{
		return Open("YouGotCoinsFromVideoAd", null, "You got " + coins + " coins from the video ad.", Button("OK"));
	}

	public static GameObject ShowFuelRefill(GameObject target)
	{
		return Open("FuelRefill", null, "You are out of fuel. Watch a video ad to refill.", Button("Watch video", AdManager.ShowFuelRewardAd), Button("Cancel"));
	}

	/// <summary>
	/// Refreshes every balance label (NOS, coins, gems) shown.
	/// </summary>
	public static void UpdateNose()
	{
		HashSet<GameObject> done = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (done.Add(mb.gameObject))
				mb.gameObject.SendMessage("UpdateLabel", SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region Multiplayer, chat and friends

	/// <summary>
	/// Asked until the player answers OK with "don't ask again" checked; then OK is the answer.
	/// </summary>
	public static GameObject ShowMultiplayerNotSupported(GameObject target, string method)
	{
		bool dontAsk;
		if (DontAskAgain.DontAskAgainList.TryGetValue("MultiplayerNotSupported", out dontAsk) && dontAsk)
		{
			target.SendMessage(method);
			return null;
		}
		GameObject dialog = Open("MultiplayerNotSupported", null, "Multiplayer is not supported on this device. Play anyway?", Button("OK", target, method), Button("Cancel"));
		DontAskBox(dialog, "MultiplayerNotSupported");
		return dialog;
	}

	/// <summary>
	/// A "don't ask again" box (unchecked) on the dialog, kept under key when the dialog is answered.
	/// </summary>
	static void DontAskBox(GameObject dialog, string key)
	{
		GameObject go = new GameObject("DontAskAgain");
		go.SetActive(false);
		go.transform.parent = dialog.transform;
		UICheckbox box = go.AddComponent<UICheckbox>();
		box.isChecked = false;
		box.eventReceiver = go;
		box.functionName = "OnCheckBoxClicked";
		go.AddComponent<DontAskAgain>().key = key;
		go.SetActive(true);
	}

	public static GameObject ShowFriendsAreNotAvailableInOffline()
	{
		return Open("FriendsAreNotAvailableInOffline", null, "Friends are not available offline.", Button("OK"));
	}

	public static GameObject ShowDriftClubIsNotAvailableInOffline()
	{
		return Open("DriftClubIsNotAvailableInOffline", null, "Drift Club is not available offline.", Button("OK"));
	}

	public static GameObject ShowDriftOnlineIsNotAvailableForOffline(string error)
	{
		return Open("DriftOnlineIsNotAvailableForOffline", null, "Online play is not available offline.\n" + error, Button("OK"));
	}

	public static GameObject ShowYouDontHaveSoccerArena()
	{
		return Open("YouDontHaveSoccerArena", null, "You don't have the soccer arena. Unlock it to join soccer games.", Button("OK"));
	}

	public static GameObject ShowYouAreNotInClubMessage()
	{
		return Open("YouAreNotInClubMessage", null, "You are not in a club.", Button("OK"));
	}

	public static GameObject ShowHowToUseInvite()
	{
		return Open("HowToUseInvite", "How to use Invite", "Tap the invite button next to a player to invite them to your game.", Button("OK"));
	}

	public static GameObject ShowHowToUseChallenge()
	{
		return Open("HowToUseChallenge", "How to use Challenge", "Tap the challenge button next to a player to challenge them to a game.", Button("OK"));
	}

	public static GameObject ShowHowToUseMute()
	{
		return Open("HowToUseMute", "How to use Mute", "Tap the mute button next to a player to stop seeing their messages.", Button("OK"));
	}

	public static GameObject ShowAddFriendMessage(GameObject target, string name)
	{
		return Open("AddFriendMessage", null, "Add " + name + " as a friend?", Button("OK", target, "_DoAddFriendOK"), Button("Cancel"));
	}

	public static GameObject ShowDeleteFriendMessage(GameObject target, string name)
	{
		return Open("DeleteFriendMessage", null, "Delete " + name + " from your friends?", Button("OK", target, "_DoDeleteFriendOk"), Button("Cancel"));
	}

	public static GameObject ShowBlockFriendMessage(GameObject target, string name)
	{
		return Open("BlockFriendMessage", null, "Block " + name + "?", Button("OK", target, "_DoBlockFriendOK"), Button("Cancel"));
	}

	#endregion

	#region Garage and shop

	public static GameObject ShowYouAreOnSubscription(GameObject target)
	{
		return Open("YouAreOnSubscription", null, "You are on subscription: you have unlimited NOS, coins and gems.", Button("OK"));
	}

	public static GameObject ShowBuySubscription(GameObject target)
	{
		return Open("BuySubscription", "Subscription", "Subscribe for 3 months: unlimited NOS, coins and gems and no ads.", Button("Buy", target, "_OnBuy"), Button("Cancel"));
	}

	public static GameObject ShowSaveConfirmation(GameObject target)
	{
		return Open("SaveConfirmation", null, "You have unsaved changes. Save them?", Button("Save", target, "OnMessageSave"), Button("Discard", target, "OnMessageDiscard"));
	}

	public static GameObject ShowDeleteConfirmation(GameObject target)
	{
		return Open("DeleteConfirmation", null, "Delete all decals?", Button("OK", target, "DoClear"), Button("Cancel"));
	}

	/// <summary>
	/// A short translated message (the key names it, e.g. "SaveDecal") that goes away by itself.
	/// </summary>
	public static GameObject ShowLabelMesasge(string key)
	{
		GameObject m = Timed("LabelMessage", Translations.Get(key), 2f);
		labelMessages.Add(m);
		return m;
	}

	#endregion

	#region Clubs, stats and leaderboards

	/// <summary>
	/// Loads the gui on a later frame, then replaces the open guis with it and takes down the
	/// progress shown while it loaded.
	/// </summary>
	public static System.Collections.IEnumerator AsyncSetGui(string prefab, string back)
	{
		yield return null;
		SetGui(prefab, back);
		DestroyLastProgress();
	}

	public static GameObject ShowNoStateToShow(GameObject target)
	{
		DestroyLastProgress();
		return Open("NoStateToShow", null, "There are no statistics to show yet.", Button("OK"));
	}

	public static GameObject ShowCreateClubError(string error)
	{
		return Open("CreateClubError", "Club", error, Button("OK"));
	}

	public static GameObject ShowCreateClubMessage(GameObject target, string message)
	{
		return Open("CreateClubMessage", "Club", message, Button("OK", target, "OnCreateClubOK"));
	}

	public static GameObject ShowCreateEventMessage(GameObject target, string title)
	{
		return Open("CreateEventMessage", "Club event", "Event " + title + " created successfully.", Button("OK", target, "OnCreateClubEventOK"));
	}

	public static GameObject ShowCreateEventError(string error)
	{
		return Open("CreateEventError", "Club event", error, Button("OK"));
	}

	/// <summary>
	/// The picked picture is shown on the dialog; OK keeps it, Cancel drops it.
	/// </summary>
	public static GameObject ShowUploadImageMessage(GameObject target, Texture2D image)
	{
		GameObject dialog = Open("UploadImageMessage", "Club image", "Use this picture?", Button("OK", target, "_DoUploadOK"), Button("Cancel", target, "_DoUploadCancel"));
		GameObject preview = new GameObject("Image");
		preview.transform.parent = dialog.transform;
		Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
		mat.mainTexture = image;
		preview.AddComponent<UITexture>().material = mat;
		return dialog;
	}

	/// <summary>
	/// The typed PIN goes back with the answer: OnPasswordSubmit(pin) or OnPasswordCancel(pin).
	/// </summary>
	public static GameObject ShowEnterPasswordMessage(GameObject target)
	{
		UIInput input = null;
		GameObject dialog = Open("EnterPasswordMessage", "Club", "Enter the club's password",
			Button("OK", () => target.SendMessage("OnPasswordSubmit", input.text)),
			Button("Cancel", () => target.SendMessage("OnPasswordCancel", input.text)));
		GameObject field = new GameObject("Input");
		field.transform.parent = dialog.transform;
		input = field.AddComponent<UIInput>();
		return dialog;
	}

	public static GameObject ShowReportImageConfirmation(GameObject target)
	{
		return Open("ReportImageConfirmation", null, "Report this club's image?", Button("OK", target, "OnReportImageOk"), Button("Cancel"));
	}

	public static GameObject ShowReportNameConfirmation(GameObject target)
	{
		return Open("ReportNameConfirmation", null, "Report this club's name?", Button("OK", target, "OnReportNameOk"), Button("Cancel"));
	}

	public static GameObject ShowLeaveClubConfirmation(GameObject target)
	{
		return Open("LeaveClubConfirmation", null, "Leave the club?", Button("OK", target, "_DoLeaveOK"), Button("Cancel"));
	}

	public static GameObject ShowReportClubConfirmation(GameObject target)
	{
		return Open("ReportClubConfirmation", null, "Report this club?", Button("OK", target, "_DoReportOK"), Button("Cancel"));
	}

	public static GameObject ShowNoMemberSelected()
	{
		return Open("NoMemberSelected", null, "Select the members to kick first.", Button("OK"));
	}

	public static GameObject ShowKickPlayerFromClubConfirmation(GameObject target, string who)
	{
		return Open("KickPlayerFromClubConfirmation", null, "Kick " + who + " from the club?", Button("OK", target, "DoKick"), Button("Cancel"));
	}

	#endregion

	#region In game

	public static GameObject ShowHighDelay()
	{
		return Timed("HighDelay", "High delay: your connection is slow.", 3f);
	}

	public static GameObject ShowInGameAchievement(string achievement)
	{
		return Timed("InGameAchievement", "Achievement: " + achievement, 3f);
	}

	#endregion
}
