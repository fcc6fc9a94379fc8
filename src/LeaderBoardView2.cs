using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weekly leaderboard page: last week's overall, country or friends ranking (as the time event
/// brought them), one WeeklyBoardItemIcon row per player plus the player's own row, the tabs of
/// the selected type and game type, and the rewards of the selected weekly type.
/// </summary>
public class LeaderBoardView2 : MonoBehaviour
{
	public enum LeaderboardType
	{
		WeeklyOverall,
		WeeklyCountry,
		WeeklyFriends
	}

	public UIGridSelected grid;
	public GameObject itemPrefab;
	public Transform itemsParent;
	public Vector3 cellSize = new Vector3(0, -60, 0);
	public WeeklyBoardItemIcon myItem;
	public GameObject overallRewards;
	public GameObject countryRewards;
	public GameObject friendsRewards;
	public leaderBoardChange.LeaderGameType gameType = leaderBoardChange.LeaderGameType.DD;

	LeaderboardType lType = LeaderboardType.WeeklyOverall;
	List<GameObject> rows = new List<GameObject>();

	public LeaderboardType LType
	{
		get { return lType; }
		set
		{
			lType = value;
			leaderBoardDifficultyButton2.DoSelect();
			Fill();
		}
	}

	void OnEnable()
	{
		NetworkChecker.OnGetTimeEvent += Fill;
		Fill();
	}

	void OnDisable()
	{
		NetworkChecker.OnGetTimeEvent -= Fill;
	}

	public void ChangeToDD()
	{
		gameType = leaderBoardChange.LeaderGameType.DD;
		Fill();
	}

	public void ChangeToDDG()
	{
		gameType = leaderBoardChange.LeaderGameType.DDG;
		Fill();
	}

	public void SetRewards(LeaderboardType type)
	{
		if (overallRewards) overallRewards.SetActive(type == LeaderboardType.WeeklyOverall);
		if (countryRewards) countryRewards.SetActive(type == LeaderboardType.WeeklyCountry);
		if (friendsRewards) friendsRewards.SetActive(type == LeaderboardType.WeeklyFriends);
	}

	WeeklyPlayerRank[] Ranks(LeaderboardType type)
	{
		switch (type)
		{
		case LeaderboardType.WeeklyCountry: return GetTimeEvent.lastWeekCountry;
		case LeaderboardType.WeeklyFriends: return GetTimeEvent.lastWeekFriends;
		}
		return GetTimeEvent.lastWeekOverall;
	}

	/// <summary>
	/// The rows are made again from the ranking of the selected type; the game-type tabs show which
	/// game type is selected.
	/// </summary>
	void Fill()
	{
		foreach (leaderBoardChange tab in GetComponentsInChildren<leaderBoardChange>(true))
			tab.doSelect(tab.leaderGameType == gameType);

		foreach (GameObject row in rows)
			if (row != null) Destroy(row);
		rows.Clear();

		WeeklyPlayerRank[] ranks = Ranks(lType);
		Transform parent = itemsParent != null ? itemsParent : transform;
		if (ranks != null && itemPrefab != null)
		{
			for (int i = 0; i < ranks.Length; i++)
			{
				GameObject row = (GameObject)Instantiate(itemPrefab);
				row.name = itemPrefab.name + i;
				row.transform.parent = parent;
				row.transform.localPosition = cellSize * i;
				row.transform.localScale = Vector3.one;
				row.SetActive(true);
				WeeklyBoardItemIcon icon = row.GetComponent<WeeklyBoardItemIcon>();
				if (icon == null) icon = row.AddComponent<WeeklyBoardItemIcon>();
				icon.Setup(ranks[i]);
				rows.Add(row);
			}
		}
		if (myItem != null)
			myItem.SetupMe(lType);
	}
}
