// Stand-in for Photon Chat's ChatChannel (the messages of a public channel, in order).
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public class ChatChannel
	{
		public readonly string Name;
		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();

		public ChatChannel(string name)
		{
			Name = name;
		}

		public int MessageCount
		{
			get { return Messages.Count; }
		}

		public void Add(string sender, object message)
		{
			Senders.Add(sender);
			Messages.Add(message);
		}
	}
}
