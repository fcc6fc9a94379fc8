/*
 * Plain data types for clubs, their members and events, plus reply shapes for the server calls.
 * ClubItem fills PlayerInfoReply from JSON with LitJson, and across these replies an empty error
 * field is read as success. The Copy methods differ in depth. DriftClub and DriftClubMember use
 * MemberwiseClone, so reference fields stay shared. DriftClubEvent is copied field by field with
 * its own cars list. DriftClubInfo copies its club and event but shares its member objects.
 */
using System.Collections.Generic;

//---------------------------------------------------
[System.Serializable]
public class DriftClubMember
{
	/// <summary>
	/// Identifies the member; GetMemberInfo collects these ids.
	/// </summary>
	public string					profileID;
	
	public int						clubID;
	public int						xp;
	public int						level;
	public int						days;
	public string					last_time;
	
	public string					updateTime;

	/// <summary>
	/// Both room fields are shared with the original by Copy rather than duplicated.
	/// </summary>
	public RoomInfo					room;
	public WebRoomInfo				webRoom;
	
	public string					name;
	public int						status;
	public UnityEngine.Texture2D			image;
	public string					country;
	/// <summary>
	/// The download flags start false; the image pair tracks whether the avatar is loading or done.
	/// </summary>
	public bool						flagDownloaded = false;
	public bool						imageDownloaded = false;
	public bool						imageDownloading = false;
	public bool						selected;
	//---------------------------------------------------
	public DriftClubMember()
	{
	}
	//-----------------------------------
	public DriftClubMember		Copy()
	{
		// MemberwiseClone already copies every field, so the three lines below only keep room,
		// webRoom and image pointing at the same objects.
		DriftClubMember	aClone = (DriftClubMember)this.MemberwiseClone();
		
		aClone.room = this.room;
		aClone.webRoom = this.webRoom;		
		
		aClone.image = this.image;
		
		return aClone;
	}
	//---------------------------------------------------
}
//---------------------------------------------------
public class DriftClubEvent
{
	public int						ID;
	public int						clubID;
	
	public string					creationTime;
	public string					updateTime;

	public DriftClubEventType		type;

	public string					title;
	public string					description;
	public string					imageUrl;
	
	public string					start;
	public string					end;
	
	public int						numberOfWinners;
	
	/// <summary>
	/// Copy gives the clone its own list of car strings, so adding to one event's list leaves the
	/// other unchanged.
	/// </summary>
	public List<string>						cars;
	public string					textPushNotification;
	//-----------------------------------
	public DriftClubEvent()
	{
	}
	//-----------------------------------
	public DriftClubEvent	Copy()
	{
		// Copied field by field; strings are immutable, so sharing them between copies is
		// harmless.
		DriftClubEvent	aClone = new DriftClubEvent();
		
		aClone.ID = this.ID;
		aClone.clubID = this.clubID;
		
		aClone.creationTime = this.creationTime;
		aClone.updateTime = this.updateTime;
		
		aClone.type = this.type;
		
		aClone.title = this.title;
		aClone.description = this.description;
		aClone.imageUrl = this.imageUrl;
		
		aClone.start = this.start;
		aClone.end = this.end;
		
		aClone.numberOfWinners = this.numberOfWinners;
		
		// A null cars list stays null in the clone.
		if (this.cars != null) {
			
			aClone.cars = new List<string>(this.cars);
		}
		
		aClone.textPushNotification = this.textPushNotification;
		
		return aClone;
	}
	//-----------------------------------
}
//---------------------------------------------------
public class DriftClubInfo
{
	/// <summary>
	/// Copy makes independent copies of the club and the event when they are present.
	/// </summary>
	public DriftClub				club_info;
	public DriftClubEvent			club_event;
	
	public List<DriftClubMember>		members;
	
	/// <summary>
	/// Copied as a plain value.
	/// </summary>
	public int						rank;
	//---------------------------------------------------
	public DriftClubInfo()
	{
	}
	//-----------------------------------
	public DriftClubInfo	Copy()
	{
		DriftClubInfo	aClone = new DriftClubInfo();

		if (this.club_info != null) {
			aClone.club_info = this.club_info.Copy();
		}
		
		if (this.club_event != null) {
			aClone.club_event = this.club_event.Copy();
		}
		
		if (this.members != null) {
			
			// The list is new, but it holds the same DriftClubMember objects, so editing a member
			// through the clone changes the original too.
			aClone.members = new List<DriftClubMember>(this.members);
		}
		
		aClone.rank = this.rank;
		
		return aClone;
	}
	//-----------------------------------
	public string[]		GetMemberInfo()
	{
		var	profileIDs = new List<string>();
		
		// members must be non-null, because foreach over a null list throws; ids keep list order
		// and duplicates.
		foreach (var member in members) {
			
			profileIDs.Add(member.profileID);
		}
		
		return profileIDs.ToArray();
	}
	//-----------------------------------	
}
//---------------------------------------------------
public class DriftClub2
{
	public DriftClub				club;
	public string					ownerName;
	public int						count;
	
