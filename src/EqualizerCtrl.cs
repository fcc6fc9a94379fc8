/*
 * At start, gives each VisAnimationStatePropertyModifier under this object a random controller
 * range.
 */
using UnityEngine;

public class EqualizerCtrl : MonoBehaviour {
	
	/// <summary>
	/// Each vector is a range from x to y: minimum controller values are drawn from minRange and
	/// maximum values from maxRange.
	/// </summary>
	public Vector2 minRange = new Vector2(-0.2f,0.2f);
	public Vector2 maxRange = new Vector2(0.4f,1f);
	
	private VisAnimationStatePropertyModifier[] vaspms = new VisAnimationStatePropertyModifier[0];

	// Use this for initialization
	void Start () {
		vaspms = GetComponentsInChildren<VisAnimationStatePropertyModifier>();
		foreach(var vaspm in vaspms)
		{
			vaspm.minControllerValue = Random.Range(minRange.x,minRange.y);
			vaspm.maxControllerValue = Random.Range(maxRange.x,maxRange.y);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
