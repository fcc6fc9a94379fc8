/*
 * Fills a list row from one club event score; with no score the row flattens to zero height
 * instead of being hidden.
 */
using UnityEngine;

/// <summary>
/// List row for one player's score in the club event: place, name, score and flag.
/// </summary>
public class ResultItem : BetterListItem
{
	public UILabel						rank;
	public UILabel						name;
	public UILabel						score;
	public UITextureDynamic				flag;

	internal GetScorePlayer3			result;

	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	public void Setup(GetScorePlayer3 player, int itemIndex)
	{
		if (!inited) {
			Awake();
		}

		result = player;

		if (result != null) {
			transform.localScale = this.targetScale;
			// itemIndex starts at 0, so index 0 shows place 1.
			rank.text = (itemIndex + 1).ToString();
			this.name.text = result.name;
			score.text = result.score.ToString();
			// An empty country code falls back to the default flag, and the flag texture is only
			// reassigned when its file name lacks the code.
			string country = string.IsNullOrEmpty(result.country_code) ? ConfigFile.defaultFlag : result.country_code;
			if (flag != null && (flag.File == null || !flag.File.Contains(country))) {
				flag.File = "flags/flag_" + country;
			}
		} else {
			// Only y goes to zero, so x and z keep their scale.
			transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
		}
	}
	//-----------------------------------------------
}
