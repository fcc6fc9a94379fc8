/*
 * A radio button view with active, inactive and selected icons. A click sends ChangeQualityTo with
 * the button itself to the Group object, which handles the choice.
 */
using UnityEngine;

public class UIRadioButton2 : MonoBehaviour 
{
	public UILabel label;
	public UITextureDynamic icon_active;
	public UITextureDynamic icon_inactive;
    public UITextureDynamic icon_selected;
	public GameObject Group;
	private Collider _collider;
	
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
	
	/// <summary>
	/// An inactive button also has its collider disabled and its label greyed.
	/// </summary>
	public void SetActive(bool active)
	{		
		icon_active.enabled = active;
		icon_inactive.enabled = !active;
		
		collider.enabled = active;
		label.color = active?Color.white:Color.gray;
	}	
	
	public void Select(bool state)
	{		
		icon_selected.enabled = state;		
	}	
	
	/// <summary>
	/// SendMessage calls ChangeQualityTo on every component of Group.
	/// </summary>
	public void OnClick()
	{
        Group.SendMessage("ChangeQualityTo",this);
	}
}
