using UnityEngine;

/// <summary>
/// Last week's competition results of the player. A reward group (country, friends, overall) is
/// the player's row in that ranking while the player placed in it and has not claimed it yet;
/// otherwise it is null. They are worked out again whenever the time event arrives.
/// </summary>
public class WeeklyCompetition : MonoBehaviour
{
	public static WeeklyPlayerRank lastWeekCountryRewards;
	public static WeeklyPlayerRank lastWeekFriendsRewards;
	public static WeeklyPlayerRank lastWeekOverallRewards;

	static WeeklyCompetition()
	{
		NetworkChecker.OnGetTimeEvent += UpdateRewards;
		UpdateRewards();
	}

	static void UpdateRewards()
	{
		lastWeekCountryRewards = Reward("Country", GetTimeEvent.lastWeekCountry, GetTimeEvent.last_country_rank);
		lastWeekFriendsRewards = Reward("Friends", GetTimeEvent.lastWeekFriends, GetTimeEvent.last_friend_rank);
		lastWeekOverallRewards = Reward("Overall", GetTimeEvent.lastWeekOverall, GetTimeEvent.last_overall_rank);
	}

	/// <summary>
	/// The week is told by its end (nextWeek changes each week).
	/// </summary>
	static string ClaimKey(string group)
	{
		return "WeeklyRewardClaimed" + group;
	}

	static WeeklyPlayerRank Reward(string group, WeeklyPlayerRank[] ranks, int myRank)
	{
		if (myRank <= 0 || ranks == null || string.IsNullOrEmpty(GetTimeEvent.nextWeek))
			return null;
		if (PlayerPrefsWrapper.GetString(ClaimKey(group), string.Empty) == GetTimeEvent.nextWeek)
			return null;
		foreach (WeeklyPlayerRank r in ranks)
			if (r.rank == myRank)
				return r;
		return new WeeklyPlayerRank { userID = ConfigFile.UserId, rank = myRank, score = GetTimeEvent.last_score };
	}
}
