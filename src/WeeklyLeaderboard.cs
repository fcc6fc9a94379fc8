/*
 * Shows the time left in the weekly competition and a badge with the number of unclaimed rewards
 * from last week, and opens the competition screen when clicked. While the object is enabled it
 * listens for the network checker's time event, so the countdown restarts whenever new server time
 * arrives. Update polls the reward state to show or hide the badge.
 */
using System.Collections;


using UnityEngine;

using System.Collections.Generic;


public class WeeklyLeaderboard : MonoBehaviour
{
    
    public UILabel timeLeft;

 public UILabel notifyLabel;
 public GameObject notifyObject;

    void Start()
    {
        timeLeft.text = string.Empty;

        OnGetTimeEvent();
    }

    void OnEnable()
    {
        NetworkChecker.OnGetTimeEvent += OnGetTimeEvent;
    }

    void OnDisable()
    {
        NetworkChecker.OnGetTimeEvent -= OnGetTimeEvent;
    }
    
    
    float checkNotificationElapsed = 0f;
    
  /// <summary>
  /// Counts how many of the three last-week reward sets (country, friends, overall) are non-null,
  /// giving a number from 0 to 3.
  /// </summary>
  int getClaimCount()
  {
  	int count = 0;
  	if(WeeklyCompetition.lastWeekCountryRewards != null)
  	{
  		count++;
  	}
  	if(WeeklyCompetition.lastWeekFriendsRewards != null)
  	{
  		count++;
  	}
	if(WeeklyCompetition.lastWeekOverallRewards != null)
  	{
  		count++;
  	}
	
	return count;
  }
  
  void Update()
  {
  	
  	// The timer is never reset, so once two seconds have passed the badge is checked on every
  	// frame.
  	checkNotificationElapsed = checkNotificationElapsed + Time.deltaTime;
  	if(checkNotificationElapsed > 2.0f)
  	{
  	
  		int claimCount = getClaimCount();
  		if(claimCount > 0)
  		{
  			 if(notifyObject.activeSelf == false)
  				 notifyObject.SetActive(true);
  			 notifyLabel.text = claimCount.ToString("0");
  		}
  		else
  		{
  			if(notifyObject.activeSelf == true)
  				notifyObject.SetActive(false);
  			
  		}
  		
  	}
  }

    void OnGetTimeEvent()
    {
        // nextWeek is a numeric string. When it is empty, no countdown is started.
        if (!string.IsNullOrEmpty(GetTimeEvent.nextWeek))
        {
            CountDownTimer.Init(gameObject, timeLeft, long.Parse(GetTimeEvent.nextWeek), OnStart, OnEnd);
        }
    }

    void OnStart()
    {

    }

    void OnEnd()
    {

    }

    void OnClick()
    {
        string weeklyCompetitionGUi = "weekly_competition";
        // If a "weekly_competition" object already exists, the screen is taken to be open and is
        // not loaded again.
        if (GameObject.Find(weeklyCompetitionGUi) != null)
        {
            return;
        }
        StartCoroutine(LoadGui(weeklyCompetitionGUi));
    }

    private IEnumerator LoadGui(string prefab)
    {
        // The small connecting icon is shown (argument 10.0), then a 0.2-second pause, then the
        // screen loads asynchronously. Camera rotation is held off only after that load finishes.
        GuiManager.ShowConnectingSmallIcon(10.0f);
        yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(GuiManager.AsyncSetGui(prefab, string.Empty));

        if (CameraRotate.instance)
        {
            CameraRotate.instance.DisableRotating = 1000.0f;
        }
    }

}
