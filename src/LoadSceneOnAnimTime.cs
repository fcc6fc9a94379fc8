using UnityEngine;

public class LoadSceneOnAnimTime : MonoBehaviour
{
    public string LevelName;
    private ShutterClass shutter;
    private bool levelLoaded;
	// Use this for initialization
	void Start ()
    {
       shutter = this.GetComponentInChildren<ShutterClass>();
       // Without a shutter child, the whole object is removed.
       if (shutter == null)
       {
           Destroy(this.gameObject);
           return;
       }

       // An empty LevelName loads the arena last picked (telvabex_arenaSetter's "scene", unlocked only).
       if (string.IsNullOrEmpty(LevelName))
           LevelName = PlayerPrefsWrapper.GetString("scene", string.Empty);
       shutter.back_Anim = true;
       // Survives the load so the shutter can be reopened in the new scene.
       DontDestroyOnLoad(gameObject);

	}

    public void LoadTheLevel()
    {
        // Update keeps seeing animFinished, so this flag makes the load run only once.
        if (!levelLoaded)
        {
			ProgressLoadingLevel.loadLevel(LevelName, false);
            levelLoaded = true;
        }

    }
	// Update is called once per frame
	void Update ()
    {
        if (shutter.animFinished)
            LoadTheLevel();
	}

    /// <summary>
    /// Only acts after this object triggered a load.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (levelLoaded)
        {
            shutter.back_Anim = false;
            shutter.isPaused = false;
        }
    }
}
