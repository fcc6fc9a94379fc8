using UnityEngine;
public class PhotonPlayerInformation : MonoBehaviour {


    public string name;
    public PhotonPlayer player;			//photon player	
    public GameObject playerObject;		//playerInformationMenu object

    public bool readyToStart = false;	//player is ready to start	
    public bool isServer = false;	//this player is server			

    public string state=string.Empty;

    void Start() {

    }

    //this function called when new player set info
    public void Set(PhotonPlayer info) {
        name = info.name;
        player = info;

        // When "readyToStart" is missing, it is stored locally as false so the cast below has a
        // value. "state" has no default and comes out null when absent.
        if (!info.customProperties.ContainsKey("readyToStart")) {
            info.customProperties["readyToStart"]=false;
        }
        readyToStart = (bool)info.customProperties["readyToStart"];

        state = (string)info.customProperties["state"];
        isServer = info.isMasterClient;

        //code for kick			
        PhotonCickPlayer cickPlayer = utiles.GetComponentBy<PhotonCickPlayer>(transform);
        cickPlayer.Set(this);
    }

    void OnSelectItem() {
    }

    void OnUnSelectItem() {
    }

    void OnPress(bool pressed) {
        if (pressed) {

        }
    }
}
