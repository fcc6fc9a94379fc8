/*
 * Static holders for time strings, the player's last score and ranks, and last week's overall,
 * country and friends leaderboards, shared across the whole program.
 */
using System;

public class GetTimeEvent
{
	public GetTimeEvent() { }
	public static String now = null;
	public static String nextDay;
	public static String nextWeek;
	public static String nextMonth;
	public static int last_score;
	public static int last_friend_rank;
	public static int last_country_rank;
	public static int last_overall_rank;
	public static WeeklyPlayerRank[] lastWeekOverall;
	public static WeeklyPlayerRank[] lastWeekCountry;
	public static WeeklyPlayerRank[] lastWeekFriends;
};
