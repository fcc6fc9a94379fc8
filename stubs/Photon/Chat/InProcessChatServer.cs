// Stand-in for the Photon Chat server, which is not rebuilt: channels and online
// statuses of the ChatClients of this process. A message published to a channel reaches every
// subscribed client, the sender included.
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;

public static class InProcessChatServer
{
	class UserStatus
	{
		public int Status;
		public object Message;
		public bool HasMessage;
	}

	// Every message published to each channel, in order.
	public static readonly Dictionary<string, ChatChannel> Channels = new Dictionary<string, ChatChannel>();
	static readonly List<ChatClient> clients = new List<ChatClient>();
	static readonly Dictionary<string, List<ChatClient>> subscribers = new Dictionary<string, List<ChatClient>>();
	static readonly Dictionary<string, UserStatus> statuses = new Dictionary<string, UserStatus>();

	public static bool IsUserOnline(string userId)
	{
		return clients.Exists(c => c.UserId == userId);
	}

	// A user who connects is online.
	internal static void Connect(ChatClient client)
	{
		clients.Add(client);
		SetStatus(client, ChatUserStatus.Online, null, false);
	}

	internal static void Disconnect(ChatClient client)
	{
		if (!clients.Remove(client)) return;
		foreach (List<ChatClient> list in subscribers.Values) list.Remove(client);
		if (!IsUserOnline(client.UserId))
		{
			statuses.Remove(client.UserId);
			NotifyFriendsOf(client.UserId, ChatUserStatus.Offline, false, null);
		}
	}

	internal static void Subscribe(ChatClient client, string[] channels, int messagesFromHistory)
	{
		var history = new List<ChatChannel>();
		foreach (string name in channels)
		{
			List<ChatClient> list;
			if (!subscribers.TryGetValue(name, out list)) subscribers[name] = list = new List<ChatClient>();
			if (!list.Contains(client)) list.Add(client);
			ChatChannel all;
			var past = new ChatChannel(name);
			if (messagesFromHistory != 0 && Channels.TryGetValue(name, out all))
			{
				int start = messagesFromHistory < 0 ? 0 : System.Math.Max(0, all.MessageCount - messagesFromHistory);
				for (int i = start; i < all.MessageCount; i++) past.Add(all.Senders[i], all.Messages[i]);
			}
			history.Add(past);
		}
		client.ReceiveSubscribed((string[])channels.Clone(), history);
	}

	internal static void Unsubscribe(ChatClient client, string[] channels)
	{
		foreach (string name in channels)
		{
			List<ChatClient> list;
			if (subscribers.TryGetValue(name, out list)) list.Remove(client);
		}
		client.ReceiveUnsubscribed((string[])channels.Clone());
	}

	// Only a subscriber of the channel may publish to it.
	internal static void Publish(ChatClient sender, string channelName, object message)
	{
		List<ChatClient> list;
		if (!subscribers.TryGetValue(channelName, out list) || !list.Contains(sender))
		{
			sender.DeliverError("PublishMessage failed: not subscribed to channel " + channelName + ".");
			return;
		}
		ChatChannel channel;
		if (!Channels.TryGetValue(channelName, out channel)) Channels[channelName] = channel = new ChatChannel(channelName);
		channel.Add(sender.UserId, message);
		foreach (ChatClient client in list.ToArray())
		{
			client.DeliverMessages(channelName, new[] { sender.UserId }, new[] { message });
		}
	}

	internal static void SetStatus(ChatClient client, int status, object message, bool withMessage)
	{
		UserStatus current;
		if (!statuses.TryGetValue(client.UserId, out current)) statuses[client.UserId] = current = new UserStatus();
		current.Status = status;
		if (withMessage)
		{
			current.Message = message;
			current.HasMessage = true;
		}
		NotifyFriendsOf(client.UserId, status, withMessage, message);
	}

	internal static void AddFriends(ChatClient client, string[] friends)
	{
		foreach (string friend in friends)
		{
			client.Friends.Add(friend);
			UserStatus status;
			if (IsUserOnline(friend) && statuses.TryGetValue(friend, out status))
			{
				client.DeliverStatus(friend, status.Status, status.HasMessage, status.Message);
			}
		}
	}

	static void NotifyFriendsOf(string userId, int status, bool gotMessage, object message)
	{
		foreach (ChatClient client in clients.ToArray())
		{
			if (client.Friends.Contains(userId)) client.DeliverStatus(userId, status, gotMessage, message);
		}
	}
}
