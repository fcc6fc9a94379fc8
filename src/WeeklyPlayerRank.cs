/// <summary>
/// The request player rank leaderboard
/// </summary>
public class WeeklyPlayerRank
{
	/// <summary>
	/// One row of a weekly ranking, as received.
	/// </summary>
	public string  userID;
	public string  name;
	public string  country;
	public int     score;
	public int     rank;
	public string  avatar;
}
