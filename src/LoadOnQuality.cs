/*
 * Waits until NetworkChecker reports offline play is ready, checking once a second. It then loads
 * the resources of a single quality range and parents them under this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadOnQuality : MonoBehaviour {

	[System.Serializable]
	public class QualityRange
	{
		public string[] resources;
		public int Quality;
	}
	
	public List<QualityRange> Ranges;

	IEnumerator Start () 
	{
        while (!NetworkChecker.ReadyToPlayOffline)
        {
            yield return new WaitForSeconds(1);
        }

		// Scans from the last range and uses the first whose Quality is at most DeviceQuality.
		// With ranges 0, 2, 4 and device 3, the range for 4 is skipped and the one for 2 is used,
		// so ranges must be listed in ascending order.
		for (int r=Ranges.Count-1; r>=0; r--)
		{
			QualityRange range = Ranges[r];
			
			if (QualityManager.DeviceQuality < range.Quality)
				continue;
			
			for (int i=0; i<range.resources.Length; i++)
			{
				string path = range.resources[i];
				
				ResourceRequest req = Resources.LoadAsync(path);
				// Loads one resource at a time, waiting for each.
				yield return req;
				
				GameObject obj = Instantiate(req.asset) as GameObject;
				obj.name = req.asset.name;
			
				Vector3 pos = obj.transform.localPosition;
				Quaternion rot = obj.transform.localRotation;
				Vector3 sca = obj.transform.localScale;
			
				obj.transform.parent = this.transform;
			
				// Setting the parent keeps world values, so the prefab's own local values are
				// restored.
				obj.transform.localPosition = pos;
				obj.transform.localRotation = rot;
				obj.transform.localScale = sca;
			}	
			
			break;
		}
	}
}
