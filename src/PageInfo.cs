using UnityEngine;

/// <summary>
/// What a page of a paged grid shows about itself: its title, which UIGridPaging puts on its title
/// label while the page is the selected one.
/// </summary>
public class PageInfo : MonoBehaviour
{
	public string Title = string.Empty;
}
