/*
 * Sends a click on this object to GuiManager.OnEscape.
 */
using UnityEngine;

public class BackWhenClicked : MonoBehaviour
{
    void OnClick()
    {
        GuiManager.OnEscape();
    }
}
