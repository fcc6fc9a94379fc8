using UnityEngine;

/// <summary>
/// The house-ad splash panel: Setup shows it (AdInfo holds nothing more to show).
/// </summary>
public class AdSplash : MonoBehaviour
{
	public void Setup(AdInfo info)
	{
		gameObject.SetActive(true);
	}
}
