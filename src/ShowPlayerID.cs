/*
 * Fills a label once at Start with diagnostics: the player's ID and name when signed in, then the
 * app and multiplayer versions, device model, OS and network region.
 */
using UnityEngine;

public class ShowPlayerID : MonoBehaviour 
{
	public UILabel PlayerID;

	// Use this for initialization
	void Start () 
	{
		PlayerID.text =  string.Empty;
	
		string line = string.Empty;

		if (Social.localUser.authenticated) {
			line += "Id : " + ConfigFile.UserId + "\n";
			line += "Name : " + ConfigFile.UserName + "\n";
		}

		// Seven lines fit the two optional player lines plus the five fixed ones.
		PlayerID.maxLineCount = 7;
		PlayerID.text = line + "Version : " + GameConfig.bundleVersion  + "\nMultiplayer Version : " + NetworkLobby.version + "\nDevice Model : " + SystemInfo.deviceModel + "\nDevice OS : " + SystemInfo.operatingSystem + "\nRegion : " + NetworkLobby.bestRegion + "\n";
	}
}
