using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Goal replays and full replays of a match, and the play log's byte count of a match's records.
public class ReplayTests : GameTest
{
	public override void Dispose()
	{
		GameManager.EndFullReplay();
		// The last ball hit of the match is kept in NetworkBall's statics: no later test plays with it.
		NetworkBall.Reset();
		base.Dispose();
	}

	static void Run(string line)
	{
		Assert.True(Commands.Run(line), line);
	}

	static bool Replaying()
	{
		return ReplayManager.Instance.CurrentReplaySession != null;
	}

	// A 1v1 match the player hosts: the peer plays blue (or, with no team, watches); the player picks red once it started.
	GameSession StartMatch(bool peerPlays = true)
	{
		// The last ball hit is kept across matches: a new match of a fresh clock starts with none.
		NetworkBall.Reset();
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
		PlayerPrefsWrapper.SetInt("gameTime", 6);
		Run("click MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null, 1500));
		Run("press CreateTab");
		Run("click Mode1v1");
		Run("click Track_SoccerDrift");
		Run("click Track_SoccerDrift");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 500));
		Run("peer join");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_2") != null, 200));
		if (peerPlays)
			Run("peer team blue");
		Run("peer ready");
		Run("press StartButton");
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance != null && GameSession.Instance.cars.Count == 2, 500));
		Run("click redTeamButton");
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance.redTeam.Count == 1, 100));
		return GameSession.Instance;
	}

	// The peer's ball, hit last, takes the player's ball into the blue goal.
	static void PeerScoresForRed()
	{
		Run("peer serialize 2002 0 0,1,0 0,0,30 " + PhotonNetwork.TimeInMilliSeconds + " 2001 0");
	}

	[Fact]
	public void GoalReplayOfAMatchShowsThePlayersOwnBallNotAClonePerPlayer()
	{
		GameSession session = StartMatch();
		PeerScoresForRed();
		Assert.True(EngineLoop.RunUntil(Replaying, 300));
		GameSession replay = ReplayManager.Instance.CurrentReplaySession;
		Assert.True(EngineLoop.RunUntil(() => replay.allBalls.Count == 2, 300));
		Assert.Equal(session.player.id, replay.myBall.Owner.id);
	}

	[Fact]
	public void MatchLogCountsTheBytesItWrites()
	{
		GameSession session = StartMatch();
		PeerScoresForRed();
		Assert.True(EngineLoop.RunUntil(() => session.room.RedTeamScore == 1, 200));
		// Once the sign-in's upload is done and the writer idle, the written bytes are counted from here.
		string file = Path.Combine(DataPath, ConfigFile.UserId + ".data");
		Assert.False(GameData.Current.Uploading);
		System.Threading.Thread.Sleep(300);
		long length = new FileInfo(file).Length;
		double counted = GameData.Current.TotalWrittenSize;
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 800));
		// The win and the rewards with the peer's id are among the records.
		PlayLog(l => l.Any(a => a is MultiplayerSessionFinishedRewardsV1) && l.Any(a => a is FootballWinV0) && l.Any(a => a is SessionFinishedV0));
		System.Threading.Thread.Sleep(300);
		long grown = new FileInfo(file).Length - length;
		Assert.True(grown > 0);
		Assert.Equal(grown, GameData.Current.TotalWrittenSize - counted);
	}

	[Fact]
	public void FullReplaySeekingBackBringsBackTheWatcherWhoLeftAndDropsTheOneWhoCameLater()
	{
		GameSession live = StartMatch(false);
		Assert.Single(live.watchers);
		EngineLoop.RunFrames(50);
		Run("peer leave");
		Assert.True(EngineLoop.RunUntil(() => live.playerList.Count == 1, 100));
		Assert.Empty(live.watchers);
		EngineLoop.RunFrames(50);
		Run("peer join");
		Assert.True(EngineLoop.RunUntil(() => live.watchers.Count == 1, 100));
		EngineLoop.RunFrames(50);
		// The match as a full replay plays it (a multiplayer match keeps no LastMatch).
		GameSessionData match = new GameSessionData(live, 0f);
		float left = match.actions.OfType<RemovePlayersAction>().Last().TimeStart;
		float back = match.actions.OfType<AddPlayersAction>().Last().TimeStart;
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 800));
		GameManager.PlayFullReplay(match, ConfigFile.UserId, GameConfig.bundleIdentifier, 1);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 200));
		EngineLoop.RunFrames(2);
		GameSession session = GameSession.Instance;
		GameManager.PauseReplay = true;

		// A short seek forward runs the car states passed over without an error.
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			GameManager.Seek(session.CurrentTime + 0.5f);
			EngineLoop.RunFrames(5);
		}
		finally { Console.SetOut(console); }
		Assert.DoesNotContain("Exception", log.ToString());

		GameManager.Seek(back + 0.5f);
		Assert.Equal(2, session.playerList.Count);
		Assert.Single(session.watchers);
		// Before the peer came back there was no watcher; before the peer left, the peer watched.
		GameManager.Seek(back - 0.1f);
		Assert.Single(session.playerList);
		Assert.Empty(session.watchers);
		GameManager.Seek(left - 0.1f);
		Assert.Equal(2, session.playerList.Count);
		Assert.Single(session.watchers);
		Assert.Single(session.redTeam);
	}

	[Fact]
	public void ReplayWithoutBallStatesIsLetGoAndTheNextReplayPlays()
	{
		StartSession();
		EngineLoop.RunFrames(98);
		GameSessionData saved = new GameSessionData(GameSession.Instance, 0f);
		GameSessionData noBall = new GameSessionData(GameSession.Instance, 0f);
		noBall.actions.RemoveAll(a => a is BallStateAction);

		ReplayManager.ViewReplay(noBall);
		EngineLoop.RunFrames(2);
		Assert.False(Replaying());
		ReplayManager.ViewReplay(saved);
		Assert.True(Replaying());
		Assert.True(EngineLoop.RunUntil(() => !Replaying(), 1500));
	}
}
