/*
 * Opens the platform achievements screen on click, or asks NetworkChecker to start sign-in when
 * the local user is not authenticated.
 */
using UnityEngine;

public class ShowAchievements : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnClick () 
	{
		if (!Social.localUser.authenticated) 
		{
			NetworkChecker.Instance.AskSignIn();
			return;
		}

		Debug.Log("Showing Achievement");
		Social.ShowAchievementsUI();	
	}
}
