// Stand-in for Photon Chat's AuthenticationValues (only the user id is used for chat here).
namespace ExitGames.Client.Photon.Chat
{
	public class AuthenticationValues
	{
		public string UserId { get; set; }

		public AuthenticationValues() { }

		public AuthenticationValues(string userId)
		{
			UserId = userId;
		}
	}
}
