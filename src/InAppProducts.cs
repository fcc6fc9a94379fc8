// The shop's product ids, as the store and the game's server know them.
public class InAppProducts
{
	public const string NosInApp25 = "DWS_nos25";
	public const string NosInApp75 = "DWS_nos75";
	public const string NosInApp150 = "DWS_nos150";
	public const string NosInApp500 = "DWS_nos500";
	public const string Subscription3Months = "DWS_subscription3months";
}
