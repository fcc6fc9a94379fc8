/*
 * Runs the garage customization editor, which has four tabs: body paint, decals, rims and props.
 * Entering the editor is a chain: CustomizeClicked calls EditDecals, which plays the main-menu
 * exit clip and after its length invokes editDecalsDelay. That method turns off the other cameras,
 * starts the projector's edit mode and rebuilds one button per decal. Leaving goes through
 * StopEdit, an optional save prompt, then stopEditAfterMessage and stopEditDelay, which undo all
 * of this. Tabs are swapped by playing each panel's clip backwards or forwards and chaining the
 * next step with Invoke after the clip length. Every frame, Update keeps the active decal, the
 * gizmo and the camera rig in step through moveGizmoType, moveCameraType, cameraTargetPos and
 * cameraTargetRot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

/// <summary>
/// Awake stores the last awakened copy in Instance, and the static EditMode property reads from it.
/// </summary>
public class ProjectorNGUI : MonoBehaviour
{
    public static ProjectorNGUI Instance = null;//Singleton
    /// <summary>
    /// One of the conditions Update checks before showing CustomizePanel; nothing in this class
    /// assigns it.
    /// </summary>
    public static bool EnableEdit = false;

    public Transform Gizmo;
    public Camera GizmoCamera;

    public UIToggle MirrorUI;
    public UIToggle CloneUI;
    public UIToggle FlipXUI;
    public UIToggle FlipYUI;
    public UIToggle PaintThroughUI;

    public UIButtonMessage DeleteDecalUI;
    public UIButtonMessage SaveDecalUI;

    public UIToggle EditDecalButton;
    public UIToggle EditBodyColorButton;
    public UIToggle EditRimButton; 
    public UIToggle EditPropsButton;

    //just used to get positions
    public CreatedDecalButtonNGUI CreatedDecalButtonTemplate;
    /// <summary>
    /// World position of the gizmo captured in Awake; the string overload of AddDecal puts the
    /// gizmo back here before creating a new decal.
    /// </summary>
    Vector3 gizmoCenter;

    public GameObject BodyPaintPanel;
    public GameObject DecalPanel;
    public GameObject RimPanel;
    public GameObject PropsPanel;

    public GameObject CustomizePanel;
    public GameObject ButtonsPanel;
    public GameObject GizmoPanel;
    public GameObject CreadedDecalsPanel;
    public GameObject ToolsPanel;

    /// <summary>
    /// Holds the tab toggle opened last. showTab and OnColorPressed compare it by reference to
    /// decide which panel to open and what a color press recolors.
    /// </summary>
    public UIToggle LastToggleClicked;
    public Camera ProjectorCamera;

    public GameObject DecalGroups;
    public GameObject DecalSubGroups;
    public GameObject SendDecalBackButton;
    public GameObject BringDecalFrontButton;
    public GameObject DecalPaintPanel;

    public GameObject createdDecalCam;

    List<Camera> restore = new List<Camera>(); //restore them back when finish edit
    /// <summary>
    /// True only between editDecalsDelay and stopEditDelay. While it is false, Update skips all
    /// decal, gizmo and gesture work, and CustomizePanel can be shown only while it is false.
    /// </summary>
    public bool doEdit = false;

    UICamera garageGuiCameraUI;
    GameObject garageGuiCamera;

    /// <summary>
    /// Each of these panel animations is looked up in Awake by child name and holds one named clip.
    /// The clip is played forward to show its panel and from the end with speed -1 to hide it.
    /// </summary>
    Animation decalAnim; 
    Animation bodyPaintAnim;
    Animator garageAnim;
    Animation toolsAnim;
    Animation rimAnim;
    Animation propsAnim;

    public UIToggle MetalCubeButton;
    public UIToggle MattCubeButton;

    public GameObject prepareScreenShot;

    /// <summary>
    /// Lower bound used by setFOV; the upper bound is orginalFOV, the field of view the main camera
    /// had in Start.
    /// </summary>
    public float MinFOV = 20f;
    /// <summary>
    /// Stays 0 until Start reads the main camera, so setFOV clamps against 0 before then.
    /// </summary>
    float orginalFOV = 0f;

    /// <summary>
    /// Its position and lossyScale define the box that setTarget clamps cameraTargetPos into.
    /// </summary>
    public Transform carCollider;

    /// <summary>
    /// Point the camera rig eases toward in moveCameraToTarget each frame. setTarget, SaveDecal and
    /// Update overwrite it, and Update resets it to orginalCameraTargetPos outside edit mode.
    /// </summary>
    private Vector3 cameraTargetPos = Vector3.zero;
    /// <summary>
    /// Heading that the two rotate helpers turn the rig toward; only setTarget writes it.
    /// </summary>
    private Quaternion cameraTargetRot = Quaternion.identity;
    /// <summary>
    /// Floor for the target height, applied after the box clamp in setTarget, so the target never
    /// goes lower than this even when the collider box reaches lower.
    /// </summary>
    public float minTargetPosY = 0.1f;

    public UILabel createdDecalsCountLabel;
    public Transform orginalCreatedDecalsCamPos;

    //Front Rear Both Wheels
    public UIToggle frontWheelToggle;
    public UIToggle rearWheelToggle;
    public UIToggle bothWheelsToggle;

    /// <summary>
    /// Which axle a wheel press changes. OnWheelPressed passes -1 for the axle that is left alone.
    /// </summary>
    public SetWheelType setWheelType = SetWheelType.Both;

    /// <summary>
    /// Taken from TextureProjector.Instance in ToggleBodyPaint and editDecalsDelay. Most editing
    /// methods dereference it without a null check, so they expect edit mode to have started.
    /// </summary>
    internal TextureProjector projector;
    /// <summary>
    /// Bit mask holding only the "ghost" layer. For example, if that layer were index 9 the mask
    /// would be 1 &lt;&lt; 9 = 512. isOverlapped sphere-casts only against this mask.
    /// </summary>
    private int ghostMask;
    /// <summary>
    /// Rig position recorded in Start. The camera target returns here when no decal is active, when
    /// a decal is saved and whenever edit mode is off.
    /// </summary>
    private Vector3 orginalCameraTargetPos;

    
    /// <summary>
    /// Exactly one of the three wheel toggles ends up on, the one matching setWheelType.
    /// </summary>
    void refreshWheelButtons()
    {
        frontWheelToggle.State = (setWheelType == SetWheelType.Front);
        rearWheelToggle.State = (setWheelType == SetWheelType.Rear);
        bothWheelsToggle.State = (setWheelType == SetWheelType.Both);
    }
    

    /// <summary>
    /// Sets the singleton first, then resolves objects by name. "GuiCamera" and "Garage_Scene" must
    /// exist when this runs, because their components are read straight from the Find results.
    /// </summary>
    void Awake()
    {
        Instance = this;
        gizmoCenter = Gizmo.position;

        // NameToLayer gives a layer index; shifting 1 by that index turns it into a single-bit
        // mask for Physics casts.
        ghostMask = 1 << LayerMask.NameToLayer("ghost");

        garageGuiCamera = GameObject.Find("GuiCamera");

        //find animations 
        decalAnim = base.gameObject.findChildByName<Animation>("DecalsPanel", false);
        bodyPaintAnim = base.gameObject.findChildByName<Animation>("BodyPaintPanel", false);
        garageAnim = GameObject.Find("Garage_Scene").GetComponent<Animator>();
        toolsAnim = base.gameObject.findChildByName<Animation>("Pane(Buttons)", false);
        rimAnim = base.gameObject.findChildByName<Animation>("RimPanel", false);
        propsAnim = base.gameObject.findChildByName<Animation>("PropsPanel", false);

        garageGuiCameraUI = garageGuiCamera.GetComponent<UICamera>();
    }

    /// <summary>
    /// Runs the normal exit path once so the scene starts outside edit mode: the tools clip is
    /// hidden, and after its length stopEditDelay restores cameras and rewinds the garage
    /// animations. It then records the rig position and field of view that later code treats as the
    /// defaults.
    /// </summary>
    void Start()
    {
        stopEditAfterMessage();

        BodyPaintPanel.SetActive(false);
        DecalPanel.SetActive(false);
        RimPanel.SetActive(false);
        PropsPanel.SetActive(false);

        DecalSubGroups.SetActive(false);

        // mainCam is first resolved here. Several methods re-find it when null, but Update
        // dereferences it directly.
        mainCam = GameObject.Find("MainCamera");
        orginalCameraTargetPos = CameraRotate.instance.transform.position;
        orginalFOV = mainCam.camera.fieldOfView;
        Gizmo.gameObject.SetActive(true);//If not set, the sprite frames will not be the same
    }

    #region fingerGesture
    /// <summary>
    /// Subscribes while enabled and OnDisable unsubscribes, so finger moves never reach a disabled
    /// instance.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnFingerMove += this.FingerGestures_OnFingerMove;
        refreshWheelButtons();

    }

    void OnDisable()
    {
        FingerGestures.OnFingerMove -= this.FingerGestures_OnFingerMove;
    }

    /// <summary>
    /// Reacts only when CameraRotate reports that the user is turning the camera. It drops any
    /// preset view, makes the active decal follow the gizmo along the camera's forward and cancels
    /// a pending camera-to-decal move.
    /// </summary>
    private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        if (!CameraRotate.instance.rotatingCamera)
            return;

        // Gizmo drags set DisableRotating to 3 and pinches set it to 0.2, so those gestures return
        // here without resetting the modes.
        if (CameraRotate.instance.DisableRotating > 0)
        {
            return;
        }

        camMode = CameraView.Free;
        camModeTarget = null;
        moveGizmoType = MoveGizmoType.MoveDecalToGizmoUsingCameraForward;
        moveCameraType = MoveCameraType.None;
        // Repaints only when a decal is active, because only then did the mode change move
        // something.
        if (projector != null && projector.Active != null)
            repaint();
    }
    #endregion

    /// <summary>
    /// SwitchCamera cycles Left, Front, Right, Back, Top, then back to Left. Free is the start
    /// state and is also set again by finger rotation.
    /// </summary>
    internal enum CameraView
    {
        Free = 0,
        Left = 1,
        Front = 2,
        Right = 3,
        Back = 4,
        Top = 5,
    };

    internal CameraView camMode = CameraView.Free;
    /// <summary>
    /// A child of camPoses. While it is non-null, Update steers the camera to it every frame and
    /// forces the decal to follow the gizmo.
    /// </summary>
    internal GameObject camModeTarget = null;

    /// <summary>
    /// Read by Update each frame. The first two values place the active decal behind the gizmo's
    /// screen point, on a plane facing the camera or the decal's own forward. MoveGizmoToDecal
    /// instead eases the gizmo onto the decal.
    /// </summary>
    public enum MoveGizmoType
    {
        None,
        MoveDecalToGizmoUsingCameraForward,
        MoveDecalToGizmoUsingProjectorForward,
        MoveGizmoToDecal,
    };
    /// <summary>
    /// MoveCameraToDecal stays set until both rotate helpers report they are done; Update then sets
    /// it back to None.
    /// </summary>
    public enum MoveCameraType
    {
        None,
        MoveCameraToDecal,
    };
    public enum SetWheelType
    {
        Front = 0,
        Rear = 1,
        Both = 2
    };


    MoveGizmoType moveGizmoType = MoveGizmoType.MoveDecalToGizmoUsingCameraForward;
    MoveCameraType moveCameraType = MoveCameraType.None;
    GameObject mainCam;
    Vector3 interpolatedCamPos;
    Quaternion interpolatedCamRot;

    /// <summary>
    /// When its tab is already open, this closes it and brings the tool buttons back after the tab
    /// clip's length. Otherwise it makes this toggle the only one on, hides the tool buttons and
    /// opens the tab after the tools clip's length. The other three Toggle methods follow the same
    /// pattern.
    /// </summary>
    public void ToggleBodyPaint()
    {
        prepareScreenShot.SetActive(true);

        //disable bodypaint
        if (EditBodyColorButton.State)
        {
            EditBodyColorButton.State = false;
            float tabHideTime =hideTab();

            Invoke("showTools", tabHideTime);
            return;
        }

        // Only this tab fetches the projector here. The other tabs rely on editDecalsDelay having
        // set it.
        projector = TextureProjector.Instance;
        LastToggleClicked = EditBodyColorButton;
        EditDecalButton.State = false;
        EditBodyColorButton.State = true;
        EditRimButton.State = false;
        EditPropsButton.State = false;
        float toolsHideTime = hideTools();

        Invoke("showTab", toolsHideTime);
    }

    public static bool EditMode
    {
        get
        {
            // Reports false when no instance exists, so callers need no null check.
            return Instance != null && Instance.editMode;
        }
    }

    bool editMode = false;
    /// <summary>
    /// A one-second click guard ignores repeated taps. The method also does nothing when a
    /// non-basic livery is selected or the current car is locked. Otherwise it turns on editMode,
    /// shows the tool buttons and starts the enter animations.
    /// </summary>
    public void CustomizeClicked()
    {
        if (click)
            return;

        if (Livery.SelectedLivery != null && !Livery.SelectedLivery.Basic)
            return;

        if (ToggleUnlockButton.Instance.currentCar != null
            && ToggleUnlockButton.Instance.currentCar.isLocked)
            return;

        editMode = true;

        // ResetClick clears the flag one second later. Taps inside that window return at the first
        // check.
        click = true;
        Invoke("ResetClick", 1);

        showTools();
        EditDecals();
        CameraRotate.instance.DisableGUI();
    }
    bool click = false;
    void ResetClick()
    {
        click = false;
    }
    

    /// <summary>
    /// Same open/close flow as ToggleBodyPaint, but for the decal tab.
    /// </summary>
    public void ToggleDecalPaint()
    {
        prepareScreenShot.SetActive(true);
        if (EditDecalButton.State)
        {
            EditDecalButton.State = false;
            float tabHideTime = hideTab();

            Invoke("showTools", tabHideTime);
            return;
        }

        LastToggleClicked = EditDecalButton;
        EditDecalButton.State = true;
        EditBodyColorButton.State = false;
        EditRimButton.State = false;
        EditPropsButton.State = false;
        float toolsHideTime = hideTools();

        Invoke("showTab", toolsHideTime);
    }

    /// <summary>
    /// Same open/close flow as ToggleBodyPaint, but for the rim tab.
    /// </summary>
    public void ToggleRimPaint()
    {
        prepareScreenShot.SetActive(true);
        if (EditRimButton.State)
        {
            EditRimButton.State = false;
            float tabHideTime = hideTab();

            Invoke("showTools", tabHideTime);
            return;
        }

        LastToggleClicked = EditRimButton;
        EditDecalButton.State = false;
        EditBodyColorButton.State = false;
        EditPropsButton.State = false;
        EditRimButton.State = true;
        float toolsHideTime = hideTools();

        Invoke("showTab", toolsHideTime);

    }


    /// <summary>
    /// Same open/close flow as ToggleBodyPaint, but for the props tab.
    /// </summary>
    public void ToggleProps()
    {
        prepareScreenShot.SetActive(true);
        if (EditPropsButton.State)
        {
            EditPropsButton.State = false;
            float tabHideTime = hideTab();

            Invoke("showTools", tabHideTime);
            return;
        }

        LastToggleClicked = EditPropsButton;
        EditDecalButton.State = false;
        EditBodyColorButton.State = false;
        EditRimButton.State = false;
        EditPropsButton.State = true;
        float toolsHideTime = hideTools();

        Invoke("showTab", toolsHideTime);
    }

    /// <summary>
    /// Closes the open tab and reopens whichever one LastToggleClicked names after the closing clip
    /// has finished.
    /// </summary>
    void changeTab()
    {
        float tabHideTime = hideTab();

        Invoke("showTab", tabHideTime);

    }

    /// <summary>
    /// Closes whichever tab panel is active and returns the seconds the closing clip takes, so
    /// callers can Invoke the next step after it. It first deselects any active decal through
    /// SaveDecal. Only the first active panel, checked in the order decal, body paint, rim, props,
    /// is animated. With no active panel, or after a caught exception, it returns 0.5.
    /// </summary>
    public float hideTab()
    {
        if (projector != null && projector.Active != null)
        {
            SaveDecal();
        }

        try
        {
            if (DecalPanel.activeSelf)
            {

                // Speed -1 with normalizedTime 1 and a Sample puts the clip on its last frame, so
                // Play runs it back to its first frame.
                decalAnim["ProjectorDecal"].speed = -1;
                decalAnim["ProjectorDecal"].normalizedTime = 1;
                decalAnim.Sample();
                decalAnim.Play();

                return decalAnim["ProjectorDecal"].length;
            }

            if (BodyPaintPanel.activeSelf)
            {

                bodyPaintAnim["ProjectorBodyPaint"].speed = -1;
                bodyPaintAnim["ProjectorBodyPaint"].normalizedTime = 1;
                bodyPaintAnim.Sample();
                bodyPaintAnim.Play();

                return bodyPaintAnim["ProjectorBodyPaint"].length;
            }

            if (RimPanel.activeSelf)
            {
                rimAnim["ProjectorRim"].speed = -1;
                rimAnim["ProjectorRim"].normalizedTime = 1;
                rimAnim.Sample();
                rimAnim.Play();
                GuiManager.DestroyLastMessage();

                // Leaving the rim tab re-applies the projector's stored front and rear wheel types
                // with both flags true.
                projector.SetWheel(projector.wheelTypeFront, projector.wheelTypeRear, true, true);
                return rimAnim["ProjectorRim"].length;
            }

            if (PropsPanel.activeSelf)
            {
                propsAnim["ProjectorProps"].speed = -1;
                propsAnim["ProjectorProps"].normalizedTime = 1;
                propsAnim.Sample();
                propsAnim.Play();
                GuiManager.DestroyLastMessage();

                // Leaving the props tab re-applies the projector's stored prop id in the same way.
                projector.SetProps(projector.propId, true, true);

                return propsAnim["ProjectorProps"].length;
            }
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
        return 0.5f;
    }


    /// <summary>
    /// Plays the tool-button clip backwards and returns its length. Unlike the tab methods, it has
    /// no exception guard.
    /// </summary>
    float hideTools()
    {
        toolsAnim["ProjectorButtons"].speed = -1;
        toolsAnim["ProjectorButtons"].normalizedTime = 1;
        toolsAnim.Sample();
        toolsAnim.Play();

        return toolsAnim["ProjectorButtons"].length;
    }

    /// <summary>
    /// Starts both closing clips together and returns only the tab clip's length.
    /// </summary>
    public float HideGUI()
    {
        hideTools();
        return hideTab();
    }

    /// <summary>
    /// Hides the tool buttons, activates only the panel that matches LastToggleClicked, then plays
    /// that panel's opening clip.
    /// </summary>
    public void showTab()
    {
        ButtonsPanel.SetActive(false);
        BodyPaintPanel.SetActive(LastToggleClicked == EditBodyColorButton);
        DecalPanel.SetActive(LastToggleClicked == EditDecalButton);
        RimPanel.SetActive(LastToggleClicked == EditRimButton);
        PropsPanel.SetActive(LastToggleClicked == EditPropsButton);

        if (LastToggleClicked == EditDecalButton)
            showDecalsPanel();
        else if (LastToggleClicked == EditBodyColorButton)
            showBodyColorPanel();
        else if (LastToggleClicked == EditRimButton)
            showRimPanel();
        else if (LastToggleClicked == EditPropsButton)
            showPropsPanel();

    }

    private void showBodyColorPanel()
    {
        try
        {
            bodyPaintAnim["ProjectorBodyPaint"].speed = 1;
            bodyPaintAnim["ProjectorBodyPaint"].normalizedTime = 0;
            bodyPaintAnim.Sample();
            bodyPaintAnim.Play();
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
    }

    /// <summary>
    /// Scrolls the created-decal list back to its start by putting the list's drag camera at the
    /// stored local position.
    /// </summary>
    void resetCreatedDecalsCamera()
    {
        UIDragCamera createdDecalsCamDrag = CreatedDecalButtonTemplate.GetComponent<UIDragCamera>();
        createdDecalsCamDrag.draggableCamera.transform.localPosition = orginalCreatedDecalsCamPos.localPosition;

    }
    /// <summary>
    /// Re-enables the table object and sets repositionNow so the UITable lays its buttons out again
    /// each time the panel opens. It then plays the opening clip, rewinds the list scroll and
    /// updates the count label.
    /// </summary>
    private void showDecalsPanel()
    {
        try
        {
            UITable table = createdDecalCam.GetComponent<UITable>();
            table.gameObject.SetActive(false);
            table.gameObject.SetActive(true);
            table.repositionNow = true;

            decalAnim["ProjectorDecal"].speed = 1;
            decalAnim["ProjectorDecal"].normalizedTime = 0;
            decalAnim.Sample();
            decalAnim.Play();
            resetCreatedDecalsCamera();
            refreshCount();
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
    }

    private void showRimPanel()
    {
        try
        {
            rimAnim["ProjectorRim"].speed = 1;
            rimAnim["ProjectorRim"].normalizedTime = 0;
            rimAnim.Sample();
            rimAnim.Play();
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
    }


    private void showPropsPanel()
    {
        try
        {
            propsAnim["ProjectorProps"].speed = 1;
            propsAnim["ProjectorProps"].normalizedTime = 0;
            propsAnim.Sample();
            propsAnim.Play();
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
    }

    /// <summary>
    /// Returns to the tool-button view: tab toggles off, every tab panel hidden, and the buttons
    /// clip played forward. The length is read after the try block, so it is returned even when a
    /// step inside failed and was logged.
    /// </summary>
    float showTools()
    {
        try
        {
            EditDecalButton.State = false;
            EditBodyColorButton.State = false;
            EditRimButton.State = false;

            ButtonsPanel.SetActive(true);
            BodyPaintPanel.SetActive(false);
            DecalPanel.SetActive(false);
            RimPanel.SetActive(false);
            PropsPanel.SetActive(false);

            toolsAnim["ProjectorButtons"].speed = 1;
            toolsAnim["ProjectorButtons"].normalizedTime = 0;
            toolsAnim.Sample();
            toolsAnim.Play();
            // Switches the editing-mode music: it removes the queued entry if EditingMode is
            // already playing, and otherwise queues EditingMode.
            if (SoundManager.Instance.IsAudioPlaying(SoundManager.Instance.EditingMode))
            {
                SoundManager.Instance.RemoveQueue();
            }
            else
            {
                SoundManager.Instance.AddToQueue(SoundManager.Instance.EditingMode);
            }
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }

        return toolsAnim["ProjectorButtons"].length;
    }

    public void ShowGUI()
    {
        showTools();
    }

    /// <summary>
    /// First half of entering edit mode. It plays the garage GUI's exit clip and fires the garage
    /// Animator's "Play" trigger, then defers the rest to editDecalsDelay after the clip's length.
    /// </summary>
    public void EditDecals()
    {

        var guiAnim = garageGuiCamera.animation;
        guiAnim["MainMenuExit"].speed = 1;
        guiAnim["MainMenuExit"].normalizedTime = 0;
        guiAnim.Sample();
        guiAnim.Play();

        garageAnim.SetTrigger("Play");

        Invoke("editDecalsDelay", garageGuiCamera.animation["MainMenuExit"].length);
        prepareScreenShot.SetActive(true);
        // Centers the preset view poses on the car's "center" child, or on (0, 0.3, 0) when the
        // car has none, so SwitchCamera's targets sit around the car.
        GameObject camPoses = GameObject.Find("camPoses");
        GameObject cp = CarInformations.garageCar.findChildByName("center", false);
        if (cp != null)
            camPoses.transform.position = cp.transform.position;
        else
            camPoses.transform.position = new Vector3(0f, 0.3f, 0f);

    }


    /// <summary>
    /// Second half of entering edit mode. It turns off the GUI camera, then every other enabled
    /// camera except the main, GUI and tips cameras and any camera under this object's root,
    /// remembering each in restore. It then starts the projector's edit mode and rebuilds the decal
    /// buttons.
    /// </summary>
    void editDecalsDelay()
    {
        garageGuiCamera.camera.enabled = false;
        garageGuiCameraUI.enabled = false;

        restore.Clear();
        Camera[] allCameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        foreach (Camera cam in allCameras)
        {
            if (!cam.enabled)
                continue;

            if (cam.name == "MainCamera")
                continue;

            if (cam.name == "GuiCamera")
                continue;
            //we need the gui camera for the tips
            if (cam.name == "TipsCamera")
                continue;

            // Cameras in this object's own hierarchy stay on, since they are part of the editor
            // UI.
            if (cam.transform.root.gameObject == base.gameObject)
                continue;

            cam.enabled = false;
            UICamera uiCam = cam.GetComponent<UICamera>();
            if (uiCam != null)
                uiCam.enabled = false;
            // Only cameras this method switched off are recorded, so stopEditDelay re-enables
            // exactly those.
            restore.Add(cam);
        }

        projector = TextureProjector.Instance;
        // Returns before doEdit is set when the scene has no projector.
        if (projector == null)
        {
            Debug.LogError("Ca not find Car with TextureProjectot Script");
            return;
        }
        projector.StartEditMode();
        doEdit = true;

        //clear created decal history first
        for (int i = 0; i < allCreatedDecals.Count; i++)
        {
            Destroy(allCreatedDecals[i].gameObject);
        }
        allCreatedDecals.Clear();

        // Walks from last to first and inserts each button at index 0, so the final order matches
        // projector.Decals. For decals [A, B, C], C is added first, then B goes in front of it,
        // then A, giving [A, B, C].
        for (int i = projector.Decals.Count - 1; i >= 0; i--)
        {
            AddCreatedDecalUI(projector.Decals[i], 0);
        }
        CameraRotate.instance.enableFingerUp = false;

        // The two cube toggles act as a pair that reflects the projector's current body type.
        MetalCubeButton.State = (projector.bodyType == TextureProjector.BodyType.Metal);
        MattCubeButton.State = (projector.bodyType == TextureProjector.BodyType.Matt);
    }

    void enableGuiCamera()
    {
        garageGuiCamera.camera.enabled = true;
        garageGuiCameraUI.enabled = true;

        CameraRotate.instance.EnableGUI();
    }

    /// <summary>
    /// Returns from a subgroup list to the decal group list.
    /// </summary>
    public void subBack()
    {
        DecalGroups.SetActive(true);
        DecalSubGroups.SetActive(false);
    }

    /// <summary>
    /// A one-second guard against repeated back taps. If the projector's current snapshot differs
    /// from lastSaved, it shows a save prompt on this object; OnMessageSave and OnMessageDiscard
    /// below finish the exit. Otherwise it leaves at once.
    /// </summary>
    public void StopEdit()
    {
        if (backClick)
            return;

        editMode = false;
        backClick = true;
        Invoke("ResetBackClick", 1);

        if (projector.lastSaved != projector.Snapshot)
        {
            GuiManager.ShowSaveConfirmation(gameObject);
        }
        else
        {
            stopEditAfterMessage();
        }
    }
    bool backClick = false;
    void ResetBackClick()
    {
        backClick = false;
    }


    void OnMessageSave()
    {
        Save();
        stopEditAfterMessage();
    }

    /// <summary>
    /// Puts the last saved snapshot back on the projector and repaints before leaving, so the
    /// unsaved changes are no longer shown.
    /// </summary>
    void OnMessageDiscard()
    {
        projector.Snapshot = projector.lastSaved;
        repaint();
        stopEditAfterMessage();
    }

    /// <summary>
    /// Hides the tool buttons first and runs the teardown only once their clip has finished.
    /// </summary>
    void stopEditAfterMessage()
    {
        float toolsHideTime = hideTools();
        Invoke("stopEditDelay", toolsHideTime);
    }

    /// <summary>
    /// Undoes editDecalsDelay and EditDecals. It ends the projector's edit mode, re-enables each
    /// camera in restore, hides all panels, switches the music, plays the main-menu exit clip
    /// backwards, rewinds the garage Animator and turns the GUI camera back on. Start also runs
    /// this.
    /// </summary>
    void stopEditDelay()
    {
        if (projector)
        {
            projector.EndEditMode();
        }

        try
        {
            decalAnim.Sample();
            decalAnim.Stop();
        }
        catch (System.Exception exc)
        {
            Debug.LogException(exc);
        }
        doEdit = false;
        CameraRotate.instance.ClampCurrentHeight();
        ButtonsPanel.SetActive(false);
        foreach (var camera in restore)
        {
            // Entries that have become null are logged and skipped, so the remaining cameras are
            // still restored.
            if (camera == null)
            {
                Debug.LogError("camera is null");
                continue;
            }
            camera.enabled = true;
            UICamera uiCam = camera.GetComponent<UICamera>();
            if (uiCam != null) uiCam.enabled = true;
        }
        restore.Clear();
        CameraRotate.instance.enableFingerUp = true;

        BodyPaintPanel.SetActive(false);
        DecalPanel.SetActive(false);
        RimPanel.SetActive(false);
        PropsPanel.SetActive(false);

        EditDecalButton.State = false;
        EditBodyColorButton.State = false;
        EditRimButton.State = false;

        // When the editing music is playing, the garage loop is queued next; otherwise the queued
        // entry is removed. This only happens when a projector exists.
        if (SoundManager.Instance != null)
        {
            if (projector)
            {
                if (SoundManager.Instance.IsAudioPlaying(SoundManager.Instance.EditingMode))
                {
                    SoundManager.Instance.AddToQueue(SoundManager.Instance.GarageLoop);
                }
                else
                {
                    SoundManager.Instance.RemoveQueue();
                }
            }
        }

        garageGuiCamera.animation["MainMenuExit"].speed = -1;
        garageGuiCamera.animation["MainMenuExit"].normalizedTime = 1;
        garageGuiCamera.animation.Sample();
        garageGuiCamera.animation.Play();

        garageAnim.SetTrigger("Rewind");

        enableGuiCamera();
        prepareScreenShot.SetActive(false);
    }


    /// <summary>
    /// Serializes the current snapshot once and uses that string in two places: the projector's
    /// save, and a ServerPrefs entry keyed by the car model from PlayerPrefs plus "_projector".
    /// Setting lastSaved makes StopEdit skip its save prompt until something changes again.
    /// </summary>
    public void Save()
    {
        TextureProjectorSnapshot snapshot = projector.Snapshot;
        string str = snapshot.GetString();
        projector.Save(str);
        projector.lastSaved = snapshot;

        GuiManager.ShowLabelMesasge("SaveDecal");
        GameData.SaveDecal();

        string name = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        ServerPrefs.Set(name + "_projector", str);
    }
    //------------------------------------------------------------------------ Gizmo
    public void GizmoMoveDrag(Vector2 delta)
    {
        if (CameraRotate.instance != null)
        {
            CameraRotate.instance.DisableRotating = 3f;
        }

        Gizmo.localPosition += new Vector3(delta.x * 0.0005f, delta.y * 0.0005f, 0);
        repaint();
        projector.Update();

        camModeTarget = null;
        moveGizmoType = MoveGizmoType.MoveDecalToGizmoUsingProjectorForward;
        moveCameraType = MoveCameraType.None;
    }

    /// <summary>
    /// When the drag ends, the decal is kept if it still overlaps the ghost layer, and then the
    /// gizmo and camera glide to it. If it no longer overlaps, the decal is deleted, so dragging a
    /// decal off the car removes it. Camera rotation is allowed again either way.
    /// </summary>
    public void GizmoMoveDragDone()
    {
        if (isOverlapped())
        {
            moveGizmoType = MoveGizmoType.MoveGizmoToDecal;
            moveCameraType = MoveCameraType.MoveCameraToDecal;
            repaint();
        }
        else
        {
            DeleteDecal();
        }

        CameraRotate.instance.DisableRotating = 0f;
    }

    //------------------------------------------gizmo transfrom
    public void GizmoTransformClicked(Vector2 pos)
    {
        gizmo_transform_mouse_down = pos;
    }

    /// <summary>
    /// Sphere-casts up to 50 units from the active decal along its forward, against the ghost layer
    /// only. The radius is half of the larger of the decal's X and Y scale; for example, scale (4,
    /// 2, 17) gives radius 2. If that misses and the radius exceeds 1.4, a second cast with radius
    /// 1.4 gets another chance to hit.
    /// </summary>
    bool isOverlapped()
    {
        if (projector == null || projector.Active == null)
            return false;

        tempRay.origin = projector.Active.position;
        tempRay.direction = projector.Active.forward;

        RaycastHit hitInfo;

        var projectorScale = projector.Active.scale * 0.5f;
        var radius = Mathf.Max(projectorScale.x, projectorScale.y);
        if (Physics.SphereCast(tempRay, radius, out hitInfo, 50.0f, ghostMask))
            return true;

        if (radius > 1.4)
        {
            if (Physics.SphereCast(tempRay, 1.4f, out hitInfo, 50.0f, ghostMask))
                return true;
        }
        return false;
    }


    /// <summary>
    /// Vertical drag turns the decal around its Z axis by 0.2 degrees per unit. Horizontal drag
    /// grows or shrinks X and Y together by 0.0025 per unit. For example, a drag of (100, 50) gives
    /// +10 degrees and +0.25 scale. The change is applied only if the new X/Y size stays strictly
    /// between minScale and maxScale; otherwise the current scale is multiplied so its size lands
    /// on the nearest bound.
    /// </summary>
    public void GizmoTransformDraged(Vector2 delta)
    {
        if (CameraRotate.instance != null)
        {
            CameraRotate.instance.DisableRotating = 3f;
        }

        delta.x *= 0.0005f;
        Vector3 rot = projector.Active.localRotation.eulerAngles;
        rot.z += delta.y * 0.2f;
        projector.Active.localRotation.eulerAngles = rot;

        Vector3 localScale = projector.Active.localScale;
        localScale += delta.x * Vector3.one * 5.0f;
        // Z is zeroed only in this candidate copy, so the size test measures X and Y alone; for
        // example, (1, 1) has size about 1.414.
        localScale.z = 0.0f;

        if (localScale.magnitude > projector.Active.minScale && localScale.magnitude < projector.Active.maxScale)
        {
            projector.Active.localScale += delta.x * Vector3.one * 5.0f;
            // The projection depth is set back to 17, the same depth new decals get.
            projector.Active.localScale.z = 17f;
        }
        else
        {
            float desireMagntitude = Mathf.Clamp(localScale.magnitude, projector.Active.minScale, projector.Active.maxScale);
            projector.Active.localScale *= desireMagntitude / localScale.magnitude;
        }

        projector.Active.ForceFixAspect();
        repaint();
    }
    
    /// <summary>
    /// Ends a rotate or scale drag with the same overlap check as a move drag.
    /// </summary>
    public void GizmoTransformDone()
    {
        GizmoMoveDragDone();
    }

    /// <summary>
    /// Holds one button per decal, in the same order as projector.Decals. BringDecalFront and
    /// SendDecalBack use the same index into both lists.
    /// </summary>
    List<CreatedDecalButtonNGUI> allCreatedDecals = new List<CreatedDecalButtonNGUI>();

    void refreshCount()
    {
        // The 50 shown here matches the cap checked in CloneDecal and both AddDecal overloads; for
        // example, 12 buttons show "12/50".
        createdDecalsCountLabel.text = allCreatedDecals.Count + "/50";
    }

    /// <summary>
    /// Does nothing with no active decal or with 50 decals already. Otherwise it inserts the clone
    /// at the clone's index, adds its button at the same index and repaints with renderer state
    /// reset.
    /// </summary>
    public void CloneDecal()
    {
        if (projector == null || projector.Active == null)
            return;
        if (projector.Decals.Count >= 50)
            return;

        TextureDecal clone = projector.Active.Clone();
        AddDecal(clone, clone.index);
        GuiManager.ShowLabelMesasge("CloneDecal");
        repaint(true);
    }

    /// <summary>
    /// Removes the active decal's button and the decal itself, clears the selection and asks the
    /// table to lay out again. GizmoMoveDragDone also calls this when a dragged decal ends off the
    /// car.
    /// </summary>
    public void DeleteDecal()
    {
        CreatedDecalButtonNGUI btn = allCreatedDecals.Find(x => x.GetDecal() == projector.Active);
        if (btn != null)
        {
            allCreatedDecals.Remove(btn);
            Destroy(btn.gameObject);
        }

        projector.Decals.Remove(projector.Active);
        disableSelection();
        UITable table = createdDecalCam.GetComponent<UITable>();
        table.repositionNow = true;
        refreshCount();
        repaint(true);

        GuiManager.ShowLabelMesasge("DeleteDecal");
    }

    /// <summary>
    /// Finishes editing the active decal: it deselects it and sends the camera target back to its
    /// original position.
    /// </summary>
    public void SaveDecal()
    {
        disableSelection();
        cameraTargetPos = orginalCameraTargetPos;
        repaint();
    }

    /// <summary>
    /// Makes the button's decal the active one and switches to moving the gizmo and camera to it.
    /// It also ends any preset view, and records the camera pose or the previous decal's pose.
    /// </summary>
    public void SetActive(CreatedDecalButtonNGUI decalButton)
    {
        TextureDecal lastActive = projector.Active;
        selectedDecalButton = decalButton;
        selectedDecalButton.Select();
        projector.Active = decalButton.GetDecal();
        if (mainCam == null)
            mainCam = GameObject.Find("MainCamera");

        moveGizmoType = MoveGizmoType.MoveGizmoToDecal;
        moveCameraType = MoveCameraType.MoveCameraToDecal;
        camModeTarget = null;
        if (lastActive == null)//consider last position is camera position
        {
            interpolatedCamPos = mainCam.transform.position;
            interpolatedCamRot = mainCam.transform.rotation;
        }
        else//consider last position is last decal position
        {
            interpolatedCamPos = lastActive.position;
            interpolatedCamRot = lastActive.rotation;
        }
        repaint();
    }

    /// <summary>
    /// Steps through the preset views in the order Free or Top to Left, then Front, Right, Back and
    /// Top. Each target is a named child of camPoses, which EditDecals centered on the car.
    /// </summary>
    public void SwitchCamera()
    {
        interpolatedCamPos = mainCam.transform.position;
        interpolatedCamRot = mainCam.transform.rotation;

        GameObject camPoses = GameObject.Find("camPoses");

        if (camMode == CameraView.Free)
        {
            camMode = CameraView.Left;
            camModeTarget = camPoses.findChildByName("left", false);
            GuiManager.ShowLabelMesasge("CameraLeft");
        }
        else if (camMode == CameraView.Left)
        {
            camMode = CameraView.Front;
            camModeTarget = camPoses.findChildByName("front", false);
            GuiManager.ShowLabelMesasge("CameraFront");
        }
        else if (camMode == CameraView.Front)
        {
            camMode = CameraView.Right;
            camModeTarget = camPoses.findChildByName("right", false);
            GuiManager.ShowLabelMesasge("CameraRight");
        }
        else if (camMode == CameraView.Right)
        {
            camMode = CameraView.Back;
            camModeTarget = camPoses.findChildByName("back", false);
            GuiManager.ShowLabelMesasge("CameraBack");
        }
        else if (camMode == CameraView.Back)
        {
            camMode = CameraView.Top;
            camModeTarget = camPoses.findChildByName("top", false);
            GuiManager.ShowLabelMesasge("CameraTop");
        }
        else if (camMode == CameraView.Top)
        {
            camMode = CameraView.Left;
            camModeTarget = camPoses.findChildByName("left", false);
            GuiManager.ShowLabelMesasge("CameraLeft");
        }
    }

    /// <summary>
    /// Only asks for confirmation here; DoClear below holds the wipe itself.
    /// </summary>
    public void Clear()
    {
        GuiManager.ShowDeleteConfirmation(gameObject);
    }

    /// <summary>
    /// Clears every decal from the projector, drops the selection, destroys every button, resets
    /// the count label and scrolls the list back to its start.
    /// </summary>
    void DoClear()
    {
        projector.Clear();
        disableSelection();
        repaint(true);
        foreach (var ele in allCreatedDecals)
        {
            Destroy(ele.gameObject);
        }
        allCreatedDecals.Clear();
        GuiManager.ShowLabelMesasge("Clear");
        refreshCount();
        resetCreatedDecalsCamera();
    }


    /// <summary>
    /// Toggles the active decal's X flip. The repaint and label run even when no decal is active.
    /// </summary>
    public void FlipX()
    {
        if (projector.Active != null)
        {
            projector.Active.flipX = !projector.Active.flipX;
        }
        repaint();
        GuiManager.ShowLabelMesasge("FlipX");
    }

    /// <summary>
    /// Toggles the active decal's Y flip, with the same behavior as FlipX when nothing is active.
    /// </summary>
    public void FlipY()
    {
        if (projector.Active != null)
        {
            projector.Active.flipY = !projector.Active.flipY;
        }
        repaint();
        GuiManager.ShowLabelMesasge("FlipY");
    }

    /// <summary>
    /// Toggles mirroring on the active decal, with the same behavior as FlipX when nothing is
    /// active.
    /// </summary>
    public void Mirror()
    {
        if (projector.Active != null)
        {
            projector.Active.mirror = !projector.Active.mirror;
        }
        repaint();
        GuiManager.ShowLabelMesasge("Mirror");
    }

    /// <summary>
    /// Toggles the active decal's paintThrough flag, which Update mirrors onto PaintThroughUI every
    /// frame.
    /// </summary>
    public void PaintThrough()
    {
        if (projector.Active != null)
        {
            projector.Active.paintThrough = !projector.Active.paintThrough;
        }
        repaint();
        GuiManager.ShowLabelMesasge("PaintThrough");
    }

    /// <summary>
    /// The target depends on the open tab. On the decal tab, the active decal and its button
    /// thumbnail are tinted. On the body tab, the projector's body color is set. On other tabs
    /// nothing changes except the repaint.
    /// </summary>
    public void OnColorPressed(Color color)
    {
        Debug.Log("Color pressed ");
        if (LastToggleClicked == EditDecalButton)
        {
            if (projector.Active != null)
            {
                projector.Active.color = color;
                selectedDecalButton.image.TextureColor = color;
            }
            else
            {
                Debug.LogError("No active decal found");
            }
        }
        else if (LastToggleClicked == EditBodyColorButton)
        {
            projector.bodyColor = color;
            Debug.Log("Color changed to " + color);
        }
        if (projector != null)
            repaint();
    }

    /// <summary>
    /// The wheel is applied to the axle chosen by setWheelType, with -1 for an axle left unchanged.
    /// For example, the Rear setting with wheel 3 calls SetWheel(-1, 3, ...). The third argument is
    /// the inverse of isUnlocked.
    /// </summary>
    public void OnWheelPressed(int wheelType, bool isUnlocked)
    {
        if (setWheelType == SetWheelType.Front)
            projector.SetWheel(wheelType, -1, !isUnlocked, true);
        else if (setWheelType == SetWheelType.Rear)
            projector.SetWheel(-1, wheelType, !isUnlocked, true);
        else if (setWheelType == SetWheelType.Both)
            projector.SetWheel(wheelType, wheelType, !isUnlocked, true);
    }

    /// <summary>
    /// Passes the inverse of isUnlocked, the same way OnWheelPressed does.
    /// </summary>
    public void OnPropsPressed(string propId, bool isUnlocked)
    {
        projector.SetProps(propId, !isUnlocked, true);
    }

    /// <summary>
    /// With a decal selected, this replaces that decal's image and settings in place and refreshes
    /// its button. The thumbnail shader is chosen by the colored flag. With nothing selected and
    /// fewer than 50 decals, it creates a decal at the main camera's pose, adds its button at the
    /// front and selects it.
    /// </summary>
    public void AddDecal(string image, bool isText, float minScale, float maxScale, bool colored, int groupId)
    {
        if (projector != null)
        {
            if (projector.Active != null)
            {
                projector.Active.imageFile = image;
                projector.Active.SetImageChanged(true);
                projector.Active.isText = isText;
                projector.Active.minScale = minScale;
                projector.Active.maxScale = maxScale;
                projector.Active.colored = colored;
                projector.Active.groupId = groupId;

                selectedDecalButton.image.shader = colored ? Shader.Find("Unlit/Transparent Colored") : Shader.Find("Unlit/Transparent Colored_8Bit");
                selectedDecalButton.ReloadImage();
                selectedDecalButton.image.ChangeHeightToAspectRatio();
                repaint(false);
            }
            else
            {
                if (projector.Decals.Count < 50)
                {
                    Gizmo.position = gizmoCenter;

                    TextureDecal td = projector.AddDecal(image, isText, minScale, maxScale, colored, groupId);
                    if (mainCam == null)
                        mainCam = GameObject.Find("MainCamera");
                    td.position = mainCam.transform.position;
                    td.rotation = mainCam.transform.rotation;
                    // Unit X and Y size, with Z set to the projection depth of 17 used throughout
                    // this class.
                    td.localScale = new Vector3(1, 1, 17f);
                    selectedDecalButton = AddCreatedDecalUI(td, 0);
                    selectedDecalButton.Select();
                    repaint(true);
                }
            }
        }
    }

    /// <summary>
    /// Inserts the decal and its button at the same index so projector.Decals and allCreatedDecals
    /// stay aligned. Nothing happens once 50 decals exist.
    /// </summary>
    public void AddDecal(TextureDecal decal, int index = 0)
    {
        if (projector.Decals.Count >= 50)//limit
            return;
        projector.AddDecal(decal, index);
        selectedDecalButton = AddCreatedDecalUI(decal, index);
        selectedDecalButton.Select();
    }

    /// <summary>
    /// Swaps the active decal with the one before it and rebinds the two buttons instead of moving
    /// them. For example, [A, B, C] with C active becomes [A, C, B]; button 1 shows C and is
    /// selected, and button 2 shows B. When the index is 0 or -1, nothing moves, but the repaint
    /// still runs.
    /// </summary>
    public void BringDecalFront()
    {
        int index = projector.Decals.IndexOf(projector.Active);
        if (index > 0)
        {
            TextureDecal tempDecal = projector.Decals[index - 1];
            projector.Decals[index - 1] = projector.Active;
            projector.Decals[index] = tempDecal;
            allCreatedDecals[index].SetDecal(tempDecal);
            allCreatedDecals[index - 1].SetDecal(projector.Active);
            selectedDecalButton = allCreatedDecals[index - 1];
            selectedDecalButton.Select();
        }
        repaint();
    }

    /// <summary>
    /// The mirror of BringDecalFront: it swaps the active decal with the one after it when the
    /// active decal is not last, and moves the selection to the button at the new index.
    /// </summary>
    public void SendDecalBack()
    {
        int index = projector.Decals.IndexOf(projector.Active);
        if (index < projector.Decals.Count - 1)
        {
            TextureDecal tempDecal = projector.Decals[index + 1];
            projector.Decals[index + 1] = projector.Active;
            projector.Decals[index] = tempDecal;
            allCreatedDecals[index].SetDecal(tempDecal);
            allCreatedDecals[index + 1].SetDecal(projector.Active);
            selectedDecalButton = allCreatedDecals[index + 1];
            selectedDecalButton.Select();
        }
        repaint();
    }

    /// <summary>
    /// The two cube toggles act as radio buttons, and the projector switches its cube map to match.
    /// </summary>
    public void SwitchToMetalCube()
    {
        MetalCubeButton.State = true;
        MattCubeButton.State = false;

        projector.SetCubeMap(TextureProjector.BodyType.Metal);
    }

    public void SwitchToMattCube()
    {
        MetalCubeButton.State = false;
        MattCubeButton.State = true;

        projector.SetCubeMap(TextureProjector.BodyType.Matt);
    }

    

    public bool showGUI = false;

    /// <summary>
    /// Runs every frame in two parts. First it handles CustomizePanel visibility, camera easing and
    /// zoom, which happen even outside edit mode so the view glides back when editing ends. The
    /// rest runs only while doEdit is true: input, decal-dependent UI, preset views, decal and
    /// gizmo placement, and the gizmo's visibility.
    /// </summary>
    void Update()
    {       
        if (CameraRotate.instance != null)
        {
            // CustomizePanel is shown only when camera input is on, edit mode is off, a current
            // car exists and is unlocked, and EnableEdit is true.
            if (CameraRotate.instance.inputEnabled && !doEdit && ToggleUnlockButton.Instance != null && ToggleUnlockButton.Instance.currentCar != null && !ToggleUnlockButton.Instance.currentCar.isLocked && EnableEdit)
            {                
                if (!CustomizePanel.activeSelf)
                {                
                    CustomizePanel.SetActive(true);
                }     
                
            }
            else
            {
                if (CustomizePanel.activeSelf)
                {
                    CustomizePanel.SetActive(false);
                }
            }
        }
        
        moveCameraToTarget();

        // Closes 3 * deltaTime of the remaining gap each frame and stops within 0.1 degrees. For
        // example, at 60 fps a 20-degree gap shrinks by 1 degree in that frame.
        if (Mathf.Abs(targetFOV - mainCam.camera.fieldOfView) > 0.1f)
        {
            mainCam.camera.fieldOfView += (targetFOV - mainCam.camera.fieldOfView) * Time.deltaTime * 3f;
        }

        if (!doEdit)
        {
            cameraTargetPos = orginalCameraTargetPos;
            setFOV(orginalFOV);
            return;
        }


        updatePCInput();

        updateFingersInput();

        // Mirrors the active decal's flags onto the toggles every frame, so the UI follows changes
        // made from any path.
        if (projector.Active != null)
        {
            if (!SendDecalBackButton.activeSelf)
            {
                SendDecalBackButton.SetActive(true);
                BringDecalFrontButton.SetActive(true);
            }
            if (!DecalPaintPanel.activeSelf)
                DecalPaintPanel.SetActive(true);
            MirrorUI.State = (projector.Active.mirror);
            FlipXUI.State = (projector.Active.flipX);
            FlipYUI.State = (projector.Active.flipY);
            PaintThroughUI.State = projector.Active.paintThrough;
        }
        else
        {
            if (SendDecalBackButton.activeSelf)
            {
                SendDecalBackButton.SetActive(false);
                BringDecalFrontButton.SetActive(false);
            }
            if (DecalPaintPanel.activeSelf)
                DecalPaintPanel.SetActive(false);
            cameraTargetPos = orginalCameraTargetPos;
        }

        if (CameraRotate.instance != null)
        {
            CameraRotate.instance.DisableAutoRotate = 1f;
        }

        if (mainCam == null)
            mainCam = GameObject.Find("MainCamera");

        // While a preset view is set, the decal follows the gizmo along the camera's forward and
        // the camera is steered toward the pose. The decal is repainted each frame until both
        // rotations report done, because it moves with the camera.
        if (camModeTarget != null)
        {
            moveCameraType = MoveCameraType.None;
            moveGizmoType = MoveGizmoType.MoveDecalToGizmoUsingCameraForward;

            //camera target
            setTarget(camModeTarget.transform.position, camModeTarget.transform.forward, camModeTarget.transform.up);

            bool c1 = rotateCameraUpDownToMatchDir(camModeTarget.transform.forward);
            bool c2 = rotateCameraRightLeftToTarget();

            if (!c1 || !c2)
            {
                if (projector != null && projector.Active != null)
                {
                    repaint();
                }
            }
        }

        if (projector && projector.Active != null)
        {
            if (moveGizmoType == MoveGizmoType.MoveDecalToGizmoUsingCameraForward)
            {
                // Casts a main-camera ray through the gizmo's screen point onto a plane through
                // the world origin that faces the camera. The decal is then placed 5 units back
                // along the camera's forward and faces that way. If the ray misses the plane, the
                // decal goes 5 units along the ray direction from the origin.
                Vector3 gizmo_screenPos = GizmoCamera.WorldToScreenPoint(Gizmo.position);
                Ray ray = mainCam.camera.ScreenPointToRay(gizmo_screenPos);

                tempPlane.distance = 0f;
                tempPlane.normal = -mainCam.transform.forward;
                float dist;
                if (tempPlane.Raycast(ray, out dist))
                {
                    projector.Active.position = ray.origin + ray.direction * dist - mainCam.transform.forward * 5;
                    projector.Active.rotation = Quaternion.LookRotation(mainCam.transform.forward, projector.Active.up);
                }
                else
                {
                    projector.Active.position = Vector3.zero + ray.direction * 5;
                }
            }
            else if (moveGizmoType == MoveGizmoType.MoveDecalToGizmoUsingProjectorForward)
            {
                // Same placement as the branch above, but the plane faces the decal's own forward,
                // so dragging the gizmo slides the decal without turning it.
                Vector3 gizmo_screenPos = GizmoCamera.WorldToScreenPoint(Gizmo.position);
                Ray ray = mainCam.camera.ScreenPointToRay(gizmo_screenPos);

                tempPlane.distance = 0f;
                tempPlane.normal = -projector.Active.forward;
                float dist;
                if (tempPlane.Raycast(ray, out dist))
                {
                    projector.Active.position = ray.origin + ray.direction * dist - projector.Active.forward * 5;
                    projector.Active.rotation = Quaternion.LookRotation(projector.Active.forward, projector.Active.up);
                }
                else
                {
                    projector.Active.position = Vector3.zero + ray.direction * 5;
                }
            }
            else if (moveGizmoType == MoveGizmoType.MoveGizmoToDecal)
            {
                // Takes the point 5 units ahead of the decal, which undoes the 5-unit back offset
                // used by the other modes, and projects it to the screen and then into gizmo
                // space. The gizmo covers 10 * deltaTime of the gap each frame, capped at 1 so it
                // never overshoots.
                Vector3 pos = projector.Active.position + projector.Active.rotation * Vector3.forward * 5;
                Vector2 screenPos = mainCam.camera.WorldToScreenPoint(pos);
                Vector3 gizmoWorldPos = GizmoCamera.ScreenToWorldPoint(screenPos);
                float speed = Mathf.Min(1, Time.deltaTime * 10);
                Gizmo.position += (gizmoWorldPos - Gizmo.position) * speed;
            }

            {
                // Keeps steering the camera toward the active decal until both rotations report
                // done, then drops the mode.
                if (moveCameraType == MoveCameraType.MoveCameraToDecal)
                {
                    setTarget(projector.Active.position, projector.Active.forward, mainCam.transform.up);

                    bool c1 = rotateCameraUpDownToMatchDir(projector.Active.forward);
                    bool c2 = rotateCameraRightLeftToTarget();

                    if (c1 && c2)
                        moveCameraType = MoveCameraType.None;
                }
            }
        }

        if (projector != null)
        {
            // Toggles the gizmo and decal buttons only when the gizmo's visibility disagrees with
            // whether a decal is active, instead of calling SetActive every frame.
            if (Gizmo.gameObject.activeInHierarchy && projector.Active == null || !Gizmo.gameObject.activeInHierarchy && projector.Active != null)
            {
                Gizmo.gameObject.SetActive(projector.Active != null);
                MirrorUI.gameObject.SetActive(projector.Active != null);
                CloneUI.gameObject.SetActive(projector.Active != null);
                FlipXUI.gameObject.SetActive(projector.Active != null);
                FlipYUI.gameObject.SetActive(projector.Active != null);
                PaintThroughUI.gameObject.SetActive(projector.Active != null);
                DeleteDecalUI.gameObject.SetActive(projector.Active != null);
                SaveDecalUI.gameObject.SetActive(projector.Active != null);
            }
        }
    }


    private float targetFOV = 0f;
    /// <summary>
    /// Clamps the requested field of view between MinFOV and orginalFOV; for example, with 20 and
    /// 60, a request of 80 becomes 60 and 10 becomes 20. Only the target is stored, and Update
    /// eases toward it.
    /// </summary>
    void setFOV(float fov)
    {
        fov = Mathf.Clamp(fov, MinFOV, orginalFOV);
        targetFOV = fov;
    }

    /// <summary>
    /// Scratch values shared by setTarget, isOverlapped and Update. Each use overwrites origin,
    /// direction or normal before reading them.
    /// </summary>
    Ray tempRay = new Ray();
    Plane tempPlane = new Plane();
    /// <summary>
    /// Projects p onto the plane through the world origin that is perpendicular to f. A hit exists
    /// only when p lies on the side f points away from; for example, p (0, 1, -3) with f (0, 0, 1)
    /// gives a target of (0, 1, 0). Without a hit, the original rig position is used. The heading
    /// is the horizontal part of -f, or of -up when f is nearly vertical, such as in the Top view.
    /// </summary>
    void setTarget(Vector3 p, Vector3 f, Vector3 up)
    {
        tempRay.origin = p;
        tempRay.direction = f;

        tempPlane.distance = 0f;
        tempPlane.normal = -f;
        float dist;
        if (tempPlane.Raycast(tempRay, out dist))
        {
            cameraTargetPos = tempRay.origin + tempRay.direction * dist;
            Vector3 tmpDir = -f;
            tmpDir.y = 0;
            up.y = 0;
            if (tmpDir.magnitude > 0.1f)
            {
                cameraTargetRot = Quaternion.LookRotation(tmpDir);
            }
            else
            {
                cameraTargetRot = Quaternion.LookRotation(-up);
            }

        }
        else
        {
            cameraTargetPos = orginalCameraTargetPos;
        }

        // Clamps the target into the car collider's box, then lifts it to minTargetPosY. For
        // example, a collider at the origin with scale (2, 1, 4) limits x to [-1, 1], y to [0.1,
        // 0.5] and z to [-2, 2].
        Vector3 size = carCollider.lossyScale * 0.5f;
        cameraTargetPos.x = Mathf.Clamp(cameraTargetPos.x, carCollider.position.x - size.x, carCollider.position.x + size.x);
        cameraTargetPos.y = Mathf.Clamp(cameraTargetPos.y, carCollider.position.y - size.y, carCollider.position.y + size.y);
        cameraTargetPos.z = Mathf.Clamp(cameraTargetPos.z, carCollider.position.z - size.z, carCollider.position.z + size.z);
        cameraTargetPos.y = Mathf.Max(cameraTargetPos.y, minTargetPosY);
    }

    /// <summary>
    /// Moves the rig 5 * deltaTime of the remaining distance each frame and reports arrival once
    /// the distance is under 0.001.
    /// </summary>
    bool moveCameraToTarget()
    {
        float dist = (cameraTargetPos - CameraRotate.instance.transform.position).magnitude;
        if (dist < 0.001f)
            return true;
        CameraRotate.instance.transform.position +=
            (cameraTargetPos - CameraRotate.instance.transform.position) * Time.deltaTime * 5;
        return false;
    }


    private Vector2 gizmo_transform_mouse_down;

    /// <summary>
    /// Reports done once the main camera is within 0.00001 of the height. Otherwise it turns the
    /// rig toward cameraTargetRot by min(1, deltaTime), and asks CameraRotate to cover min(0.5, 40
    /// * deltaTime) of the height gap. At 60 fps that fraction is capped at 0.5, so the gap halves
    /// each frame.
    /// </summary>
    bool rotateCameraUpDownToHeight(float height)
    {
        float deltaHeight = Mathf.Abs(height - mainCam.transform.position.y);
        if (deltaHeight < 0.00001f)
            return true;

        Quaternion camRot = CameraRotate.instance.transform.rotation;
        float speed = Mathf.Min(1, Time.deltaTime);
        CameraRotate.instance.transform.rotation = Quaternion.Lerp(camRot, cameraTargetRot, speed);

        speed = Mathf.Min(0.5f, Time.deltaTime * 40);
        float desireHeight = mainCam.transform.position.y + (height - mainCam.transform.position.y) * speed;
        CameraRotate.instance.MoveHeightTo(desireHeight);
        return false;
    }

    /// <summary>
    /// Places the camera opposite the given forward at its current distance from the rig and
    /// returns that height. For example, forward (0, -1, 0) at distance 4 asks for a height 4 above
    /// the rig.
    /// </summary>
    bool rotateCameraUpDownToMatchDir(Vector3 forward)
    {
        float camDist = (mainCam.transform.position - CameraRotate.instance.transform.position).magnitude;
        Vector3 desiredPos = CameraRotate.instance.transform.position - forward * camDist;
        return rotateCameraUpDownToHeight(desiredPos.y);
    }

    /// <summary>
    /// Compares the camera's horizontal forward with the target heading and reports done under 2
    /// degrees. Otherwise it turns the main camera's grandparent toward cameraTargetRot by 5 *
    /// deltaTime. When the camera looks nearly straight down, its flattened up vector stands in for
    /// forward.
    /// </summary>
    bool rotateCameraRightLeftToTarget()
    {
        Vector3 camForward = mainCam.transform.forward;
        camForward.y = 0;
        Vector3 camUp = mainCam.transform.up;
        camUp.y = 0;
        if (camForward.magnitude < 0.1f)
            camForward = camUp;
        Vector3 desiredForward = cameraTargetRot * Vector3.forward;
        desiredForward.y = 0;
        float angle = Vector3.Angle(camForward, desiredForward);
        if (angle < 2)
            return true;
        Transform target = mainCam.transform.parent.parent;

        target.rotation = Quaternion.Lerp(target.rotation, cameraTargetRot, Time.deltaTime * 5);
        return false;
    }

    //--------------------------------------------------------------------------
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(cameraTargetPos, cameraTargetRot * Vector3.forward);
    }

    /// <summary>
    /// Scrolling in narrows the field of view by 50 per unit of the scroll axis; for example, 0.1
    /// gives 5 degrees.
    /// </summary>
    void updatePCInput()
    {
        float zoom = Input.GetAxis("Mouse ScrollWheel") * 50;
        if (zoom != 0)
        {
            setFOV(mainCam.camera.fieldOfView - zoom);
        }
    }

    Vector2 twoFingerDrag;
    Vector2 scrollerPos;

    float zoom = 0.0f;
    /// <summary>
    /// Only two touches zoom. The amount is the length of the first finger's movement times
    /// pinchSpeed, because delta2 stays zero. The sign is flipped when the fingers' previous
    /// positions are closer than last frame. For example, a move of 8 with the fingers getting
    /// closer widens the view by 8 degrees.
    /// </summary>
    void updateFingersInput()
    {
        if (FingerGestures.Instance == null)
            return;
        if (!gestureEnable)
            return;
        FingerGestures.Finger fingerA = null;
        FingerGestures.Finger fingerB = null;
        if (FingerGestures.Touches.Count > 0)
            fingerA = FingerGestures.Touches[0];
        if (FingerGestures.Touches.Count > 1)
            fingerB = FingerGestures.Touches[1];

        Vector2 delta = Vector2.zero;
        Vector2 delta2 = Vector2.zero;

        zoom = 0.0f;
        if (FingerGestures.Touches.Count == 1)
        {
            if (fingerA.Phase == FingerGestures.FingerPhase.Moved)
            {
                delta = fingerA.DeltaPosition;
            }
        }
        else if (FingerGestures.Touches.Count == 2)
        {
            if (fingerA.Phase == FingerGestures.FingerPhase.Moved)
            {
                delta = fingerA.DeltaPosition;
            }
            float dragSpeed = (delta2 - delta).magnitude;

            zoom = dragSpeed * pinchSpeed;

            Vector2 dragVector = fingerB.PreviousPosition - fingerA.PreviousPosition;
            if (dragVector.magnitude < this.twoFingerDrag.magnitude)
                zoom = -zoom;//two finger drag out side , zoom in , so get the negative
            this.twoFingerDrag = dragVector;
            // A short rotation pause so the pinch neither spins the camera nor lets
            // FingerGestures_OnFingerMove reset the modes.
            CameraRotate.instance.DisableRotating = 0.2f;
        }
        if (zoom != 0)
        {
            setFOV(mainCam.camera.fieldOfView - zoom);
        }
    }

    public float pinchSpeed = 1.0f; // speed of pinch gesture

    /// <summary>
    /// Clears the active decal and resets the last selected button's background to white.
    /// </summary>
    void disableSelection()
    {
        projector.Active = null;
        if (CreatedDecalButtonNGUI.lastSelected != null)
        {
            CreatedDecalButtonNGUI.lastSelected.background.TextureColor = Color.white;
            CreatedDecalButtonNGUI.lastSelected = null;
        }
    }

    /// <summary>
    /// Marks the active decal's depth for recalculation before asking the projector to repaint.
    /// With resetActive, each decalable texture's lastActiveRenderer is also set to -1; the add,
    /// clone, delete and clear paths pass true.
    /// </summary>
    private void repaint(bool resetActive = false)
    {
        if (projector != null)
        {
            if (projector.Active != null)
            {
                projector.Active.isDepthCalculated = false;
            }
            if (resetActive)
            {
                foreach (var d in projector.decalableTextures)
                {
                    d.lastActiveRenderer = -1;
                }
            }
            projector.Repaint();
        }
    }
    bool gestureEnable = true;


    /// <summary>
    /// Switches wheel presses to the front axle and clicks the button for the front wheel last
    /// shown, so the wheel list reflects that axle.
    /// </summary>
    private void setWheelTypeToFront()
    {
        setWheelType = SetWheelType.Front;
        refreshWheelButtons();
        GuiManager.ShowLabelMesasge("FrontWheel");
        selectWheel(projector.lastFrontWheelVisualized);
    }

    private void setWheelTypeToRear()
    {
        setWheelType = SetWheelType.Rear;
        refreshWheelButtons();
        GuiManager.ShowLabelMesasge("RearWheel");
        selectWheel(projector.lastRearWheelVisualized);
    }

    /// <summary>
    /// The Both setting reselects the last front wheel.
    /// </summary>
    private void setWheelTypeToBoth()
    {
        setWheelType = SetWheelType.Both;
        refreshWheelButtons();
        GuiManager.ShowLabelMesasge("BothWheels");
        selectWheel(projector.lastFrontWheelVisualized);
    }

    /// <summary>
    /// Expects a WheelButton with this type to exist, and triggers it as if it had been clicked.
    /// </summary>
    private void selectWheel(int wheel)
    {
        WheelButton wb = WheelButton.all.Find(x => x.WheelType == wheel);
        wb.gameObject.SendMessage("OnClick");
    }

    CreatedDecalButtonNGUI selectedDecalButton;

    /// <summary>
    /// Clones the template under the same parent with its local position and scale. The sibling
    /// index is set to the same position as the list insert, so the hierarchy order and
    /// allCreatedDecals stay in step. The clone is bound to the decal and tinted with its color,
    /// then the count and table layout are refreshed. It returns null when no template is assigned.
    /// </summary>
    public CreatedDecalButtonNGUI AddCreatedDecalUI(TextureDecal decal, int index)
    {
        if (CreatedDecalButtonTemplate == null)
        {
            Debug.LogError("CreatedDecalButtonTemplate");
            return null;
        }
        GameObject createdDecalButton = (GameObject)GameObject.Instantiate(CreatedDecalButtonTemplate.gameObject);
        createdDecalButton.transform.parent = CreatedDecalButtonTemplate.transform.parent;
        createdDecalButton.transform.localPosition = CreatedDecalButtonTemplate.transform.localPosition;
        createdDecalButton.transform.localScale = CreatedDecalButtonTemplate.transform.localScale;
        createdDecalButton.SetActive(true);
        createdDecalButton.transform.SetSiblingIndex(index);//created button as index child
        CreatedDecalButtonNGUI createdDecalButtonComponent = createdDecalButton.GetComponent<CreatedDecalButtonNGUI>();
        createdDecalButtonComponent.SetDecal(decal);
        createdDecalButtonComponent.image.TextureColor = decal.color;
        allCreatedDecals.Insert(index, createdDecalButtonComponent);//created button as index child
        refreshCount();

        UITable table = CreatedDecalButtonTemplate.GetComponentInParent<UITable>();
        if (table)
        {
            table.repositionNow = true;
        }
        return createdDecalButtonComponent;
    }

    public void LinkToCamera()
    {
    }

}
