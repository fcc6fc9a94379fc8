using UnityEngine;

/// <summary>
/// Checkbox whose check mark is a UITextureDynamic. A change of state shows or hides the mark and
/// sends functionName(bool) to eventReceiver.
/// </summary>
public class UICheckboxDynamic : MonoBehaviour
{
	public UITextureDynamic checkmark;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	[SerializeField]
	private bool _checked = false;

	public bool isChecked
	{
		get
		{
			return _checked;
		}
		set
		{
			updateCheckbox(value, false);
		}
	}

	void Start()
	{
		if(checkmark)
			checkmark.enabled = _checked;
	}

	/// <summary>
	/// With force the mark is refreshed and the receiver told even when the state is unchanged.
	/// </summary>
	public void updateCheckbox(bool state, bool force)
	{
		if(!force && state == _checked)
			return;
		
		_checked = state;
		if(checkmark)
			checkmark.enabled = state;
		
		if(eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}

	void OnClick()
	{
		if(!enabled)
			return;
		isChecked = !isChecked;
	}
}
