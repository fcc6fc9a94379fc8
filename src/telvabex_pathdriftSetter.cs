/*
 * Marks each child of root as locked or unlocked for the current scene, both on the child's lock
 * sprite and on its LevelInformation. It also stores the chosen path name when a path is selected.
 */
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

    private void detectunlocked()
    {
        for (int i = 0; i < this.root.transform.childCount; i++)
        {
            GameObject path = this.root.transform.GetChild(i).gameObject;
            UISprite lockSprite = path.transform.FindChild("lock").GetComponent<UISprite>();
            LevelInformation pathInfo = path.GetComponent<LevelInformation>();
            // Example: scene "city" and path "A" give the key "City_A Path_Status".
            string key = this.UppercaseFirst(PlayerPrefsWrapper.GetString("scene")) + "_" + pathInfo.name + " Path_Status";
            // The sprite's enabled state serves as the lock flag and is copied into isLocked, so
            // selection code such as the arena setter's can read it.
            lockSprite.enabled = !PlayerProgress.IsUnlocked(key);
            pathInfo.isLocked = lockSprite.enabled;
            Debug.Log(key + " is lock == " + lockSprite.enabled);
        }
    }

    private void OnSelectItem(GameObject level)
    {
        LevelInformation levelInfo = level.GetComponent<LevelInformation>();
        if (levelInfo)
        {
            PlayerPrefsWrapper.SetString("PathToLoad", levelInfo.name);
            Debug.Log("you select path " + levelInfo.name);
        }
    }

    /// <summary>
    /// Returns the text with only its first character upper-cased. An empty string stays empty.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        char[] chars = s.ToCharArray();
        if (chars.Length == 0)
        {
            return string.Empty;
        }
        chars[0] = char.ToUpper(chars[0]);
        return new string(chars);
    }
}
