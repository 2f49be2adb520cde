using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// A copy with the given components replaced.
    /// </summary>
    public static Vector3 With(this Vector3 vector, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
    }
}
