/*
 * Mirrors a UICheckbox into dontAsk and, on Save, records it under key in a static dictionary
 * shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(UICheckbox))]
public class DontAskAgain : MonoBehaviour
{
    public static Dictionary<string, bool> DontAskAgainList = new Dictionary<string, bool>();
    public string key;
    public bool dontAsk;
    private UICheckbox checkBox;
    void Start()
    {
        // An empty key logs an error and skips reading the checkbox, so dontAsk keeps its
        // serialized value.
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("RememberMe : Key must be required " + gameObject.transform.root.name);
            return;
        }
        checkBox = GetComponent<UICheckbox>();
        dontAsk = checkBox.isChecked;
    }

    void OnCheckBoxClicked(bool isChecked)
    {
        dontAsk = isChecked;
    }

    public void Save()
    {
        // Adds the key on the first save and overwrites it afterwards, so each key holds one
        // value.
        if (DontAskAgainList.ContainsKey(key) == false)
        {
            DontAskAgainList.Add(key, dontAsk);
        }
        else
        {
            DontAskAgainList[key] = dontAsk;
        }
    }
}
