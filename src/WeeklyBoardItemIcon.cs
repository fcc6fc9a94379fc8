/*
 * Fills one row of a weekly leaderboard with rank, score and name labels, a country flag texture
 * and an avatar picture. SetupMe fills the row from the local player's stored results and large
 * avatar. Setup fills it from a WeeklyPlayerRank and starts an image download through
 * DownloadManager. Each finished download reaches onDownloadDone, which applies the texture only
 * if CurrentProfileId still equals the id the download was tagged with. defaultFace and
 * defaultFlag are static, so they are loaded once and shared by every instance.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class WeeklyBoardItemIcon : MonoBehaviour
{
	public GameObject avatar;

	/// <summary>
	/// Id of the player the row currently shows. onDownloadDone compares it with a finished
	/// download's user data to decide whether the texture still belongs to this row.
	/// </summary>
	public string CurrentProfileId;

	public string facebookId;

	public GameObject fb;

	/// <summary>
	/// The avatar's texture component. fillAvatar creates it, and SetAvatar calls fillAvatar while
	/// this is still null.
	/// </summary>
	private UITexture uiTex;

	public UITexture flag;

	/// <summary>
	/// onDownloadUrlDone sets this to 32 before building the image URL, so the value set in the
	/// inspector is replaced there.
	/// </summary>
	public int imgsize = 100;

	/// <summary>
	/// Shared by all rows. fillFlag loads it on first need and reuses it after that.
	/// </summary>
	private static Texture2D defaultFlag;

	private static Texture2D defaultFace;

	private void Awake()
	{
	}

	private void Start()
	{
		// Start builds the default avatar and flag only when no earlier call has set them, so it
		// never overwrites what Setup or SetupMe assigned (they give the flag its own material first).
		if (this.uiTex == null)
		{
			this.fillAvatar();
		}
		if (this.flag == null)
		{
			this.fillFlag();
		}
		if (this.fb == null)
		{
			this.fb = utiles.findChildByName(base.gameObject, "fb", false);
		}
		if (this.fb != null)
		{
			this.fb.SetActive(false);
		}
	}

	public void SetupMe(LeaderBoardView2.LeaderboardType type)
	{
		this.CurrentProfileId = ConfigFile.UserId;
		UILabel uilabel = utiles.findChildByName<UILabel>(base.gameObject, "scoreLabel", false);
		uilabel.text = GetTimeEvent.last_score.ToString();
		uilabel = utiles.findChildByName<UILabel>(base.gameObject, "playerlabel", false);
		uilabel.text = PlayerPrefsWrapper.GetString("playerName", string.Empty);
		uilabel = utiles.findChildByName<UILabel>(base.gameObject, "idLabel", false);
		// The rank label shows "-" unless type is one of the three weekly kinds. Each of those
		// reads its last stored rank from GetTimeEvent.
		string rank = "-";
		if (type == LeaderBoardView2.LeaderboardType.WeeklyFriends)
		{
			rank = GetTimeEvent.last_friend_rank.ToString();
		}
		else if (type == LeaderBoardView2.LeaderboardType.WeeklyCountry)
		{
			rank = GetTimeEvent.last_country_rank.ToString();
		}
		else if (type == LeaderBoardView2.LeaderboardType.WeeklyOverall)
		{
			rank = GetTimeEvent.last_overall_rank.ToString();
		}
		uilabel.text = rank;
		// fillFlag gives the flag a new material of its own, so the country texture below is set
		// on this row's material.
		this.fillFlag();
		// When the stored country is empty, the code falls back to ConfigFile.defaultFlag, the
		// same value used when nothing is stored.
		string country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		if (!string.IsNullOrEmpty(country))
		{
			this.flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + country);
		}
		else
		{
			this.flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);
		}
		this.SetAvatar(AvatarManager.myAvatarLarge);
	}

	public void Setup(WeeklyPlayerRank weekly_rank)
	{
		// Only the first part of the user id is kept. This matches the id LoadMemberImage tags
		// downloads with, so the check in onDownloadDone can succeed.
		this.CurrentProfileId = utiles.GetFirstPartId(weekly_rank.userID);
		UILabel uilabel = utiles.findChildByName<UILabel>(base.gameObject, "scoreLabel", false);
		uilabel.text = weekly_rank.score.ToString();
		uilabel = utiles.findChildByName<UILabel>(base.gameObject, "playerlabel", false);
		uilabel.text = weekly_rank.name;
		uilabel = utiles.findChildByName<UILabel>(base.gameObject, "idLabel", false);
		uilabel.text = weekly_rank.rank.ToString();
		this.fillFlag();
		if (!string.IsNullOrEmpty(weekly_rank.country))
		{
			this.flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + weekly_rank.country);
		}
		else
		{
			this.flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);
		}
		// Passes the full userID. LoadMemberImage reduces it to its first part when tagging the
		// download.
		this.LoadMemberImage(weekly_rank.userID, weekly_rank.avatar);
	}

	/// <summary>
	/// With no avatar object assigned, this returns and leaves uiTex null. Otherwise it reuses or
	/// adds a UITexture, gives it a new unlit material and shows the default face.
	/// </summary>
	public void fillAvatar()
	{
		if (this.avatar == null)
		{
			return;
		}
		this.uiTex = this.avatar.GetComponent<UITexture>();
		if (this.uiTex == null)
		{
			this.uiTex = this.avatar.AddComponent<UITexture>();
		}
		Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
		this.uiTex.material = material;
		if (WeeklyBoardItemIcon.defaultFace == null)
		{
			WeeklyBoardItemIcon.defaultFace = Resources.Load<Texture2D>("theme1/HD/Profile");
		}
		this.uiTex.material.mainTexture = WeeklyBoardItemIcon.defaultFace;
	}

	public void fillFlag()
	{
		if (WeeklyBoardItemIcon.defaultFlag == null)
		{
			WeeklyBoardItemIcon.defaultFlag = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);
		}
		// Looks up the child named "flag" on every call, replacing any value set in the inspector,
		// then gives it a new material that carries the default flag texture.
		this.flag = utiles.findChildByName<UITexture>(base.transform, "flag", false);
		Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = WeeklyBoardItemIcon.defaultFlag;
		this.flag.material = material;
	}

	private void OnDestroy()
	{
	}

	private void OnSelectItem()
	{
	}

	private void OnUnSelectItem()
	{
	}

	/// <summary>
	/// Starts LoadMemberImageUrl, which asks the server for the player's avatar URL and then
	/// downloads that image.
	/// </summary>
	public void LoadAvatarFor(string profileId)
	{
		string firstPartId = utiles.GetFirstPartId(profileId);
		base.StartCoroutine(this.LoadMemberImageUrl(profileId));
	}

	private IEnumerator LoadMemberImageUrl(string profileId)
	{
		if (WeeklyBoardItemIcon.defaultFace == null)
		{
			WeeklyBoardItemIcon.defaultFace = Resources.Load<Texture2D>("theme1/HD/Profile");
		}
		// Posts the caller's id, the requested id and the bundle identifier. The reply is parsed
		// as a PlayerInfoReply.
		WWWForm form = new WWWForm();
		form.AddField("myID", ConfigFile.UserIDWithBundle);
		form.AddField("userID", profileId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
		yield return www;
		// Transport errors and errors reported inside the reply are only logged. The avatar then
		// keeps whatever it already showed.
		if (string.IsNullOrEmpty(www.error))
		{
			PlayerInfoReply reply = JsonMapper.ToObject<PlayerInfoReply>(www.text);
			if (!string.IsNullOrEmpty(reply.error))
			{
				Debug.LogError(GameConfig.bundleIdentifier + ": " + reply.error + "->" + profileId);
			}
			else
			{
				this.LoadMemberImage(profileId, reply.avatar_url);
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
		yield break;
	}

	private void onDownloadUrlDone(DownloadTask d)
	{
		string profileId = (string)d.userData;
		string firstPartId = utiles.GetFirstPartId(profileId);
		if (string.IsNullOrEmpty(d.error))
		{
			GoogleImage googleImage = JsonMapper.ToObject<GoogleImage>(d.text);
			this.imgsize = 32;
			// Example: a URL that contains "sz=50" becomes "sz=32" here. A URL without that text
			// is downloaded unchanged.
			googleImage.image.url = googleImage.image.url.Replace("sz=50", "sz=" + this.imgsize);
			DownloadManager.Download(googleImage.image.url, firstPartId, this.onDownloadDone);
		}
		else
		{
		}
	}

	private void onDownloadDone(DownloadTask d)
	{
		if (string.IsNullOrEmpty(d.error))
		{
			if (d.texture != null)
			{
				string requestedId = (string)d.userData;
				// The row may have been set up for another player before the download ended. When
				// the ids differ, the texture is dropped without a message.
				if (this.CurrentProfileId == requestedId)
				{
					this.SetAvatar(d.texture);
				}
				else
				{
				}
			}
			else
			{
				Debug.LogError("null texture");
			}
		}
		else
		{
			Debug.LogError(d.error);
		}
	}

	private void LoadMemberImage(string profileId, string image_url)
	{
		// With no URL, ids containing "G:" or "-" are skipped quietly and other ids only log.
		// Nothing is downloaded in either case.
		if (string.IsNullOrEmpty(image_url) && !profileId.Contains("G:") && !profileId.Contains("-"))
		{
			Debug.LogError("============================== Prepare to deprecate this ===============================");
		}
		else if (!string.IsNullOrEmpty(image_url))
		{
			string firstPartId = utiles.GetFirstPartId(profileId);
			DownloadManager.Download(image_url, firstPartId, this.onDownloadDone);
		}
	}

	/// <summary>
	/// A null texture is logged and the current picture stays. Otherwise the avatar texture is
	/// created if needed and its material's main texture is replaced.
	/// </summary>
	public void SetAvatar(Texture2D texture)
	{
		if (texture != null)
		{
			if (this.uiTex == null)
			{
				this.fillAvatar();
			}
			this.uiTex.material.mainTexture = texture;
		}
		else
		{
			Debug.LogError("????");
		}
	}

	/// <summary>
	/// The fb icon is shown only for a player whose facebookId appears in FacebookManager's friend
	/// list. Start hides it first.
	/// </summary>
	public void SetFBIcon()
	{
		if (this.fb != null)
		{
			this.fb.SetActive(this.isFBFriend());
		}
	}

	private bool isFBFriend()
	{
		return !string.IsNullOrEmpty(this.facebookId) && FacebookManager.Instance != null && FacebookManager.Instance.FacebookFriends.Exists((FacebookFriend x) => x.FBId.Equals(this.facebookId));
	}
}
