using UnityEngine;

/// <summary>
/// The club screen: one page shown at a time (club list, create club, my club ...).
/// </summary>
public class ClubGUI : MonoBehaviour
{
	public static ClubGUI instance;

	public GameObject[] pages;
	public GameObject myClubPage;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The club as the server has it now (members who joined, ...) comes to the pages on opening.
	/// </summary>
	void Start()
	{
		DriftClubManager.instance.ReadClubInfo();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void OpenPage(GameObject page)
	{
		foreach (GameObject p in pages)
		{
			if (p != null && p != page)
			{
				p.SetActive(false);
			}
		}
		page.SetActive(true);
	}

	/// <summary>
	/// The page of the joined club, e.g. right after creating one.
	/// </summary>
	public void OpenMyClub()
	{
		OpenPage(myClubPage);
	}
}
