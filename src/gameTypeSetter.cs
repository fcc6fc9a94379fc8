/*
 * Turns itself off in Start after logging an error. When an OnSelectItem message arrives, it maps
 * the level's name to a game type string and stores it under "gameType".
 */
using UnityEngine;

public class gameTypeSetter : MonoBehaviour
{
    private void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }

    private void OnSelectItem(GameObject level)
    {
        LevelInformation levelInfo = level.GetComponent<LevelInformation>();
        if (levelInfo)
        {
            string gameType = string.Empty;
            // Any name other than the three modes stores an empty string.
            if (levelInfo.name == "Path Mode")
            {
                gameType = "path";
            }
            else if (levelInfo.name == "Time Mode")
            {
                gameType = "time";
            }
            else if (levelInfo.name == "Free Mode")
            {
                gameType = "free";
            }
            PlayerPrefsWrapper.SetString("gameType", gameType);
            Debug.Log("you select game type " + levelInfo.name);
        }
    }
}
