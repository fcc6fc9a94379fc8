// Stand-in for the game's web server (not available here): an HttpListener on 127.0.0.1 answering the endpoints the game posts to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class Server : IDisposable
	{
		readonly HttpListener listener;
		readonly Thread thread;
		volatile bool stopped;

		public readonly int Port;
		public readonly string Url;
		public readonly ServerData Data;
		public readonly Users Users;

		// While true the port is closed, so every request fails as with an unreachable server.
		public bool Offline
		{
			get { return offline; }
			set
			{
				lock (listener)
				{
					if (offline == value || stopped) return;
					offline = value;
					if (value)
					{
						listener.Stop();
						CloseSockets();
					}
					else listener.Start();
				}
			}
		}
		volatile bool offline;

		Server(int port, string stateFile)
		{
			Data = ServerData.Load(ServerData.DefaultPath);
			Users = new Users(stateFile);
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					l.Start();
					listener = l;
					Port = p;
					break;
				}
				catch (HttpListenerException)
				{
					l.Close();
					if (port != 0 || attempt > 10) throw;
				}
			}
			Url = "http://127.0.0.1:" + Port + "/";
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		// Port from GAME_SERVER_PORT (default 8080, 0 = any free port); state file from
		// GAME_SERVER_STATE (none = kept in memory only).
		public static Server Start()
		{
			int port = 8080;
			string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(env)) port = int.Parse(env, CultureInfo.InvariantCulture);
			return Start(port, Environment.GetEnvironmentVariable("GAME_SERVER_STATE"));
		}

		public static Server Start(int port)
		{
			return Start(port, null);
		}

		// The server last started (the host's peer commands reach it).
		public static Server Current;

		public static Server Start(int port, string stateFile)
		{
			return Current = new Server(port, stateFile);
		}

		static int FreePort()
		{
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		public void Stop()
		{
			if (stopped) return;
			stopped = true;
			CloseSockets();
			lock (listener)
				try { listener.Close(); } catch (ObjectDisposedException) { }
			Users.Save();
		}

		public void Dispose()
		{
			Stop();
		}

		void Loop()
		{
			while (!stopped)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception)
				{
					if (stopped) return;
					Thread.Sleep(20);
					continue;
				}
				Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				if (ctx.Request.IsWebSocketRequest)
				{
					AcceptSocket(ctx);
					return;
				}
				var req = new Request(ctx.Request);
				Reply reply = Answer(req);
				ctx.Response.StatusCode = reply.Status;
				ctx.Response.ContentType = reply.ContentType;
				ctx.Response.ContentLength64 = reply.Body.Length;
				ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				try
				{
					ctx.Response.StatusCode = 500;
					ctx.Response.Close();
				}
				catch (Exception) { }
			}
		}

		public class Reply
		{
			public int Status = 200;
			public string ContentType = "application/json; charset=utf-8";
			public byte[] Body;

			public static Reply Of(object json)
			{
				return new Reply { Body = Encoding.UTF8.GetBytes(Json.Write(json)) };
			}

			public static Reply Text(string text)
			{
				return new Reply { ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
			}
		}

		// Endpoints are told apart by the last segment of the path, so any base path works.
		Reply Answer(Request r)
		{
			switch (r.Endpoint)
			{
				case "get_config.jsp": return GetConfig(r);
				case "get_time.jsp": return Reply.Text(UnixMs(DateTime.UtcNow).ToString(CultureInfo.InvariantCulture));
				case "get_time_event.jsp": return GetTimeEvent(r);
				case "verify_id.jsp": return VerifyId(r);
				case "check_tester.jsp": return Reply.Of(new Dictionary<string, object> { { "is_tester", false } });
				case "get_player_info.jsp": return GetPlayerInfo(r);
				case "update_name.jsp": return UpdateName(r);
				case "post_avatar.jsp": return PostAvatar(r);
				case "avatar.jsp": return GetAvatar(r);
				case "replay_thumbnail.jsp": return GetReplayThumbnail(r);
				case "get_country.jsp": return GetCountry(r);
				case "get_news.jsp": return GetNews(r);
				case "PostGameData": return PostGameData(r);
				case "get_game_list.jsp": return GetGameList(r);
				case "PostSupport": return PostSupport(r);
				case "UnreadSupport": return UnreadSupport(r);
				case "AnswerSupport": return AnswerSupport(r);
				case "get_player_config.jsp": return GetPlayerConfig(r);
				case "get_token.jsp": return GetToken(r);
				case "verify_token.jsp": return VerifyToken(r);
				case "get_club_info.jsp": return GetClubInfo(r);
				case "update_club_member_name.jsp": return UpdateClubMemberName(r);
				case "create_club.jsp": return CreateClub(r);
				case "club_image.jsp": return GetClubImage(r);
				case "search_club.jsp": return SearchClub(r);
				case "club_event_image.jsp": return GetClubEventImage(r);
				case "join_club.jsp": return JoinClub(r);
				case "leave_club.jsp": return LeaveClub(r);
				case "kick_club.jsp": return KickClub(r);
				case "lock_club.jsp": return LockClub(r);
				case "report_club.jsp": return ReportClub(r);
				case "create_club_event.jsp": return CreateClubEvent(r);
				case "get_club_event_result.jsp": return GetClubEventResult(r);
				case "set_server_pref.jsp": return SetServerPref(r);
				case "get_ad_priority.jsp": return Reply.Of(Data["AdPriority"] ?? new List<object>());
			}
			return new Reply { Status = 404, Body = Encoding.UTF8.GetBytes(Json.Write(new Dictionary<string, object> { { "Error", "unknown endpoint " + r.Endpoint } })) };
		}

		public static long UnixMs(DateTime utc)
		{
			return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		static Dictionary<string, object> Error(string key, string message)
		{
			return new Dictionary<string, object> { { key, message } };
		}

		Reply GetConfig(Request r)
		{
			var reply = new Dictionary<string, object>();
			reply["MultiVersion"] = Convert.ToDouble(Data["MultiVersion"] ?? 0.0, CultureInfo.InvariantCulture);
			reply["ProductConfig"] = Data["ProductConfig"] ?? new List<object>();
			reply["Variables"] = Data.Variables();
			return Reply.Of(reply);
		}

		Reply VerifyId(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			if (string.IsNullOrEmpty(r["token"])) return Reply.Of(Error("error", "no token"));
			if (!GooglePlayGames.PlayGamesPlatform.IsIssued(r["token"], Users.PlainId(id))) return Reply.Of(Error("error", "invalid token"));
			Users.Get(id, r["bundle"]);
			return Reply.Of(new Dictionary<string, object> { { "userID", Users.PlainId(id) } });
		}

		string AvatarUrl(User u)
		{
			if (u.Avatar == null) return string.Empty;
			return Url + "avatar.jsp?userID=" + WebUtility.UrlEncode(u.Id) + "&bundle=" + WebUtility.UrlEncode(u.Bundle ?? string.Empty);
		}

		Reply GetPlayerInfo(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			User u = Users.Find(id, r["bundle"]);
			if (u == null || string.IsNullOrEmpty(u.Name)) return Reply.Of(Error("error", "player " + Users.PlainId(id) + " not found"));
			return Reply.Of(new Dictionary<string, object> {
				{ "name", u.Name }, { "avatar_url", AvatarUrl(u) }, { "country_code", u.Country ?? string.Empty },
				{ "replay_thumbnail", u.ReplayThumbnail == null ? string.Empty : Url + "replay_thumbnail.jsp?userID=" + WebUtility.UrlEncode(u.Id) + "&bundle=" + WebUtility.UrlEncode(u.Bundle ?? string.Empty) },
				{ "replay_hash", u.ReplayCrc }, { "replay_like", u.ReplayLikes } });
		}

		Reply UpdateName(Request r)
		{
			string id = r["userID"];
			string name = (r["name"] ?? string.Empty).Trim();
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("Error", "no userID"));
			if (name.Length == 0) return Reply.Of(Error("Error", "empty name"));
			User u = Users.Get(id, r["bundle"]);
			bool changed;
			lock (u)
			{
				changed = u.Name != name;
				if (changed && u.Name != null) u.NameChanges++;
				u.Name = name;
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "changeName", changed }, { "changeNameBought", u.NameChanges } });
		}

		Reply PostAvatar(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("Error", "no userID"));
			byte[] image;
			if (!r.Files.TryGetValue("image", out image) || image.Length == 0)
				return Reply.Of(Error("Error", "no image"));
			Users.Get(id, r["bundle"]).Avatar = image;
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "Message", "avatar saved" } });
		}

		Reply GetAvatar(Request r)
		{
			User u = Users.Find(r["userID"], r["bundle"]);
			if (u == null || u.Avatar == null) return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("no avatar") };
			return new Reply { ContentType = "image/jpeg", Body = u.Avatar };
		}

		Reply GetReplayThumbnail(Request r)
		{
			User u = Users.Find(r["userID"], r["bundle"]);
			if (u == null || u.ReplayThumbnail == null) return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("no replay") };
			return new Reply { ContentType = "image/jpeg", Body = u.ReplayThumbnail };
		}

		Reply GetCountry(Request r)
		{
			Dictionary<string, object> c = Data.CountryOf(r.RemoteAddress);
			if (c == null) c = new Dictionary<string, object> { { "cc", string.Empty } };
			return Reply.Text(Json.Write(c) + "\n");
		}

		Reply GetNews(Request r)
		{
			var reply = new Dictionary<string, object>();
			var news = Data["News"] as Dictionary<string, object>;
			string lang = r["language"] ?? "EN";
			object lines = null;
			if (news != null && !news.TryGetValue(lang, out lines)) news.TryGetValue("EN", out lines);
			if (lines is List<object>)
			{
				var texts = new List<string>();
				foreach (object o in (List<object>)lines) texts.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
				reply["News"] = string.Join("\n", texts);
			}
			reply["NextUpdate"] = Convert.ToInt32(Data["NewsNextUpdate"] ?? 60, CultureInfo.InvariantCulture);
			string id = r["userId"];
			if (!string.IsNullOrEmpty(id))
			{
				User u = Users.Get(id, r["bundle"]);
				var list = new List<object>();
				lock (u)
				{
					string text = r["msgText"];
					if (!string.IsNullOrEmpty(text)) u.Support.Add(new SupportLine { Text = text, Time = UnixMs(DateTime.UtcNow) });
					for (int i = u.Support.Count - 1; i >= 0; i--)
						list.Add(new Dictionary<string, object> {
							{ "Text", u.Support[i].Text },
							{ "Time", u.Support[i].Time.ToString(CultureInfo.InvariantCulture) },
							{ "IsAdmin", u.Support[i].IsAdmin } });
				}
				Users.Save();
				reply["SupportMessages"] = list;
			}
			return Reply.Of(reply);
		}
	}
}
