/// <summary>
/// Reply of the session-token check (InAppRecieptManager.VerifyThisToken), filled by LitJson;
/// param carries back what the caller passed (the checked PhotonPlayer).
/// </summary>
public class TokenVerifyReply
{
	public class TokenResult
	{
		public string Error;
		public bool Valid;
	}

	public TokenResult Token;
	public object param;
}
