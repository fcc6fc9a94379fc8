/*
 * Shows one lobby row for a Photon player: name, waiting, ready or start label, kick button,
 * avatar and ping. SetPlayer binds the player, refreshes the labels and requests the avatar, and a
 * loop started in Start redraws the row and updates the ping every second.
 */
using UnityEngine;
using System.Collections;

public class JoinedPlayerGUI : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel waitingLabel;
	public UILabel readyLabel;
	public UILabel startLabel;
	public UILabel pingLabel;
	public GameObject cickButton;
	public UITextureDynamic background;
	public UITexture image;

	PhotonPlayer player = null;

	void Awake(){
		// Each row gets its own copy of the material, so setting its avatar texture does not
		// change other rows.
		image.material = new Material(image.material);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(_update());
	}

	void InitAvatar(){
		if(player == null){
			image.material.mainTexture = AvatarManager.Instance.defaultAvatar;
			return;
		}

		string id = (string)player.customProperties["ID"];
		if(string.IsNullOrEmpty(id)){
			return;
		}
		AvatarManager.GetAvatar(id, (pid, reply, tex)=>{
			// The texture arrives in a callback, possibly after this row is gone, so both the
			// texture and the image are checked first.
			if(tex && image){
				image.material.mainTexture = tex;
			}
		});
	}

	public void SetPlayer(PhotonPlayer info){
		this.player = info;
		updateGUI();
		InitAvatar();
	}

	void onCkickPlayerPressed(){
		if(player != PhotonNetwork.player)
			PhotonNetwork.CloseConnection(player);
	}

	void setToDefault(){
		if (nameLabel != null) nameLabel.text = string.Empty;
		if (cickButton != null) cickButton.SetActive(false);
		if (background != null) background.TextureColor = Color.white;		
	}

	void updateGUI()
	{
		if (player == null)
		{
			setToDefault();
			return;
		}

		if (nameLabel != null) nameLabel.text = player.name;
		if (readyLabel != null) readyLabel.gameObject.SetActive(false);
		if (startLabel != null) startLabel.gameObject.SetActive(false);
		if (waitingLabel != null) waitingLabel.gameObject.SetActive(true);
		if (background != null) background.TextureColor = Color.green;
		if (cickButton != null)
		{
			// Only the master client sees the kick button, and never on its own row.
			cickButton.SetActive(PhotonNetwork.isMasterClient && player != PhotonNetwork.player);
		}

		// A missing readyToStart entry is set to false in the local property table so the cast
		// below works.
		if (!player.customProperties.ContainsKey("readyToStart")) player.customProperties["readyToStart"] = false;

		bool isReady = (bool)player.customProperties["readyToStart"];
		if (isReady)
		{
			if (waitingLabel != null) waitingLabel.gameObject.SetActive(false);
			// A ready master client shows the start label; other ready players show the ready
			// label.
			if (readyLabel != null) readyLabel.gameObject.SetActive(!player.isMasterClient);
			if (startLabel != null) startLabel.gameObject.SetActive(player.isMasterClient);
		}

	}

	IEnumerator _update(){
		while(true){
			updateGUI();
			// While disconnected the loop waits an extra 0.2 seconds on top of its one-second
			// pause.
			if(!PhotonNetwork.connected){
				yield return new WaitForSeconds(0.2f);
			}
			int ping = 0;
			if(player == null){
			}
			else if(player == PhotonNetwork.player){
				// The local player measures its own ping and, when the lobby view's prefix is 0
				// and a room exists, sends it to everyone over setPlayerPing; other rows read the
				// value NetworkLobby holds.
				ping = PhotonNetwork.GetPing();
				if(NetworkLobby.Instance.photonView.prefix == 0 && PhotonNetwork.room != null){
				    NetworkLobby.Instance.photonView.RPC("setPlayerPing", PhotonTargets.All, player, player.name, ping);
				}
			}
			else{
				ping = NetworkLobby.Instance.GetPlayerPing(player, player.name);
			}

			if(pingLabel != null) pingLabel.text = ping.ToString();

			yield return new WaitForSeconds(1);
		}
	}
}
