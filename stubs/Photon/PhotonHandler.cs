// Stand-in for Photon PUN's PhotonHandler: a hidden object that runs the client in the player loop
// (dispatches what the in-process server sent, and sends OnPhotonSerializeView updates).
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
	static PhotonHandler instance;
	float nextSerializeTime;

	internal static void Ensure()
	{
		if (instance != null) return;
		GameObject go = new GameObject("PhotonMono");
		go.hideFlags = HideFlags.HideInHierarchy;
		instance = go.AddComponent<PhotonHandler>();
		DontDestroyOnLoad(go);
	}

	void Update()
	{
		PhotonNetwork.networkingPeer.Service();
		if (PhotonNetwork.isMessageQueueRunning && Time.realtimeSinceStartup >= nextSerializeTime)
		{
			PhotonNetwork.networkingPeer.RunViewUpdate();
			nextSerializeTime = Time.realtimeSinceStartup + 1f / PhotonNetwork.sendRateOnSerialize;
		}
	}
}
