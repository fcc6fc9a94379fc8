using UnityEngine;

// The in-game HUD (not GuiManager, the dialog manager): the pause button and pause menu, the
// button that changes the followed car, the driving controls. ShowHidePauseMenu swaps the driving
// controls for the pause menu; Pause toggles the pause, Resume leaves it, Exit leaves the match.
/// <summary>
/// (File name differs from the class name: MSBuild treats GUIManager.cs and GuiManager.cs as one file.)
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    public GameObject pausebutton;
    public GameObject pauseMenu;
    public GameObject ChangeTargetButton;
    public GameObject controls;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void ShowHidePauseMenu(bool paused)
    {
        if (pauseMenu != null)
            pauseMenu.SetActive(paused);
        if (controls != null)
            controls.SetActive(!paused);
    }

    /// <summary>
    /// The pause button: pauses the session, or unpauses it when paused.
    /// </summary>
    public void Pause()
    {
        GameSession session = GameSession.Instance;
        if (session != null)
            session.AddAction(new PauseGameAction(), true, true);
    }

    /// <summary>
    /// Exit in the pause menu: the player leaves the match for the garage.
    /// </summary>
    public void Exit()
    {
        GameSession session = GameSession.Instance;
        if (session != null && !session.isGameOver)
            session.CloseByUser();
    }

    /// <summary>
    /// Unpauses the session (as the pause button does) and closes the pause menu.
    /// </summary>
    public void Resume()
    {
        GameSession session = GameSession.Instance;
        if (session != null && session.gamePaused)
            session.AddAction(new PauseGameAction(), true, true);
        ShowHidePauseMenu(false);
    }
}
