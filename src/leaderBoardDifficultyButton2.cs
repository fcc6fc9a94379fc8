/*
 * Leaderboard type tab for LeaderBoardView2. Instances register in a static list on Start, and the
 * static DoSelect refreshes each against the view's LType. Selecting shows the type label and
 * swaps the "_d" children. For the three weekly types, it also asks the view to set rewards.
 */
using UnityEngine;
using System.Collections.Generic;


public class leaderBoardDifficultyButton2 : MonoBehaviour {
	
	public UILabel typeLabel;
	public GameObject offset;
	public LeaderBoardView2 leaderBoardView;
	public LeaderBoardView2.LeaderboardType lType;
	
	void Start() {
		allInstances.Add(this);
		doSelect(leaderBoardView.LType == lType);
	}
	
	void doSelect(bool selected) {
		foreach(Transform child in transform) {
			// Children whose first "_d" ends the name are the deselected art. For example, "tab_d"
			// shows only when deselected and "tab" only when selected.
			child.gameObject.SetActive(!((child.name.IndexOf("_d") == child.name.Length-2) == selected));
		}
		if(typeLabel)
			typeLabel.gameObject.SetActive(selected);
		if(selected){
			// Rewards are refreshed only for the weekly overall, country and friends types, so
			// other types leave the current rewards in place.
			if((lType == LeaderBoardView2.LeaderboardType.WeeklyOverall) || (lType == LeaderBoardView2.LeaderboardType.WeeklyCountry) || (lType == LeaderBoardView2.LeaderboardType.WeeklyFriends)){
				leaderBoardView.SetRewards(lType);
			}
		}
	}
	
	void updateSelect() {
		doSelect(leaderBoardView.LType == lType);
	}
	
	void OnClick() {
		// Sets the type, forces the grid selection onto the offset object, and for weekly types
		// sets rewards at once. The "_d" art updates on the next DoSelect.
		leaderBoardView.LType = lType;
		leaderBoardView.grid.ForceSelected(offset.gameObject);
		if((lType == LeaderBoardView2.LeaderboardType.WeeklyOverall) || (lType == LeaderBoardView2.LeaderboardType.WeeklyCountry) || (lType == LeaderBoardView2.LeaderboardType.WeeklyFriends)){
			leaderBoardView.SetRewards(lType);
		}
	}
	
	static List<leaderBoardDifficultyButton2> allInstances = new List<leaderBoardDifficultyButton2>();
	
	void OnDestroy() {
		allInstances.Remove(this);
	}
	
	public static void DoSelect() {
		foreach( leaderBoardDifficultyButton2 b in allInstances) {
			b.updateSelect();
		}
	}
}
