/*
 * Writes one preset of race settings into stored preferences and updates the matching labels. The
 * preset covers difficulty, lap count, opponent count, time limit, and XP, money and star rewards.
 * Start logs an error and disables the component, but Activate still runs if called directly.
 */
using UnityEngine;

public class difficultyInfo : MonoBehaviour
{
public string diffValue;

public string diffkey = "gameDifficulty";
public string lapKey = "LapNumber";
public int lapValue = 1;
public UILabelDynamic lapsLabel;
public string oppKey = "gameAIPlayers";
public int oppValue = 0;
public UILabelDynamic oppLabel;
public string timeKey = "time";
public int timeValue = 30;

public bool clearPrefsOnStart = true;

// additional options
public UILabelDynamic moneyLabel;
public string xpKey = "quickXP";
public int xpValue = 10;
public UILabelDynamic xpLabel;
public string moneyKey = "quickMoney";
public int moneyValue = 100;

public string starKey = "quickStar";
public int starValue = 15;
public UILabelDynamic starLabel;

	void Start()
	{
		 Debug.LogError("prepare to delete. should i keep this ");
		 enabled = false;
	}

	void Activate()
	{
		// Game type is read with a default of "lap". In practice mode, which is compared in lower
		// case, every value is still saved, but the opponent, money, XP and star labels are left
		// unchanged.
		string gt = PlayerPrefsWrapper.GetString("gameLogicType","lap");

		Debug.Log("OnClick");
		PlayerPrefsWrapper.SetString(diffkey, diffValue);
		PlayerPrefsWrapper.SetInt(lapKey, lapValue);
		if(lapsLabel != null )
		{
			// The lap label is updated in every game mode.
			lapsLabel.TextKey = lapValue.ToString();
		}
		PlayerPrefsWrapper.SetInt(oppKey, oppValue);
		if(oppLabel != null && gt.ToLower() != "practice")
		{
			oppLabel.TextKey = oppValue.ToString();
		}
		PlayerPrefsWrapper.SetInt(timeKey, timeValue);
		
		// additional options
		PlayerPrefsWrapper.SetInt(xpKey, xpValue);
		PlayerPrefsWrapper.SetInt(moneyKey, moneyValue);
		if(moneyLabel != null && gt.ToLower() != "practice")
		{
			moneyLabel.TextKey = moneyValue.ToString();
		}
		
		PlayerPrefsWrapper.SetInt(xpKey, xpValue);
		if(xpLabel != null && gt.ToLower() != "practice")
		{
			xpLabel.TextKey = xpValue.ToString();
		}
		
		
		
		PlayerPrefsWrapper.SetInt(starKey, starValue);
		if(starLabel != null && gt.ToLower() != "practice")
		{
			starLabel.TextKey = starValue.ToString();
		}

	}
}