	public bool						requestPending;
}
//---------------------------------------------------
public class DriftClub
{
	/// <summary>
	/// Strings start empty rather than null, so checks such as string.IsNullOrEmpty on country give
	/// the default result for an unset club.
	/// </summary>
	public string					creationTime = string.Empty;
	public string					updateTime = string.Empty;
	public string					updateTimeMemberInfo = string.Empty;
	public string					updateTimeMemberXP = string.Empty;
	
	public string					name = string.Empty;
	/// <summary>
	/// For private clubs this is the PIN that CreateClub shows to the owner and that ClubItem sends
	/// when joining without a prompt.
	/// </summary>
	public string					password = string.Empty;
	public string					ownerId = string.Empty;
	public string					ownerName = string.Empty;
	public string					title = string.Empty;
	public string					description = string.Empty;
	public string					country = string.Empty;
	
	public int						memberCount;
	public int						ID;
	
	public bool						isPublic;
	public bool						requestPending;
	public bool						active;
	
	public int						point;
	public int						popularity;
	/// <summary>
	/// -1 marks a club with no list position yet; ClubItem.Setup sets it, and its coroutines skip
	/// any index outside the manager list.
	/// </summary>
	public int						clubIndex = -1;
	
	public string					imageUrl;
	public UnityEngine.Texture2D				image;
	
	/// <summary>
	/// Set by ClubItem's coroutines; a failed image download ends with infoDownloaded true and
	/// infoDownloading false.
	/// </summary>
	public bool						infoDownloading;
	public bool						infoDownloaded;
	//---------------------------------------------------
	public DriftClub()
	{
		
	}
	//---------------------------------------------------
	public DriftClub		Copy()
	{
		// A shallow clone, so the copy shares the image texture with the original.
		DriftClub	aClone = (DriftClub)this.MemberwiseClone();
		
		aClone.image = this.image;
		
		return aClone;
	}
	//---------------------------------------------------
}
//---------------------------------------------------
public class CreateClubReply
{
	public DriftClubInfo		club;
	public string				error;
	//-----------------------------------
	public CreateClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class JoinClubReply
{
	public string				message;
	public string				error;
	//-----------------------------------
	public JoinClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class LeaveClubReply
{
	public string				message;
	public string				error;
	//-----------------------------------
	public LeaveClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class SearchClubReply
{
	public List<DriftClub2>		driftClubs;
	/// <summary>
	/// The refresh interval and last update time are kept as strings, as received.
	/// </summary>
	public string				refreshInterval;
	public string				lastUpdateTime;
	public string				error;
	//-----------------------------------
	public SearchClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class DriftClubMemberExtraInfo {
	public string userID;
	public int level;
	
	public DriftClubMemberExtraInfo () {
		
	}
}
//---------------------------------------------------
public class InfoClubReply
{
	/// <summary>
	/// Pairs member user ids with levels, alongside the joined and owned club data.
	/// </summary>
	public List<DriftClubMemberExtraInfo> club_join_extra;
	public DriftClubInfo		club_join;
	public DriftClubInfo		club_own;
	public string				error;
	public string				message;
	//-----------------------------------
	public InfoClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class EditClubReply
{
	public DriftClubInfo		club;
	/// <summary>
	/// Sent as a separate field beside the edited club data.
	/// </summary>
	public string				password;
	public string				error;
	//-----------------------------------
	public EditClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class DriftClubLockReply
{
	public string				error;
	//-----------------------------------
	public DriftClubLockReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class EventCreateReply
{
	public DriftClubEvent		club_event;
	public string				error;
	//-----------------------------------
	public EventCreateReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class EventUpgradeReply
{
	public DriftClubEvent		club_event;
	public string				error;
	//-----------------------------------
	public EventUpgradeReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class KickClubReply
{
	public string				message;
	public string				error;
	//-----------------------------------
	public KickClubReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class PlayerInfoReply
{
	public string				name;
	/// <summary>
	/// An empty avatar_url makes ClubItem skip the image download.
	/// </summary>
	public string				avatar_url;
	public string				country_code;
	public string				replay_thumbnail;
	public int				replay_hash;
	public int					replay_like;
	public string				error;
	//-----------------------------------
	public PlayerInfoReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
public class UserReportReply
{
	public string				message;
	public string				error;
	//-----------------------------------
	public UserReportReply()
	{
	}
}
//---------------------------------------------------
//---------------------------------------------------
public	class GetScorePlayer3
{
	public string			name;
	public int				score;
	public string			guid;
	public string			country_code;

	//-----------------------------------
	public	GetScorePlayer3()
	{
	}
}
//---------------------------------------------------
public	class GetScoreResult
{
	/// <summary>
	/// Each entry carries a name, score, guid and country code.
	/// </summary>
	public List<GetScorePlayer3>		scores;
	public string			error;
	//-----------------------------------
	public	GetScoreResult()
	{
	}
}
//---------------------------------------------------
public class DriftClubUpdateReply
{
	public string				eventImageTime;
	public string 				updateTime;
	/// <summary>
	/// Kept as a string like the other intervals and times.
	/// </summary>
	public string				refreshInterval;
	public string				error;
	//-----------------------------------
	public DriftClubUpdateReply()
	{
	}
	//-----------------------------------
}
//---------------------------------------------------
//---------------------------------------------------
public class ClubMemberNameReply
{
	public string				message;
	public string				error;
}
//---------------------------------------------------
//---------------------------------------------------
