/*
 * Mode-selection tile on a paged grid. The first click selects it in the UIGridSelected found on
 * the drag camera; a click on the already selected tile applies its ModeListData entry. In
 * multiplayer that sets the mode, clears RoomType and opens the track-selection GUI. In single
 * player it sets the mode and stores a gameLogicType.
 */
using UnityEngine;

public class PhotonModeButton : MonoBehaviour {

    public int index;
    private UIGridSelected uiGridSelected;

    void Start() {
        ModeData data = ModeListData.GetDataAt(index);
        if (index == 0) {
        }
        PageInfo pageInfo = gameObject.GetComponent<PageInfo>();
        if (pageInfo == null) {
            pageInfo = gameObject.AddComponent<PageInfo>();
        }
        pageInfo.Title = data.readableName;


        UIDragCamera dragCamera = GetComponent<UIDragCamera>();
        // uiGridSelected must be set here before OnClick can run, including the call made further
        // down in Start.
        uiGridSelected = dragCamera.draggableCamera.GetComponent<UIGridSelected>();

        //Multiplayer page
        if (index == 0) {
            string gameType = PlayerPrefsWrapper.GetString("gameType", string.Empty);
            if (gameType == "multiplayer"){
                // When the tile is not yet selected, this click only selects it. Every camera
                // under the root is then switched off.
                OnClick();
                Camera[] cameras =gameObject.transform.root.gameObject.GetComponentsInChildren<Camera>();
                foreach (Camera c in cameras) {
                    c.enabled = false;
                }
            }
        }
    }

    void OnClick() {
        if (uiGridSelected.Selected != gameObject) {
            uiGridSelected.Selected = gameObject;
            return;
        }
        ModeData data = ModeListData.GetDataAt(index);
        // Reset on each applying click, so only single player at index 2 leaves tyres burstable.
        CarVisuals.tyreBurstable = false;
        if (data != null) {
            string gameType= PlayerPrefsWrapper.GetString("gameType", string.Empty);
            if (gameType=="multiplayer") {
                GameManager.SetMode(data.name);
                PlayerPrefsWrapper.SetString("RoomType", string.Empty);
                PlayerPrefsWrapper.Save();
                GuiManager.SetGui("photon_select_track_gui", "photon_multiplayer_menu");
                CameraRotate.instance.DisableRotating = 1000f;

                GameObject trackGui = GameObject.Find("photon_select_track_gui");

                UIGridPaging trackPaging = trackGui.GetComponentInChildren<UIGridPaging>();
                // Turns off icon creation on the track grid that was just opened.
                trackPaging.createIcons = false;

            } else if (gameType=="single player") {
                GameManager.SetMode(data.name);
                PlayerPrefsWrapper.SetString("RoomType", string.Empty);
                PlayerPrefsWrapper.Save();
                Debug.LogError("Is this used?");
                CarVisuals.tyreBurstable = index == 2;
                // Index 2 stores "free"; every other index stores "time".
                PlayerPrefsWrapper.SetString("gameLogicType", CarVisuals.tyreBurstable ? "free" : "time");
            }
        } else {
            Debug.LogError("ModeButton wrong mode data");
        }
  }

    void OnSelectItem() {
    }

    void OnUnSelectItem() {
    }
}
