/*
 * Fades every UIWidget under a GUI object in or out, using one temporary component per object.
 * showHideGO is the entry point. It puts the fader on a hidden holder object and, for an object
 * that already has a fader, reverses that fader instead of adding another. When it adds a new
 * fader for a fade in, it also activates the object at once. Update then steps alpha2 on all the
 * widgets each frame and deactivates the object when a fade out reaches zero. The component
 * removes itself once the fade is finished.
 */
using UnityEngine;

public class FadeInOutWidgets : MonoBehaviour
{
    public float alpha;
    public bool inOutAlpha;
    public UIWidget[] fadeInOutWidgets = new UIWidget[0];
    public float inOutAlphaTime = 0.5f;
    public GameObject guiObject;
    private float lastRealTime;

    void Awake()
    {
        // Real time is used so that fades still advance when Time.timeScale is zero.
        lastRealTime = Time.realtimeSinceStartup;
    }

    public static void showHideGO(GameObject guiObject, GameObject srcObject, bool val, float time)
    {
        if (srcObject == null)
        {
            srcObject = GameObject.Find("ObjectsFadderInOut");
            if (srcObject == null)
            {
                srcObject = new GameObject("ObjectsFadderInOut");
                srcObject.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInHierarchy;
            }
        }

        //find if any this guiObject is waiting to hide or unhide
        FadeInOutWidgets[] comps = srcObject.GetComponents<FadeInOutWidgets>();
        foreach (var c in comps)
        {
            if (c.guiObject == guiObject)
            {
                c.inOutAlpha = val;
                return;
            }

        }

        FadeInOutWidgets f = srcObject.AddComponent<FadeInOutWidgets>();
        f.inOutAlphaTime = time;
        f.guiObject = guiObject;
        f.showHideWidgets(val);

        if (val)
            guiObject.SetActive(val);
    }
    void showHideWidgets(bool inOut)
    {
        if (guiObject == null)
            return;
        inOutAlpha = inOut;
        alpha = inOutAlpha? 0 : 1;

        fadeInOutWidgets = utiles.GetComponentsBy<UIWidget>(guiObject.transform);
        updateWidgets();
    }

	void updateWidgets()
    {
        // Example: with inOutAlphaTime 0.5 and a 0.1 second frame, alpha moves by 0.2, so a full
        // fade takes five such frames.
        float deltaTime = (Time.realtimeSinceStartup - lastRealTime);
        lastRealTime = Time.realtimeSinceStartup;

        if (inOutAlpha)
        {
            // The fader is destroyed on the frame after alpha reaches its end value.
            if (alpha >= 1)
            {
                Destroy(this);
                return;
            }

            alpha = Mathf.Clamp(alpha + deltaTime / inOutAlphaTime, 0f, 1); // plus alphaVal*time
            for (int i = 0; i < fadeInOutWidgets.Length; i++)
            {
                fadeInOutWidgets[i].alpha2 = alpha;
            }
        }
        else
        {
            if (alpha <= 0)
            {
                Destroy(this);
                return;
            }

            alpha = Mathf.Clamp(alpha - deltaTime / inOutAlphaTime, 0f, 1);// minus alphaVal*time
            for (int i = 0; i < fadeInOutWidgets.Length; i++)
            {
                fadeInOutWidgets[i].alpha2 = alpha;
            }

            if (alpha == 0)
            {
                if (guiObject != null)
                {
                    guiObject.SetActive(false);
                }
                else
                    Debug.LogError(" guiObject is null ");
            }
        }
    }

    /// <summary>
    /// Widgets are reset to full alpha2 when the fader goes, so a hidden object shows fully the
    /// next time it is activated.
    /// </summary>
    void OnDestroy()
    {
        if (fadeInOutWidgets != null)
        {
            for (int i = 0; i < fadeInOutWidgets.Length; i++)
            {
                fadeInOutWidgets[i].alpha2 = 1;
            }
        }
    }

	
	void Update () 
    {
        updateWidgets();
	}

}
