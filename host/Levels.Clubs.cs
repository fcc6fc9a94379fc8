// The level builder's part for clubs and club events (J20): the club gui "(DriftClub)" (ClubGUI with
// the club list, the create page and the my-club page; DriftClubUIHandler with MyClub and the
// create-event tab, the club's chat room), the "CountrySelection" picker, and the garage's "ClubButton" that opens the gui.
// Lists are BetterLists of rowsCount + 1 rows (row 0 sits above the shown rows) named <Kind>Row0..5.
// Peer commands: "peer club NAME [private]" makes a club owned by the second player (one at a time),
// "peer lockclub true|false" locks or opens it, "peer joinclub NAME [PIN]" has the second player join one.
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Rows each club list shows; ClubList builds one more than this (six rows, numbered 0 to 5),
	/// so a change here moves every list's row count and bottom row position.
	/// </summary>
	const int ClubRows = 5;
	/// <summary>
	/// Country codes of the picker's flag cells, in left-to-right order; each code becomes part of
	/// a cell name such as "flag_de".
	/// </summary>
	static readonly string[] ClubCountries = { "ae", "de", "us", "fr", "ru", "es" };

	/// <summary>
	/// Runs in the garage build at order 60; it registers the two club prefabs, then puts a
	/// "ClubButton" under no parent that asks the scene GUI manager to open the club prefab.
	/// </summary>
	[Builds(Garage, Order = 60)]
	static void Clubs()
	{
		// The prefab is registered under the same name the ClubButton later passes as its
		// parameter, so the two strings must stay equal.
		Prefab("(DriftClub)", ClubGui());
		Prefab("CountrySelection", CountryPicker());

		// The button's message goes to this object: a click calls OpenGui on it with "(DriftClub)"
		// as the argument.
		GameObject gui = SceneGuiManager();
		GameObject button = new GameObject("ClubButton");
		UIButtonMessageParam m = button.AddComponent<UIButtonMessageParam>();
		m.target = gui;
		m.functionName = "OpenGui";
		m.param = "(DriftClub)";
		Label(button.transform, "label", "Club");

		// The store's purchases (club event tiers) go through the garage's buy button.
		if (Object.FindObjectOfType<ToggleUnlockButton>() == null)
			new GameObject("UnlockButton").AddComponent<ToggleUnlockButton>();
	}

	/// <summary>
	/// Pairs a plain UILabel with a UILabelDynamic on one child, so the dynamic label has a UILabel
	/// beside it on the same object.
	/// </summary>
	static UILabelDynamic ClubTextKey(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UILabel>();
		return go.AddComponent<UILabelDynamic>();
	}

	/// <summary>
	/// The UITextureDynamic gets the file to show from File, here a path such as "flags/flag_" plus
	/// the default flag.
	/// </summary>
	static UITextureDynamic ClubImage(Transform parent, string name, string file)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UITexture>();
		UITextureDynamic t = go.AddComponent<UITextureDynamic>();
		t.File = file;
		return t;
	}

	/// <summary>
	/// Input fields are bare UIInput components; callers wire eventReceiver or maxChars themselves.
	/// </summary>
	static UIInput ClubInput(Transform parent, string name)
	{
		return Child(parent, name).AddComponent<UIInput>();
	}

	// A tab: shows its page and hides the others.
	static void ClubTab(Transform parent, string name, GameObject page, GameObject[] pages)
	{
		// One UIButtonActivate is added per page, not one per tab; with pages {list, create, my}
		// and page = create, the create page's component has state true and the other two false,
		// so a click shows create and hides list and my.
		GameObject tab = Child(parent, name);
		foreach (GameObject p in pages)
		{
			UIButtonActivate a = tab.AddComponent<UIButtonActivate>();
			a.target = p;
			a.state = p == page;
		}
	}

	// A BetterList under parent with rowsCount + 1 rows of T, each row built by row.
	static BetterList ClubList<T>(Transform parent, string name, string rowName, GameObject updateTarget, System.Action<T> row) where T : BetterListItem
	{
		// The list object holds the BetterList, its drag view and the rows as its children.
		GameObject go = Child(parent, name);
		BetterList list = go.AddComponent<BetterList>();
		list.UpdateItemsTarget = updateTarget;
		// Six rows are built below (i runs 0 to ClubRows inclusive): row 0 is the spare above the
		// shown five.
		list.rowsCount = ClubRows;
		list.cellSize = new Vector2(300f, 50f);
		// The drag view drives the list itself, so dragging moves the rows instead of a camera.
		go.AddComponent<BetterListDragView>().draggableCamera = list;
		for (int i = 0; i <= ClubRows; i++)
		{
			GameObject r = Child(go.transform, rowName + i);
			// Rows step down by the 50-pixel cell height: row 0 sits at y = 50, row 1 at 0, and
			// row 5 at -200.
			r.transform.localPosition = new Vector3(0f, 50f * (1 - i), 0f);
			// The row component is added first, then handed to the caller's builder, which fills
			// in its labels, images and buttons.
			row(r.AddComponent<T>());
		}
		return list;
	}

	static GameObject ClubGui()
	{
		// The root starts inactive and becomes a prefab; ClubGUI keeps the three pages so its tabs
		// can switch between them.
		GameObject root = Inactive("(DriftClub)");
		ClubGUI club = root.AddComponent<ClubGUI>();
		Child(root.transform, "ClubClose").AddComponent<BackWhenClicked>();

		GameObject listPage = Child(root.transform, "ClubListPage");
		GameObject createPage = Child(root.transform, "ClubCreatePage");
		GameObject myPage = Child(root.transform, "MyClubPage");
		// The pages array is shared: the same array reaches ClubTab, so each tab covers exactly
		// these three pages.
		club.pages = new[] { listPage, createPage, myPage };
		club.myClubPage = myPage;
		ClubTab(root.transform, "ClubsTab", listPage, club.pages);
		ClubTab(root.transform, "CreateTab", createPage, club.pages);
		ClubTab(root.transform, "MyClubTab", myPage, club.pages);

		// Each page is filled while still active; only after that are the create and my-club pages
		// turned off, leaving the club list as the page shown first.
		ClubListPage(listPage);
		ClubCreatePage(createPage);
		MyClubPage(myPage);
		createPage.SetActive(false);
		myPage.SetActive(false);
		return root;
	}

	static void ClubListPage(GameObject page)
	{
		ClubList list = page.AddComponent<ClubList>();
		list.searchInput = ClubInput(page.transform, "ClubSearch");
		// The search field reports to the page, where ClubList also receives the SearchButton's
		// "Search" message.
		list.searchInput.eventReceiver = page;
		MessageButton(page.transform, "SearchButton", page, "Search");
		list.list = ClubList<ClubItem>(page.transform, "Clubs", "ClubRow", page, item =>
		{
			item.rank = Label(item.transform, "rank", string.Empty);
			item.name = Label(item.transform, "name", string.Empty);
			item.leader = Label(item.transform, "leader", string.Empty);
			item.members = Label(item.transform, "members", string.Empty);
			item.flag = ClubImage(item.transform, "flag", "flags/flag_" + ConfigFile.defaultFlag);
			// Join messages go to the row's own object, so each ClubItem handles its own join
			// click.
			MessageButton(item.transform, "Join", item.gameObject, "OnJoinClicked");
		});
	}

	static void ClubCreatePage(GameObject page)
	{
		ClubCreateGUI form = page.AddComponent<ClubCreateGUI>();
		form.nameInput = ClubInput(page.transform, "ClubName");
		form.titleInput = ClubInput(page.transform, "ClubTitle");
		form.descInput = ClubInput(page.transform, "ClubDescription");
		form.passwordInput = ClubInput(page.transform, "ClubPassword");
		form.createButton = MessageButton(page.transform, "CreateButton", page, "OnCreateClicked").GetComponent<UIButtonMessage>();
		// The in-progress button gets no function name, so clicking it sends nothing; only
		// CreateButton sends OnCreateClicked.
		form.createButtonInProgress = MessageButton(page.transform, "CreateButtonInProgress", page, null).GetComponent<UIButtonMessage>();
		form.clubImage = Child(page.transform, "ClubImage").AddComponent<UITexture>();
		// The create form's flag starts on the default flag; the CountryButton's SelectClubCountry
		// message goes to the page.
		form.countryFlag = ClubImage(page.transform, "ClubFlag", "flags/flag_" + ConfigFile.defaultFlag).GetComponent<UITexture>();
		MessageButton(page.transform, "CountryButton", page, "SelectClubCountry");
		MessageButton(page.transform, "ImageButton", page, "SelectClubImage");
	}

	static void MyClubPage(GameObject page)
	{
		// DriftClubUIHandler sits on the page, while MyClub sits on its child "MyClub", the target
		// of nearly all the buttons below.
		DriftClubUIHandler tabs = page.AddComponent<DriftClubUIHandler>();
		GameObject my = Child(page.transform, "MyClub");
		MyClub c = my.AddComponent<MyClub>();
		tabs.myClub = c;
		Transform t = my.transform;

		// The info panel starts hidden; its close button gets no message target and only goes back
		// when clicked.
		GameObject info = Inactive("ClubInfo", t);
		MessageButton(info.transform, "ClubInfoClose", null, null).AddComponent<BackWhenClicked>();
		c.infoPage = info;
		c.clubPage = Child(t, "ClubPage");
		// The home and settings views are both children of ClubPage, and home is the parent used
		// for the labels and lists that follow.
		c.normalPage = Child(c.clubPage.transform, "ClubHome");
		c.settingsPage = Child(c.clubPage.transform, "ClubSettings");
		Transform home = c.clubPage.transform;
		c.clubName = Label(home, "ClubNameLabel", string.Empty);
		c.clubPoints = Label(home, "ClubPointsLabel", string.Empty);
		c.clubRank = Label(home, "ClubRankLabel", string.Empty);
		c.clubImage = Child(home, "ClubAvatar").AddComponent<UITexture>();
		c.totalMemberCount = Label(home, "TotalMembers", string.Empty);
		c.onlineMemberCount = Label(home, "OnlineMembers", string.Empty);
		c.eventTypeImage = ClubImage(home, "EventType", "event");
		// The event message label is placed inside the EventButton, which sends CreateEvent to
		// MyClub.
		c.eventMessage = ClubTextKey(MessageButton(home, "EventButton", my, "CreateEvent").transform, "EventMessage");

		// The lock button holds the lock image and both the "Locked" and "Open" labels, which
		// MyClub then has as fields.
		GameObject lockButton = MessageButton(home, "LockButton", my, "ToggleLock");
		c.lockImage = ClubImage(lockButton.transform, "LockImage", "btn_green");
		c.lockLabel = Label(lockButton.transform, "LockedLabel", "Locked");
		c.unlockLabel = Label(lockButton.transform, "UnlockedLabel", "Open");
		c.clubPin = ClubTextKey(home, "ClubPin");

		c.reportButton = MessageButton(home, "ReportButton", my, "DoReport");
		// Report by name and report by image are buttons nested inside the ReportButton, sending
		// their own messages to MyClub.
		MessageButton(c.reportButton.transform, "ReportName", my, "OnReportName");
		MessageButton(c.reportButton.transform, "ReportImage", my, "OnReportImage");
		c.leaveButton = MessageButton(home, "LeaveButton", my, "DoLeave");
		c.infoButton = MessageButton(home, "InfoButton", my, "ShowInfo");
		c.kickButton = MessageButton(home, "KickButton", my, "OnMembersKick");
		c.upgradeEventButton = MessageButton(home, "UpgradeEventButton", my, "UpgradeEvent");

		// Member rows send their messages to MyClub through the list's update target, while each
		// row's Play button and checkbox report to the row itself.
		c.membersList = ClubList<MemberItem>(home, "Members", "MemberRow", my, item =>
		{
			item.rank = Label(item.transform, "rank", string.Empty);
			item.name = Label(item.transform, "name", string.Empty);
			item.xp = Label(item.transform, "xp", string.Empty);
			item.flag = ClubImage(item.transform, "flag", "flags/flag_" + ConfigFile.defaultFlag);
			item.avatar = Child(item.transform, "avatar").AddComponent<UITexture>();
			item.online = Child(item.transform, "online");
			item.offline = Child(item.transform, "offline");
			item.playButton = MessageButton(item.transform, "Play", item.gameObject, "OnPlayClicked");
			item.select = Child(item.transform, "select").AddComponent<UICheckbox>();
			// The checkbox starts unchecked; its events go to the row's object.
			item.select.isChecked = false;
			item.select.eventReceiver = item.gameObject;
		});

		ClubChat(home);

		c.eventPage = Child(t, "EventPage");
		Transform ev = c.eventPage.transform;
		c.eventImage = Child(ev, "EventImage");
		c.eventName = ClubTextKey(ev, "EventName");
		c.eventPoints = ClubTextKey(ev, "EventPoints");
		c.eventTimeLeft = ClubTextKey(ev, "EventTimeLeft");
		c.playeventButton = MessageButton(ev, "PlayEventButton", my, "PlayEvent");
		// Besides the ShowClubLeaderboard message, a UIButtonMessage added here makes the same
		// EventBack click also send Refresh to MyClub.
		UIButtonMessage back = MessageButton(ev, "EventBack", my, "ShowClubLeaderboard").AddComponent<UIButtonMessage>();
		back.target = my;
		back.functionName = "Refresh";
		// The reward panel's ShowResults button sends ShowLeaderboard to MyClub; results rows
		// follow in their own list.
		c.rewardGUI = Child(ev, "EventReward");
		MessageButton(c.rewardGUI.transform, "ShowResults", my, "ShowLeaderboard");
		c.resultsList = ClubList<ResultItem>(ev, "Results", "ResultRow", my, item =>
		{
			item.rank = Label(item.transform, "rank", string.Empty);
			item.name = Label(item.transform, "name", string.Empty);
			item.score = Label(item.transform, "score", string.Empty);
			item.flag = ClubImage(item.transform, "flag", "flags/flag_" + ConfigFile.defaultFlag);
		});
		// The event page is filled and then hidden, so MyClub opens on the club page.
		c.eventPage.SetActive(false);

		// The event tab is a child of the my-club page, not of MyClub, and the handler keeps it as
		// createEvent.
		tabs.createEvent = CreateEventTab(page.transform);
	}

	// The club's chat room (ChatRoom of the Club kind, on the club's channel): its input, send button and rows (ChatRow1..).
	static void ClubChat(Transform parent)
	{
		// The room is built on a child of the club page; its type selects the Club kind.
		GameObject go = Child(parent, "ClubChatRoom");
		ChatRoom chat = go.AddComponent<ChatRoom>();
		chat.roomType = ChatRoom.RoomType.Club;
		chat.userInput = ClubInput(go.transform, "ClubChatInput");
		// Chat input stops at 100 characters.
		chat.userInput.maxChars = 100;
		// The send button sends DoSend to the chat room's own object.
		chat.sendButton = Button(go.transform, "ClubChatSend", go, "DoSend", "texture");
		chat.chatView = Child(go.transform, "ClubChatView").AddComponent<ChatView>();
		// The chat view is anchored to the room object.
		chat.chatView.anchor = go;
	}

	// The event tab: the tier page (BuyEventPage), the set-up page and the already-registered page.
	static CreateEvent CreateEventTab(Transform parent)
	{
		// CreateEvent sits on the tab object; the close button sends Close to it.
		GameObject tab = Child(parent, "CreateEventTab");
		CreateEvent e = tab.AddComponent<CreateEvent>();
		MessageButton(tab.transform, "CreateEventClose", tab, "Close");

		GameObject buy = Child(tab.transform, "BuyEventPage");
		BuyEventPage tiers = buy.AddComponent<BuyEventPage>();
		// Each tier tile sends its own OnFree, OnPremium, OnGold or OnPlatinum message to the buy
		// page; the four reward objects are plain children.
		tiers.free = ClubTier(buy, "Free", "OnFree");
		tiers.premium = ClubTier(buy, "Premium", "OnPremium");
		tiers.gold = ClubTier(buy, "Gold", "OnGold");
		tiers.platinum = ClubTier(buy, "Platinum", "OnPlatinum");
		tiers.freeReward = Child(buy.transform, "FreeReward");
		tiers.premiumReward = Child(buy.transform, "PremiumReward");
		tiers.goldReward = Child(buy.transform, "GoldReward");
		tiers.platinumReward = Child(buy.transform, "PlatinumReward");
		tiers.buyButton = MessageButton(buy.transform, "BuyButton", buy, "OnBuy");
		ClubTextKey(tiers.buyButton.transform, "BuyLabel");
		tiers.eventInfoImage = ClubImage(buy.transform, "EventInfo", "premium_event_info");
		// The tier page doubles as CreateEvent's registration info page.
		e.registerationInfoPage = buy;

		GameObject setup = Child(tab.transform, "EventSetup");
		GameObject title = Child(setup.transform, "EventTitle");
		// The title uses UIInputDynamic with its own label child and a 40-character limit.
		e.titleInput = title.AddComponent<UIInputDynamic>();
		e.titleInput.label = Label(title.transform, "label", string.Empty);
		e.titleInput.maxChars = 40;
		e.image = Child(setup.transform, "avatar").AddComponent<UITexture>();
		// The upload button's message goes to the tab, where CreateEvent receives UploadImage.
		e.uploadImageButton = MessageButton(setup.transform, "EventImageButton", tab, "UploadImage").GetComponent<UIButtonMessage>();
		MessageButton(setup.transform, "SubmitEvent", tab, "OnSubmit");
		e.createEventPage = setup;

		GameObject registered = Child(tab.transform, "EventRegistered");
		Label(registered.transform, "label", string.Empty);
		e.alreadyRegisteredPage = registered;

		// All three pages and the tab itself start hidden; CreateEvent has them as fields to show
		// them.
		buy.SetActive(false);
		setup.SetActive(false);
		registered.SetActive(false);
		tab.SetActive(false);
		return e;
	}

	static GameObject ClubTier(GameObject page, string name, string select)
	{
		// The tile is the button; its "tile" child only carries the image.
		GameObject tile = MessageButton(page.transform, name, page, select);
		ClubImage(tile.transform, "tile", "buycar_d");
		return tile;
	}

	// The country picker: a flag cell a country; a click on a cell picks it.
	static GameObject CountryPicker()
	{
		// The picker root is inactive and registered as a prefab; the close button sends OnClose
		// to it.
		GameObject root = Inactive("CountrySelection");
		root.AddComponent<CountrySelection>();
		MessageButton(root.transform, "CountryClose", root, "OnClose");
		for (int i = 0; i < ClubCountries.Length; i++)
		{
			GameObject cell = Child(root.transform, "flag_" + ClubCountries[i]);
			// Cells step 2 units to the right: "ae" at x = 0, "de" at 2, up to "es" at 10.
			cell.transform.localPosition = new Vector3(2f * i, 0f, 0f);
			// The cell's name, for example "flag_fr", is what the cell records as its flag file
			// name.
			cell.AddComponent<flagInformation>().fileName = cell.name;
			// Every cell sends OnSelectItem to the root.
			UIButtonMessageParam m = cell.AddComponent<UIButtonMessageParam>();
			m.target = root;
			m.functionName = "OnSelectItem";
		}
		return root;
	}

	// The second player's requests to the game's server, as the club screens of its game send them.
	static string PeerPost(string page, Dictionary<string, string> fields)
	{
		// Writes into the caller's dictionary, so the user id, token and bundle travel with every
		// request.
		fields["userID"] = Peer.UserId;
		fields["token"] = "peer-token";
		fields["bundle"] = GameConfig.bundleIdentifier;
		// A new HttpClient per call; the request is waited on through Result, so the command
		// blocks until the server answers, and the reply body comes back as raw text.
		using (var http = new HttpClient())
			return http.PostAsync(ConfigFile.SERVER_URL + page, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
	}

	// "peer club NAME [private]": the second player names itself and creates a club (a private one gets a PIN).
	[Commands.Peer("club")]
	static void PeerClub(string arg)
	{
		// Only a trailing " private" with its leading space counts: "Night Drivers private"
		// becomes the locked club "Night Drivers", while "private" alone names a public club
		// "private".
		bool locked = arg.EndsWith(" private");
		string name = locked ? arg.Substring(0, arg.Length - " private".Length).Trim() : arg;
		// The second player's name is sent before the club is created.
		PeerPost("update_name.jsp", new Dictionary<string, string> { { "name", Peer.Name } });
		// The reply is parsed as CreateClubReply; a non-empty error is logged, otherwise the
		// created club's name and, for a private club, its PIN.
		CreateClubReply reply = LitJson.JsonMapper.ToObject<CreateClubReply>(PeerPost("create_club.jsp", new Dictionary<string, string> {
			{ "name", name }, { "title", string.Empty }, { "description", string.Empty }, { "password", string.Empty },
			{ "country", "de" }, { "isPublic", locked ? "false" : "true" } }));
		if (!string.IsNullOrEmpty(reply.error)) Debug.Log("peer " + Peer.Name + ": club " + name + ": " + reply.error);
		else Debug.Log("peer " + Peer.Name + ": club " + reply.club.club_info.name + " created" + (locked ? ", PIN " + reply.club.club_info.password : ", public"));
	}

	// "peer lockclub true|false": the second player locks its club (it then has a PIN) or opens it.
	[Commands.Peer("lockclub")]
	static void PeerLockClub(string arg)
	{
		// Any argument other than "false" locks the club, so "peer lockclub" with no argument
		// locks it too.
		PeerPost("lock_club.jsp", new Dictionary<string, string> { { "lock", arg == "false" ? "false" : "true" } });
		// The club info is requested again after the change, so the log shows the club's state as
		// read back from the server.
		InfoClubReply info = LitJson.JsonMapper.ToObject<InfoClubReply>(PeerPost("get_club_info.jsp", new Dictionary<string, string>()));
		if (info.club_own == null) Debug.Log("peer " + Peer.Name + ": lockclub: no club");
		else Debug.Log("peer " + Peer.Name + ": club " + info.club_own.club_info.name + (info.club_own.club_info.isPublic ? " open" : " locked, PIN " + info.club_own.club_info.password));
	}

	// "peer joinclub NAME [PIN]": the second player joins a club.
	[Commands.Peer("joinclub")]
	static void PeerJoinClub(string arg)
	{
		string[] a = arg.Split(' ');
		// The last word counts as a PIN only when there are at least two words and it parses as an
		// int: "Night Drivers 1234" joins "Night Drivers" with PIN 1234, "1234" alone joins a club
		// named "1234", and "Club 7" is read as club "Club" with PIN 7.
		bool pin = a.Length > 1 && int.TryParse(a[a.Length - 1], out _);
		string name = pin ? string.Join(" ", a, 0, a.Length - 1) : arg;
		PeerPost("update_name.jsp", new Dictionary<string, string> { { "name", Peer.Name } });
		// The password field is empty when no PIN was found; the log shows the reply's message, or
		// its error when one is set.
		JoinClubReply reply = LitJson.JsonMapper.ToObject<JoinClubReply>(PeerPost("join_club.jsp", new Dictionary<string, string> {
			{ "name", name }, { "password", pin ? a[a.Length - 1] : string.Empty } }));
		Debug.Log("peer " + Peer.Name + ": joinclub " + name + ": " + (string.IsNullOrEmpty(reply.error) ? reply.message : reply.error));
	}
}
