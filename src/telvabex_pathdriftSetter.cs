using System;
using UnityEngine;

public class telvabex_pathdriftSetter : MonoBehaviour
{
    public GameObject root;

    private void Start()
    {
        this.detectunlocked();
    }

    private void OnEnable()
    {
        this.detectunlocked();
    }

    /// <summary>
    /// Shows each path's lock sprite and sets isLocked from saved progress. Reruns on enable, so
    /// unlocks made elsewhere show on return.
    /// </summary>
    private void detectunlocked()
    {
        for (int i = 0; i < this.root.transform.childCount; i++)
        {
            GameObject gameObject = this.root.transform.GetChild(i).gameObject;
            UISprite component = gameObject.transform.FindChild("lock").GetComponent<UISprite>();
            LevelInformation component2 = gameObject.GetComponent<LevelInformation>();
            // Each child needs a "lock" child and a LevelInformation. Example key: scene "city"
            // with path "A" gives "City_A Path_Status".
            string key = this.UppercaseFirst(PlayerPrefsWrapper.GetString("scene")) + "_" + component2.name + " Path_Status";
            component.enabled = !PlayerProgress.IsUnlocked(key);
            component2.isLocked = component.enabled;
            Debug.Log(key + " is lock == " + component.enabled);
        }
    }

    private void OnSelectItem(GameObject level)
    {
        LevelInformation component = level.GetComponent<LevelInformation>();
        if (component)
        {
            PlayerPrefsWrapper.SetString("PathToLoad", component.name);
            Debug.Log("you select path " + component.name);
        }
    }

    /// <summary>
    /// Only the first character changes, e.g. "city" becomes "City". An empty string returns empty.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        char[] array = s.ToCharArray();
        if (array.Length == 0)
        {
            return string.Empty;
        }
        array[0] = char.ToUpper(array[0]);
        return new string(array);
    }
}
