using UnityEngine;

/// <summary>
/// The club list page: the clubs the server finds for the search text, one ClubItem row each. A
/// row's Join joins its club.
/// </summary>
public class ClubList : MonoBehaviour
{
	public BetterList list;
	public UIInput searchInput;

	void OnEnable()
	{
		DriftClubManager.OnSearchClubs += OnSearchClubs;
		Search();
	}

	void OnDisable()
	{
		DriftClubManager.OnSearchClubs -= OnSearchClubs;
	}

	/// <summary>
	/// The search button, and Enter in the search field.
	/// </summary>
	void Search()
	{
		DriftClubManager.instance.SearchClubs(searchInput.text.Trim());
	}

	void OnSubmit(string text)
	{
		Search();
	}

	void OnSearchClubs()
	{
		list.DoFilling(DriftClubManager.instance.availableDriftClubs.Count);
	}

	/// <summary>
	/// As MyClub's lists: row 0 sits above the shown rows, row i shows club i + index - 1.
	/// </summary>
	void UpdateItems(int index)
	{
		ClubItem[] rows = list.transform.GetComponentsInChildren<ClubItem>();
		for (int i = 0; i < rows.Length; ++i)
		{
			int j = i + index - 1;
			if (j >= 0 && j < DriftClubManager.instance.availableDriftClubs.Count)
			{
				rows[i].Setup(DriftClubManager.instance.availableDriftClubs[j], j);
			}
			else
			{
				rows[i].Setup(null, -1);
			}
		}
	}
}
