using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Page strip of a grid of pages (the children of grid, its own children when unset). With
/// createIcons it builds one page icon per page from iconPrefab at Start, spaced along iconSpacing
/// under iconsParent; a screen that shows its own icons turns createIcons off before then. The
/// grid's UIGridSelected names this object its eventReceiver: OnSelectItem marks the selected
/// page's icon (its "Selected" child shown) and puts the page's PageInfo title on titleLabel.
/// </summary>
public class UIGridPaging : MonoBehaviour
{
	public GameObject grid;
	public GameObject iconPrefab;
	public Transform iconsParent;
	public Vector3 iconSpacing = new Vector3(24f, 0f, 0f);
	public UILabel titleLabel;
	public bool createIcons = true;

	public int page = 0;
	public List<GameObject> icons = new List<GameObject>();

	Transform Pages
	{
		get { return grid != null ? grid.transform : transform; }
	}

	void Start()
	{
		if(createIcons)
			CreateIcons();
		ShowPage(page);
	}

	void CreateIcons()
	{
		for(int i = 0; i < icons.Count; i++)
		{
			if(icons[i] != null)
				Destroy(icons[i]);
		}
		icons.Clear();
		if(iconPrefab == null)
			return;
		Transform parent = iconsParent != null ? iconsParent : transform;
		int count = Pages.childCount;
		for(int i = 0; i < count; i++)
		{
			GameObject icon = Instantiate(iconPrefab) as GameObject;
			icon.name = iconPrefab.name + (i + 1);
			icon.transform.parent = parent;
			// The strip is centred on its parent.
			icon.transform.localPosition = iconSpacing * (i - (count - 1) * 0.5f);
			icons.Add(icon);
		}
	}

	void OnSelectItem(GameObject node)
	{
		Transform pages = Pages;
		for(int i = 0; i < pages.childCount; i++)
		{
			Transform child = pages.GetChild(i);
			if(node != null && (node.transform == child || node.transform.IsChildOf(child)))
			{
				ShowPage(i);
				return;
			}
		}
	}

	void ShowPage(int index)
	{
		page = index;
		for(int i = 0; i < icons.Count; i++)
		{
			if(icons[i] != null)
				icons[i].transform.enableChildrenByName(i == page, "Selected");
		}
		if(titleLabel != null && page >= 0 && page < Pages.childCount)
		{
			PageInfo info = Pages.GetChild(page).GetComponent<PageInfo>();
			titleLabel.text = info != null ? info.Title : string.Empty;
		}
	}
}
