/*
 * A persistent singleton that posts the client tick count and local time to the server through
 * InboxManager every 30 seconds, then stops sending until waitServerReply is cleared. Once
 * speedHackDetected is set, every frame sets the game time scale to zero and disconnects from
 * Photon if connected. Full replays skip all of this.
 */
using System;
using UnityEngine;
using LitJson;

public class SpeedHackChecker : MonoBehaviour {

	// singleton stuff
	public static SpeedHackChecker Instance;

	/// <summary>
	/// While this is true, Update neither counts time nor sends another request; it is set after
	/// each send.
	/// </summary>
	public bool waitServerReply = false;
	public static bool speedHackDetected = false;

	private float elapsed;
	
	//
	// create model classes
	//

	public class IMGetServerTime {
		public int clientTick;
		public double clientTime;
	}
	
	public class IMGetServerTimeReply {
		public string serverTime;
		public bool speedHacker;
		public string message;
	}
	
	void Awake() {
		// singleton stuff
		Instance = this;
	}
	
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {

		if (GameManager.IsFullReplay) {
			return;
		}

		if (SpeedHackChecker.speedHackDetected == true) {
			GameSession.timeScale = 0;
			if (PhotonNetwork.connected) {
				// disconnect
				PhotonNetwork.Disconnect();
			}
			return;
		}
		if (this.waitServerReply == true) {
			// still waiting for reply from server
			return;
		}

		this.elapsed += Time.deltaTime;
		// do sync time every 30 seconds
		if (this.elapsed >= 30f) {
			if (InboxManager.instance != null && InboxManager.instance.IsAlive == true) {

				// post our client time to server
				IMGetServerTime imGetServerTime = new IMGetServerTime() {
					clientTick = Environment.TickCount,
					clientTime = System.DateTime.Now.ToOADate()
				};
					
				InboxManager.instance.PostToSocket("IMGetServerTime:" + JsonMapper.ToJson(imGetServerTime), false);
				Debug.Log("Speed hack check : client time sent");
				this.waitServerReply = true;
			}
			this.elapsed = 0f;
		}
	}
}
