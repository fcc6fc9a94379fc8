// Stand-in for Photon PUN's extension methods (GameObject.GetPhotonView).
using UnityEngine;

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}
