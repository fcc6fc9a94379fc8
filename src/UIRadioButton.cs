using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Radio button of a group keyed by Group (the parent when Group is unset). Activating it, by click
/// or through Activate, shows it as active, shows every other member as inactive and sends the
/// message named in function to Group with this button.
/// </summary>
public class UIRadioButton : MonoBehaviour
{
	public UITextureDynamic icon_active;
	public UITextureDynamic icon_inactive;

	public GameObject Group;
	public string function = string.Empty;

	/// <summary>
	/// Set on the button that should come up selected whenever it is enabled.
	/// </summary>
	public bool activateOnEnable = false;

	private static Dictionary<GameObject, List<UIRadioButton>> groups = new Dictionary<GameObject, List<UIRadioButton>>();

	private GameObject key;

	void Awake()
	{
		Register();
	}

	void OnEnable()
	{
		if(activateOnEnable)
			Activate();
	}

	void OnDestroy()
	{
		if(key != null && groups.ContainsKey(key))
		{
			groups[key].Remove(this);
			if(groups[key].Count == 0)
				groups.Remove(key);
		}
	}

	/// <summary>
	/// Safe to call more than once; also called from Activate in case that runs before Awake.
	/// </summary>
	private void Register()
	{
		if(key != null)
			return;
		
		key = Group != null ? Group : (transform.parent != null ? transform.parent.gameObject : gameObject);
		if(!groups.ContainsKey(key))
			groups.Add(key, new List<UIRadioButton>());
		groups[key].Add(this);
	}

	public void Select(bool state)
	{
		if(icon_active)
			icon_active.enabled = state;
		if(icon_inactive)
			icon_inactive.enabled = !state;
	}

	public void Activate()
	{
		Register();
		
		List<UIRadioButton> group = groups[key];
		for(int i = 0; i < group.Count; ++i)
		{
			group[i].Select(group[i] == this);
		}
		
		if(Group != null && !string.IsNullOrEmpty(function))
			Group.SendMessage(function, this, SendMessageOptions.DontRequireReceiver);
	}

	void OnClick()
	{
		if(!enabled)
			return;
		Activate();
	}
}
