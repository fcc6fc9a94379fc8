/*
 * Forwards NGUI press, drag and scroll events from a widget to a BetterList, resolved once in
 * Awake and reused by every event. Pressing raises CameraRotate.DisableRotating to at least 0.2,
 * and each drag raises it to at least 0.1.
 */
using UnityEngine;
[ExecuteInEditMode]
public class BetterListDragView : IgnoreTimeScale
{
    [HideInInspector,SerializeField] private Component target;
    public BetterList draggableCamera;
    public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;

    void Awake()
    {
        // The hidden target field is used once: its BetterList is reused or one is added, and the
        // field is cleared so later loads skip this branch.
        if (target != null)
        {
            if (draggableCamera == null)
            {
                draggableCamera = target.GetComponent<BetterList>();
                if (draggableCamera == null)
                {
                    draggableCamera = target.gameObject.AddComponent<BetterList>();
                }
            }
            target = null;
        }
        else if (draggableCamera == null)
        {
            draggableCamera = NGUITools.FindInParents<BetterList>(gameObject);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            // CameraRotate.instance is tried first and a scene-wide search is the fallback; with
            // no CameraRotate at all the press is ignored.
            CameraRotate cr = CameraRotate.instance;
            if (cr == null) 
                cr = (CameraRotate)UnityEngine.Object.FindObjectOfType(typeof(CameraRotate));
            if(cr == null) return;
            if (cr.DisableRotating < 0.2f)
                cr.DisableRotating = 0.2f;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && gameObject.active && draggableCamera != null)
        {
            // Both leaves the delta as is, while Horizontal or Vertical zeroes the other axis;
            // BetterList.Drag reads only y.
            if (dragDir == UIGridSelected.Alighnment.Horizontal)
            {
                delta.y = 0;
            }
            else if (dragDir == UIGridSelected.Alighnment.Vertical)
            {
                delta.x = 0;
            }
            draggableCamera.Drag(delta);
        }
        // This runs even when the view is disabled or has no list, so any drag that reaches here
        // still raises the rotation hold.
        CameraRotate cr = CameraRotate.instance;
        if (cr == null)
            cr = (CameraRotate)UnityEngine.Object.FindObjectOfType(typeof(CameraRotate));
        if (cr == null) return;
        if (cr.DisableRotating < 0.1f)
            cr.DisableRotating = 0.1f;
    }

    void OnScroll(float delta)
    {
        if (enabled && gameObject.active && draggableCamera != null)
        {
            draggableCamera.Scroll(delta);
        }
    }
}
