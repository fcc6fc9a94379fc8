/*
 * Logs an error whenever an OnSelectItem message reaches it.
 */
using UnityEngine;

public class telvabex_showSelected : MonoBehaviour
{
    public UILabel selectedLabel;

    private void Start()
    {
    }

    private void OnSelectItem(GameObject item)
    {
        Debug.LogError("THIS IS USED");
    }
}
