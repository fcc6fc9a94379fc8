/*
 * Difficulty button for LeaderBoardView whose difficulty value is its GameObject name. Live
 * instances register in a static list on Start. The static DoSelect re-evaluates each one against
 * the view's current Difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class leaderBoardDifficultyButton : MonoBehaviour 
{
	public LeaderBoardView leaderBoardView;
	
	void Start()
	{
		Debug.LogError("===================== is this ever used ????????????????????????????");
		allInstances.Add(this);
		doSelect(leaderBoardView.Difficulty == name);
	}
	
	/// <summary>
	/// For example, "bg_d" has its first "_d" at index 2, equal to Length-2, so it shows only when
	/// not selected. A child with a one-character name also gives -1 on both sides and counts as
	/// "_d".
	/// </summary>
	void doSelect(bool selected)
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(!((child.name.IndexOf("_d") == child.name.Length-2) == selected));
		}
	}
	
	void updateSelect()
	{
		doSelect(leaderBoardView.Difficulty == name);
	}
	
	void OnClick()
	{
		// Only sets the view's value. The highlight changes when DoSelect is called.
		leaderBoardView.Difficulty=name;
	}
	
	static List<leaderBoardDifficultyButton> allInstances = new List<leaderBoardDifficultyButton>();
	
	void OnDestroy()
	{
		allInstances.Remove(this);
	}
	
	public static void DoSelect()
	{
		foreach(leaderBoardDifficultyButton b in allInstances)
		{
			b.updateSelect();
		}
	}
}
