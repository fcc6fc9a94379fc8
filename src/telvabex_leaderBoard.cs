/*
 * Keeps the current leaderboard filters (time, arena, level and mode) and rebuilds the score table
 * whenever one of them changes. Each onXChanged handler copies its string array into a list and
 * starts DoRequest, which clears the rows, waits two frame ends and restarts Request. A mode
 * change runs changeModeLabels instead. It shows the levels or times selector while
 * isChangeModeLabels blocks the time and level handlers, then requests once. AddRecord lays out
 * one row of labels under the colomns anchors, moved down by cellHeight for each record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class telvabex_leaderBoard : MonoBehaviour
{
    /// <summary>
    /// One score row as drawn by AddRecord. mode, arena, level and time are kept as text.
    /// </summary>
    public class ScoreRecord
    {
        public string name;

        public float score;

        public string mode;

        public string arena;

        public string level;

        public string time;
    }

    /// <summary>
    /// Reply holder that pairs a success flag with an array of ScoreRecord.
    /// </summary>
    public class ScoreReplay
    {
        public bool succeed;

        public telvabex_leaderBoard.ScoreRecord[] scores;
    }

    private WWW www;

    /// <summary>
    /// Filter lists. OnEnable and each handler create them when null, and each handler replaces
    /// their contents with the new selection.
    /// </summary>
    private List<string> selectedTime;

    private List<string> selectedArena;

    private List<string> selectedLevel;

    private List<string> selectedMode;

    public GameObject loading;

    public GameObject levels;

    public GameObject times;

    public float cellHeight;

    public Transform[] colomns;

    /// <summary>
    /// Set from the start of changeModeLabels until its end. While it is set, onTimeChanged and
    /// onLevelChanged ignore their messages, so selections sent while the selectors switch do not
    /// each start a request.
    /// </summary>
    private bool isChangeModeLabels;

    /// <summary>
    /// Number of rows added since the last ClearRecords. AddRecord uses it both as the rank it
    /// shows and to compute each row's vertical offset.
    /// </summary>
    private int recordsCount;

    private void Start()
    {
        // Hides the loading object and its children when the board starts.
        this.loading.SetActiveRecursively(false);
    }

    private void OnEnable()
    {
        // Creates any missing filter list. Existing lists keep their contents across disable and
        // enable.
        if (this.selectedTime == null)
        {
            this.selectedTime = new List<string>();
        }
        if (this.selectedArena == null)
        {
            this.selectedArena = new List<string>();
        }
        if (this.selectedLevel == null)
        {
            this.selectedLevel = new List<string>();
        }
        if (this.selectedMode == null)
        {
            this.selectedMode = new List<string>();
        }
    }

    private void onTimeChanged(string[] times)
    {
        if (this.isChangeModeLabels)
        {
            return;
        }
        Debug.Log("onTimeChanged to " + times);
        if (this.selectedTime == null)
        {
            this.selectedTime = new List<string>();
        }
        this.selectedTime.Clear();
        for (int i = 0; i < times.Length; i++)
        {
            this.selectedTime.Add(times[i]);
        }
        // Each filter change starts its own DoRequest; a later one stops the Request an earlier one
        // started.
        base.StartCoroutine("DoRequest");
    }

    /// <summary>
    /// Unlike time and level changes, arena changes are not blocked by isChangeModeLabels.
    /// </summary>
    private void onArenaChanged(string[] arenas)
    {
        Debug.Log("onArenaChanged to " + arenas);
        if (this.selectedArena == null)
        {
            this.selectedArena = new List<string>();
        }
        this.selectedArena.Clear();
        for (int i = 0; i < arenas.Length; i++)
        {
            this.selectedArena.Add(arenas[i]);
        }
        base.StartCoroutine("DoRequest");
    }

    private void onLevelChanged(string[] levels)
    {
        if (this.isChangeModeLabels)
        {
            return;
        }
        Debug.Log("onLevelChanged to " + levels);
        if (this.selectedLevel == null)
        {
            this.selectedLevel = new List<string>();
        }
        this.selectedLevel.Clear();
        for (int i = 0; i < levels.Length; i++)
        {
            this.selectedLevel.Add(levels[i]);
        }
        base.StartCoroutine("DoRequest");
    }

    private IEnumerator changeModeLabels()
    {
        this.isChangeModeLabels = true;
        // The flag stays set across this frame end, so time and level handlers called in the
        // meantime are ignored.
        yield return new WaitForEndOfFrame();
        // Only the first mode is checked, in lower case. Any other value leaves both selectors as
        // they are but still starts a request.
        if (this.selectedMode[0].ToLower() == "path")
        {
            this.levels.SetActiveRecursively(true);
            this.times.SetActiveRecursively(false);
        }
        else if (this.selectedMode[0].ToLower() == "time")
        {
            this.levels.SetActiveRecursively(false);
            this.times.SetActiveRecursively(true);
        }
        this.isChangeModeLabels = false;
        base.StartCoroutine("DoRequest");
        yield break;
    }

    private void onModeChanged(string[] modes)
    {
        Debug.Log("onModeChanged to " + modes);
        if (this.selectedMode == null)
        {
            this.selectedMode = new List<string>();
        }
        this.selectedMode.Clear();
        for (int i = 0; i < modes.Length; i++)
        {
            this.selectedMode.Add(modes[i]);
        }
        base.StartCoroutine("changeModeLabels");
    }

    private IEnumerator DoRequest()
    {
        this.ClearRecords();
        // Two frame ends pass before the request, so rows destroyed by ClearRecords are gone
        // first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // This stops the requests earlier filter changes started, so only the latest filter
        // change's request goes on; newer DoRequest and changeModeLabels runs are left running.
        base.StopCoroutine("Request");
        base.StartCoroutine("Request");
        yield break;
    }

    private IEnumerator Request()
    {
        yield break;
    }

    private void ClearRecords()
    {
        Transform players = base.transform.Find("Camera/Anchor/Panel/window/playersView/Anchor/players");
        foreach (Transform row in players)
        {
            UnityEngine.Object.Destroy(row.gameObject);
        }
        // Resetting the count to 0 makes the next AddRecord start at rank 1 on the top line.
        this.recordsCount = 0;
    }

    private void AddRecord(Transform parent, telvabex_leaderBoard.ScoreRecord sr)
    {
        // The label prefab is loaded from Resources on every call.
        GameObject labelPrefab = (GameObject)UnityEngine.Resources.Load("leaderBoardLabel");
        this.recordsCount++;
        Vector3 position = this.colomns[0].position;
        Vector3 localScale = labelPrefab.transform.localScale;
        // Example: with cellHeight 20, the third record (recordsCount 3) sits 40 units below each
        // column anchor's y. Its x and z come from that anchor.
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        GameObject rankLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
        rankLabel.GetComponent<UILabel>().text = this.recordsCount.ToString();
        // Setting parent keeps the world scale, so the prefab's local scale, read before
        // instantiating, is applied again after parenting.
        rankLabel.transform.parent = parent;
        rankLabel.transform.localScale = localScale;
        position = this.colomns[1].position;
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        GameObject nameLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
        nameLabel.GetComponent<UILabel>().text = sr.name;
        nameLabel.transform.parent = parent;
        nameLabel.transform.localScale = localScale;
        position = this.colomns[2].position;
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        GameObject scoreLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
        scoreLabel.GetComponent<UILabel>().text = sr.score.ToString();
        scoreLabel.transform.parent = parent;
        scoreLabel.transform.localScale = localScale;
        position = this.colomns[3].position;
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        GameObject modeLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
        modeLabel.GetComponent<UILabel>().text = sr.mode;
        modeLabel.transform.parent = parent;
        modeLabel.transform.localScale = localScale;
        position = this.colomns[4].position;
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        GameObject arenaLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
        arenaLabel.GetComponent<UILabel>().text = sr.arena;
        arenaLabel.transform.parent = parent;
        arenaLabel.transform.localScale = localScale;
        position = this.colomns[5].position;
        position.y -= (this.recordsCount - 1) * this.cellHeight;
        // The sixth column shows the level in path mode and the time in time mode, and stays empty
        // for other modes. This comparison is case-sensitive, unlike the one in changeModeLabels.
        if (this.selectedMode[0] == "path")
        {
            GameObject levelLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
            levelLabel.GetComponent<UILabel>().text = sr.level;
            levelLabel.transform.parent = parent;
            levelLabel.transform.localScale = localScale;
        }
        else
        {
            if (this.selectedMode[0] == "time")
            {
                GameObject timeLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, position, Quaternion.identity);
                timeLabel.GetComponent<UILabel>().text = sr.time;
                timeLabel.transform.parent = parent;
                timeLabel.transform.localScale = localScale;
            }
        }
    }

    /// <summary>
    /// Comparer that sorts ScoreRecords by score, highest first. For scores 10 and 7, Compare(10,
    /// 7) returns -1, so 10 comes before 7.
    /// </summary>
    public static int Compare(telvabex_leaderBoard.ScoreRecord x, telvabex_leaderBoard.ScoreRecord y)
    {
        return y.score.CompareTo(x.score);
    }
}
