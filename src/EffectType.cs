/// <summary>
/// The camera filters the director toggles, by their place in EffectsManager.fects.
/// </summary>
public enum EffectType
{
    Dof = 3,
    Blur = 8
}
