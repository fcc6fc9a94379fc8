using UnityEngine;

/// <summary>
/// The shutter that covers the screen between scenes and before replays. back_Anim true closes it,
/// false opens it; it moves over duration seconds (real time) unless isPaused, and animFinished
/// tells that it reached the end it was sent to. progress 0 is open, 1 closed.
/// </summary>
public class ShutterClass : MonoBehaviour
{
    public bool back_Anim;
    public bool isPaused;
    public bool animFinished;
    public float duration = 0.5f;
    public float progress;
    public Transform panel;
    public Vector3 openPosition = new Vector3(0f, 1000f, 0f);
    public Vector3 closedPosition = Vector3.zero;

    float lastTime = -1f;

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float dt = lastTime < 0f ? 0f : now - lastTime;
        lastTime = now;
        if (isPaused)
            return;
        float target = back_Anim ? 1f : 0f;
        progress = Mathf.MoveTowards(progress, target, duration > 0f ? dt / duration : 1f);
        animFinished = progress == target;
        if (panel != null)
            panel.localPosition = Vector3.Lerp(openPosition, closedPosition, progress);
    }
}
