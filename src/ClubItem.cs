/*
 * Fills one row of a club list from a DriftClub: rank, name, leader, member count and country
 * flag, or collapses the row to zero height when given no club. Setup must run before the join
 * handlers, because OnJoinClicked and OnPasswordSubmit read the club it stores. A join click
 * either opens a password prompt or joins at once through DriftClubManager with the club's stored
 * password. The two coroutines chain: the first fetches the owner's player info, and the second
 * downloads the avatar image. They write the texture and download flags to both the given club and
 * the entry at the same index in DriftClubManager's available-clubs list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClubItem : BetterListItem
{

	public UILabel						rank;
	public UILabel						name;
	public UITextureDynamic				flag;
	public UILabel						leader;
	public UILabel						members;
	
	/// <summary>
	/// Set by Setup; null means the row is collapsed, and the join handlers dereference it without
	/// a check.
	/// </summary>
	internal DriftClub					club;
	
	//---------------------------------------------------
	private string						defaultFlag = ConfigFile.defaultFlag;
	/// <summary>
	/// Static, so every row shares one texture, loaded by whichever row's Awake runs first while it
	/// is still null.
	/// </summary>
	private static Texture2D			defaultImage;

	private GuiManager 					gui;
	//---------------------------------------------------
	
	//---------------------------------------------------
	private void Awake() {
		
		base.Awake();
		
		if (defaultImage == null) {
			defaultImage = Resources.Load<Texture2D>("theme1/HD/flags/flag_DD");			
		}
	}	
	//-----------------------------------------------
	public void			Setup(DriftClub 				dc,
							  int 					itemIndex
							  ) {

		// When the base item is not yet inited, Awake is run by hand so the base setup and the
		// shared texture are in place before the row is filled.
		if (!inited) {
			
			Awake();
		}
		
		club = dc;
		
		if (club != null) {
			
			// The club carries its own list position. Rank shows it one-based, so itemIndex 0
			// displays "1", and the coroutines use it to find the matching manager entry.
			club.clubIndex = itemIndex;
			
			transform.localScale = this.targetScale;
			this.name.text = club.name;
			
			rank.text = (club.clubIndex + 1).ToString();
			leader.text = club.ownerName;
			// Count is shown over a fixed cap, so 5 members reads "5/12".
			members.text = club.memberCount + "/12";

			// An empty country falls back to the flag named in the config.
			if (string.IsNullOrEmpty(dc.country))
			{
				SetFlag(this.defaultFlag);
			}
			else
			{
				SetFlag(dc.country);
			}
		} else {
			
			// Only the y scale goes to 0, which hides the row while keeping its x and z scale.
			transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
		}
	}
	//-----------------------------------------------
	private void OnJoinClicked()
	{		
		
		// On this one bundle identifier the owner is always prompted, even for a public club.
		if(club.ownerId == ConfigFile.UserId && GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			if(gui == null)
			    gui = GameObject.FindObjectOfType(typeof(GuiManager)) as GuiManager;
			GameObject go = GuiManager.ShowEnterPasswordMessage(gameObject);
			GuiManager.PushGui(go, "(DriftClub)");
		}
		else if(!club.isPublic && club.ownerId != ConfigFile.UserId)
		{
			if(gui == null)
			    gui = GameObject.FindObjectOfType(typeof(GuiManager)) as GuiManager;
			GameObject go = GuiManager.ShowEnterPasswordMessage(gameObject);
			GuiManager.PushGui(go, "(DriftClub)");
		}
		else
		{
			// Public clubs, and the owner's own club on other bundles, join with the club's own
			// password, which the list gives to the club's owner only.
			var password = string.IsNullOrEmpty(club.password)? string.Empty: club.password;
			OnPasswordSubmit(password);			
		}
	}
	//-----------------------------------------------
	private void	OnPasswordSubmit(string password)
	{
		// Joining is skipped when no manager exists; both callbacks are passed as null.
		if (DriftClubManager.instance != null)
		{
			DriftClubManager.instance.JoinClub(club.name, password, null, null);
		}
	}
	//-----------------------------------------------
	private void	OnPasswordCancel(string password)
	{
	}
	//-----------------------------------------------
	private IEnumerator		LoadClubImageUrl(DriftClub _club)
	{
		// The default clubIndex of -1, or an index past the manager list, exits before any request
		// is made.
		if (_club.clubIndex < 0 || _club.clubIndex >= DriftClubManager.instance.availableDriftClubs.Count) {
			yield break;
		}
		
		// The flag is set on both objects because the passed club and the list entry may be
		// separate instances.
		_club.infoDownloading = true;
		DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloading = true;
		
		WWWForm form = new WWWForm();		
		form.AddField("myID", ConfigFile.UserIDWithBundle);
		form.AddField("userID", _club.ownerId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW		www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);			
		
		yield return www;
		
		// A transport error and an error field in the JSON reply are both only logged; the image
		// step starts only when neither is set.
		if (string.IsNullOrEmpty(www.error)) {
			
			PlayerInfoReply		reply = LitJson.JsonMapper.ToObject<PlayerInfoReply>(www.text);
			
			if (string.IsNullOrEmpty(reply.error)) {
				
				StartCoroutine(LoadClubImage(_club, reply.avatar_url, reply.country_code));
				
			} else {
				
				Debug.LogError(reply.error);
			}
			
		} else {
			
			Debug.LogError(www.error);
		}
	}
	//-----------------------------------------------
	private IEnumerator		LoadClubImage(DriftClub _club, string image_url, string country)
	{
		// An empty avatar URL logs and returns before any download.
		if (string.IsNullOrEmpty(image_url)) {
			
			Debug.LogError("============================== Prepare to deprecate this ===============================");
			
			yield break;
		}
		
		WWW		www = RequestManager.Get(image_url);			
		
		yield return www;
		
		if (string.IsNullOrEmpty(www.error)) {
			
			// The list entry is updated only if the index is still inside the list, which may have
			// changed during the download.
			_club.image = www.texture;
			_club.infoDownloaded = true;
			
			if (_club.clubIndex >= 0 && _club.clubIndex < DriftClubManager.instance.availableDriftClubs.Count) {
				
				DriftClubManager.instance.availableDriftClubs[_club.clubIndex].image = www.texture;
				DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloaded = true;
			}
		} else {
			
			// A failed download still marks the club as downloaded, just with no image.
			if (_club.clubIndex >= 0 && _club.clubIndex < DriftClubManager.instance.availableDriftClubs.Count) {
				
				DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloading = false;
				DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloaded = true;
			}
			
			_club.infoDownloading = false;
			_club.infoDownloaded = true;
		}
	}
	//-----------------------------------------------
	private void	SetFlag(string country_code)
	{
		// The flag is reloaded only when its current file path does not already contain the code;
		// with "flags/flag_US" loaded, "US" changes nothing.
		if (!(string.IsNullOrEmpty(country_code)) && !(flag.File.Contains(country_code)))
			flag.File = "flags/flag_" + country_code;
	}
	//-----------------------------------------------
}
