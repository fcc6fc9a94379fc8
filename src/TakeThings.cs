using UnityEngine;

/// <summary>
/// Holds the scene's main things for scripts that come and go: the live session and the in-game
/// HUD. Missing ones are looked up in the scene.
/// </summary>
public class TakeThings : MonoBehaviour
{
    public static TakeThings instance;

    public GameSession mainSession;
    public GUIManager GUI;

    void Awake()
    {
        instance = this;
        if (mainSession == null)
            mainSession = GameSession.Instance;
        if (GUI == null)
            GUI = GUIManager.instance;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
