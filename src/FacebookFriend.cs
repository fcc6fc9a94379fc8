// One Facebook friend of the player, by Facebook id.
public class FacebookFriend
{
	public string FBId;
}
