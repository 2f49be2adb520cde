using UnityEngine;

public static class Vector2Extensions
{
    /// <summary>
    /// A copy with the given components replaced; width is x, as in a size.
    /// </summary>
    public static Vector2 With(this Vector2 vector, float? x = null, float? y = null, float? width = null)
    {
        return new Vector2(width ?? x ?? vector.x, y ?? vector.y);
    }

    public static Vector2 Clamp01(this Vector2 vector)
    {
        return new Vector2(Mathf.Clamp01(vector.x), Mathf.Clamp01(vector.y));
    }

    /// <summary>
    /// z is 0.
    /// </summary>
    public static Vector3 ToVector3(this Vector2 vector)
    {
        return new Vector3(vector.x, vector.y, 0f);
    }
}
