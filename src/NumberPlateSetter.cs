/// <summary>
/// The player's number plate as the plate editor keeps it: the code and the number (defaults:
/// no code, "DRIFT").
/// </summary>
public class NumberPlateSetter
{
	public static string player_code_plate
	{
		get { return PlayerPrefsWrapper.GetString("car_codeplate", string.Empty); }
	}

	public static string player_number_plate
	{
		get { return PlayerPrefsWrapper.GetString("car_numberplate", "DRIFT"); }
	}
}
