// Stand-in for NGUI's UISlider (NGUI is not available here): keeps sliderValue (0..1) and tells eventReceiver.functionName(float) when it changes (Set can move it silently).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false, true); }
	}

	// As modified in this project: force tells the receiver even when the value is unchanged; notify false moves the slider silently.
	public void Set(float value, bool force, bool notify)
	{
		float v = Mathf.Clamp01(value);
		if (v == rawValue && !force) return;
		rawValue = v;
		if (notify && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
	}
}
