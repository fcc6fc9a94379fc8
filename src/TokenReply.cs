/// <summary>
/// Reply of the session-token request (InAppRecieptManager.GiveMeToken), filled by LitJson.
/// </summary>
public class TokenReply
{
	public string Error;
	public string Tokens;
	public bool Vip;
	public bool SandKing;
	public bool Beast;
	public bool ClubCar;
}
