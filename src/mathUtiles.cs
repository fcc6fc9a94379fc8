using UnityEngine;

public static class mathUtiles
{
    /// <summary>
    /// Each component kept between the matching components of min and max (in either order).
    /// </summary>
    public static Vector3 Clamp(Vector3 value, Vector3 min, Vector3 max)
    {
        return new Vector3(
            Mathf.Clamp(value.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x)),
            Mathf.Clamp(value.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y)),
            Mathf.Clamp(value.z, Mathf.Min(min.z, max.z), Mathf.Max(min.z, max.z)));
    }

    /// <summary>
    /// Rounded to the nearest whole number.
    /// </summary>
    public static int ToInt(float value)
    {
        return Mathf.RoundToInt(value);
    }
}
