/*
 * Handles the buttons of a free-boost popup: one shows a reward ad, one shares an invitation link,
 * one closes the popup. The share link carries the user id, a fixed tag and the bundle identifier,
 * joined by semicolons and passed through ToBase64 as the data query parameter.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class FreeNosMessage : MonoBehaviour {

	void Start(){
	}

	void OnWatchAdClicked(){
		AdManager.Instance.Reset();
		AdManager.ShowNosRewardAd();
	}

	void OnShareClicked(){

        Debug.Log("Share is clicked");
        string message = "Help me get a FREE NOS, Download Now";
		string payload = ConfigFile.UserId + ";tls_nos_5;" + GameConfig.bundleIdentifier;
		string b64payload = payload.ToBase64();
        string url = ConfigFile.invitationPage + "?data=" + b64payload;

        Debug.Log("Share button clicked ...");
        //// Create share session
        ShareSheet _shareSheet            = new ShareSheet();
        _shareSheet.Text                  = message;
        _shareSheet.URL                   = url;
        
        // Show UI
        NPBinding.Sharing.ShowView(_shareSheet, finishedSharing);

        // The share is recorded as soon as the sheet opens, without waiting for finishedSharing,
        // which only logs the result.
        GameData.Share("tls_nos_5");
	}

    private void finishedSharing(eShareResult _result)
    {
        Debug.Log("finishedSharing with result " + _result);
    }

	void OnCloseClicked(){
		Destroy(gameObject);
	}

}
