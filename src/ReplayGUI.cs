/*
 * Overlay shown during a goal replay. A countdown runs from the replay length, and the last
 * scorer's name and avatar are shown. The save button appends the current replay snapshot to the
 * stored replays. The skip button records a skip time locally or, in multiplayer, sends it to all
 * clients by RPC. Skipping does nothing in a full replay.
 */
using UnityEngine;

public class ReplayGUI : MonoBehaviour 
{

    public UILabel timerLable, playerLable;
    public UITexture playerImage;
    public GameObject saveButton, skipButton;

    float period = 10f;
	internal int skipReplayTime;
	void Awake () 
	{
     
        skipButton.SetActive(false);
		// int.MaxValue stands until a skip is requested.
		skipReplayTime = int.MaxValue;
		replaySession=GetComponent<GameSession>();
        instance = this;

    }

    int lastPeriod=10;
    GameSession replaySession;
    GameSession session;
    internal static ReplayGUI instance;
	// Use this for initialization
	void Start ()
    {
        session = GameSession.Instance;
        // The countdown spans the time before and after the goal plus one second: 3 before and 2
        // after gives 6.
        period = GameSession.Instance.replayTimeBeforeGoal + GameSession.Instance.replayTimeAfterGoal + 1f;
        // -1 matches no whole second, so the first Update always writes the label.
        lastPeriod = -1;
        // With no recorded scorer the name is cleared and the default avatar is shown.
        if (session.lastGoaler == null )
        {
            if (playerLable)
            {
                playerLable.text = string.Empty;
            }

            if (playerImage && playerImage.material)
            {
                playerImage.material.mainTexture = AvatarManager.Instance.defaultAvatar;
            }
            return;
        }

        if (playerLable)
			playerLable.text = GameSession.Instance.lastGoaler.name;

        if (session.lastGoaler.isAI)
        {
            if (playerImage && playerImage.material)
            {
                playerImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/ai");
            }
        }
        else if (session.lastGoaler.profileId == ConfigFile.UserId)
        {
            playerImage.material.mainTexture = AvatarManager.myAvatarLarge;
        }
        else
        {
            // Other players' avatars come from a download task keyed by the first part of the
            // profile id, falling back to the default avatar.
            DownloadTask task = DownloadManager.GetByUserId(utiles.GetFirstPartId(session.lastGoaler.profileId));
            if (task != null)
            {
                playerImage.material.mainTexture = task.texture;
            }
            else if (AvatarManager.Instance != null)
            {
                playerImage.material.mainTexture = AvatarManager.Instance.defaultAvatar;
            }
        }
    }

    void Update()
    {
        period -= Time.deltaTime;
        int seconds = (int)period;
       
        // The label changes only when the whole second changes and stops at 0: period 5.7 shows
        // "05", and negative values are never shown.
        if (seconds != lastPeriod && seconds >= 0)
        {
            lastPeriod = seconds;

            timerLable.text = seconds < 10 ? "0" + seconds : seconds.ToString();
        }
    }

    /// <summary>
    /// Keeps the replay being shown with the saved replays ("replies" preference).
    /// </summary>
    void onSaveReplayClicked()
    {
        System.Collections.Generic.List<GameSessionData> saved = ReplayManager.GetReplaies();
        saved.Add(ReplayManager.Instance.CurrentReplaySnap);
        ReplayManager.SetReplaies(saved);
        // Hiding the button keeps this overlay from appending the same snapshot twice.
        saveButton.SetActive(false);
    }

    void onSkipReplayClicked()
    {
        Debug.LogError(" -------- Skip replay clicked ---------- ");
        if (GameManager.IsFullReplay)
        {
            return;
        }

        // Outside multiplayer the skip time is stored locally; in multiplayer every client
        // receives the sender's time through skipReplayRPC.
        if (session.gameType != GameSession.GameType.Multiplayer)
        {
            skipReplayTime = PhotonNetwork.TimeInMilliSeconds;
        }
        else
        {

            session.photonView.RPC("skipReplayRPC", PhotonTargets.All, PhotonNetwork.TimeInMilliSeconds);
        }
    }
}
