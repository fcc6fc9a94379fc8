/*
 * Team picker panel for multiplayer matches. Initialize stores the session, hides the panel if the
 * player already has a team or is a watcher, auto-joins when only one team is joinable, and shows
 * the layout that matches the team size or the capture mode. Update then polls on several timers:
 * every 0.5 s it either closes the panel once Photon confirms the requested team or toggles the
 * buttons by how full each team is, and every 0.2 s it refreshes the rank boards. It also counts
 * TimeToJoin down once per second and joins the smaller team when it runs out.
 */
using UnityEngine;
using System;

public class TeamSelection : MonoBehaviour
{
	public static TeamSelection Instance;

	public RankBoard rankBoardRed;
	public RankBoard rankBoardBlue;

	public GameObject blueTeamButton;
	public GameObject redTeamButton;
	public GameObject backButton;
	public GameObject progress;
	/// <summary>
	/// Counts the seconds the progress indicator has been visible; at 3 s, Update sends the team
	/// choice again and switches sides if the chosen team is full.
	/// </summary>
	private float progressTime = 0f;

	/// <summary>
	/// Seconds left for the player to choose a team; Update lowers it once per second and shows it
	/// in timeToJoinLabel.
	/// </summary>
	public int TimeToJoin = 15;
	public UILabel timeToJoinLabel;

	private GameSession session;
	/// <summary>
	/// Set when a join is requested, and cleared in Update once the player's FootballTeam property
	/// matches or that team is full.
	/// </summary>
	private bool joinBluePressed;
	private bool joinRedPressed;
	private FootballTeam selectedTeam;

	public GameObject _1v1;
	public GameObject _2v2;
	public GameObject _3v3;
	public GameObject ctf;

	private float checkElapsed;
	private float refreshElapsed;
	private float timeToJoinElapsed;
	private bool autoJoinDone;

