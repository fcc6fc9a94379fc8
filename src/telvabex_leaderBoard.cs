using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaderboard window filtered by time, arena, level and mode. Each filter change clears the rows
/// and restarts the request.
/// </summary>
public class telvabex_leaderBoard : MonoBehaviour
{
    /// <summary>
    /// One leaderboard row as received from the server.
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

    public class ScoreReplay
    {
        public bool succeed;

        public telvabex_leaderBoard.ScoreRecord[] scores;
    }

    private WWW www;

    private List<string> selectedTime;

    private List<string> selectedArena;

    private List<string> selectedLevel;

    private List<string> selectedMode;

    public GameObject loading;

    public GameObject levels;

    public GameObject times;

    public float cellHeight;

    public Transform[] colomns;

    private bool isChangeModeLabels;

    private int recordsCount;

    private void Start()
    {
        this.loading.SetActiveRecursively(false);
    }

    private void OnEnable()
    {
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
        // While changeModeLabels toggles the level and time panels, their change messages are
        // ignored. The coroutine issues a single request itself at the end.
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
        string[] array = times;
        for (int i = 0; i < array.Length; i++)
        {
            string item = array[i];
            this.selectedTime.Add(item);
        }
        // Each filter change starts its own DoRequest; a later one stops the Request an earlier one
        // started.
        base.StartCoroutine("DoRequest");
    }

    private void onArenaChanged(string[] arenas)
    {
        // Unlike time and level, arena changes are not suppressed during a mode switch.
        Debug.Log("onArenaChanged to " + arenas);
        if (this.selectedArena == null)
        {
            this.selectedArena = new List<string>();
        }
        this.selectedArena.Clear();
        string[] array = arenas;
        for (int i = 0; i < array.Length; i++)
        {
            string item = array[i];
            this.selectedArena.Add(item);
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
        string[] array = levels;
        for (int i = 0; i < array.Length; i++)
        {
            string item = array[i];
            this.selectedLevel.Add(item);
        }
        base.StartCoroutine("DoRequest");
    }

    private IEnumerator changeModeLabels()
    {
        this.isChangeModeLabels = true;
        yield return new WaitForEndOfFrame();
        // Needs at least one entry in selectedMode. Here the comparison ignores case.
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
        string[] array = modes;
        for (int i = 0; i < array.Length; i++)
        {
            string item = array[i];
            this.selectedMode.Add(item);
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
        // Fixed hierarchy path. If the window layout is renamed, Find returns null.
        Transform transform = base.transform.Find("Camera/Anchor/Panel/window/playersView/Anchor/players");
        foreach (Transform transform2 in transform)
        {
            UnityEngine.Object.Destroy(transform2.gameObject);
        }
        // Destroy is deferred to the frame end, but the count resets at once, so new rows start at
        // row 1.
        this.recordsCount = 0;
    }

    /// <summary>
    /// Adds one row as six labels from the leaderBoardLabel prefab, one per column. colomns needs
    /// at least six entries.
    /// </summary>
    private void AddRecord(Transform parent, telvabex_leaderBoard.ScoreRecord sr)
    {
        GameObject gameObject = (GameObject)UnityEngine.Resources.Load("leaderBoardLabel");
        this.recordsCount++;
        Vector3 position = this.colomns[0].position;
        Vector3 localScale = gameObject.transform.localScale;
        // Each row sits cellHeight lower than the one before, e.g. row 3 with cellHeight 30 is 60
        // below the column anchor.
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        gameObject2.GetComponent<UILabel>().text = this.recordsCount.ToString();
        // Created at a world position, then reparented. The prefab's scale is reapplied because
        // reparenting changes localScale.
        gameObject2.transform.parent = parent;
        gameObject2.transform.localScale = localScale;
        position = this.colomns[1].position;
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        GameObject gameObject3 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        gameObject3.GetComponent<UILabel>().text = sr.name;
        gameObject3.transform.parent = parent;
        gameObject3.transform.localScale = localScale;
        position = this.colomns[2].position;
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        GameObject gameObject4 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        gameObject4.GetComponent<UILabel>().text = sr.score.ToString();
        gameObject4.transform.parent = parent;
        gameObject4.transform.localScale = localScale;
        position = this.colomns[3].position;
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        GameObject gameObject5 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        gameObject5.GetComponent<UILabel>().text = sr.mode;
        gameObject5.transform.parent = parent;
        gameObject5.transform.localScale = localScale;
        position = this.colomns[4].position;
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        GameObject gameObject6 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        gameObject6.GetComponent<UILabel>().text = sr.arena;
        gameObject6.transform.parent = parent;
        gameObject6.transform.localScale = localScale;
        position = this.colomns[5].position;
        position.y -= (float)(this.recordsCount - 1) * this.cellHeight;
        // The sixth column shows the level in path mode and the time in time mode. Any other mode
        // leaves it empty.
        if (this.selectedMode[0] == "path")
        {
            GameObject gameObject7 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
            gameObject7.GetComponent<UILabel>().text = sr.level;
            gameObject7.transform.parent = parent;
            gameObject7.transform.localScale = localScale;
        }
        else
        {
            if (this.selectedMode[0] == "time")
            {
                GameObject gameObject8 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
                gameObject8.GetComponent<UILabel>().text = sr.time;
                gameObject8.transform.parent = parent;
                gameObject8.transform.localScale = localScale;
            }
        }
    }

    /// <summary>
    /// Sorts by score, highest first, because y is compared to x. E.g. 90 comes before 70.
    /// </summary>
    public static int Compare(telvabex_leaderBoard.ScoreRecord x, telvabex_leaderBoard.ScoreRecord y)
    {
        int result = y.score.CompareTo(x.score);
        return result;
    }
}
