/*
 * Disables itself in Start. On OnSelectItem it stores the selected LevelInformation's name as the
 * time-trial difficulty preference.
 */
using UnityEngine;

public class telvabex_TimeSetter : MonoBehaviour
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
            PlayerPrefsWrapper.SetString("TimeTrialDifficult", levelInfo.name);
            Debug.Log("you select TimeTrialDifficult " + levelInfo.name);
        }
    }
}
