/// <summary>
/// The shop's product ids, as the store and the game's server know them.
/// </summary>
public class InAppProducts
{
	public const string NosInApp25 = "DWS_nos25";
	public const string NosInApp75 = "DWS_nos75";
	public const string NosInApp150 = "DWS_nos150";
	public const string NosInApp500 = "DWS_nos500";
	public const string Subscription3Months = "DWS_subscription3months";
	public const string clubInApp = "DWS_club";
	public const string premiumEventInApp = "DWS_event_premium";
	public const string goldEventInApp = "DWS_event_gold";
	public const string platinumEventInApp = "DWS_event_platinum";
	public const string SoccerArenaInApp = "DWS_soccerArena";
}
