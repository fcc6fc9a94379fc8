using UnityEngine;

/// <summary>
/// List row for one club member: place, name, experience, flag, avatar and chat status. The owner
/// ticks members for kicking; a member racing in an open room can be joined from the row.
/// </summary>
public class MemberItem : BetterListItem
{
	public UILabel						rank;
	public UILabel						name;
	public UILabel						xp;
	public UITextureDynamic				flag;
	public UITexture					avatar;
	public GameObject					online;
	public GameObject					offline;
	public GameObject					playButton;
	public UICheckbox					select;

	internal DriftClubMember			member;

	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	void OnEnable()
	{
		ChatManager.OnUserStatusChanged += OnUserStatusChanged;
	}
	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	void OnDisable()
	{
		ChatManager.OnUserStatusChanged -= OnUserStatusChanged;
	}
	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	public void Setup(DriftClubMember dm, int itemIndex)
	{
		if (!inited) {
			Awake();
		}

		member = dm;

		if (member != null) {
			transform.localScale = this.targetScale;
			rank.text = (itemIndex + 1).ToString();
			this.name.text = member.name;
			if (xp != null) {
				xp.text = member.xp.ToString();
			}
			if (select != null) {
				select.isChecked = member.selected;
			}
			SetFlag(string.IsNullOrEmpty(member.country) ? ConfigFile.defaultFlag : member.country);
			LoadAvatar();
			UpdateStatus();
		} else {
			// An empty row collapses to zero height, as ClubItem's.
			transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
		}
	}
	/// <summary>
	/// -----------------------------------------------
	/// Online (2) and playing (6) count as online; the play button shows while the member sits in
	/// an open race found in the room list.
	/// </summary>
	public void UpdateStatus()
	{
		if (member == null) {
			return;
		}
		member.status = ChatManager.Instance != null ? ChatManager.Instance.GetUserStatus(member.profileID) : 0;
		bool isOnline = member.status == 2 || member.status == 6;
		if (online != null) {
			online.SetActive(isOnline);
		}
		if (offline != null) {
			offline.SetActive(!isOnline);
		}
		if (playButton != null) {
			playButton.SetActive(member.room != null || member.webRoom != null);
		}
	}
	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	void OnUserStatusChanged(string user, int status)
	{
		if (member != null && member.profileID == user) {
			UpdateStatus();
		}
	}
	/// <summary>
	/// -----------------------------------------------
	/// The checkbox's message: the member is ticked for kicking or not.
	/// </summary>
	void OnActivate(bool isChecked)
	{
		if (member != null) {
			member.selected = isChecked;
		}
	}
	/// <summary>
	/// -----------------------------------------------
	/// Joins the race the member is in; MyClub.OnJoinedRoom takes it from there.
	/// </summary>
	void OnPlayClicked()
	{
		if (member == null || (member.room == null && member.webRoom == null)) {
			return;
		}
		string roomName = member.room != null ? member.room.name : member.webRoom.GameId;
		NetworkLobby.guiState = "Club";
		RoomJoiner.Join(roomName, string.Empty);
	}
	/// <summary>
	/// -----------------------------------------------
	/// The picture is downloaded once per member and kept on the member.
	/// </summary>
	void LoadAvatar()
	{
		if (member.image != null) {
			SetAvatar(member.image);
			return;
		}
		if (member.imageDownloading || member.imageDownloaded) {
			return;
		}
		member.imageDownloading = true;
		DriftClubMember asked = member;
		AvatarManager.GetAvatar(asked.profileID, (id, reply, texture) => {
			asked.imageDownloading = false;
			asked.imageDownloaded = true;
			asked.image = texture;
			if (this != null && member == asked) {
				SetAvatar(texture);
			}
		});
	}
	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	void SetAvatar(Texture2D texture)
	{
		if (avatar != null && texture != null) {
			Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
			mat.mainTexture = texture;
			avatar.material = mat;
		}
	}
	/// <summary>
	/// -----------------------------------------------
	/// </summary>
	void SetFlag(string country_code)
	{
		if (flag != null && !string.IsNullOrEmpty(country_code) && (flag.File == null || !flag.File.Contains(country_code))) {
			flag.File = "flags/flag_" + country_code;
		}
		if (member != null) {
			member.flagDownloaded = true;
		}
	}
	//-----------------------------------------------
}
