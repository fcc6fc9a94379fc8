/*
 * Polls the information server for the number of unread support replies and shows a badge with
 * that count when it is not zero. Update adds frame time to a timer. Once it passes updateInterval
 * and no request is running, it starts checkForNewSupport by name. The reply sets both the count
 * and the next interval, and the coroutine resets the timer and the busy flag when it ends. While
 * a SupportChatView instance exists, the badge is hidden, any running check is stopped and polling
 * pauses.
 */
using UnityEngine;
using System.Collections;

public class SupportChatChecker : MonoBehaviour
{

    public UILabel chatCountLabel;
    public GameObject guiObject;

    public float updateInterval = 5;
    public float updateTimer = 0;
    public int unreadCount;

    public string DownLoadedText;

    SupportChatView suportViewer;
    void Awake()
    {
        // Starting at the full interval makes the first check begin on the first frame the timer
        // goes past it.
        updateTimer = updateInterval;
        if (guiObject == null)
        {
            // Without an assigned object the first child is used, so at least one child must
            // exist.
            guiObject = transform.GetChild(0).gameObject;
        }
        guiObject.SetActive(false);
    }

    void Start()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void DoSend()
    {
    }

    /// <summary>
    /// True while a request runs; it keeps Update from starting a second one.
    /// </summary>
    bool downloadingNews = false;

    /// <summary>
    /// Filled from the reply JSON by field name; NextUpdate is used as the next poll interval in
    /// seconds.
    /// </summary>
    private class UnreadReply
    {
        public string Error;
        public int Unread;
        public int NextUpdate;
    }

    private IEnumerator checkForNewSupport()
    {
        WWWForm form = new WWWForm();

        string playerName = PlayerPrefsWrapper.GetString("playerName", "NoName!!");
        string userId = ConfigFile.UserId;
        form.AddField("userID", userId);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        var www = RequestManager.Get(ConfigFile.InformationServer + "UnreadSupport", form);
        yield return www;
        // A transport error is only logged, and an empty body hides the badge; both still fall
        // through to the timer reset below.
        if (www != null && www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("support error " + www.error);
            }
            else if (string.IsNullOrEmpty(www.text))
            {
                guiObject.SetActive(false);
            }
            else
            {
                DownLoadedText = www.text;
                UnreadReply reply = null;
                try
                {
                    reply = LitJson.JsonMapper.ToObject<UnreadReply>(DownLoadedText);
                }
                catch (LitJson.JsonException)
                {
                }
                // A reply that is no support JSON is logged, and polling goes on after a full interval.
                if (reply == null)
                {
                    Debug.LogError("support error Unexpected answer from server!");
                    downloadingNews = false;
                    updateTimer = 0;
                    yield break;
                }
                // For example, a NextUpdate of 30 makes the next check start a little over 30
                // seconds of frame time later.
                updateInterval = reply.NextUpdate;
                unreadCount = reply.Unread;
                chatCountLabel.text = unreadCount + string.Empty;
                guiObject.SetActive(unreadCount != 0);
            }
            www = null;
        }      
        // Clearing the flag and timer lets Update count a fresh interval.
        downloadingNews = false;
        updateTimer = 0;
    }

    public void Update()
    {
        if (SupportChatView.instance)
        {
            if (suportViewer == null)
            {
                suportViewer = SupportChatView.instance;
                guiObject.SetActive(false);
                // Stopping by name works because the coroutine was started by name. The flag is
                // cleared by hand since the coroutine will not reach its end.
                StopCoroutine("checkForNewSupport");
                downloadingNews = false;
            }
            return;
        }
        if (!downloadingNews)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > updateInterval)
            {
                downloadingNews = true;
                StartCoroutine("checkForNewSupport");
            }
        }
    }
}
