// Stand-in for NGUI's UICheckbox (NGUI is not available here): a click flips isChecked; a change shows or hides the check mark and tells eventReceiver's functionName.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UIWidget checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	[SerializeField] bool startsChecked = true;
	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (!mStarted) { startsChecked = value; return; }
			if (mChecked == value) return;
			mChecked = value;
			if (checkSprite != null) checkSprite.enabled = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake()
	{
		mChecked = startsChecked;
		mStarted = true;
		if (checkSprite != null) checkSprite.enabled = mChecked;
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
