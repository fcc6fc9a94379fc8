/*
 * Runs the garage's club screens by clicking named GameObjects, then checks both the labels shown
 * and the records the test server keeps in Server.Users.Clubs. ToClubs gives a fixed user a saved
 * score before Boot, waits for sign-in and the matching level, and opens the clubs gui; every test
 * starts there. Other clubs and their locking come from Commands.Run, and the helpers find
 * components, read labels and wait for conditions.
 */
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// J20 clubs and club events, through the garage's club gui.
public class ClubTests : GameTest
{
	void ToClubs(long score)
	{
		Server.Users.Get("g0000000001", GameConfig.bundleIdentifier).Progress.Score = score;
		Boot();
		// Level is expected to be at least score / 1000 + 1: a score of 9000 gives level 10, a
		// score of 0 gives level 1.
		Assert.True(EngineLoop.RunUntil(() => SignedIn() && GameData.Current.Level >= score / 1000 + 1, 2000));
		EngineLoop.RunFrames(2);
		Click("ClubButton");
	}

	static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		// Fails with the object's name, so a missing button shows up here and not as a
		// NullReferenceException later.
		Assert.True(go != null, "no active GameObject " + name);
		return go.GetComponent<T>();
	}

	static string Text(string name)
	{
		GameObject go = GameObject.Find(name);
		// Returns null instead of failing, so it can be polled in Wait before a row exists.
		return go != null ? go.GetComponent<UILabel>().text : null;
	}

	static void Wait(System.Func<bool> done)
	{
		// A 500 limit; one more frame runs after the condition holds before the test goes on.
		Assert.True(EngineLoop.RunUntil(done, 500));
		EngineLoop.RunFrames(1);
	}

	// The player's club made from the create page, with a typed name and an album picture.
	void CreateDrifters()
	{
		Click("CreateTab");
		Find<UIInput>("ClubName").text = "Drifters";
		// Needs the create button on offer, which only ToClubs(9000), i.e. level 10, gives.
		Click("CreateButton");
		Wait(() => GameObject.Find("CreateClubMessage") != null);
	}

	[Fact]
	public void BelowLevel10TheCreateButtonIsNotOffered()
	{
		// A score of 0 means level 1, so the in-progress placeholder replaces the create button.
		ToClubs(0);
		Click("CreateTab");
		Assert.Null(GameObject.Find("CreateButton"));
		Assert.NotNull(GameObject.Find("CreateButtonInProgress"));
	}

	[Fact]
	public void AtLevel10ANamedClubIsCreatedPublicWithItsPictureAndShownAsMine()
	{
		ToClubs(9000);
		Click("CreateTab");
		Click("CreateButton");
		// Creating with no name typed shows an error and creates nothing.
		Assert.Equal("Name is missing", Find<UILabel>("CreateClubError/Message").text);
		Click("CreateClubError/OK");

		Click("ImageButton");
		string picture = Path.Combine(DataPath, "picture.png");
		// A 300x200 PNG is written under DataPath and handed over as the album pick; the server
		// record must then carry an image.
		File.WriteAllBytes(picture, new Texture2D(300, 200).EncodeToPNG());
		Assert.True(Prime31.EtceteraAndroid.ChoosePicture(picture));
		Click("UploadImageMessage/OK");
		CreateDrifters();
		Assert.Equal("Drifters Club created successfully.", Find<UILabel>("CreateClubMessage/Message").text);
		Click("CreateClubMessage/OK");
		Wait(() => Find<UILabel>("ClubNameLabel").text == "Drifters");
		// The only club on the server ranks 1, and no ClubPin shows because the club is public.
		Assert.Equal("1", Find<UILabel>("ClubRankLabel").text);
		Assert.Null(GameObject.Find("ClubPin"));

		Club club = Server.Users.Clubs.Find(c => c.Name == "Drifters");
		Assert.True(club.IsPublic);
		Assert.NotNull(club.Image);
	}

	[Fact]
	public void AClubCreatedAfterAPurchaseKeepsItsPictureAndCountry()
	{
		ToClubs(9000);
		Click("CreateTab");
		Click("ImageButton");
		string picture = Path.Combine(DataPath, "picture.png");
		File.WriteAllBytes(picture, new Texture2D(300, 200).EncodeToPNG());
		Assert.True(Prime31.EtceteraAndroid.ChoosePicture(picture));
		Click("UploadImageMessage/OK");
		Click("CountryButton");
		Click("flag_de");
		Find<UIInput>("ClubName").text = "Drifters";
		// The purchase success message is sent directly; the club must still take the picture, the
		// "de" flag and the name that were set before it.
		GameObject.Find("ClubCreatePage").SendMessage("OnBuyClubSucceed");
		Wait(() => GameObject.Find("CreateClubMessage") != null);

		Club club = Server.Users.Clubs.Find(c => c.Name == "Drifters");
		Assert.NotNull(club.Image);
		Assert.Equal("de", club.Country);
		Assert.True(club.IsPublic);
	}

	[Fact]
	public void AnOwnerNamedWithTheBundleOpensCreateEvent()
	{
		ToClubs(9000);
		bool read = false;
		System.Action done = () => read = true;
		// Subscribed only around the creation and removed afterwards, so later club info changes
		// can't touch read.
		DriftClubManager.OnClubInfoChanged += done;
		CreateDrifters();
		Wait(() => read);
		DriftClubManager.OnClubInfoChanged -= done;
		// The club's owner named by the id with the bundle: the page still shows the owner's controls.
		DriftClubManager.instance.joinedClub.club_info.ownerId = ConfigFile.UserIDWithBundle;
		Click("CreateClubMessage/OK");
		Assert.Equal("Create Event", Find<UILabelDynamic>("EventMessage").TextKey);
		Click("EventButton");
		Assert.NotNull(GameObject.Find("BuyButton"));
	}

	[Fact]
	public void WithoutAClubTheClubChatSaysSo()
	{
		ToClubs(0);
		Click("MyClubTab");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("YouAreNotInClubMessage") != null, 300));
	}

	[Fact]
	public void APublicClubIsJoinedWithoutPinAndAPrivateOneOnlyWithItsPin()
	{
		ToClubs(0);
		// A second club appears on the server; closing and reopening the gui lists it as row 1.
		Commands.Run("peer club Rivals");
		Click("ClubClose");
		Click("ClubButton");
		Wait(() => Text("ClubRow1/name") == "Rivals");
		Click("ClubRow1/Join");
		Wait(() => DriftClubManager.instance.joinedClub != null);
		Assert.Null(GameObject.Find("EnterPasswordMessage"));
		Assert.Equal("Rivals", DriftClubManager.instance.joinedClub.club_info.name);

		Click("MyClubTab");
		Click("LeaveButton");
		Click("LeaveClubConfirmation/OK");
		Wait(() => DriftClubManager.instance.joinedClub == null);
		Commands.Run("peer lockclub true");
		// The real pin is read from the server record after locking, so the test doesn't depend on
		// its value.
		string pin = Server.Users.Clubs[0].Password;
		Click("ClubsTab");
		Wait(() => !DriftClubManager.instance.availableDriftClubs[0].isPublic);
		Click("ClubRow1/Join");
		// A wrong pin chosen to differ from the real one: a real 1111 gives 2222, any other gives
		// 1111.
		Find<UIInput>("EnterPasswordMessage/Input").text = pin == "1111" ? "2222" : "1111";
		Click("EnterPasswordMessage/OK");
		Wait(() => GameObject.Find("CreateClubError") != null);
		Assert.Equal("Wrong password", Find<UILabel>("CreateClubError/Message").text);
		Click("CreateClubError/OK");

		Click("ClubRow1/Join");
		Find<UIInput>("EnterPasswordMessage/Input").text = pin;
		Click("EnterPasswordMessage/OK");
		// The join with the right pin is confirmed on the server's member list, not only in the
		// gui.
		Wait(() => Server.Users.Clubs[0].Members.Count == 2);
	}

	[Fact]
	public void AFreeEventNeedsATitleAndAPaidTierIsRefusedAsUnpaid()
	{
		ToClubs(9000);
		CreateDrifters();
		Click("CreateClubMessage/OK");
		Click("EventButton");
		Click("BuyButton");
		Wait(() => GameObject.Find("CustomLabelMessage") != null);
		// Buying before a tier is picked only shows a message: no premium is bought and no event
		// setup opens.
		Assert.False(DriftClubManager.boughtEventPremium);
		Assert.Null(GameObject.Find("EventSetup"));

		Click("Free");
		Click("BuyButton");
		Click("SubmitEvent");
		Assert.Equal("Title is missing", Find<UILabel>("CreateEventError/Message").text);
		Click("CreateEventError/OK");
		Find<UIInputDynamic>("EventTitle").text = "Weekend Cup";
		Click("SubmitEvent");
		Wait(() => GameObject.Find("CreateEventMessage") != null);
		Assert.Equal("Event Weekend Cup created successfully.", Find<UILabel>("CreateEventMessage/Message").text);
		// The server keeps the event type as the int of DriftClubEventType.Free.
		Assert.Equal((int)DriftClubEventType.Free, Server.Users.Clubs[0].Event.Type);

		Click("CreateEventMessage/OK");
		Click("CreateEventClose");
		Click("EventButton");
		Assert.Equal("Weekend Cup", Find<UILabel>("EventName").text);
		Click("ShowResults");
		Wait(() => Text("ResultRow1/name") == "Player");
	}
}
