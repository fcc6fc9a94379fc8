/*
 * Runs a camera-and-effects mode in the garage. Open resets screen effects, records the camera's
 * local z so Close can put it back, and hides the garage car's "Startupobjects" children; Close
 * stops recording, resets effects, restores the z and shows those children again. ZoomIn and
 * ZoomOut step the camera's local z between maxZoomOut and maxZoomIn, and they need Open to have
 * stored targetCam first. FocusClicked and BlurClicked flip the depth-of-field and blur filters
 * and swap the icons on the first two defaultEffects entries.
 */
using UnityEngine;

public class DirectorGarage : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static DirectorGarage  instance;

    public GameObject effectsPanel;
    public GameObject[] defaultEffects;
    private bool snapShotMode = false;
    bool focusToggled = false;
    bool blurToggled = false;
    /// <summary>
    /// Only Open assigns this, and only when CameraRotate.instance exists; ZoomIn and ZoomOut read
    /// it without a null check.
    /// </summary>
    Transform targetCam = null;

    public GameObject[] enableGui;

    /// <summary>
    /// Local z captured in Open and written back in Close, undoing any zoom.
    /// </summary>
    float lastZ;
    public int steps = 10;
    public float maxZoomIn;
    public float maxZoomOut = -25f;

    private void Awake() {

        instance = this;

    }

    public bool SnapShotMode {
        get {
            return snapShotMode;
        }

        set {
            snapShotMode = value;
        }
    }

    private void OnDestroy() {

        Close();

        // Reactivates every enableGui object, whatever state it was in before.
        foreach(GameObject g in enableGui) {
            g.SetActive(true);
        }

        snapShotMode = false;

    }

    private void FocusClicked() {

        focusToggled = !focusToggled;

        EffectsManager.instance.ToggleFilter(EffectType.Dof, focusToggled);

        // Entry 0 is the focus button; "icon_d" shows while the filter is on and "icon" while it
        // is off.
        utiles.findChildByName(defaultEffects[0], "icon_d").SetActive(focusToggled);
        utiles.findChildByName(defaultEffects[0], "icon").SetActive(!focusToggled);
    }

    private void BlurClicked() {

        blurToggled = !blurToggled;

        EffectsManager.instance.ToggleFilter(EffectType.Blur, blurToggled);

        // Entry 1 is the blur button, with the same icon swap as focus.
        utiles.findChildByName(defaultEffects[1], "icon_d").SetActive(blurToggled);
        utiles.findChildByName(defaultEffects[1], "icon").SetActive(!blurToggled);
    }

    void HideAllControls() {
        effectsPanel.SetActive(false);
        foreach(GameObject g in defaultEffects) {
            g.SetActive(false);
        }
    }

    void ShowAllControls() {

        effectsPanel.SetActive(true);
        foreach(GameObject g in defaultEffects) {
            g.SetActive(true);
        }
    }

    public void Open() {

        if (EffectsManager.instance != null)
        {
            EffectsManager.instance.ResetAll();
        }
        if (CameraRotate.instance != null) {
            targetCam = CameraRotate.instance.cameraObject.transform;
            lastZ = targetCam.localPosition.z;
        }
        if (CarInformations.garageCar != null) {
            utiles.enableChildrenByName(CarInformations.garageCar.transform, false, "Startupobjects");
        }
    }

    public void Close() {
        // Recording is stopped before effects are reset and the camera is restored.
        EveryplayManager.StopRecord();

        if (EffectsManager.instance != null)
        {
            EffectsManager.instance.ResetAll();
        }

        // Skipped when Open never found a camera, so lastZ is not applied to anything.
        if (targetCam != null) {
            targetCam.localPosition = new Vector3(targetCam.localPosition.x, targetCam.localPosition.y, lastZ);
        }

        // After this, ZoomIn and ZoomOut need another Open before they have a camera to move.
        targetCam = null;

        if (CarInformations.garageCar != null) {
            utiles.enableChildrenByName(CarInformations.garageCar.transform, true, "Startupobjects");
        }
    }

    public void ZoomIn()
    {
        float targetZ = targetCam.localPosition.z;

        // One step is the zoom range split into steps parts; with maxZoomIn 0, maxZoomOut -25 and
        // steps 10 it is 2.5, so z -5 becomes -2.5.
        var unitZoom = Mathf.Abs(maxZoomIn - maxZoomOut) / steps;

        // At or past maxZoomIn the camera snaps to that limit; otherwise it moves one step and the
        // clamp stops overshoot.
        if (targetZ < maxZoomIn)
        {
            targetZ += unitZoom;
            targetCam.localPosition = new Vector3(targetCam.localPosition.x, targetCam.localPosition.y, Mathf.Clamp(targetZ, maxZoomOut, maxZoomIn));
        }
        else
        {
            targetCam.localPosition = new Vector3(targetCam.localPosition.x, targetCam.localPosition.y, maxZoomIn);
        }
    }

    public void ZoomOut()
    {
        float targetZ = targetCam.localPosition.z;

        var unitZoom = Mathf.Abs(maxZoomIn - maxZoomOut) / steps;

        // Mirror of ZoomIn: one step toward maxZoomOut, or a snap to it once reached or passed.
        if (targetZ > maxZoomOut)
        {
            targetZ -= unitZoom;
            targetCam.localPosition = new Vector3(targetCam.localPosition.x, targetCam.localPosition.y, Mathf.Clamp(targetZ, maxZoomOut, maxZoomIn));
        }
        else
        {
            targetCam.localPosition = new Vector3(targetCam.localPosition.x, targetCam.localPosition.y, maxZoomOut);
        }
    }
}
