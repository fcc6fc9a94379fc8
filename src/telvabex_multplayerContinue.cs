/*
 * Holds a server label and logs an error on Start. Its enable and click handlers are empty.
 */
using UnityEngine;

public class telvabex_multplayerContinue : MonoBehaviour
{
    public UILabel serverLabel;

    private void Start()
    {
        Debug.LogError("prepare for delete, should i keep this");
    }

    private void OnEnable()
    {
    }

    private void OnClick()
    {
    }
}
