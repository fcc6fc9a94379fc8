using UnityEngine;

/// <summary>
/// Last week's competition results of the player. A reward group (country, friends, overall) is
/// the player's row in that ranking while the player placed in it; otherwise it is null. They are worked out again whenever the time event arrives.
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
		lastWeekCountryRewards = Reward(GetTimeEvent.lastWeekCountry, GetTimeEvent.last_country_rank);
		lastWeekFriendsRewards = Reward(GetTimeEvent.lastWeekFriends, GetTimeEvent.last_friend_rank);
		lastWeekOverallRewards = Reward(GetTimeEvent.lastWeekOverall, GetTimeEvent.last_overall_rank);
	}

	static WeeklyPlayerRank Reward(WeeklyPlayerRank[] ranks, int myRank)
	{
		if (myRank <= 0 || ranks == null)
			return null;
		foreach (WeeklyPlayerRank r in ranks)
			if (r.rank == myRank)
				return r;
		return new WeeklyPlayerRank { userID = ConfigFile.UserId, rank = myRank, score = GetTimeEvent.last_score };
	}
}
