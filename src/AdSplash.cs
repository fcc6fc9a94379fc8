using UnityEngine;

// The house-ad splash panel: Setup gives it the ad to show and shows the panel.
public class AdSplash : MonoBehaviour
{
	AdInfo adInfo;

	public void Setup(AdInfo info)
	{
		adInfo = info;
		gameObject.SetActive(true);
	}
}
