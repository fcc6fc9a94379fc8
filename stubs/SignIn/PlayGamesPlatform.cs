// Stand-in for Google Play Games for Unity (sign-in service; not rebuilt here): the local user comes from env vars SIGNIN_USER_ID / SIGNIN_USER_NAME; a test sets PlayGamesPlatform.FailSignIn to make sign-in fail.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		// While true, every sign-in attempt fails (for tests).
		public static bool FailSignIn;

		// The id tokens handed out, with the user each names: the game's server checks a token against them, as it would ask Google.
		internal static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> s_Issued = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
		public static bool IsIssued(string token, string userId)
		{
			string owner;
			return s_Issued.TryGetValue(token, out owner) && owner == userId;
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance.configuration = configuration;
			Debug.Log("Play Games: client configured (server auth code " + configuration.authCode + ", id token " + configuration.idToken + ")");
		}

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("Play Games: platform activated");
			return Instance;
		}

		PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();
		readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
		public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

		public void SignOut()
		{
			localUser.SignOut();
			Debug.Log("Play Games: signed out");
		}

		// The id token of the signed-in user, when the client configuration asked for one.
		public string GetIdToken()
		{
			return localUser.authenticated && configuration.idToken ? localUser.idToken : null;
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games: achievements UI (" + achievementProgress.Count + " reported)");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok)
			{
				double old;
				if (!achievementProgress.TryGetValue(achievementID, out old) || progress > old)
					achievementProgress[achievementID] = progress;
				Debug.Log("Play Games: achievement " + achievementID + " progress " + progress);
			}
			if (callback != null)
				ServiceQueue.Later(1, () => callback(ok));
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string id { get; private set; }
		public string userName { get; private set; }
		// No avatar service here: the signed-in user has no image.
		public Texture2D image { get { return null; } }
		internal string idToken;

		internal PlayGamesLocalUser()
		{
			id = string.Empty;
			userName = string.Empty;
		}

		public void Authenticate(Action<bool> callback)
		{
			ServiceQueue.Later(1, () =>
			{
				if (!authenticated)
				{
					if (PlayGamesPlatform.FailSignIn)
					{
						Debug.Log("Play Games: sign-in failed");
					}
					else
					{
						id = Setting("SIGNIN_USER_ID", "g0000000001");
						userName = Setting("SIGNIN_USER_NAME", "Player");
						idToken = Guid.NewGuid().ToString("N");
						PlayGamesPlatform.s_Issued[idToken] = id;
						authenticated = true;
						Debug.Log("Play Games: signed in as " + userName + " (" + id + ")");
					}
				}
				if (callback != null)
					callback(authenticated);
			});
		}

		internal void SignOut()
		{
			authenticated = false;
			idToken = null;
			id = string.Empty;
			userName = string.Empty;
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		internal bool authCode, idToken;

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				config.authCode = true;
				return this;
			}

			public Builder RequestIdToken()
			{
				config.idToken = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return config;
			}
		}
	}
}
