// Stand-in for Photon Chat's ChatState and ChatUserStatus.
namespace ExitGames.Client.Photon.Chat
{
	public enum ChatState
	{
		Uninitialized,
		ConnectingToNameServer,
		ConnectedToNameServer,
		Authenticating,
		Authenticated,
		DisconnectingFromNameServer,
		ConnectingToFrontEnd,
		ConnectedToFrontEnd,
		Disconnecting,
		Disconnected
	}

	/// <summary>
	/// Photon also defines Invisible, Away, DND and LFG statuses, which this stub leaves out.
	/// </summary>
	public static class ChatUserStatus
	{
		public const int Offline = 0;
		public const int Online = 2;
		public const int Playing = 6;
	}
}
