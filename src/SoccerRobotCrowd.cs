/*
 * Crowd object that persists across scene loads, is reachable through instance and reconfigures
 * itself for each loaded scene. On load, the first LevelInfo whose level matches the scene name
 * either hides the sub-objects and stops the sound, or shows them. In the second case it also
 * moves and scales the crowd, applies the entry's material to the recorded renderers and controls
 * the sound. Scenes with no entry leave everything as it was.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoccerRobotCrowd : MonoBehaviour {

	public static SoccerRobotCrowd instance;
	public AudioSource sound;

	[System.Serializable]
	public class LevelInfo
    {
		public string level;
		public bool hidden;
		public Material material;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale=Vector3.one;

        public bool playSound = true;
    }

    public List<LevelInfo> materials = new List<LevelInfo>();
    private List<Renderer> renderers = new List<Renderer>();

    public List<Transform> subObjects = new List<Transform>();

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
   
	// Use this for initialization
	void Start () {
		// Only renderers present under this object at Start are recorded and later receive the
		// material.
		renderers.AddRange(GetComponentsInChildren<Renderer>());
		// Called directly so the scene that is already loaded is configured as well.
		this.OnLevelWasLoaded();
	}
	
	void OnLevelWasLoaded() {
        for (int i = 0; i < materials.Count; i++)
        {
            string level = materials[i].level;
            if (level == Application.loadedLevelName)
            {
                LevelInfo info = materials[i];
                if (info.hidden)
                {
                    foreach (Transform obj in subObjects)
                    {
                        obj.gameObject.SetActive(false);
                    }
                    sound.Stop();
                    return;
                }

                foreach (Transform obj in subObjects)
                {
                    obj.gameObject.SetActive(true);
                }

                transform.position = info.position;
                transform.eulerAngles = info.rotation;
                transform.localScale = info.scale;
                for (int j = 0; j < renderers.Count; j++)
                {
                    renderers[j].sharedMaterial = info.material;
                }

                if (!info.playSound)
                {
                   
                    sound.Stop();
                }
                else
                {
                    // The sound starts now and is started again one second later through Play.
                    this.Invoke("Play", 1f);
                    sound.Play();
                }

                return;
            }
        }
    }

    void Play()
    {
        sound.Play();
    }
}
