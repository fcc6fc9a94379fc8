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
        // Saves the selected level's name as the time trial difficulty.
        LevelInformation component = level.GetComponent<LevelInformation>();
        if (component)
        {
            PlayerPrefsWrapper.SetString("TimeTrialDifficult", component.name);
            Debug.Log("you select TimeTrialDifficult " + component.name);
        }
    }
}
