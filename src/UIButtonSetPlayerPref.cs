/*
 * On click, stores the fixed string val under key through PlayerPrefsWrapper and logs it; nothing
 * happens while the component is disabled.
 */
using UnityEngine;

public class UIButtonSetPlayerPref : MonoBehaviour
{

    public string key;
    public string val;

    void Start()
    {

    }

    void OnClick()
    {
        if (!enabled) return;

        PlayerPrefsWrapper.SetString(key, val);
        Debug.Log("UIButtonSetPlayerPref : key is " + key + " -- val is   " + val);
    }
}
