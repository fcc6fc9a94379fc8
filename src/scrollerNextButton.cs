/*
 * Arrow button that steps the grid's selection to the neighbouring entry in SortedChilds. Left and
 * Right can wrap around when loopNext is set, and they enable or disable the focus area by the
 * target car's stored locked status. Top and Bottom never wrap and do not touch focus. When the
 * step cannot move, because the selection is at an end without wrapping, the grid transform is
 * nudged by boarderShift instead. IsSelectedCarLocked reads the same locked-status key for the
 * current selection.
 */
using UnityEngine;


public class scrollerNextButton : MonoBehaviour {
	
	public enum NextType {Left, Right, Bottom, Top}
	
	public NextType type;
	/// <summary>
	/// World-space nudge applied to the grid when the selection is already at the edge.
	/// </summary>
	public float boarderShift;
	public bool loopNext;
	public UIGridSelected grid;
	
	private Vector3 temp;
	
	GameObject		 oldSelected;
	private DrawFocuseArea focusArea = null;
	
	/// <summary>
	/// Sets the initial focus state from the starting selection. Locked is read from the
	/// "&lt;carName&gt;_locked_status" string, which defaults to "true" when missing.
	/// </summary>
	void Start() 
	{
		if (grid.Selected == null)
		{
			Debug.LogError("no selected object in : " + transform.root.gameObject.name);
			return;
		}
		CarInformations cInfo = grid.Selected.GetComponent<CarInformations>();
		
		if (cInfo != null)
		{
			string name = cInfo.carName+"_locked_status";
			string isLocked = PlayerPrefsWrapper.GetString(name, "true");
			if( focusArea == null)
				focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
			if (isLocked.Equals("true") && focusArea != null)
				focusArea.DisableFocus();
			else if (focusArea != null)
				focusArea.EnableFocus();
		}
	}
	
	void Update() 
	{
		
	}
	
	public void OnClick()
	{
		// Ignored while the single-player GUI is open or while in edit mode.
		if (SinglePlayerGUI.IsOpened || ProjectorNGUI.EditMode)
			return;
		if (grid)
		{
			GameObject selected = grid.Selected;
			// Called on the outgoing selection before the neighbour is found.
			InstantiateCars.Instance.RemoveDeliveryMan(selected);
		
			GameObject NodesParent = grid.nodesParent;
			if (NodesParent == null)
				NodesParent = grid.gameObject;
			// The search compares against the selection captured above, so changing grid.Selected
			// inside the loop does not cause a second match.
			int count = grid.SortedChilds.Count;
			for (int i = 0; i < count; i++)
			{
				if (grid.SortedChilds[i].gameObject == selected)
				{
					if (type == NextType.Right)// Horizontal Right or Vertical Top
					{
						// Clamped to the last index. For example, with count 5 and i 4, key stays
						// 4, or becomes 0 when loopNext is set.
						int key = Mathf.Min(i + 1, count - 1);
						if (i == count - 1 && loopNext)
							key = 0; // first node
						
						GameObject next = grid.SortedChilds[key].gameObject;
						
						CarInformations cInfo = next.GetComponent<CarInformations>();
						if ( cInfo != null)
						{
							string name = cInfo.carName+"_locked_status";
							string isLocked = PlayerPrefsWrapper.GetString(name, "true");
							if( focusArea == null)
								focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
							// The focus area is found once and cached. A missing stored value
							// counts as locked and disables focus.
							if (isLocked.Equals("true") && focusArea != null)
								focusArea.DisableFocus();
							else if (focusArea != null)
								focusArea.EnableFocus();
						}
						if (next != grid.Selected)
						{
							grid.Selected = next;
						}
						else
						{
							// The target equals the current selection only at the end without
							// wrapping, so the grid shifts left by boarderShift.
							temp = grid.transform.position;
							temp.x -= boarderShift;
							grid.transform.position = temp;
						}
					}
					
					else if (type == NextType.Left)// Horizontal Left or Vertical Bottom
					{
						// Clamped to 0, or wrapped to the last index when loopNext is set and i is
						// 0. For example, with count 5 and i 0 the key becomes 4.
						int key = Mathf.Max(i - 1, 0);
						if (i == 0 && loopNext)
							key = count - 1; // last node
						
						GameObject prev = grid.SortedChilds[key].gameObject;
						
						CarInformations cInfo = prev.GetComponent<CarInformations>();
						if ( cInfo != null)
						{
							string name = cInfo.carName+"_locked_status";
							string isLocked = PlayerPrefsWrapper.GetString(name, "true");
							if( focusArea == null)
								focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;							
							if (isLocked.Equals("true") && focusArea != null)
								focusArea.DisableFocus();
							else if (focusArea != null)
								focusArea.EnableFocus();
						}
						
						if (prev != grid.Selected)
						{
							grid.Selected = grid.SortedChilds[key].gameObject;
						}
						else
						{
							// At the first entry without wrapping, the grid shifts right instead.
							temp = grid.transform.position;
							temp.x += boarderShift;
							grid.transform.position = temp;
						}	
					}
					
					else if (type == NextType.Top)
					{
						// Top uses the same index step as Right but never wraps. At the end it
						// shifts the grid down along y.
						int key = Mathf.Min(i + 1, count - 1);						
						
						GameObject next = grid.SortedChilds[key].gameObject;
						if (next != grid.Selected)
						{
							grid.Selected = next;
						}
						else
						{
							temp = grid.transform.position;
							temp.y -= boarderShift;
							grid.transform.position = temp;
						}	
					}
					else if (type == NextType.Bottom) // Horizontal Left or Vertical Bottom
					{
						// Bottom mirrors Left without wrapping and shifts the grid up along y at
						// index 0.
						int key = Mathf.Max(i - 1, 0);
						
						GameObject prev = grid.SortedChilds[key].gameObject;
						
						if (prev != grid.Selected)
						{
							grid.Selected = grid.SortedChilds[key].gameObject;
						}
						else
						{
							temp = grid.transform.position;
							temp.y += boarderShift;
							grid.transform.position = temp;
						}	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// True only when the current selection has CarInformations and its stored status is "true" or
	/// missing. A selection without that component counts as unlocked.
	/// </summary>
	public bool IsSelectedCarLocked()
	{
		CarInformations cInfo = grid.Selected.GetComponent<CarInformations>();
		
		if (cInfo != null)
		{
			string name = cInfo.carName+"_locked_status";
			string isLocked = PlayerPrefsWrapper.GetString(name, "true");
			if (isLocked.Equals("true") )
			{
				return true;
			}
		}
		
		return false;
	}
}
