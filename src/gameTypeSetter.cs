using UnityEngine;

public class gameTypeSetter : MonoBehaviour
{
    private void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        // Disables itself on start.
        base.enabled = false;
    }

    private void OnSelectItem(GameObject level)
    {
        LevelInformation component = level.GetComponent<LevelInformation>();
        if (component)
        {
            string value = string.Empty;
            // Maps the three mode names to "path", "time" and "free". Any other name saves an
            // empty gameType.
            if (component.name == "Path Mode")
            {
                value = "path";
            }
            else if (component.name == "Time Mode")
            {
                value = "time";
            }
            else if (component.name == "Free Mode")
            {
                value = "free";
            }
            PlayerPrefsWrapper.SetString("gameType", value);
            Debug.Log("you select game type " + component.name);
        }
    }
}
