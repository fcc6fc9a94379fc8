// Stand-in for the game's web server (not available here): what it stores for each player, kept in memory and, when a state file is set, on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public class SupportLine
	{
		public string Text;
		public long Time;
		public bool IsAdmin;
		public string AdminName;
	}

	public class Contact
	{
		// As seen by the owner of the record: 0 none, 1 request sent, 2 request received, 3 friends.
		public int Status;
		public bool Mute;
		public bool Blocked;
	}

	public class InboxLine
	{
		public long Id;
		public string From;
		public string Name;
		public string To;
		public string Text;
		public long Time;
		public bool Read;
		public string RoomName;
		public string Password;
	}

	public class User
	{
		public string Id;
		public string Bundle;
		public string Name;
		public int NameChanges;
		public string Country;
		public byte[] Avatar;
		public List<SupportLine> Support = new List<SupportLine>();
		// Support lines the player has been sent through PostSupport.
		public int SupportSeen;
		// Experience gained per week; the key is the Monday (UTC) starting the week, as yyyy-MM-dd.
		public Dictionary<string, long> WeekScores = new Dictionary<string, long>();
		public Progress Progress = new Progress();
		// Everyone this player has chatted with or asked for friendship, by their id.
		public Dictionary<string, Contact> Contacts = new Dictionary<string, Contact>();
		// This player's copy of each conversation line, sent or received.
		public List<InboxLine> Inbox = new List<InboxLine>();
		public List<string> NewsRead = new List<string>();
		// The last replay the player uploaded: its crc, file, thumbnail and the likes it got.
		public int ReplayCrc;
		public byte[] ReplayFile;
		public byte[] ReplayThumbnail;
		public int ReplayLikes;
		// Banned from the inbox and chat until then (UTC).
		public DateTime BannedUntil;
		public string BanMessage;

		public bool IsFriend(string id)
		{
			lock (this)
			{
				Contact c;
				return Contacts.TryGetValue(id, out c) && c.Status == 3;
			}
		}
	}

	public class ClubMember
	{
		public string ProfileID;
		public string Name;
		// The member's total experience when joining: the club's points count what was gained since.
		public long JoinScore;
	}

	public class ClubEvent
	{
		public int ID;
		public int Type;
		public string Title;
		public string Description;
		// Unix seconds (UTC).
		public long Start, End;
		// Each member's total experience when the event started (or when joining later).
		public Dictionary<string, long> StartScores = new Dictionary<string, long>();
		public byte[] Image;
	}

	public class ClubReport
	{
		public string From;
		public int Type;
		public string Reported;
		public string EventId;
		public string ImageUrl;
		public string Name;
		public long Time;
	}

	public class Club
	{
		public int ID;
		public string Bundle;
		public string Name;
		public string OwnerId;
		public bool IsPublic = true;
		public string Password = string.Empty;
		public string Title, Description, Country;
		public long CreationTime;
		public byte[] Image;
		public List<ClubMember> Members = new List<ClubMember>();
		// The last event made for the club; it runs until End.
		public ClubEvent Event;
		public List<ClubReport> Reports = new List<ClubReport>();
	}

	public class Users
	{
		class State
		{
			public List<User> Users = new List<User>();
			public List<Club> Clubs = new List<Club>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		public readonly List<Club> Clubs = new List<Club>();
		readonly string file;

		public Users(string stateFile)
		{
			file = stateFile;
			if (!string.IsNullOrEmpty(file) && File.Exists(file) && new FileInfo(file).Length > 0)
			{
				var state = JsonSerializer.Deserialize<State>(File.ReadAllText(file), options);
				foreach (User u in state.Users) users[Key(u.Id, u.Bundle)] = u;
				Clubs.AddRange(state.Clubs);
			}
		}

		static string Key(string id, string bundle)
		{
			return (bundle ?? string.Empty) + "|" + id;
		}

		// The game sends some ids as id + "_#$_" + bundle; the part before the marker names the player.
		public static string PlainId(string id)
		{
			if (id == null) return null;
			int i = id.IndexOf("_#$_", StringComparison.Ordinal);
			return i < 0 ? id : id.Substring(0, i);
		}

		public User Find(string id, string bundle)
		{
			lock (users)
			{
				User u;
				return users.TryGetValue(Key(PlainId(id), bundle), out u) ? u : null;
			}
		}

		public User Get(string id, string bundle)
		{
			id = PlainId(id);
			lock (users)
			{
				User u;
				if (!users.TryGetValue(Key(id, bundle), out u))
				{
					u = new User { Id = id, Bundle = bundle };
					users[Key(id, bundle)] = u;
				}
				return u;
			}
		}

		public List<User> All(string bundle)
		{
			lock (users)
			{
				var list = new List<User>();
				foreach (User u in users.Values)
					if (u.Bundle == bundle) list.Add(u);
				return list;
			}
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(file)) return;
			lock (users)
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(file));
				Directory.CreateDirectory(dir);
				lock (Clubs)
					File.WriteAllText(file, JsonSerializer.Serialize(new State { Users = new List<User>(users.Values), Clubs = new List<Club>(Clubs) }, options));
			}
		}
	}
}
