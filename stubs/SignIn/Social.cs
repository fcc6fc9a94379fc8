// Stand-in for UnityEngine.Social (sign-in service front; not rebuilt here): forwards to the Google Play Games stand-in, the only social platform of this Android game.
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get { return PlayGamesPlatform.Instance.localUser; } }

		public static void ShowAchievementsUI()
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}
