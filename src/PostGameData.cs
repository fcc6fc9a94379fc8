/*
 * Scores an online drift match from its cone collections. Each cone scores 100 if this player
 * collected it and 0 otherwise, and the match rank is their average, so 3 cones with 2 collected
 * give about 66.7.
 */
using System.Collections.Generic;
using UnityEngine;

public class DriftOnlineConeCollect
{
	public bool CollectedByMe;
	public int PlayerCount;
	
	public DriftOnlineConeCollect()
	{}
	
	public float GetRank()
	{
		if (CollectedByMe)
			return 100;
		else
			return 0;
	}
}

public class DriftOnlineMatch
{
	public List<DriftOnlineConeCollect> PlayConeCollected  = new List<DriftOnlineConeCollect>();
	
	public float PlayTime;
	public float PlayRank;
	
	public float GetRank()
	{
		// With no cones the rank is a neutral 50, which also avoids dividing by zero.
		if (PlayConeCollected.Count == 0)
			return 50;
		float rank=0;
		for(int index=0; index<PlayConeCollected.Count; index++) {

			rank+= PlayConeCollected[index].GetRank();
		}
		
		return rank/PlayConeCollected.Count;
	}
}
