// Stand-in for Photon PUN's PhotonPlayer (with this project's additions TeamName and Team).
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonPlayer
{
	public readonly bool isLocal;
	int actorID;
	internal string nameField = string.Empty;
	public Hashtable customProperties { get; internal set; }

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		this.actorID = actorID;
		nameField = name;
		customProperties = new Hashtable();
	}

	public int ID
	{
		get { return actorID; }
	}

	internal void ChangeLocalID(int newID)
	{
		actorID = newID;
	}

	public string name
	{
		get { return nameField; }
		set
		{
			if (!isLocal)
			{
				Debug.LogError("Error: Cannot change the name of a remote player!");
				return;
			}
			PhotonNetwork.playerName = value;
		}
	}

	public bool isMasterClient
	{
		get { return PhotonNetwork.networkingPeer.IsMasterClientId(ID); }
	}

	public string TeamName
	{
		get { return customProperties["TeamName"] as string; }
	}

	public PhotonTeam Team
	{
		get { return PhotonTeam.FromProperty(customProperties["FootballTeam"]); }
	}

	// Merged here at once and sent to the room; with expectedValues the server checks them first
	// and the change comes back only if they match.
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null) return;
		Hashtable props = NetworkingPeer.StripToStringKeys(propertiesToSet);
		bool doCas = expectedValues != null && expectedValues.Count > 0;
		if (PhotonNetwork.offlineMode || !doCas)
		{
			NetworkingPeer.MergeProperties(customProperties, props);
		}
		if (!PhotonNetwork.offlineMode && actorID > 0)
		{
			PhotonNetwork.networkingPeer.OpSetPropertiesOfActor(actorID, props, doCas ? NetworkingPeer.StripToStringKeys(expectedValues) : null);
		}
		if (PhotonNetwork.offlineMode || !doCas)
		{
			NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, this, props);
		}
	}

	public static PhotonPlayer Find(int ID)
	{
		return PhotonNetwork.networkingPeer.FindPlayer(ID);
	}

	public override bool Equals(object p)
	{
		PhotonPlayer other = p as PhotonPlayer;
		return other != null && other.ID == ID;
	}

	public override int GetHashCode()
	{
		return ID;
	}

	public override string ToString()
	{
		return string.Format("#{0:00} '{1}'{2}", ID, name, isMasterClient ? "(master)" : string.Empty);
	}
}
