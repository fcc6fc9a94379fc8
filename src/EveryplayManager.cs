/// <summary>
/// The game's switches around Everyplay screen recording.
/// </summary>
public class EveryplayManager
{
	public static bool EnableEveryplay;
	public static bool EnableInSolo;
	public static bool EnableInMultiplayer;

	public static void StopRecord()
	{
		if (Everyplay.IsRecording())
			Everyplay.StopRecording();
	}
}
