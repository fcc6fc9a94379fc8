using UnityEngine;

/// <summary>
/// The main camera's image effects (fects, in the scene's order). ToggleFilter switches one on or
/// off (by index or EffectType); ResetAll puts every effect back as the scene had it.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager instance;

    public Behaviour[] fects = new Behaviour[0];
    bool[] defaults;

    void Awake()
    {
        instance = this;
        defaults = new bool[fects.Length];
        for (int i = 0; i < fects.Length; i++)
            defaults[i] = fects[i] != null && fects[i].enabled;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void ToggleFilter(int index, bool on)
    {
        if (index < 0 || index >= fects.Length || fects[index] == null)
            return;
        fects[index].enabled = on;
    }

    public void ToggleFilter(EffectType type, bool on)
    {
        ToggleFilter((int)type, on);
    }

    public void ResetAll()
    {
        for (int i = 0; i < fects.Length; i++)
        {
            if (fects[i] != null)
                fects[i].enabled = defaults != null && i < defaults.Length && defaults[i];
        }
    }
}
