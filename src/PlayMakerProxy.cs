using UnityEngine;

/// <summary>
/// Scene references the camera scripts share: the main camera's object (the scene's "MainCamera"
/// when not set).
/// </summary>
public class PlayMakerProxy : MonoBehaviour
{
    static PlayMakerProxy instance;

    public GameObject MainCamera;

    public static PlayMakerProxy Instance
    {
        get
        {
            if (instance == null)
                instance = (PlayMakerProxy)FindObjectOfType(typeof(PlayMakerProxy));
            if (instance == null)
                instance = new GameObject("PlayMakerProxy").AddComponent<PlayMakerProxy>();
            if (instance.MainCamera == null)
                instance.MainCamera = GameObject.Find("MainCamera");
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
}
