// Stand-in for Photon Chat's ChatClient, connected to the in-process chat server (InProcessChatServer).
// As with Photon Chat, nothing reaches the listener outside Service(), which the game calls each frame.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public class ChatClient
	{
		readonly IChatClientListener listener;
		List<Action> inbox = new List<Action>();
		int generation;

		public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
		internal readonly HashSet<string> Friends = new HashSet<string>();

		/// <summary>
		/// The protocol argument is ignored in this stub, which talks to an in-process server,
		/// whereas Photon Chat uses it to pick the transport of its network connection.
		/// </summary>
		public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
		{
			this.listener = listener;
			State = ChatState.Uninitialized;
		}

		public ChatState State { get; private set; }
		public string UserId { get; private set; }
		public string AppId { get; private set; }
		public string AppVersion { get; private set; }

		public bool CanChat
		{
			get { return State == ChatState.ConnectedToFrontEnd; }
		}

		// Queued by the server; run in Service unless the connection it belongs to has ended.
		internal void Deliver(Action action)
		{
			int gen = generation;
			inbox.Add(() => { if (gen == generation) action(); });
		}

		void ChangeState(ChatState state)
		{
			State = state;
			listener.OnChatStateChange(state);
		}

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
			{
				listener.DebugReturn(DebugLevel.WARNING, "Connect() called while connected or connecting. State: " + State);
				return false;
			}
			AppId = appId;
			AppVersion = appVersion;
			UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
			PublicChannels.Clear();
			Friends.Clear();
			generation++;
			State = ChatState.ConnectingToNameServer;
			Deliver(() =>
			{
				ChangeState(ChatState.ConnectedToNameServer);
				ChangeState(ChatState.Authenticating);
				Deliver(() =>
				{
					ChangeState(ChatState.Authenticated);
					ChangeState(ChatState.DisconnectingFromNameServer);
					ChangeState(ChatState.ConnectingToFrontEnd);
					Deliver(() =>
					{
						InProcessChatServer.Connect(this);
						ChangeState(ChatState.ConnectedToFrontEnd);
						listener.OnConnected();
					});
				});
			});
			return true;
		}

		// Handles what arrived since the last call; what the handling causes arrives on a later call.
		public void Service()
		{
			if (inbox.Count == 0) return;
			List<Action> now = inbox;
			inbox = new List<Action>();
			foreach (Action action in now) action();
		}

		public void Disconnect()
		{
			if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
			InProcessChatServer.Disconnect(this);
			generation++;
			State = ChatState.Disconnecting;
			Deliver(() =>
			{
				ChangeState(ChatState.Disconnected);
				listener.OnDisconnected();
			});
		}

		bool CheckCanChat(string operation)
		{
			if (CanChat) return true;
			listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to front end server.");
			return false;
		}

		public bool Subscribe(string[] channels)
		{
			return Subscribe(channels, 0);
		}

		// messagesFromHistory: 0 none, -1 all, n the last n.
		public bool Subscribe(string[] channels, int messagesFromHistory)
		{
			if (!CheckCanChat("Subscribe")) return false;
			if (channels == null || channels.Length == 0)
			{
				listener.DebugReturn(DebugLevel.WARNING, "Subscribe can't be called for empty or null channels-list.");
				return false;
			}
			InProcessChatServer.Subscribe(this, channels, messagesFromHistory);
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!CheckCanChat("Unsubscribe")) return false;
			if (channels == null || channels.Length == 0)
			{
				listener.DebugReturn(DebugLevel.WARNING, "Unsubscribe can't be called for empty or null channels-list.");
				return false;
			}
			InProcessChatServer.Unsubscribe(this, channels);
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!CheckCanChat("PublishMessage")) return false;
			if (string.IsNullOrEmpty(channelName) || message == null)
			{
				listener.DebugReturn(DebugLevel.WARNING, "PublishMessage parameters must be non-null and not empty.");
				return false;
			}
			InProcessChatServer.Publish(this, channelName, message);
			return true;
		}

		public bool SetOnlineStatus(int status)
		{
			if (!CheckCanChat("SetOnlineStatus")) return false;
			InProcessChatServer.SetStatus(this, status, null, false);
			return true;
		}

		public bool SetOnlineStatus(int status, object message)
		{
			if (!CheckCanChat("SetOnlineStatus")) return false;
			InProcessChatServer.SetStatus(this, status, message, true);
			return true;
		}

		// The server answers with the status of each of these users who is online, and reports their changes from then on.
		public bool AddFriends(string[] friends)
		{
			if (!CheckCanChat("AddFriends")) return false;
			if (friends == null || friends.Length == 0)
			{
				listener.DebugReturn(DebugLevel.WARNING, "AddFriends can't be called for empty or null list.");
				return false;
			}
			InProcessChatServer.AddFriends(this, friends);
			return true;
		}

		// --- what the server delivers ---

		internal void ReceiveSubscribed(string[] channels, List<ChatChannel> history)
		{
			Deliver(() =>
			{
				var results = new bool[channels.Length];
				for (int i = 0; i < channels.Length; i++)
				{
					if (!PublicChannels.ContainsKey(channels[i])) PublicChannels[channels[i]] = new ChatChannel(channels[i]);
					results[i] = true;
				}
				listener.OnSubscribed(channels, results);
				foreach (ChatChannel past in history)
				{
					if (past.MessageCount > 0) ReceiveMessages(past.Name, past.Senders.ToArray(), past.Messages.ToArray());
				}
			});
		}

		internal void ReceiveUnsubscribed(string[] channels)
		{
			Deliver(() =>
			{
				foreach (string channel in channels) PublicChannels.Remove(channel);
				listener.OnUnsubscribed(channels);
			});
		}

		internal void DeliverMessages(string channelName, string[] senders, object[] messages)
		{
			Deliver(() => ReceiveMessages(channelName, senders, messages));
		}

		void ReceiveMessages(string channelName, string[] senders, object[] messages)
		{
			ChatChannel channel;
			if (!PublicChannels.TryGetValue(channelName, out channel)) return;
			for (int i = 0; i < senders.Length; i++) channel.Add(senders[i], messages[i]);
			listener.OnGetMessages(channelName, senders, messages);
		}

		internal void DeliverStatus(string user, int status, bool gotMessage, object message)
		{
			Deliver(() => listener.OnStatusUpdate(user, status, gotMessage, message));
		}

		internal void DeliverError(string text)
		{
			Deliver(() => listener.DebugReturn(DebugLevel.ERROR, text));
		}
	}
}
