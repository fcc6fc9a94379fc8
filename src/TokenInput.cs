/// <summary>
/// What a session-token check sends: the player's token and the car it was given for.
/// </summary>
public class TokenInput
{
	public string Token;
	public string Car;
}
