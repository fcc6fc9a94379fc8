// Stand-in for Photon PUN's PhotonView (network identity of a GameObject: view id, owner, RPCs).
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	int viewIdField;
	public int ownerId;
	public int group;
	public int prefix;
	public object[] instantiationData;

	public int viewID
	{
		get { return viewIdField; }
		set
		{
			PhotonNetwork.networkingPeer.UnregisterView(this);
			viewIdField = value;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			if (value != 0) PhotonNetwork.networkingPeer.RegisterView(this);
		}
	}

	public PhotonPlayer owner
	{
		get { return PhotonPlayer.Find(ownerId); }
	}

	// Owned by the local player; views of a player who is not in the room (scene views too) belong
	// to the master client.
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (PhotonNetwork.isMasterClient && !isOwnerActive); }
	}

	bool isOwnerActive
	{
		get { return ownerId != 0 && PhotonPlayer.Find(ownerId) != null; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	void OnDestroy()
	{
		PhotonNetwork.networkingPeer.UnregisterView(this);
	}

	public override string ToString()
	{
		return string.Format("View ({3}){0} on {1} {2}", viewID, gameObject != null ? gameObject.name : "GO==null", isMine ? "(mine)" : string.Empty, prefix);
	}
}
