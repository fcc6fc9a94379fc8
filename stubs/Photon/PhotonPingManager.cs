// Stand-in for Photon PUN's PhotonPingManager: pings the regions of the in-process Photon server.
using System.Collections;
using UnityEngine;

public class PhotonPingManager
{
	int pingsRunning;

	public bool Done
	{
		get { return pingsRunning == 0; }
	}

	// The region with the lowest measured ping among the name server's regions (unmeasured ones skipped).
	public Region BestRegion
	{
		get
		{
			Region result = null;
			int best = int.MaxValue;
			var regions = PhotonNetwork.networkingPeer.AvailableRegions;
			if (regions == null) return null;
			foreach (Region region in regions)
			{
				if (region.Ping != 0 && region.Ping < best)
				{
					best = region.Ping;
					result = region;
				}
			}
			return result;
		}
	}

	// One round trip to the region: the request goes out now, the answer is read on a later frame.
	public IEnumerator PingSocket(Region region)
	{
		pingsRunning++;
		float sentAt = Time.realtimeSinceStartup;
		yield return null;
		region.Ping = Mathf.Max(1, Mathf.RoundToInt((Time.realtimeSinceStartup - sentAt) * 1000f));
		pingsRunning--;
	}
}
