/*
 * Disables itself in Start. On OnSelectItem it stores the selected level's name under "scene", but
 * only for levels not marked as locked.
 */
using UnityEngine;

public class telvabex_arenaSetter : MonoBehaviour
{
    private void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }

    private void OnSelectItem(GameObject level)
    {
        LevelInformation levelInfo = level.GetComponent<LevelInformation>();
        if (levelInfo && !levelInfo.isLocked)
        {
            PlayerPrefsWrapper.SetString("scene", levelInfo.name);
            Debug.Log("you select scene " + levelInfo.name);
        }
    }
}
