/*
 * Leaderboard mode button. A click tells the LeaderBoardView2 to switch to the mode set in
 * leaderGameType.
 */
using UnityEngine;

public class leaderBoardChange : MonoBehaviour
{
	public enum LeaderGameType {
		DD,
		DDG
	};
	public LeaderGameType leaderGameType;
	public LeaderBoardView2 leaderBoardView;
	
	void OnClick() {
		if (leaderGameType == LeaderGameType.DD) {
			leaderBoardView.ChangeToDD();
		} else if (leaderGameType == LeaderGameType.DDG) {
			leaderBoardView.ChangeToDDG();
		}
	}
	
	/// <summary>
	/// A child counts as deselected art when the first "_d" in its name is at the end. Selection
	/// shows the other children, and deselection shows only those.
	/// </summary>
	public void doSelect(bool selected)
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(!((child.name.IndexOf("_d") == child.name.Length-2) == selected));
		}
	}
}
