/*
 * On Start, fills each configured stat's scene object. Its "nameLabel" child gets the display
 * name, and its "valueLabel" child gets the value read from GameData.Current, formatted by the
 * stat's type, and the stat's colour. Its "flag" children are then hidden. After 2.5 seconds the
 * credit scroll is enabled if one is assigned. A null or empty stats list instead shows
 * GuiManager's no-stats message and stops.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatsView : MonoBehaviour
{
	public enum DataType
	{
		Integer,
		Float,
		String,
	}

	[System.Serializable]
	public class Stat
	{
		public string key;
		public string name;
		[HideInInspector]
		public object value;
		public GameObject statObject;
		public bool roundToDecimal;
		/// <summary>
		/// Chooses how the stored value is turned into text in parseStringFromValue.
		/// </summary>
		public PlayerPrefsWrapper.DataType type = PlayerPrefsWrapper.DataType.IntType;
		public Color col = Color.white;
	}	
	private GuiManager gui;
	public CreditScrollUp _CreditScrollUp;
	public GameObject leaderBoardItemIcon;
	public UIDraggableCamera viewCamera;
	public Transform rootForBounds;
	public Vector3 scale = Vector3.one;
	public Vector2 cellSize;
	public Stat[] allStats;
	void Start ()
	{
		// Stops any earlier coroutine so only one fill runs.
		StopAllCoroutines();
		StartCoroutine(DoFilling());
	}

	/// <summary>
	/// Reads a PlayerPrefs value by type; an unknown type logs an error and yields an empty string.
	/// </summary>
	object getValue(string key, PlayerPrefsWrapper.DataType typeIndex)
	{
		if(typeIndex == PlayerPrefsWrapper.DataType.StringType){
			return PlayerPrefsWrapper.GetString(key);
		}else if(typeIndex == PlayerPrefsWrapper.DataType.IntType){
			return PlayerPrefsWrapper.GetInt(key);		
		}else if(typeIndex == PlayerPrefsWrapper.DataType.FloatType){
			return PlayerPrefsWrapper.GetFloat(key);
		}
		Debug.LogError("Unknow key type "+key + " "+typeIndex);
		return string.Empty;
	}

	IEnumerator DoFilling()
	{
		if(allStats == null || allStats.Length == 0)
		{
			GuiManager.ShowNoStateToShow(gameObject);
			yield break;
		}
		
		GuiManager.DestroyLastProgress();
		int count = 0;
		while(count < allStats.Length)
		{
			var stat = allStats[count];
			stat.value = GameData.Current.GetFieldValue(stat.key);			
			
			GameObject statObject = stat.statObject;
			UILabel nameLabel = statObject.findChildByName<UILabel>("nameLabel");
			if(nameLabel != null)
			{		
				nameLabel.text = stat.name;
			}
			
			UILabelDynamic valueLabel = statObject.findChildByName<UILabelDynamic>("valueLabel");
			if(valueLabel != null)
			{
				if(stat.roundToDecimal){
					// The typed text is reparsed and shown with two decimals. For example, int 7
					// becomes "7", then "7.00".
					valueLabel.TextKey = float.Parse(parseStringFromValue(stat.value, stat.type)).ToString("0.00");
					// This key instead shows a time with a unit. The value must be a boxed float
					// for the cast.
					if(stat.key == "WallWalkPeriod") valueLabel.TextKey = formatTime((float)stat.value);
				}else{
					valueLabel.TextKey = parseStringFromValue(stat.value, stat.type);
				}
				valueLabel.color = stat.col;
			}
			
			statObject.transform.enableChildrenByName(false, "flag");
			
			count++;
		}

		yield return new WaitForSeconds(2.5f);
		if(_CreditScrollUp) _CreditScrollUp.enabled = true;
	}
	
	/// <summary>
	/// Null values and NoneType give an empty string. A cast that does not match the boxed type
	/// throws, is logged and also gives an empty string.
	/// </summary>
	string parseStringFromValue(object vValue, PlayerPrefsWrapper.DataType dType)
	{
		try
		{
			if(vValue == null || dType == PlayerPrefsWrapper.DataType.NoneType)
				return string.Empty;
			
			if(dType == PlayerPrefsWrapper.DataType.StringType)
			{
				return (string)vValue;
			}
			
			if(dType == PlayerPrefsWrapper.DataType.FloatType)
			{
				return ((float)vValue).ToString("0.00");
			}		
			
			if(dType == PlayerPrefsWrapper.DataType.IntType)
			{
				return ((int)vValue).ToString();
			}
		}catch(Exception e){
			Debug.LogException(e);
		}
		return string.Empty;
	}	

	/// <summary>
	/// Uses the largest unit with at least one whole count. For example, 5400 gives "1.50h", 90
	/// gives "1.50m" and 45 gives "45.00s".
	/// </summary>
	string formatTime(float value)
	{
		if((int)(value / 3600f) > 0) return (value / 3600f).ToString("0.00") + "h";
		else if((int)(value / 60f) > 0) return (value / 60f).ToString("0.00") + "m";
		else return value.ToString("0.00") + "s";
	}
}
