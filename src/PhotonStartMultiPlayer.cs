/*
 * Entry point to online play. OnClick clears the team names and the create-page flag, then _open
 * checks internet, fuel, the AllowMultiplayer preference and sign-in in that order. Each failed
 * check shows its own prompt and stops the coroutine. On success the player is named, stamped with
 * its version, shown an ad and moved to the multiplayer menu. Then either the create-host or the
 * show-all-rooms button is pressed, by openCreatePage.
 */
using UnityEngine;
using System.Collections;

public class PhotonStartMultiPlayer : MonoBehaviour {

    public static bool openCreatePage = false;	//create/close room		

    private string game_menu = "multiplayer_physicalServers";

    public static PhotonStartMultiPlayer instance = null;
    void Awake() {
        instance = this;
    }
    void Start() {
        // Any Photon session is dropped when this object starts.
        PhotonNetwork.Disconnect();
    }

    public void OnClick() {
        NetworkLobby.RedTeamName = string.Empty;
        NetworkLobby.BlueTeamName = string.Empty;
        NetworkLobby.PlayerTeam = string.Empty;
        openCreatePage = false;
        Open();
    }

    public void Open(){
        StartCoroutine(_open());
    }

    IEnumerator _open() {
        
        GuiManager.ShowConnectingSmallIcon(10.0f);
        yield return new WaitForSeconds(0.2f);

        /////check network connection
        if (!NetworkChecker.CheckInternetConnection()) {
            GuiManager.DestroyLastProgress();
            GuiManager.ShowFriendsAreNotAvailableInOffline();
            yield break;
        }
        if (!GameData.Current.hasFuel()) {
            GuiManager.SetGui(GuiManager.ShowFuelRefill(this.gameObject), string.Empty);
            yield break;
        }
        // The default of 1 allows play. Only a stored 0 stops here and shows the warning, whose OK
        // calls OnlineWarningOKPressed.
        int allowMultiplayer = EncryptedPlayerPrefs.GetInt("AllowMultiplayer", 1);
        if (allowMultiplayer==0) {
            GuiManager.ShowMultiplayerNotSupported(this.gameObject, "OnlineWarningOKPressed");
            yield break;
        }
        // The sign-in requirement is skipped while ConfigFile.iOSUnderReview is set.
        if (!Social.localUser.authenticated && !ConfigFile.iOSUnderReview) {
            NetworkChecker.Instance.AskSignIn();
            yield break;
        }

        CameraRotate cr = CameraRotate.instance;
        if (cr != null) {
            cr.DisableGUI();
        }


        // The fallback name is "guest" plus a number from 0 to 998, for example "guest42".
        string name = PlayerPrefsWrapper.GetString("playerName", "guest"+Random.Range(0, 999));
        PhotonNetwork.playerName = name;
        // Rooms compare this version against their own.
        PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;


        GuiManager.ClearGui();
        AdManager.ShowPlayGameAd();

        PlayerPrefsWrapper.SetString("gameType", "multiplayer");
        GuiManager.SetGui("photon_multiplayer_menu",string.Empty);
        if (cr != null) cr.DisableRotating = 1000f;

        openPage();

        NetworkLobby.guiState = "PhotonStartMultiPlayer";
    }

    private void openPage(){
        // The button found is pressed and sent "Activate". FindObjectOfType returns the first
        // instance it finds.
        if (openCreatePage) {
            PhotonCreateHostButton btn = (PhotonCreateHostButton)FindObjectOfType(typeof(PhotonCreateHostButton));
            btn.OnPress(true);
            btn.SendMessage("Activate");
        } else{
            PhotonShowAllRoomsButton btn = (PhotonShowAllRoomsButton)FindObjectOfType(typeof(PhotonShowAllRoomsButton));
            btn.OnPress(true);
            btn.SendMessage("Activate");
        }   
    }

    /// <summary>
    /// Resumes _open from the sign-in check after the multiplayer warning, skipping the internet
    /// and fuel checks.
    /// </summary>
    void OnlineWarningOKPressed() {
        if (!Social.localUser.authenticated && !ConfigFile.iOSUnderReview) {
            NetworkChecker.Instance.AskSignIn();
            return;
        }

        CameraRotate cr = CameraRotate.instance;
        if (cr != null) {
            cr.DisableGUI();
        }


        string name = PlayerPrefsWrapper.GetString("playerName", "guest"+Random.Range(0, 999));
        PhotonNetwork.playerName = name;
        PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;


        GuiManager.ClearGui();
        AdManager.ShowPlayGameAd();

        PlayerPrefsWrapper.SetString("gameType", "multiplayer");
        GuiManager.SetGui("photon_multiplayer_menu",string.Empty);
        if (cr != null) cr.DisableRotating = 1000f;

        openPage();

        NetworkLobby.guiState = "PhotonStartMultiPlayer";
    }

    void OnLogInSucceed(string name) {
    }
}
