// Stand-in for the Everyplay SDK (screen recording service; not rebuilt here): recording is not supported, so nothing is ever being recorded.
public static class Everyplay
{
	public static bool IsRecording()
	{
		return false;
	}

	public static void StopRecording()
	{
	}
}