	// singleton stuff
	void Awake ()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// In full replay mode the panel is never used, and Initialize also returns early.
		if (GameManager.IsFullReplay) {
			gameObject.SetActive (false);
			return;
		}
	}

    void HandleAutoJoinTeam()
    {
        // Auto-joins only when exactly one team is joinable; if both or neither are, the player
        // must choose or let the countdown run out.
        bool redJoinable = RoomJoiner.IsTeamJoinable(NetworkLobby.PlayerTeam, FootballTeam.Red);
        bool blueJoinable = RoomJoiner.IsTeamJoinable(NetworkLobby.PlayerTeam, FootballTeam.Blue);
        if (redJoinable && !blueJoinable)
        {
            JoinRedClicked();
        }
        else if (blueJoinable && !redJoinable)
        {
            JoinBlueClicked();
        }
    }
	
	public void Initialize (GameSession session)
	{

		this.session = session;
		
		if (GameManager.IsFullReplay) {
			return;
		}

		Refresh ();

        // A FootballTeam property means a team is already set, so the panel closes instead of
        // auto-joining.
        if (PhotonNetwork.player.customProperties.ContainsKey("FootballTeam"))
        {
            Debug.Log("Already has team " + PhotonNetwork.player.customProperties["FootballTeam"]);
            gameObject.SetActive(false);
		} else {
			this.HandleAutoJoinTeam();
		}

        // if the player is a watcher, he doesn't need to pick team
        if (PhotonNetwork.player.customProperties.ContainsKey("watcher"))
        {
            Debug.Log("Player is watcher has no team " + PhotonNetwork.player.customProperties["watcher"]);
            gameObject.SetActive(false);
        }

        // maxTeamCount is the number of players per team and picks which layout object is shown;
        // capture-the-field shows ctf whatever the size, and sizes other than 1 to 3 show no
        // layout.
        if (session.gameType == GameSession.GameType.Multiplayer) {
            string gameMode = "multiplayer";
            gameMode = session.room.gameMode;

            session.maxTeamCount = PhotonNetwork.room.MaxTeamCount;
            Debug.Log("Half Team count is " + session.maxTeamCount);

            if (gameMode == "captureTheField") {
                ctf.SetActive (true);                
            } else {
                if (session.maxTeamCount == 1) {
                    _1v1.SetActive (true);
                } else if (session.maxTeamCount == 2) {
                    _2v2.SetActive (true);
                } else if (session.maxTeamCount == 3) {
                    _3v3.SetActive (true);
                }
            }
        } else if (session.gameType == GameSession.GameType.None) {
            Debug.LogError ("game type is None");
        }
	}
	
	void OnEnable ()
	{
		Refresh ();
		
		// Back is shown only after the session player has a team, so a player who has not chosen
		// cannot close the panel this way.
		backButton.SetActive (false);
		if (session != null) {
			backButton.SetActive (session.player.team != FootballTeam.None);
		}
	}
	
	public void Refresh ()
	{
		rankBoardRed.gameObject.SetActive (true);
		rankBoardBlue.gameObject.SetActive (true);
		if (session != null) {
			session.RefreshRankBoards (rankBoardRed, rankBoardBlue);
		}
	}
	
	public void JoinRedClicked ()
	{
		selectedTeam = FootballTeam.Red;
		
		Debug.Log ("JoinRedClicked");
		NetworkLobby.SetMyTeam (FootballTeam.Red);
		joinRedPressed = true;
		
		// Any value above 0.5 makes the next Update run the team check at once instead of waiting
		// up to half a second.
		checkElapsed = 100;
		// Stops the join countdown and hides its label.
		autoJoinDone = true;
		timeToJoinLabel.enabled = false;
	}
	
	public void JoinBlueClicked ()
	{
		selectedTeam = FootballTeam.Blue;
		
		Debug.Log ("JoinBlueClicked");
		NetworkLobby.SetMyTeam (FootballTeam.Blue);
		joinBluePressed = true;
		
		checkElapsed = 100;
		autoJoinDone = true;
		timeToJoinLabel.enabled = false;
	}
	
	public void BackButtonClicked ()
	{
		Debug.Log ("BackButtonClicked");
		gameObject.SetActive (false);
			
	}
	
	void Update ()
	{
		if (session == null) {
			Debug.LogError("session is null");
			return;
		}
		// The panel stays open only for multiplayer sessions or capture-the-field mode; anything
		// else closes it.
		if (session.gameType != GameSession.GameType.Multiplayer && session.mode != GameSession.Mode.MultiplayerCaptureTheField) {
			gameObject.SetActive (false);
			Debug.Log ("========================== Not multiplayer ");
			return;
		}

		// active the progress bar for 3 sec
		if (progress.activeInHierarchy == true) {
			progressTime += Time.deltaTime;
		} 

		// Applies the choice again every 3 s while waiting; for example, with maxTeamCount 2 and
		// two players already on blue, a player who picked blue is switched to red.
		if (progressTime >= 3f) {
			// reset time
			progressTime = 0f;

			int blueCount = this.session.GetRealBlueCount ();
			int redCount = this.session.GetRealRedCount ();

			if (this.selectedTeam == FootballTeam.Blue) {
				if (blueCount >= this.session.maxTeamCount) {
					GuiManager.ShowCustomLabelMesasge("Blue Team is full, will join red");
					this.selectedTeam = FootballTeam.Red;
				}
			} else {
				if (redCount >= this.session.maxTeamCount) {
					GuiManager.ShowCustomLabelMesasge("Red Team is full, will join blue");
					this.selectedTeam = FootballTeam.Blue;
				}
			}

			NetworkLobby.SetMyTeam (this.selectedTeam);
		}

		checkElapsed = checkElapsed + Time.deltaTime;

		if (checkElapsed > 0.5f) {
			checkElapsed = 0;
			
			int blueCount = session.GetRealBlueCount ();
			int redCount = session.GetRealRedCount ();

			FootballTeam myTeam = FootballTeam.None;
			// When the property is absent, the player counts as having no team.
			if (PhotonNetwork.player.customProperties.ContainsKey ("FootballTeam")) {
				myTeam = (FootballTeam)PhotonNetwork.player.customProperties["FootballTeam"];
			}

			// Once Photon reports the requested team, the panel closes and a paused game resumes;
			// the large checkElapsed makes the check run on the first frame if the panel is shown
			// again.
			if (joinBluePressed && myTeam == FootballTeam.Blue) {
				joinBluePressed = false;
				checkElapsed = 100;
				gameObject.SetActive (false);
				resume ();
			} else if (joinRedPressed && myTeam == FootballTeam.Red) {
				joinRedPressed = false;
				checkElapsed = 100;
				gameObject.SetActive (false);
				resume ();
			} else {
				// While a request is pending, progress is shown and both buttons are hidden so no
				// second choice can be made; the pending flag drops if that team has filled up,
				// and the buttons come back on a later check.
				if ((joinBluePressed || joinRedPressed)) {
					if (progress.activeInHierarchy == false) {
						progress.SetActive (true);
					}

					// If something fail, the buttons are still active, so we force to deactivate
					if (blueTeamButton.activeInHierarchy == true) {
						blueTeamButton.SetActive (false);
					}
				
					if (redTeamButton.activeInHierarchy == true) {
						redTeamButton.SetActive (false);
					}

					if (joinBluePressed && blueCount >= session.maxTeamCount) {
						joinBluePressed = false;
					}

					if (joinRedPressed && redCount >= session.maxTeamCount) {
						joinRedPressed = false;
					}
				} else {
					if (progress.activeInHierarchy == true) {
						progress.SetActive (false);
					}
					
					// With no pending request, the button for the player's own team is hidden, and
					// each other team's button is shown only while that team has room.
					if (myTeam == FootballTeam.Blue) {
						if (blueTeamButton.activeInHierarchy == true) {
							blueTeamButton.SetActive (false);
						}
					} else {
						if (blueTeamButton.activeInHierarchy == true && blueCount >= session.maxTeamCount) {					
							blueTeamButton.SetActive (false);
						} else if (blueTeamButton.activeInHierarchy == false && blueCount < session.maxTeamCount) {
							blueTeamButton.SetActive (true);
						}
					}
					
					if (myTeam == FootballTeam.Red) {
						if (redTeamButton.activeInHierarchy == true) {
							redTeamButton.SetActive (false);
						}
					} else {
						if (redTeamButton.activeInHierarchy == true && redCount >= this.session.maxTeamCount) {					
							redTeamButton.SetActive (false);
						} else if (redTeamButton.activeInHierarchy == false && redCount < session.maxTeamCount) {
							redTeamButton.SetActive (true);
						}
					}
				}	
			}
		}

		refreshElapsed = refreshElapsed + Time.deltaTime;
		
		if (refreshElapsed > 0.2f) {
			Refresh ();
			refreshElapsed = 0;
		}

		// For example, TimeToJoin 15 shows 14 after the first second and 0 after 15 s; in the 16th
		// second it drops to -1 and joinLessTeam runs.
		if (autoJoinDone == false) {
			timeToJoinElapsed = timeToJoinElapsed + Time.deltaTime;

			if (timeToJoinElapsed >= 1) {
				this.TimeToJoin--;
				if (this.TimeToJoin < 0) {
					joinLessTeam ();
				} else {
					timeToJoinLabel.text = this.TimeToJoin.ToString ();
				}
				timeToJoinElapsed = 0f;
			}
		}
	}

	void resume() {
		// Resumes only when the session is paused.
		if (this.session.gamePaused) {
			GUIManager.instance.Resume ();
		}
	}
	
	void joinLessTeam() {
		Debug.Log ("Join less team");
		int blueCount = session.GetRealBlueCount ();
		int redCount = session.GetRealRedCount ();
		Debug.Log("Blue team count " + blueCount + " , Red team count " + redCount);
		
		// Ties go to red: 1 blue and 1 red joins red, while 0 blue and 1 red joins blue.
		if (blueCount < redCount) {
			JoinBlueClicked ();
		} else {
			JoinRedClicked ();
		}
	}
}
