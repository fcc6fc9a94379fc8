/*
 * Opens the native share sheet with a text and an invite link that ends in a GUID. After the sheet
 * closes, it records that GUID as shared and uploads the game data.
 */
using UnityEngine;
using System;
using VoxelBusters.NativePlugins;

public class ShareButton : MonoBehaviour {

    public Texture2D shareImage;
    private string guid;
    public static string url = "http://game.example/invite/invitation.php?linkId=";
	// Use this for initialization
	void  Start () {
	
	}

    void OnClick()
    {
        // The GUID is created on the first click and reused by later clicks on this instance.
        if(guid== null)
          guid = System.Guid.NewGuid().ToString();

        VoxelBusters.NativePlugins.ShareSheet _sheet = new ShareSheet();
       
        _sheet.Text = "Hey ... Play turbo league";
        _sheet.URL = url + guid;

        NPBinding.Sharing.ShowView(_sheet, FinishedSharing);

    }

    private void FinishedSharing(eShareResult _result)
    {
        // Runs whatever _result is, so the share is recorded for every outcome.
        Debug.Log("ShareButton -> FinishedSharing with result " + _result);
        GameData.Share(guid);
        GameData.Upload(null, null);
    }
}
