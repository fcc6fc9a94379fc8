/// <summary>
/// Stored as an Int32 (player records, the "FootballTeam" player property); a player with no
/// property reads as 0, None. NoneTeam is the same value: both name the watchers' "no team".
/// </summary>
public enum FootballTeam
{
    None,
    Red,
    Blue,
    Green,
    NoneTeam = None
}
