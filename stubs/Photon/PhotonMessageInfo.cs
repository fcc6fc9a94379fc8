// Stand-in for Photon PUN's PhotonMessageInfo (who sent an RPC, serialization or instantiation, and when).
public class PhotonMessageInfo
{
	readonly int timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
	{
		sender = player;
		timeInt = timestamp;
		photonView = view;
	}

	public double timestamp
	{
		get { return (double)(uint)timeInt / 1000.0; }
	}

	public override string ToString()
	{
		return string.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", timestamp, sender);
	}
}
