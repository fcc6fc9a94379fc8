using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stops double clicks: a click on this button switches off the colliders of the buttons under its
/// parent, so nothing there can be clicked until clearClick is called for it (e.g. once the action
/// the click started has finished).
/// </summary>
public class UIClickParentLocker : MonoBehaviour
{
	private List<Collider> locked = new List<Collider>();

	void OnClick()
	{
		if(!enabled || locked.Count > 0)
			return;
		
		Transform root = transform.parent != null ? transform.parent : transform;
		foreach(Collider c in root.GetComponentsInChildren<Collider>())
		{
			if(c.enabled)
			{
				c.enabled = false;
				locked.Add(c);
			}
		}
	}

	public void Unlock()
	{
		foreach(Collider c in locked)
		{
			if(c != null)
				c.enabled = true;
		}
		locked.Clear();
	}

	/// <summary>
	/// Unlocks the lockers on the owner's object and on its parents.
	/// </summary>
	public static void clearClick(MonoBehaviour owner)
	{
		if(owner == null)
			return;
		
		for(Transform t = owner.transform; t != null; t = t.parent)
		{
			foreach(UIClickParentLocker locker in t.GetComponents<UIClickParentLocker>())
			{
				locker.Unlock();
			}
		}
	}
}
