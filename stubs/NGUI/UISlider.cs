// Stand-in for NGUI's UISlider (NGUI is not available here): keeps sliderValue (0..1) and tells its eventReceiver's functionName of a change.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false, true); }
	}

	// As modified in this project: force tells the receiver even when the value is unchanged, notify chooses whether it is told.
	public void Set(float value, bool force, bool notify)
	{
		value = Mathf.Clamp01(value);
		bool changed = value != rawValue;
		rawValue = value;
		if (notify && (changed || force) && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
	}
}
