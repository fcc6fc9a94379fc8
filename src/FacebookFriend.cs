/// <summary>
/// One Facebook friend of the player, by Facebook id.
/// </summary>
public class FacebookFriend
{
	public string FBId;
}
