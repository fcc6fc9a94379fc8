using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Selector over the children of nodesParent (its own children when unset), kept on the draggable
/// camera that looks at them. One node is selected at a time: it gets OnSelectItem, the node it
/// replaces gets OnUnSelectItem, eventReceiver gets OnSelectItem(node), and the camera centres on
/// the node along its alignment.
/// </summary>
public class UIGridSelected : MonoBehaviour
{
	public enum Alighnment
	{
		Both,
		Horizontal,
		Vertical
	}

	public GameObject nodesParent;
	public GameObject eventReceiver;
	public Alighnment alighnment = Alighnment.Horizontal;

	private GameObject selected;

	/// <summary>
	/// The active nodes ordered along the alignment (left to right, or top to bottom), then by
	/// name. Rebuilt by CalculatedSorted, which runs on enable and after nodes are shown or hidden.
	/// </summary>
	public List<Transform> SortedChilds = new List<Transform>();

	public GameObject Selected
	{
		get
		{
			return selected;
		}
		set
		{
			if(value != selected)
				Select(value);
		}
	}

	/// <summary>
	/// Selects the node even when it is already selected, so it is told again.
	/// </summary>
	public void ForceSelected(GameObject node)
	{
		Select(node);
	}

	/// <summary>
	/// Nodes that are the grid's own children wake after it, so the selection made in OnEnable
	/// reached them (and eventReceiver) before their own OnEnable ran (an arena item unlocks itself
	/// there): it is told again once they are up.
	/// </summary>
	void Start()
	{
		if(nodesParent == null && selected != null)
			ForceSelected(selected);
	}

	public void CalculatedSorted()
	{
		Transform parent = nodesParent != null ? nodesParent.transform : transform;
		SortedChilds.Clear();
		for(int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if(child.gameObject.activeSelf)
				SortedChilds.Add(child);
		}
		SortedChilds.Sort(Compare);
	}

	private int Compare(Transform a, Transform b)
	{
		float pa = alighnment == Alighnment.Vertical ? -a.position.y : a.position.x;
		float pb = alighnment == Alighnment.Vertical ? -b.position.y : b.position.x;
		if(pa != pb)
			return pa < pb ? -1 : 1;
		return string.CompareOrdinal(a.name, b.name);
	}

	/// <summary>
	/// A grid that comes up without a selection selects its first node.
	/// </summary>
	void OnEnable()
	{
		CalculatedSorted();
		if(selected == null && SortedChilds.Count > 0)
			Select(SortedChilds[0].gameObject);
	}

	private void Select(GameObject node)
	{
		GameObject old = selected;
		selected = node;
		
		if(old != null && old != node)
			old.SendMessage("OnUnSelectItem", SendMessageOptions.DontRequireReceiver);
		
		if(node == null)
			return;
		
		node.SendMessage("OnSelectItem", SendMessageOptions.DontRequireReceiver);
		if(eventReceiver != null)
			eventReceiver.SendMessage("OnSelectItem", node, SendMessageOptions.DontRequireReceiver);
		
		Vector3 pos = transform.position;
		Vector3 target = node.transform.position;
		if(alighnment != Alighnment.Vertical)
			pos.x = target.x;
		if(alighnment != Alighnment.Horizontal)
			pos.y = target.y;
		transform.position = pos;
	}
}
