using UnityEngine;

/// <summary>
/// The club screen's tabs (my club, create event, ...): one shown at a time. It passes the club
/// manager's news to the my-club tab: a new reading of the club refreshes it, and new event results
/// fill its leaderboard when that shows them.
/// </summary>
public class DriftClubUIHandler : MonoBehaviour
{
	public static DriftClubUIHandler instance;

	public MyClub myClub;
	public CreateEvent createEvent;
	/// <summary>
	/// Every tab; when empty, the my-club and create-event tabs.
	/// </summary>
	public GameObject[] tabs;

	void Awake()
	{
		instance = this;
		if (tabs == null || tabs.Length == 0)
		{
			tabs = new GameObject[] { myClub != null ? myClub.gameObject : null, createEvent != null ? createEvent.gameObject : null };
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnEnable()
	{
		DriftClubManager.OnClubInfoChanged += OnClubInfoChanged;
		DriftClubManager.OnEventResults += OnEventResults;
	}

	void OnDisable()
	{
		DriftClubManager.OnClubInfoChanged -= OnClubInfoChanged;
		DriftClubManager.OnEventResults -= OnEventResults;
	}

	public void EnableTab(GameObject tab)
	{
		foreach (GameObject t in tabs)
		{
			if (t != null && t != tab)
			{
				t.SetActive(false);
			}
		}
		tab.SetActive(true);
	}

	void OnClubInfoChanged()
	{
		if (myClub == null)
		{
			return;
		}
		// The event page needs an event: without one the club page shows.
		DriftClubInfo club = DriftClubManager.instance.joinedClub;
		if (club == null || club.club_event == null)
		{
			myClub.showEventResults = false;
		}
		myClub.Refresh();
	}

	void OnEventResults()
	{
		if (myClub != null && myClub.showEventResults)
		{
			myClub.ReloadLeaderboard();
		}
	}
}
