using UnityEngine;

/// <summary>
/// The on-pitch marker over the own ball: it stays height above targetToFollow.
/// </summary>
public class GoalMarker : MonoBehaviour
{
    public static GoalMarker instance;
    public Transform targetToFollow;
    public float height = 3f;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void LateUpdate()
    {
        if (targetToFollow != null)
            transform.position = targetToFollow.position + Vector3.up * height;
    }
}
