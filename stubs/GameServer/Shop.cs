// Stand-in for the game's web server (not available here): the share link's address in the config, the virtual market's coin prices (get_product_price.jsp, from server-data.json's VMPrices) and what a product bought with coins costs the player.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public partial class Server
	{
		// The prices as the game's VMPrice list: [{productId, coins}].
		Reply GetProductPrice(Request r)
		{
			return Reply.Of(Data["VMPrices"] ?? new List<object>());
		}

		// The config variables, "{server}" in a value standing for this server's own address (the share link points here).
		List<object> ConfigVariables()
		{
			List<object> vars = Data.Variables();
			foreach (Dictionary<string, object> v in vars)
			{
				string value = v["value"] as string;
				if (value != null) v["value"] = value.Replace("{server}", Url);
			}
			return vars;
		}

		// The coin price of a product (ids compared without case, as the game does); 0 when it is not sold for coins.
		int VmPrice(string productId)
		{
			var prices = Data["VMPrices"] as List<object>;
			if (prices == null) return 0;
			foreach (object o in prices)
			{
				var p = o as Dictionary<string, object>;
				if (p != null && string.Equals(p["productId"] as string, productId, StringComparison.OrdinalIgnoreCase))
					return Convert.ToInt32(p["coins"], CultureInfo.InvariantCulture);
			}
			return 0;
		}
	}
}
