using UnityEngine;

// Holds the chosen game mode and whether a full replay is playing. So far only these statics are
// written; nothing sets IsFullReplay until the full replay system is in.
public class GameManager : MonoBehaviour
{
    public static bool IsFullReplay;

    // The mode name last chosen ("multiplayer", "captureTheField", or a mode list entry's name);
    // NetworkLobby puts it in the room's "gameMode" property.
    public static string modeStr = "multiplayer";

    public static void SetMode(string mode)
    {
        modeStr = mode;
    }
}
