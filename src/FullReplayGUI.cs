/*
 * Drives the replay player panel. Each speed button stores its speed in selectedSpeed and writes
 * it into GameSession.speed, where 0 means paused. Play and Pause swap the visible play and pause
 * buttons, and Play, like open, restores the last chosen speed. Update moves the slider to follow
 * the session's CurrentTime, and moving the slider seeks through GameManager. The static instance
 * is set in Awake, and the static allowLike outlives any single panel.
 */
using UnityEngine;

public class FullReplayGUI : MonoBehaviour 
{
    public GameObject controls, playButton, pauseButton,
        forward1, forward2, forward3, backward1, backward2, backward3;
    public UISlider slider;
    public GameObject likeButton;
    GameObject  selectedButton ;
    /// <summary>
    /// Remembered separately from session.speed so that Play and open can restore the last chosen
    /// speed after Pause has set session.speed to 0; it starts at normal forward speed.
    /// </summary>
    float selectedSpeed = 1f;
    GameSession session;
    internal static FullReplayGUI instance;
    /// <summary>
    /// Static, so once Like clears it, Refresh keeps the like button hidden for the rest of the
    /// run, even on panels created later.
    /// </summary>
    internal static bool allowLike = true;
    void Awake ()
    {
        instance = this;
    }
	// Use this for initialization
	void Start ()
    {
        session = GameSession.Instance;
        Refresh();
    }

    /// <summary>
    /// Hides the like button when the replay has no user id, when it belongs to the local user, or
    /// after a like has been sent. It never shows the button again.
    /// </summary>
    internal void Refresh()
    {
        if (session == null)
        {
            session = GameSession.Instance;
        }
        if (string.IsNullOrEmpty(session.userId) || session.userId == ConfigFile.UserId || !allowLike)
        {
            likeButton.SetActive(false);
        }
    }
	void OnDestroy()
	{
	}
    void BackPlay()
    {
        
        // A speed of 0 means paused, so choosing a speed also resumes playback and the pause
        // button must replace the play button.
        if (session.speed == 0 )
        {
            pauseButton.SetActive(true);
           playButton.SetActive(false);
        }
        selectedButton = backward1;
        // Negative speeds play backward; -0.2 is the slow step, -1 normal and -2 double.
        selectedSpeed = -0.2f;
        session.speed = selectedSpeed;
    }

    void BackPlay2()
    {
        if (session.speed == 0)
        {
            pauseButton.SetActive(true);
            playButton.SetActive(false);
        }
        selectedButton = backward2;
        selectedSpeed = -1f;
        session.speed = selectedSpeed;
    }

    void BackPlay3()
    {
        if (session.speed == 0 )
        {
            pauseButton.SetActive(true);
           playButton.SetActive(false);
        }
        selectedButton = backward3;
        selectedSpeed = -2f;
        session.speed = selectedSpeed;
    }

    void Play()
    {
        session.speed = selectedSpeed;
        pauseButton.SetActive(true);
       playButton.SetActive(false);
    }

    void Pause()
    {
        session.speed = 0f;
        pauseButton.SetActive(false);
        playButton.SetActive(true);
    }

    void ForwardPlay()
    {
        if (session.speed == 0)
        {
            pauseButton.SetActive(true);
            playButton.SetActive(false);
        }
        selectedButton = forward1;
        selectedSpeed = 0.2f;
        session.speed = selectedSpeed;
    }

    void ForwardPlay2()
    {
        if (session.speed == 0 )
        {
            pauseButton.SetActive(true);
            playButton.SetActive(false);
        }
        selectedButton = forward2;
        selectedSpeed = 1f;
        session.speed = selectedSpeed;
    }

    void ForwardPlay3()
    {
        if (session.speed == 0)
        {
            pauseButton.SetActive(true);
            playButton.SetActive(false);
        }
        selectedButton = forward3;
        selectedSpeed = 2f;
        session.speed = selectedSpeed;
    }
   
    /// <summary>
    /// Sends the like and forces an immediate upload, then blocks further likes through the static
    /// flag.
    /// </summary>
    void Like()
    {
        GameData.LikeReplay(session.userId, session.bundleId, session.crc);
        likeButton.SetActive(false);
        GameData.ForceUpload();
        allowLike = false;
    }


    /// <summary>
    /// state true shows the "icon_d" child and hides "icon"; state false does the reverse.
    /// </summary>
    void toggle(GameObject obj, bool state)
    {
        utiles.findChildByName(obj, "icon", false).SetActive(!state);
        utiles.findChildByName(obj, "icon_d", false).SetActive(state);
    }


    void OnSliderChange(float val)
    {
        if (session == null)
        {
            return;
        }
        // A replay end time of zero or less would make every seek land at 0, so seeking is skipped
        // until the end time is known.
        if (GameManager.lastTime <= 0f)
        {
            return;
        }
        // The slider value from 0 to 1 is scaled by the replay's end time. Example: 0.5 with an
        // end at 120 seeks to 60.
        float seekTime = val * GameManager.lastTime;

        GameManager.Seek(seekTime);
    }

    internal void open()
    {
        controls.SetActive(true);
        // Reopening resumes at the speed chosen before close, while close always leaves the
        // session at normal speed 1.
        session.speed = selectedSpeed;
    }
    internal void close()
    {

        controls.SetActive(false);
        session.speed = 1f;
    }
    void Update()
    {
        if (session == null)
        {
            return;
        }
        // Guards the division below against a zero end time.
        if (GameManager.lastTime <= 0f)
        {
            return;
        }
        // The slider tracks CurrentTime as a fraction of the replay's end time.
        slider.Set(session.CurrentTime / GameManager.lastTime, false, false);
    }


}
