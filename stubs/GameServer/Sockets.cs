// Stand-in for the game's web server (not available here): the instant-message socket (a WebSocket on any path ending in "im") carrying "Type:json" lines for inbox, friends (with the room each is in), news and the time check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		class Session
		{
			public WebSocket Socket;
			public User User;
			public readonly object SendLock = new object();
			public int LastTick;
			public DateTime LastTickServer;
			public bool HasTick;
		}

		readonly List<Session> sessions = new List<Session>();
		// The multiplayer room each online player reported being in (IMRoomStatus), by id.
		readonly Dictionary<string, string> rooms = new Dictionary<string, string>();
		long nextLineId = 1;

		void AcceptSocket(HttpListenerContext ctx)
		{
			if (ctx.Request.Url.AbsolutePath.TrimEnd('/').EndsWith("im", StringComparison.Ordinal) == false)
			{
				ctx.Response.StatusCode = 404;
				ctx.Response.Close();
				return;
			}
			WebSocket ws = ctx.AcceptWebSocketAsync(null).Result.WebSocket;
			var s = new Session { Socket = ws };
			lock (sessions) sessions.Add(s);
			var buffer = new byte[8192];
			var text = new StringBuilder();
			try
			{
				while (!stopped && ws.State == WebSocketState.Open)
				{
					WebSocketReceiveResult res = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
					if (res.MessageType == WebSocketMessageType.Close) break;
					text.Append(Encoding.UTF8.GetString(buffer, 0, res.Count));
					if (!res.EndOfMessage) continue;
					string line = text.ToString();
					text.Clear();
					if (Offline) break;
					try { OnLine(s, line); }
					catch (Exception e) { Send(s, "IMError", new Dictionary<string, object> { { "message", e.Message } }); }
				}
			}
			catch (Exception) { }
			lock (sessions) sessions.Remove(s);
			try { ws.Abort(); } catch (Exception) { }
			if (s.User != null)
			{
				if (!IsOnline(s.User)) lock (rooms) rooms.Remove(s.User.Id);
				PushOnline(s.User);
			}
		}

		void CloseSockets()
		{
			lock (sessions)
				foreach (Session s in sessions)
					try { s.Socket.Abort(); } catch (Exception) { }
		}

		static void Send(Session s, string type, object payload)
		{
			byte[] data = Encoding.UTF8.GetBytes(type + ":" + Json.Write(payload));
			lock (s.SendLock)
			{
				try { s.Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait(); }
				catch (Exception) { }
			}
		}

		List<Session> SessionsOf(User u)
		{
			lock (sessions) return sessions.FindAll(x => x.User == u);
		}

		void SendTo(User u, string type, object payload)
		{
			foreach (Session s in SessionsOf(u)) Send(s, type, payload);
		}

		bool IsOnline(User u)
		{
			return u != null && SessionsOf(u).Count > 0;
		}

		static string Str(Dictionary<string, object> d, string key)
		{
			object v;
			return d != null && d.TryGetValue(key, out v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
		}

		void OnLine(Session s, string line)
		{
			int colon = line.IndexOf(':');
			string type = colon < 0 ? line : line.Substring(0, colon);
			var d = colon < 0 ? null : Json.Parse(line.Substring(colon + 1)) as Dictionary<string, object>;
			if (type == "IMLogin")
			{
				string id = Str(d, "userID");
				if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(Str(d, "token")))
				{
					Send(s, "IMLoginReply", new Dictionary<string, object> { { "error", "not signed in" } });
					return;
				}
				User u = Users.Get(id, Str(d, "bundle"));
				string name = Str(d, "name");
				if (!string.IsNullOrEmpty(name) && string.IsNullOrEmpty(u.Name)) u.Name = name;
				s.User = u;
				Send(s, "IMLoginReply", new Dictionary<string, object> { { "userID", u.Id } });
				Send(s, "IMFriends", FriendsOf(u, null));
				List<object> lines;
				lock (u) lines = u.Inbox.ConvertAll(x => (object)LineJson(x));
				Send(s, "IMMessages", lines);
				Send(s, "IMNews", NewsFor(u));
				PushOnline(u);
				return;
			}
			if (type == "IMGetServerTime")
			{
				TimeCheck(s, d);
				return;
			}
			User me = s.User;
			if (me == null)
			{
				Send(s, "IMError", new Dictionary<string, object> { { "message", "login first" } });
				return;
			}
			string friendID = Str(d, "friendID");
			User other = string.IsNullOrEmpty(friendID) ? null : Users.Get(friendID, me.Bundle);
			switch (type)
			{
				case "IMSend":
				case "IMInvitation":
					Deliver(me, Users.Get(Str(d, "to"), me.Bundle), Str(d, "text") ?? string.Empty, Str(d, "roomName"), Str(d, "password"));
					break;
				case "IMRead":
					lock (me) foreach (InboxLine l in me.Inbox) if (l.From == friendID) l.Read = true;
					break;
				case "IMAddFriend":
					if (other == null || other == me) break;
					int theirs = Relation(other, me.Id).Status;
					if (theirs == 1 || theirs == 3) { Relation(me, other.Id).Status = 3; Relation(other, me.Id).Status = 3; }
					else { Relation(me, other.Id).Status = 1; Relation(other, me.Id).Status = 2; }
					PushContact(me, other);
					PushContact(other, me);
					break;
				case "IMDeleteFriend":
					if (other == null) break;
					Relation(me, other.Id).Status = 0;
					Relation(other, me.Id).Status = 0;
					PushContact(me, other);
					PushContact(other, me);
					break;
				case "IMDeleteChat":
					long upTo = Convert.ToInt64(d.ContainsKey("time") ? d["time"] : long.MaxValue, CultureInfo.InvariantCulture);
					lock (me) me.Inbox.RemoveAll(l => (l.From == friendID || l.To == friendID) && l.Time <= upTo);
					break;
				case "IMMute":
					if (other == null) break;
					bool mute = d.ContainsKey("isMute") && (bool)d["isMute"];
					Relation(me, other.Id).Mute = mute;
					SendTo(me, "IMFriendMute", new Dictionary<string, object> { { "friendID", other.Id }, { "isMute", mute } });
					break;
				case "IMBlock":
					if (other == null) break;
					Relation(me, other.Id).Blocked = true;
					if (Relation(me, other.Id).Status != 0) { Relation(me, other.Id).Status = 0; Relation(other, me.Id).Status = 0; PushContact(other, me); }
					PushContact(me, other);
					break;
				case "IMRoomStatus":
					lock (rooms) rooms[me.Id] = Str(d, "roomID") ?? string.Empty;
					foreach (User o in Users.All(me.Bundle))
					{
						bool knows;
						lock (o) knows = o.Contacts.ContainsKey(me.Id);
						if (knows && o != me) SendTo(o, "IMFriendRoomStatus", new Dictionary<string, object> { { "friendID", me.Id }, { "roomID", RoomOf(me.Id) } });
					}
					break;
				case "IMNewsRead":
					string newsId = Str(d, "id");
					lock (me) if (newsId != null && !me.NewsRead.Contains(newsId)) me.NewsRead.Add(newsId);
					break;
				default:
					Send(s, "IMError", new Dictionary<string, object> { { "message", "unknown " + type } });
					return;
			}
			Users.Save();
		}

		static Contact Relation(User owner, string otherId)
		{
			lock (owner)
			{
				Contact c;
				if (!owner.Contacts.TryGetValue(otherId, out c)) owner.Contacts[otherId] = c = new Contact();
				return c;
			}
		}

		void Deliver(User from, User to, string text, string roomName, string password)
		{
			if (to == null || to == from) return;
			var line = new InboxLine { Id = Interlocked.Increment(ref nextLineId), From = from.Id, Name = from.Name ?? from.Id, To = to.Id, Text = text, Time = UnixMs(DateTime.UtcNow), RoomName = roomName, Password = password };
			Relation(from, to.Id);
			lock (from) from.Inbox.Add(Copy(line, true));
			SendTo(from, "IMMessages", new List<object> { LineJson(Copy(line, true)) });
			PushContact(from, to);
			if (Relation(to, from.Id).Blocked) return;
			lock (to) to.Inbox.Add(line);
			SendTo(to, "IMMessages", new List<object> { LineJson(line) });
			PushContact(to, from);
		}

		static InboxLine Copy(InboxLine l, bool read)
		{
			return new InboxLine { Id = l.Id, From = l.From, Name = l.Name, To = l.To, Text = l.Text, Time = l.Time, Read = read, RoomName = l.RoomName, Password = l.Password };
		}

		static Dictionary<string, object> LineJson(InboxLine l)
		{
			return new Dictionary<string, object> {
				{ "id", l.Id }, { "userID", l.From }, { "name", l.Name }, { "to", l.To }, { "text", l.Text },
				{ "time", l.Time }, { "isRead", l.Read }, { "roomName", l.RoomName ?? string.Empty }, { "password", l.Password ?? string.Empty } };
		}

		Dictionary<string, object> ContactJson(User owner, string otherId)
		{
			Contact c = Relation(owner, otherId);
			User other = Users.Find(otherId, owner.Bundle);
			long last = 0;
			lock (owner) foreach (InboxLine l in owner.Inbox) if ((l.From == otherId || l.To == otherId) && l.Time > last) last = l.Time;
			return new Dictionary<string, object> {
				{ "friendID", otherId }, { "name", other != null && other.Name != null ? other.Name : otherId },
				{ "roomID", RoomOf(otherId) },
				{ "isOnline", IsOnline(other) }, { "isBlocked", c.Blocked }, { "isMute", c.Mute },
				{ "status", c.Status }, { "lastNewMsgTime", last } };
		}

		string RoomOf(string id)
		{
			string room;
			lock (rooms) return rooms.TryGetValue(id, out room) ? room : string.Empty;
		}

		List<object> FriendsOf(User u, string only)
		{
			List<string> ids;
			lock (u) ids = new List<string>(u.Contacts.Keys);
			var list = new List<object>();
			foreach (string id in ids)
				if (only == null || only == id) list.Add(ContactJson(u, id));
			return list;
		}

		void PushContact(User owner, User other)
		{
			SendTo(owner, "IMFriends", FriendsOf(owner, other.Id));
		}

		// Everyone who has this player among their contacts hears of a change in its online state.
		void PushOnline(User u)
		{
			foreach (User o in Users.All(u.Bundle))
			{
				bool knows;
				lock (o) knows = o.Contacts.ContainsKey(u.Id);
				if (knows && o != u) PushContact(o, u);
			}
		}

		List<Session> SessionsSnapshot()
		{
			lock (sessions) return new List<Session>(sessions);
		}

		List<object> NewsFor(User u)
		{
			var list = new List<object>();
			var news = Data["InboxNews"] as List<object>;
			if (news == null) return list;
			foreach (object o in news)
			{
				var n = o as Dictionary<string, object>;
				if (n == null) continue;
				var copy = new Dictionary<string, object>(n);
				string id = Str(n, "id");
				lock (u) copy["isRead"] = id != null && u.NewsRead.Contains(id);
				list.Add(copy);
			}
			return list;
		}

		// How far the time check's clock is behind real time (ms); set back between two checks, the
		// client's clock looks that much ahead of the server's.
		public long TimeCheckLagMs;

		// The client's tick count must not run faster than the server's clock between two checks.
		void TimeCheck(Session s, Dictionary<string, object> d)
		{
			DateTime now = DateTime.UtcNow.AddMilliseconds(-TimeCheckLagMs);
			int tick = Convert.ToInt32(d != null && d.ContainsKey("clientTick") ? d["clientTick"] : 0, CultureInfo.InvariantCulture);
			bool hacker = false;
			string message = string.Empty;
			if (s.HasTick)
			{
				double client = unchecked(tick - s.LastTick);
				double server = (now - s.LastTickServer).TotalMilliseconds;
				if (client > server * 1.2 + 2000)
				{
					hacker = true;
					message = "Your game clock runs faster than real time.";
				}
			}
			s.LastTick = tick;
			s.LastTickServer = now;
			s.HasTick = true;
			Send(s, "IMGetServerTimeReply", new Dictionary<string, object> {
				{ "serverTime", UnixMs(now).ToString(CultureInfo.InvariantCulture) }, { "speedHacker", hacker }, { "message", message } });
		}
	}
}
