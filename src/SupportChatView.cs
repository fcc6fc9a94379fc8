/*
 * A support chat window that polls the information server's "PostSupport" endpoint on a timer.
 * Each request sends the player's id, name and email, how many real messages are held, and any
 * typed message waiting to go out. Replies append messages, or clear the list first when Reset is
 * set. Every message is stored after one null padding slot per extra text line, so a long message
 * fills as many slots as it has lines. A fixed pool of rowsCount + 2 icons is recycled: Drag moves
 * the container by whole cells, shifts index and rotates the pool, then updateMessagesList assigns
 * slots and positions. Awake publishes the static instance that SupportChatChecker watches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupportChatView : MonoBehaviour
{
    public static SupportChatView instance;

    private GuiManager gui;

    /// <summary>
    /// Total slots in supportMessages, padding included; set by DoFilling.
    /// </summary>
    public int count = 100;
    public int rowsCount = 5;
    /// <summary>
    /// First visible slot; Drag keeps it within 0 to count - rowsCount whenever count exceeds
    /// rowsCount.
    /// </summary>
    public int index = 0;

    public float updateInterval = 5;
    public float updateTimer = 0;

    public string DownLoadedText;
    public UIInputDynamic userInput;
    public GameObject iconPrefab;
    public Vector3 cellSize;
    public List<SupportChatIcon> children = new List<SupportChatIcon>();

    public Vector2 uiScale = Vector2.one;

    public List<SupportMessage> supportMessages = new List<SupportMessage>();
    /// <summary>
    /// Number of non-null slots, that is, real messages; sent as "from" in each request.
    /// </summary>
    public int realCount = 0;

    void Awake()
    {
        instance = this;
        // Starting at the full interval makes the first request go out on the first frame past it.
        updateTimer = updateInterval;
        StartCoroutine(NetworkLobby.getServerTime());
    }

    public bool selectedIsNull = false;
    void Start()
    {
        // Existing icons are destroyed and rowsCount + 2 fresh ones built one cell apart downward.
        // For example, rowsCount 5 gives 7 icons at y 0, -h, ... -6h, where h is cellSize.y. Any
        // UIPanel on a copy is removed.
        var oldIcons = GetComponentsInChildren<SupportChatIcon>();
        for (int o = 0; o < oldIcons.Length; o++)
        {
            DestroyImmediate(oldIcons[o].gameObject, true);
        }
        children.Clear();

        for (int r = 0; r < rowsCount + 2; r++)
        {
            GameObject go = Instantiate(iconPrefab) as GameObject;
            go.name = iconPrefab.name + (r + 1);
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(cellSize.x, -cellSize.y * r, 0);
            children.Add(go.GetComponent<SupportChatIcon>());


            UIPanel pnl = go.GetComponent<UIPanel>(); if (pnl) DestroyImmediate(go.GetComponent<UIPanel>(), true);
        }
    }

    void OnEnable()
    {
        // Re-enabling forces a request on the next frame and clears a busy flag that OnDisable
        // left set.
        updateTimer = updateInterval;
        downloadingNews = false;
    }

    void OnDisable()
    {
        // Stops by name, matching how Update starts it.
        StopCoroutine("SendUserText");
    }

    /// <summary>
    /// Queues the typed text for the next request, clears the input and forces that request on the
    /// next frame.
    /// </summary>
    void DoSend()
    {
        if (!string.IsNullOrEmpty(userInput.text))
        {
            userInputMsg = userInput.text;
            userInput.text = string.Empty;
            updateTimer = updateInterval;
        }
    }

    /// <summary>
    /// Walks the icon pool, starting one slot above index and one position above the top. A padding
    /// slot undoes r++ so the same icon takes the next slot, while childIndex still advances,
    /// leaving room for the extra lines. Slots outside the list give the icon a null message.
    /// </summary>
    void updateMessagesList()
    {
        int start = 0;
        int messagesIndex = index - 1;
        int childIndex = -1;
        for (int r = 0; r < children.Count; r++)
        {
            if (supportMessages.Count > messagesIndex && messagesIndex >= 0)
            {
                var supportMessage = supportMessages[messagesIndex];
                if (supportMessage == null)
                {
                    r--;
                }
                else
                {
                    // The slot number passed is 1-based.
                    children[r].setSupportMessage(supportMessage, messagesIndex + 1, false);

                    // Shifts a message down by its own half height plus the lines of all earlier
                    // messages, scaled by cellSize.z. For example, with linesCount 2,
                    // previewsLines 3 and z 10, this gives (1 + 3) * 10 = 40.
                    float fTopBorder = ((supportMessage.linesCount * 0.5f) + supportMessage.previewsLines) * cellSize.z; // Top border Z value
                    children[r].transform.localPosition = new Vector3(cellSize.x, -cellSize.y * (childIndex - (supportMessage.linesCount * 0.5f)) + fTopBorder, children[r].transform.localPosition.z); ;
                }
            }
            else
            {
                children[r].setSupportMessage(null, messagesIndex + 1, false);
            }

            messagesIndex++;
            childIndex++;
        }
    }

    /// <summary>
    /// Recounts real messages and total slots, then Drag with no movement re-clamps index and
    /// redraws.
    /// </summary>
    void DoFilling()
    {   
        realCount = 0;
        for (int i = 0; i < supportMessages.Count; i++)
        {
            if (supportMessages[i] != null)
                realCount++;
        }
        count = supportMessages.Count;
        
        Drag(Vector2.zero);
    }

    /// <summary>
    /// Time arrives as text; TimeInSeconds is derived from it. linesCount is the number of extra
    /// lines beyond the first. previewsLines is the sum of linesCount over all earlier messages.
    /// </summary>
    public class SupportMessage
    {
        public string Message;
        public string Time;
        public string AdminName;
        public long TimeInSeconds;
        public int linesCount;
        public int previewsLines;
    }

    private class SupportRespond
    {
        public SupportMessage[] Messages;
        public int NextUpdate;
        public bool Reset;
        public string Error;
    }

    bool downloadingNews = false;

    IEnumerator SendUserText()
    {
        WWWForm form = new WWWForm();

        string playerName = PlayerPrefsWrapper.GetString("playerName", "NoName!!");
        string playerEmail = PlayerPrefsWrapper.GetString("playerEmail", "NoEmail!!");
        string userId = ConfigFile.UserId;
        form.AddField("userID", userId);
        form.AddField("playerName", playerName);
        form.AddField("playerEmail", playerEmail);
        form.AddField("from", realCount);
        // The queued text is cleared once it is added, so it is not resent even if this request
        // fails.
        if (!string.IsNullOrEmpty(userInputMsg))
        {
            form.AddField("message", userInputMsg);
            userInputMsg = string.Empty;
        }
        form.AddField("bundle", GameConfig.bundleIdentifier);
        var www = RequestManager.Get(ConfigFile.InformationServer + "PostSupport", form);
        yield return www;
        if (www != null && www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("news error " + www.error);
            }
            else if (string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("error Unexpected unswer from server!");
            }
            else
            {
                DownLoadedText = www.text;
                SupportRespond reply = null;
                try
                {
                    reply = LitJson.JsonMapper.ToObject<SupportRespond>(DownLoadedText);
                }
                catch (LitJson.JsonException)
                {
                }
                // A reply that is no support JSON is logged, and polling goes on after a full interval.
                if (reply == null)
                {
                    Debug.LogError("error Unexpected unswer from server!");
                    downloadingNews = false;
                    updateTimer = 0;
                    yield break;
                }
                updateInterval = reply.NextUpdate;
                // After a reset the list is empty, so index becomes -rowsCount. Drag then sees
                // count not above rowsCount and sets index and position to 0.
                if (reply.Reset)
                {
                    supportMessages.Clear();
                    DoFilling();
                    index = count - rowsCount;
                    Drag(new Vector2(1000, 1000));
                }

                if (reply.Messages != null && reply.Messages.Length != 0)
                {
                    for (int s = 0; s < reply.Messages.Length; s++)
                    {
                        // Time is a millisecond count held as text; for example, "1500000" becomes
                        // 1500 s. Text that is not a number gives 0.
                        long.TryParse(reply.Messages[s].Time, out reply.Messages[s].TimeInSeconds);
                        reply.Messages[s].TimeInSeconds /= 1000L;
                        // The first icon measures each new message. Its reported line count minus
                        // one is stored as the number of extra lines, so Start must have built the
                        // pool first.
                        children[0].setSupportMessage(reply.Messages[s], s, false);
                        reply.Messages[s].linesCount = mathUtiles.ToInt(children[0].linesCount - 1);
                    }

                    supportMessages.AddRange(reply.Messages);

                    // Rebuilds the list with padding. For example, A (0 extra), B (2) and C (1)
                    // become [A, null, null, B, null, C], with previewsLines 0, 0 and 2. Existing
                    // nulls are skipped, so earlier padding is not doubled.
                    List<SupportMessage> tempMessages = new List<SupportMessage>();
                    int totalLines = 0;
                    for (int i = 0; i < supportMessages.Count; i++)
                    {
                        if (supportMessages[i] == null)
                            continue;
                        for (int n = 0; n < supportMessages[i].linesCount; n++)
                        {
                            tempMessages.Add(null);
                        }
                        tempMessages.Add(supportMessages[i]);

                        supportMessages[i].previewsLines = totalLines;
                        totalLines += supportMessages[i].linesCount;
                    }
                    supportMessages.Clear();
                    supportMessages.AddRange(tempMessages);

                    DoFilling();
                    // Jumps to the last page. The large drag pushes y far past one cell, so Drag
                    // steps index up until the clamp stops it.
                    index = count - rowsCount;
                    Drag(new Vector2(1000, 1000));
                }
            }
            www = null;
        }
        downloadingNews = false;
        updateTimer = 0;
    }

    /// <summary>
    /// Only one request runs at a time; the timer restarts when it ends.
    /// </summary>
    public void Update()
    {
        if (!downloadingNews)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > updateInterval)
            {
                downloadingNews = true;
                StartCoroutine("SendUserText");
            }
        }
    }

    /// <summary>
    /// Adds the scaled drag to the container's y. Each whole cell beyond zero moves index one step
    /// in the drag's direction and brings y one cell back toward 0. For example, with h = 40 and y
    /// = 95, two steps leave y = 15. When a step lands on a real message, the pool rotates: forward
    /// moves the first icon to the end, backward moves the last to the front. At either end y is
    /// clamped so the list cannot be dragged past it.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        Vector2 scaled = Vector2.Scale(delta, uiScale);
        float y = base.transform.localPosition.y + scaled.y;

        if (count > rowsCount)
        {
            while (Mathf.Abs(y) > cellSize.y)
            {

                int tempIndex = index;
                index = Mathf.Clamp(index + ((y > 0) ? 1 : -1), 0, count - rowsCount);
                int offset = index - tempIndex;
                if (offset != 0)
                {
                    tempIndex = Mathf.Clamp(index, 0, count - rowsCount);
                    // Records whether the new first visible slot is padding; padding slots do not
                    // rotate the pool.
                    selectedIsNull = supportMessages[tempIndex] == null;
                    if (supportMessages[tempIndex] == null)
                    {

                    }
                    else if (offset > 0)
                    {
                        var child1 = children[0];
                        children.Remove(child1);
                        children.Add(child1);
                    }
                    else
                    {
                        var child1 = children[children.Count - 1];
                        children.Remove(child1);
                        children.Insert(0, child1);
                    }
                }

                y = Mathf.MoveTowards(y, 0, cellSize.y);
            }

            if (index == 0) y = Mathf.Max(y, 0);

            if (index >= count - rowsCount)
            {
                y = Mathf.Min(y, 0);
            }
        }
        else
        {
            index = 0;
            y = 0;
        }

        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);

        updateMessagesList();
    }

    public void Scroll(float delta)
    {
    }

    /// <summary>
    /// Text waiting to be sent with the next request; set by DoSend.
    /// </summary>
    private string userInputMsg = string.Empty;
}
