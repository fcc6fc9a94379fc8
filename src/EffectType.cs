// The camera filters the director toggles, by their place in EffectsManager.fects.
public enum EffectType
{
    Dof = 3,
    Blur = 8
}
