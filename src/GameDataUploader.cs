/*
 * Sends the locally logged action file to the server and applies the reply. The Start coroutine of
 * GameDataUploader waits until Profile has no queued actions, no other upload and no write in
 * progress. It then claims the upload flag, closes the log and reads the whole Guid-named data
 * file into memory. It posts that file, together with the user credentials, as form data. A
 * transport error reports failure and saves the profile; otherwise the file is deleted, the first
 * reply line is parsed into PostGameDataReturn and applied through GameData.Current.SetData, and
 * success is reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Reply of the game data post. LitJson fills these fields by matching JSON keys to field names, so
/// renaming a field stops it from being filled.
/// </summary>
public class PostGameDataReturn
{
	public int score;
	public int day_score;
	public int week_score;
	public int month_score;
	public int easy_score;
	public int hard_score;
	public int medium_score;
	public int multi_score ;
	public int competition_score;
	public Achivements achivements;
	public bool need_avatar;
	
	public int gold_medals;
	public int silver_medals;
	public int bronze_medals;
	
	public int ad_video_watched_max;
	
	public int rank;
	
	public int fuel;
	
	public int level;
	public int level_xp;
	
	public int coin_ads_count;
	public string Error;
}

/// <summary>
/// Counter set nested in the reply, also filled by field name; the two dictionaries start empty,
/// while items starts null unless the JSON supplies it.
/// </summary>
public class Achivements
{
	public int coins;
	public int gems;
	
	public int football_win;
	public int football_lose;
	public int football_draw;
	public int football_complete_game;
	
	public int football_highest_score;
	public int football_hot_trick;
	public int football_save_goal;
	public int football_shame_goal;
	public int football_pool_shot_goal;
	public int football_overtime_goal;
	public int football_long_goal;
	public int football_extra_time_added;
	public int football_goal_count;
	
	public int football_score;
	
	public bool done_goal;
	public int goal_count;
	
	public int easy_cones;
	public int medium_cones;
	public int hard_cones;
	public int multi_cones;
	
	public int fire_drift_solo;
	public int fire_drift_multi;
	public int fire_drift_multi_5;
	
	public int _360_1;
	public int _360_10;
	public int _360_20;
	public int _360_50;

	public int wheelie_v1;
	
	public double wheelie;

	public double football_wall_walk;

	public int wheelie_1;
	public int wheelie_2;
	public int wheelie_3;
	public int wheelie_4;
	
	public int wheelie_front;
	public int wheelie_rear;
	public int wheelie_side;
	
	public int one_tyres_burst;
	public int two_tyres_burst;
	public int four_tyres_burst;
	
	public int airport_burst_1;
	public int airport_burst_5;
	public int airport_burst_20;
	public int airport_burst_200;
	
	public Dictionary<String, int> car_ad_video_watched = new Dictionary<string, int>();
	
	public int video_recorded;
	public int credit_visit;
	
	public int nos_used;

	public double dune;
	public int smoke_used;
	public int effect_used;
	
	public int ad_video_watched;
	public int ad_video_watched_v1;
	
	public int profile_page_visited;
	
	public int application_started;
	
	public bool failed;
	
	public int snowman_hit;
	public int snowman_hat_off;

	public int dune_5_seconds;
	public int dune_4_seconds;
	public int dune_3_seconds;
	public int dune_2_seconds;
	public int dune_1_seconds;

	public int falcon_sits_on_car_hood;
	public int tiger_hits;

	public double race;
	public double race2;

	public double air_time_best;
	public double air_time_total;

	public double online_nos_time_total;
	public double online_nos_time_max;
	public double online_jump_time_total;
	public double online_jump_time_max;
	
	public double online_wallwalk;
	
	public int online_game_count;
	public int online_day_count;
	public int online_night_count;
	public int online_win;
	public int save_decal;
	public int fly_save_count;
	public int fly_kick_count;
	public int lone_ranger_count;
	
	public int free_goal_max;
	public int online_goal;
	public int online_goal_max;
	
	public Dictionary<String, int> share_clicked = new Dictionary<string, int>();
	public int supply_used;
	
	public int moga_play;

    public bool done_wheeldeal;
    public bool done_TigerHits;
    public bool done_FalconSitsOnCarHood;
    public bool done_HatsOff;
    public bool done_SnowManBursted;
    public bool done_BulbBurstSingle;
    public bool done_BlownTire;
    public bool done_RecordVideo;
    public bool done_Doughnut;
    public bool done_Wheelie;
    public bool done_SideWheel;
	
	public Dictionary<string, int> items;
	public SessionAchivements session;
	
	public string userID = string.Empty;
	
}

public class SessionAchivements
{
}


public class GameDataUploader : MonoBehaviour
{
	/// <summary>
	/// Callbacks invoked once the upload ends; both must be assigned before the coroutine reaches a
	/// result, because they are called without a null check.
	/// </summary>
	public Action OnSucceed;
	public Action OnFailed;
	public GameData Profile;
	
	/// <summary>
	/// Runs automatically as Unity's Start, so the upload begins as soon as this component is
	/// active; Profile must be set before then.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.2f);
		
		// The worker writes first what was queued before the upload, so the log read below holds it.
		while (Profile.ActionsToWrite)
			yield return new WaitForSeconds(0.1f);
		
		// Polls once a second while another uploader holds the flag.
		while (Profile.Uploading)
			yield return new WaitForSeconds(1);
		
		// No yield separates the check above from this assignment, so two uploaders running on the
		// main thread cannot both get past it.
		Profile.Uploading = true;
		while (Profile.Writing)
			yield return new WaitForSeconds(0.1f);

		Profile.FlushAndClose();
		// Stores the net coin count, for example 500 coins with 120 consumed gives 380.
		Profile.CoinsAtUpload = PlayerPrefsWrapper.GetInt("Coins") - PlayerPrefsWrapper.GetInt("ConsumedCoins");
		
		
		string url = ConfigFile.SERVER_URL + "PostGameData";

		byte[] data = null;
		
		BinaryReader reader = null;
		FileStream file = null;
		
		try {
			// FileMode.Open throws if the data file is missing, which lands in the catch below and
			// fails the upload.
			file = new FileStream(Application.persistentDataPath + "/" + Profile.Guid + ".data", FileMode.Open);
			Profile.FileSize = file.Length;
			// An empty file leaves data null; the form then has no actions field, but the request
			// is still sent.
			if (Profile.FileSize==0)
			{
				data = null;
				Debug.Log("Uploading empty data");
			}
			else
			{
				reader = new BinaryReader(file);
				data = reader.ReadBytes((int)file.Length);
			}
			
		} catch (Exception e) {
			Debug.LogException(e);
			OnFailed();
			// Unity's Destroy takes effect at the end of the frame, so the cleanup below still
			// runs.
			Destroy(this.gameObject);
			
			// Closing the BinaryReader also closes the FileStream under it, so only one of the two
			// needs closing.
			if (reader != null)
				reader.Close();
			else if (file != null)
				file.Close();
			yield break;
		}
		
		try {
			if (reader != null)
				reader.Close();
			else if (file != null)
				file.Close();
		} catch (Exception e) {
			Debug.LogException(e);
		}
		
		WWWForm form = new WWWForm();
		
		try {
			form.AddField("user", ConfigFile.UserId);
			form.AddField("accessToken", ConfigFile.UserToken);
			
			string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
			
			form.AddField("userName", playerName);
			
			string guid = PlayerPrefsWrapper.GetString("GUI", string.Empty);
			
			form.AddField("guid", guid);
			form.AddField("version", 20);
			form.AddField("bundle", GameConfig.bundleIdentifier);
			
			// The binary field is added only when there is something to send.
			if (data!=null)
				form.AddBinaryData("actions", data);
		} catch (Exception e) {
			Debug.LogException(e);
		}
		
		var www = RequestManager.Get(url, form);
		yield return www;
		// On a transport error the data file is left on disk and the profile is saved.
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
			OnFailed();
			Destroy(this.gameObject);
			GameData.Current.SaveProfile();
			yield break;
		} else {
			try {
				// The delete happens before the reply is parsed, so the local file is gone even if
				// parsing fails or Error is set below.
				System.IO.File.Delete(Application.persistentDataPath + "/" + Profile.Guid + ".data");
			} catch (Exception e) {
				Debug.LogException(e);
			}
			
			PostGameDataReturn postReply = null;
			try
			{
				// Only the text before the first newline is treated as JSON; anything after it is
				// ignored.
				postReply = JsonMapper.ToObject<PostGameDataReturn>(www.text.Split('\n')[0]);
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				OnFailed();
				Destroy(this.gameObject);
				GameData.Current.SaveProfile();
				yield break;
			}
			
			// A server-side Error is only logged, and the flow still continues to count the upload
			// and call OnSucceed.
			if (string.IsNullOrEmpty(postReply.Error))
			{
				Debug.Log("Upload data succeed");
				GameData.Current.SetData(postReply);
			}
			else{
				Debug.LogError(" postReply.Error ============ " + postReply.Error);
			}
			
			// Adds the raw bytes sent, for example 2048 for a 2048-byte file; an empty upload adds
			// nothing.
			if (data!=null)
				Profile.TotalUploaded+=data.Length; 
			
			OnSucceed();
			Destroy(this.gameObject);
			
			Debug.Log("Uploading Data Succeed");
			
			// The score is posted only when the Facebook SDK reports a login and the manager
			// instance exists.
			if(FB.IsLoggedIn && FacebookManager.Instance != null) {
				FacebookManager.Instance.PostScore(null);
			}
		}
	}
	
	/// <summary>
	/// Posts the local user's avatar; it stops early when the user is not authenticated or has no
	/// image.
	/// </summary>
	private IEnumerator uploadImage()
	{
		if (!Social.localUser.authenticated)
			yield break;
		
		if (Social.localUser.image == null)
			yield break;
		
		string url = ConfigFile.SERVER_URL + "post_avatar.jsp";

		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		Debug.Log("GAMEDATAUPLOADER : POSTING AVATAR");
		
		// The image is attached only when both sides exceed 76 pixels, so a 76 by 128 image is
		// skipped, yet the form is still posted without it.
		if (Social.localUser.image != null && Social.localUser.image.width > 76 && Social.localUser.image.height > 76)
		{
			Debug.Log("Posting avatar : width = " + Social.localUser.image.width + " height = " + Social.localUser.image.height);
			form.AddBinaryData ("image", Social.localUser.image.EncodeToJPG());
		}
		else
		{
			Debug.Log("Posting avatar : NOT UPLOADING EITHER IMAGE IS NULL OR LESS THAN 76");
		}
		
		var www = RequestManager.Get(url, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
		} else {
			// As with the data upload, only the first reply line is parsed; an error is logged and
			// nothing else changes.
			var reply = JsonMapper.ToObject<UploadAvaterReturn>(www.text.Split('\n')[0]);
			if (!string.IsNullOrEmpty(reply.Error))
			{
				Debug.LogError(reply.Error);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Shape of the avatar post reply, filled by field name.
	/// </summary>
	private class UploadAvaterReturn
	{
		public String Message;
		public String Error;
	}
}
