/// <summary>
/// Club event tiers, cheapest first.
/// </summary>
public enum DriftClubEventType
{
	Free = 0,
	Premium,
	Gold,
	Platinum
}
