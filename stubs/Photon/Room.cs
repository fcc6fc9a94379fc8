// Stand-in for Photon PUN's Room (the room this client is in), with this project's additions
// GetTeamCount, MaxTeamCount, RedTeamName and BlueTeamName.
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal Room(string name, Hashtable properties, int maxPlayers, bool open, bool visible)
		: base(name, properties, maxPlayers, open, visible, 0)
	{
		isLocalClientInside = true;
	}

	public override int playerCount
	{
		get { return PhotonNetwork.playerList.Length; }
	}

	// Merged here at once and sent to the server; with expectedValues the server checks them first
	// and the change comes back only if they match.
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null) return;
		Hashtable props = NetworkingPeer.StripToStringKeys(propertiesToSet);
		bool doCas = expectedValues != null && expectedValues.Count > 0;
		if (PhotonNetwork.offlineMode || !doCas)
		{
			NetworkingPeer.MergeProperties(customPropertiesField, props);
		}
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.networkingPeer.OpSetPropertiesOfRoom(props, doCas ? NetworkingPeer.StripToStringKeys(expectedValues) : null);
		}
		if (PhotonNetwork.offlineMode || !doCas)
		{
			NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, props);
		}
	}

	internal void MergeFromServer(Hashtable props)
	{
		NetworkingPeer.MergeProperties(customPropertiesField, props);
	}

	// Players in the room whose "FootballTeam" property is the given team.
	public int GetTeamCount(PhotonTeam team)
	{
		int count = 0;
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if (player.customProperties.ContainsKey("FootballTeam") && player.Team == team) count++;
		}
		return count;
	}

	// Players per team: half of the room's "MaxPlayers" property (half the room size without it).
	public int MaxTeamCount
	{
		get { return Get<int>("MaxPlayers", maxPlayers) / 2; }
	}

	public string RedTeamName
	{
		get { return customProperties["RedTeamName"] as string; }
	}

	public string BlueTeamName
	{
		get { return customProperties["BlueTeamName"] as string; }
	}
}
