/*
 * Stores the chosen game type under the preference key and shows its name. For practice it also
 * shows 0 on the opponent and reward labels. Start logs an error and disables the component, but
 * Activate still runs if called directly.
 */
using UnityEngine;

public class gameTypeInfo : MonoBehaviour
{

public string name;

public string key = "gameLogicType";
public bool clearPrefsOnStart = true;
public UILabelDynamic gameTypeLabel;
public UILabelDynamic oppLabel;
public UILabelDynamic moneyLabel;
public UILabelDynamic xpLabel;
public UILabelDynamic starLabel;

	void Start()
	{
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}

	void Activate()
	{
		Debug.Log("OnClick");
		PlayerPrefsWrapper.SetString(key, name);
		
		if(gameTypeLabel != null)
		{
			gameTypeLabel.TextKey = name;
		}
		// The lower-case comparison matches "Practice" as well. Only the labels are set to 0; the
		// stored values are left alone.
		if(name.ToLower() == "practice")
		{
			if(oppLabel != null)
			{
				oppLabel.TextKey = 0.ToString();
			}
			if(moneyLabel != null)
			{
				moneyLabel.TextKey = 0.ToString();
			}
			if(xpLabel != null)
			{
				xpLabel.TextKey = 0.ToString();
			}
			if(starLabel != null)
			{
				starLabel.TextKey = 0.ToString();
			}
		}

	}

}
