// Stand-in for NGUI's UIButton (NGUI is not available here): a click runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}
