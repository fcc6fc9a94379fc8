using UnityEngine;

/// <summary>
/// Turns the NGUI messages an item gets into events: OnClicked when it is clicked, OnSelect when its
/// grid selects it. Data is whatever the owner keeps on the item; left and right are its neighbours
/// for keyboard stepping.
/// </summary>
public class EventListener : MonoBehaviour
{
	public delegate void Handler(EventListener self, object data);

	public event Handler OnSelect;
	public event Handler OnClicked;

	public object Data;
	public EventListener left;
	public EventListener right;

	void OnClick()
	{
		if(OnClicked != null)
			OnClicked(this, Data);
	}

	void OnSelectItem()
	{
		if(OnSelect != null)
			OnSelect(this, Data);
	}
}
