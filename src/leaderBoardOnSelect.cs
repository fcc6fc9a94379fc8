using UnityEngine;


/// <summary>
/// Accepts the select and unselect callbacks; neither changes any state.
/// </summary>
public class leaderBoardOnSelect : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnSelectItem()
	{
	}
	
	void OnUnSelectItem()
	{
	}
}
