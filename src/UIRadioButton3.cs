/*
 * A radio button that registers in a static list keyed by its Group object. A click sends the
 * message named by function to Group, then marks this button as the only selected member.
 * OnDestroy unregisters it and drops the key once the group is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRadioButton3 : MonoBehaviour 
{
	public UILabel label;
	public UITextureDynamic icon_active;
	public UITextureDynamic icon_inactive;	

	public GameObject Group;
    public string function = string.Empty;

	private Collider _collider;
	
	/// <summary>
	/// Static, so entries persist until each member's OnDestroy removes them.
	/// </summary>
	private static Dictionary<GameObject, List<UIRadioButton3>> groups = new Dictionary<GameObject, List<UIRadioButton3>>(); // "Group" <List of members of "Group"> 
	
	public Collider collider
	{
		get
		{
			if(_collider == null)
			{
				_collider = GetComponent<Collider>();
			}
			return _collider;
		}
	}
	
	void Awake()
	{
		// Group must be set before Awake, because a null key makes the Dictionary throw
		// ArgumentNullException.
		if(!groups.ContainsKey(Group))
			groups.Add(Group, new List<UIRadioButton3>());
		groups[Group].Add(this);
	}
	
	void OnDestroy()
	{
		groups[Group].Remove(this);
		if(groups[Group].Count == 0)
		{
			groups.Remove(Group);
		}
	}
	
	
	public void Select(bool state)
	{
		icon_active.enabled = state;
		icon_inactive.enabled = !state;
	}
	
	/// <summary>
	/// Each member of this button's group is selected exactly when it is the given button.
	/// </summary>
	private void Select(UIRadioButton3 button)
	{
		List<UIRadioButton3> group = groups[Group];	// получаем список "членов" группы
		for(int i=0;i < group.Count;++i)
		{
			UIRadioButton3 member = group[i];
			member.Select(member == button);							// если кнопка выбрана, то возвр.True, иначе False
		}
	}
		
	public void OnClick()
	{
		// The message is sent before the icons change, so receivers still see the old selection.
		Group.SendMessage(function, this);
		Select(this);
	}
}
