using UnityEngine;

/// <summary>
/// The inbox settings page; InboxUIHandler only shows and hides it.
/// </summary>
public class SettingsPage : MonoBehaviour
{
}
