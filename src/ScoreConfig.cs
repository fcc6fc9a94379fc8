/// <summary>
/// Weights of each soccer event in a player's state score (GameSessionPlayer.GetStateScore).
/// </summary>
public class ScoreConfig
{
	public static int Football_Goal_Count = 10;
	public static int Football_Win = 30;
	public static int Football_Lose = 0;
	public static int Football_Draw = 10;
	public static int Football_Highest_Score = 20;
	public static int Football_Hattrick = 30;
	public static int Football_Save_Goal = 10;
	public static int Football_Shame_Goal = -10;
	public static int Football_Pool_Shot_Goal = 15;
	public static int Football_Overtime_Goal = 20;
	public static int Football_Long_Goal = 15;
}
