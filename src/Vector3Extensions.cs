using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// True when every coordinate is below the other vector's.
    /// </summary>
    public static bool Less(this Vector3 vector, Vector3 other)
    {
        return vector.x < other.x && vector.y < other.y && vector.z < other.z;
    }

    /// <summary>
    /// True when every coordinate is above the other vector's.
    /// </summary>
    public static bool Greater(this Vector3 vector, Vector3 other)
    {
        return vector.x > other.x && vector.y > other.y && vector.z > other.z;
    }
}
