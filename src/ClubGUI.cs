using UnityEngine;

// The club screen: one page shown at a time (club list, create club, my club ...).
public class ClubGUI : MonoBehaviour
{
	public static ClubGUI instance;

	public GameObject[] pages;
	public GameObject myClubPage;

	void Awake()
	{
		instance = this;
	}

	// The club as the server has it now (members who joined, ...) comes to the pages on opening.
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

	// The page of the joined club, e.g. right after creating one.
	public void OpenMyClub()
	{
		OpenPage(myClubPage);
	}
}
