// The level builder's part for the news ticker (J22), the weekly leaderboard and the stats (J23):
// in the garage the "NewsTicker" (UILabelNews with its UILabelSkin asset) under the orthographic
// camera it measures the screen with, the "WeeklyButton" (WeeklyLeaderboard with its time-left
// label and unclaimed-reward badge) and the "StatsButton"; the "weekly_competition" screen
// (LeaderBoardView2 with its row prefab, tabs and the player's own row) and the "Stats" gui
// (StatsView). The speed-hack check (J24) is the boot scene's SpeedHackChecker (Levels.cs).
using UnityEngine;

public static partial class Levels
{
	// The statistics the stats gui lists: GameData field, shown name, the type the field has.
	static readonly string[] StatKeys = { "Level", "Score", "GoalsCount", "FootballWinCount", "CompleteGameCount", "WallWalkPeriod" };
	static readonly string[] StatNames = { "Level", "Score", "Goals", "Wins", "Games played", "Wall walk" };
	static readonly PlayerPrefsWrapper.DataType[] StatTypes = {
		PlayerPrefsWrapper.DataType.FloatType, PlayerPrefsWrapper.DataType.IntType, PlayerPrefsWrapper.DataType.IntType,
		PlayerPrefsWrapper.DataType.IntType, PlayerPrefsWrapper.DataType.IntType, PlayerPrefsWrapper.DataType.FloatType };

	[Builds(Garage, Order = 60)]
	static void NewsAndLeaderboards()
	{
		NewsTicker();
		WeeklyButton();
		Prefab("weekly_competition", WeeklyCompetitionScreen());
		Prefab("Stats", StatsGui());
		GameObject gui = GameObject.Find("GuiManager");
		GuiButton("StatsButton", gui, "Stats", "Stats");
	}

	// "peer slowclock SECONDS": the server's clock for the time check is set back, so at the next
	// check the player's clock looks that many seconds ahead (as a sped-up game clock would).
	[Commands.Peer("slowclock")]
	static void SlowClock(string arg)
	{
		long ms = (long)(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 1000f);
		GameServer.Server.Current.TimeCheckLagMs += ms;
		Debug.Log("peer server: time check clock set back " + arg + " s");
	}

	// The ticker's UI camera: orthographic, one world unit a screen pixel; the label 24 px high.
	static void NewsTicker()
	{
		GameObject camGo = Inactive("NewsCamera");
		Camera cam = camGo.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f;
		GameObject ticker = Child(camGo.transform, "NewsTicker");
		ticker.transform.localScale = new Vector3(24f, 24f, 1f);
		UILabelNews news = ticker.AddComponent<UILabelNews>();
		UILabelSkin skin = (UILabelSkin)ScriptableObject.CreateInstance(typeof(UILabelSkin));
		skin.name = "NewsSkin";
		skin.type = UILabelSkin.Type.None;
		skin.language = LanguageCode.Automatic;
		skin.fonts = new[] { new UILabelSkin.FontsAtlas { language = LanguageCode.EN, font = "NewsFont" } };
		news.skin = skin;
		news.ScrollSpeed = 300f;
		news.stepSize = 1f;
		news.timeToRestart = 0.5f;
		camGo.SetActive(true);
	}

	static void WeeklyButton()
	{
		GameObject b = Inactive("WeeklyButton");
		WeeklyLeaderboard weekly = b.AddComponent<WeeklyLeaderboard>();
		weekly.timeLeft = Label(b.transform, "WeeklyTimeLeft", string.Empty);
		weekly.notifyObject = Child(b.transform, "WeeklyBadge");
		weekly.notifyLabel = Label(weekly.notifyObject.transform, "WeeklyBadgeCount", string.Empty);
		weekly.notifyObject.SetActive(false);
		b.SetActive(true);
	}

	// The competition screen: tabs (overall, country, friends) over the grid of their offsets, the
	// rows made from the row prefab, and the player's own row.
	static GameObject WeeklyCompetitionScreen()
	{
		GameObject root = Inactive("weekly_competition");
		LeaderBoardView2 view = root.AddComponent<LeaderBoardView2>();
		view.itemPrefab = WeeklyRow(Inactive("WeeklyRow", root.transform));
		view.itemsParent = Child(root.transform, "WeeklyRows").transform;
		view.myItem = WeeklyRow(Child(root.transform, "MyWeeklyRow")).GetComponent<WeeklyBoardItemIcon>();

		GameObject grid = Child(root.transform, "WeeklyTabsGrid");
		view.grid = grid.AddComponent<UIGridSelected>();
		string[] tabs = { "OverallTab", "CountryTab", "FriendsTab" };
		for (int i = 0; i < tabs.Length; i++)
		{
			GameObject tab = Child(root.transform, tabs[i]);
			leaderBoardDifficultyButton2 t = tab.AddComponent<leaderBoardDifficultyButton2>();
			t.leaderBoardView = view;
			t.lType = (LeaderBoardView2.LeaderboardType)i;
			t.typeLabel = Label(tab.transform, "typeLabel", tabs[i]);
			t.offset = Child(grid.transform, tabs[i] + "Offset");
			t.offset.transform.localPosition = new Vector3(100f * i, 0f, 0f);
			Child(tab.transform, "tab");
			Child(tab.transform, "tab_d");
		}
		Child(root.transform, "WeeklyBack").AddComponent<BackWhenClicked>();
		return root;
	}

	// A row: rank, name, score, flag and avatar textures (WeeklyBoardItemIcon finds them by name).
	static GameObject WeeklyRow(GameObject row)
	{
		Label(row.transform, "idLabel", "-");
		Label(row.transform, "playerlabel", string.Empty);
		Label(row.transform, "scoreLabel", "0");
		Child(row.transform, "flag").AddComponent<UITexture>();
		row.AddComponent<WeeklyBoardItemIcon>().avatar = Child(row.transform, "avatar");
		return row;
	}

	// The stats gui: a row a statistic, with its name and value labels.
	static GameObject StatsGui()
	{
		GameObject root = Inactive("Stats");
		StatsView view = root.AddComponent<StatsView>();
		view.allStats = new StatsView.Stat[StatKeys.Length];
		for (int i = 0; i < StatKeys.Length; i++)
		{
			GameObject row = Child(root.transform, "Stat" + StatKeys[i]);
			Label(row.transform, "nameLabel", string.Empty);
			Child(row.transform, "valueLabel").AddComponent<UILabelDynamic>();
			Child(row.transform, "flag");
			view.allStats[i] = new StatsView.Stat { key = StatKeys[i], name = StatNames[i], statObject = row, type = StatTypes[i], roundToDecimal = StatTypes[i] == PlayerPrefsWrapper.DataType.FloatType };
		}
		Child(root.transform, "StatsBack").AddComponent<BackWhenClicked>();
		return root;
	}
}
