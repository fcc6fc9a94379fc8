using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The older leaderboard page, filtered by difficulty (a difficulty button's name). The difficulty
/// is kept in the profile's prefs; each change marks the buttons again and fills the rows again
/// from last week's overall ranking.
/// </summary>
public class LeaderBoardView : MonoBehaviour
{
	public GameObject itemPrefab;
	public Transform itemsParent;
	public Vector3 cellSize = new Vector3(0, -60, 0);

	List<GameObject> rows = new List<GameObject>();

	public string Difficulty
	{
		get { return PlayerPrefsWrapper.GetString("leaderBoardDifficulty", string.Empty); }
		set
		{
			PlayerPrefsWrapper.SetString("leaderBoardDifficulty", value);
			leaderBoardDifficultyButton.DoSelect();
			Fill();
		}
	}

	void OnEnable()
	{
		Fill();
	}

	void Fill()
	{
		foreach (GameObject row in rows)
			if (row != null) Destroy(row);
		rows.Clear();
		WeeklyPlayerRank[] ranks = GetTimeEvent.lastWeekOverall;
		if (ranks == null || itemPrefab == null)
			return;
		Transform parent = itemsParent != null ? itemsParent : transform;
		for (int i = 0; i < ranks.Length; i++)
		{
			GameObject row = (GameObject)Instantiate(itemPrefab);
			row.name = itemPrefab.name + i;
			row.transform.parent = parent;
			row.transform.localPosition = cellSize * i;
			row.SetActive(true);
			WeeklyBoardItemIcon icon = row.GetComponent<WeeklyBoardItemIcon>();
			if (icon == null) icon = row.AddComponent<WeeklyBoardItemIcon>();
			icon.Setup(ranks[i]);
			rows.Add(row);
		}
	}
}
