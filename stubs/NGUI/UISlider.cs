// Stand-in for NGUI's UISlider (NGUI is not available here): keeps sliderValue (0..1); no receiver is wired to it here.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false, true); }
	}

	// As modified in this project: force and notify choose whether the receiver is told; none is wired here.
	public void Set(float value, bool force, bool notify)
	{
		rawValue = Mathf.Clamp01(value);
	}
}
