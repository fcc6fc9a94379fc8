// Stand-in for the game's web server (not available here): the in-app verification side — session tokens vouching for a player and the car they race (get_token.jsp, verify_token.jsp) — and the per-player settings (get_player_config.jsp).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public partial class Server
	{
		class SessionToken
		{
			public string UserId;
			public string Bundle;
			public string Car;
		}

		readonly Dictionary<string, SessionToken> sessionTokens = new Dictionary<string, SessionToken>();

		// A signed-in player gets a token for the car; the perks (VIP, Sand King, Beast, club car)
		// come from purchases, and the billing stand-in sells nothing.
		Reply GetToken(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(r["token"])) return Reply.Of(Error("Error", "not signed in"));
			if (string.IsNullOrEmpty(r["car"])) return Reply.Of(Error("Error", "no car"));
			string token = Guid.NewGuid().ToString("N");
			lock (sessionTokens) sessionTokens[token] = new SessionToken { UserId = Users.PlainId(id), Bundle = r["bundle"], Car = r["car"] };
			return Reply.Of(new Dictionary<string, object> {
				{ "Tokens", token }, { "Vip", false }, { "SandKing", false }, { "Beast", false }, { "ClubCar", false } });
		}

		// Valid when this server gave the token out for that car in the same game.
		Reply VerifyToken(Request r)
		{
			SessionToken t = null;
			string token = r["sessionToken"];
			if (!string.IsNullOrEmpty(token))
				lock (sessionTokens) sessionTokens.TryGetValue(token, out t);
			var result = new Dictionary<string, object>();
			if (t != null && t.Car == r["car"] && t.Bundle == r["bundle"]) result["Valid"] = true;
			else
			{
				result["Valid"] = false;
				result["Error"] = "session token is not valid for this car";
			}
			return Reply.Of(new Dictionary<string, object> { { "Token", result } });
		}

		Reply GetPlayerConfig(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			User u = Users.Find(id, r["bundle"]);
			var reply = new Dictionary<string, object> { { "isBanned", false }, { "timeLeft", string.Empty }, { "message", string.Empty } };
			if (u != null)
				lock (u)
				{
					TimeSpan left = u.BannedUntil - DateTime.UtcNow;
					if (left > TimeSpan.Zero)
					{
						reply["isBanned"] = true;
						reply["timeLeft"] = string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
						reply["message"] = u.BanMessage ?? string.Empty;
					}
				}
			return Reply.Of(reply);
		}
	}
}
