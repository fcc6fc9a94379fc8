using UnityEngine;

/// <summary>
/// What the scene is made of, set on the scene's object: named parameters ("Snow", "Sand") and
/// whether it is an Interstellar scene (own gravity, see GravityPull). A scene without one has none.
/// </summary>
public class SceneParameters : MonoBehaviour
{
    static SceneParameters instance;

    public string[] parameters = new string[0];
    public bool Interstellar;

    public static SceneParameters Instance
    {
        get
        {
            if (instance == null)
                instance = (SceneParameters)FindObjectOfType(typeof(SceneParameters));
            if (instance == null)
                instance = new GameObject("SceneParameters").AddComponent<SceneParameters>();
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static bool ParamExist(string name)
    {
        return System.Array.IndexOf(Instance.parameters, name) >= 0;
    }
}
