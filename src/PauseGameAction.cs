/*
 * Action (type 23) that pauses or resumes the game and carries no data beyond the base fields.
 * Apply does nothing in replay sessions, and in a full replay it only shows a label unless the
 * user invoked it. Start flips the pause state through TogglePause, then mutes or unmutes the
 * camera's audio, stops warnings when pausing, hides or shows the BFGManager GUI outside
 * multiplayer, and switches nos off through RelayGUIInput. TogglePause freezes time and pauses the
 * locally controlled cars and unowned balls, and resuming reverses each step.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PauseGameAction : GameAction
{
    public PauseGameAction()
    {
        TypeId = 23;

    }

    public override int GetMemSize()
    {
        int size=base.GetMemSize ();
        return size;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
    }

    public override string WriteDebug ()
    {
        string txt = base.WriteDebug ();
        return txt + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
    }

    public override GameAction Copy()
    {
        return new PauseGameAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            TypeId = TypeId
        };
    }
    /// <summary>
    /// Set by Apply; Start and TogglePause use their session parameter instead.
    /// </summary>
    GameSession session;
    public override IEnumerator Apply(GameSession session, bool invokedByUser=false)
    {
        if (session.IsReplay)
        {
            yield break;
        }
        if (GameManager.IsFullReplay && !invokedByUser)
        {
            GuiManager.ShowCustomLabelMesasge("Pause is clicked", Color.green);
            yield break;
        }
        this.session = session;
        Start(session,true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        bool paused = TogglePause(session);
        if (session != null)
        {
        // update camera volume on pause
            AudioListener listener = session.mainCamera.transform.parent.parent.GetComponent<AudioListener>();
            if (listener != null)
            {
                // The listener sits on the camera's grandparent object; disabling it while paused
                // silences the game.
                listener.enabled = !paused;
            }
        }

        if (paused)
        {
            session.StopWarning();
        }

      
        // The BFGManager GUI is hidden while paused and shown again on resume, but only outside
        // multiplayer.
        if (session.gameType != GameSession.GameType.Multiplayer)
        {
            if (BFGManager.Instance != null)
            {
                if (paused)
                {
                    BFGManager.Instance.HideGUI();
                }
                else
                {
                    BFGManager.Instance.ShowGUI();
                }
            }
        }
        if (RelayGUIInput.instance != null)
        {
            RelayGUIInput.instance.NosOff();       // switch off nos
        }
    }
    public bool TogglePause(GameSession session)
    {
        if (session.gameType != GameSession.GameType.Multiplayer)
        {
            // Outside multiplayer, preventPauseBeforeReplay blocks the toggle and returns false
            // without changing any state. Start then treats that result as a resume: it enables
            // audio, shows the GUI and turns nos off.
            if (session.preventPauseBeforeReplay)
            {
                return false;
            }
        }
        if (Director.instance != null && Director.instance.gameObject.activeInHierarchy && RelayGUIInput.instance != null)
        {
            RelayGUIInput.instance.ToggleDirectorMode();    // turn off director mode
        }

        bool paused = false;
        
        
        // The pause button's tween plays on every toggle, whether the game is pausing or resuming.
        UIButtonTween pausebutton = TakeThings.instance.GUI.pausebutton.GetComponent<UIButtonTween>();
        pausebutton.Play(true);

        if(GameManager.IsFullReplay)
        {
            // Set to the state after the toggle: when the game was not paused, PauseReplay becomes
            // true.
            GameManager.PauseReplay = !session.gamePaused;
        }

        if (!session.gamePaused)
        {
            paused = true;
            session.gamePaused = true;
            session.isSlowMo = false;
            // Time is frozen only where the clock is local: single-player sessions and full
            // replays. Live multiplayer keeps running for the other players.
            if (session.gameType != GameSession.GameType.Multiplayer || GameManager.IsFullReplay)
            {
                GameSession.timeScale = 0;
            }
            // Only non-AI cars with no Photon owner, or owned by the local player, are paused;
            // balls are paused only when they have no Photon owner.
            for (int c = 0; c < session.cars.Count; c++)
            {
                NetworkRigidbody car = session.cars[c];
                if (car.IsAI)
                {
                    continue;
                }
                if (car.photonOwner == null || car.photonOwner == PhotonNetwork.player)
                {
                    car.Pause();
                }
            }

            for (int b = 0; b < session.allBalls.Count; b++)
            {
                NetworkBall ball = session.allBalls[b];
                if (ball.photonOwner == null)
                {
                    ball.Pause();
                }
            }
        }
        else
        {
            paused = false;
            session.gamePaused = false;
            session.isSlowMo = false;
            if (session.gameType != GameSession.GameType.Multiplayer || GameManager.IsFullReplay)
            {
                // Resuming restores Settings.DirectorTimeScale rather than a fixed 1.
                GameSession.timeScale = Settings.DirectorTimeScale;
            }

            for (int c = 0; c < session.cars.Count; c++)
            {
                NetworkRigidbody car = session.cars[c];
                if (car.IsAI)
                {
                    continue;
                }
                
                if (car.photonOwner == null || car.photonOwner == PhotonNetwork.player)
                {
                    car.Resume();
                }
            }

            for (int b = 0; b < session.allBalls.Count; b++)
            {
                NetworkBall ball = session.allBalls[b];
                if (ball.photonOwner == null)
                {
                    ball.Resume();
                }
            }
        }
        // CarMain keeps its own copy of the flag, and the pause menu is shown or hidden to match
        // the new state.
        session.GetComponent<CarMain>().gamePaused = session.gamePaused;
        if (GUIManager.instance != null)
        {
            GUIManager.instance.ShowHidePauseMenu(session.gamePaused);
        }
        return paused;
    }


}
