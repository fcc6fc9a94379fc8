/*
 * Data-only action that holds per-session statistics and the GameDifficulty enum that the
 * SessionStarted actions cast their difficulty byte to; it overrides none of the ActionV0 methods.
 */
using UnityEngine;

public class SessionV0 : ActionV0
{
	/// <summary>
	/// None is 0, Easy 1, Medium 2 and Hard 3, the byte values that the SessionStarted records
	/// store.
	/// </summary>
	public enum GameDifficulty { None, Easy, Medium, Hard };

	public GameSession.Mode Mode;
	public GameSession.GameType GameType;
	public int StartTime;
	public int EndTime;
	public GameDifficulty Difficulty;
	public int CarOwn;
	public int FireDrift;
	public int Donut;
	public float Wheelie;
	public int WheelieFront;
	public int WheelieRear;
	public int WheelieSide;
	public int TyreBurst;
	public int BulbBurst;
	public int SnowManBursted;
	public int HatsOff;
	public int VideoRecorded;

	public float NosUsed;
	public int SmokeUsed;
	
	public int WallWalk;
	
	public int freeGoalCount;
	public int onlineGoalCount;

	public float version = 0.1f;

	public SessionV0() : base()
	{
	}
}
