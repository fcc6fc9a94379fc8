using UnityEngine;

/// <summary>
/// A tip picture that fades away once its gesture was done: StartFading lowers its widget's alpha
/// to 0 over duration seconds (real time) and then hides the object.
/// </summary>
public class FadeOutTexture : MonoBehaviour
{
    public float duration = 1f;
    bool fading;
    float start;
    UIWidget widget;

    public void StartFading()
    {
        widget = GetComponent<UIWidget>();
        fading = true;
        start = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (!fading)
            return;
        float t = duration > 0f ? (Time.realtimeSinceStartup - start) / duration : 1f;
        if (widget != null)
            widget.alpha = Mathf.Clamp01(1f - t);
        if (t >= 1f)
        {
            fading = false;
            gameObject.SetActive(false);
        }
    }
}
