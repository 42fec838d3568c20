using UnityEngine;

/// <summary>
/// Helper Functions for working with the PathTool
/// </summary>
public static class PathHelpers
{
    /// <summary>
    /// Find an object in the scene by name, that has the specified Component.
    /// </summary>
    /// <typeparam name="T">The component of the object to find.</typeparam>
    /// <param name="name">The name of the object.</param>
    /// <returns>The component of the object that was found.</returns>
    public static T FindObject<T>(string name) where T : MonoBehaviour
    {
        GameObject obj = GameObject.Find(name);

        if (obj != null)
        {
            return obj.GetComponent<T>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Get the length of the overall path as defined by points.
    /// </summary>
    public static float GetPathLength(Vector3[] points)
    {
        float length = 0;

        if (points.Length > 1)
        {
            for (int i = 0; i < points.Length - 1; i++)
            {
                length += Vector3.Distance(points[i], points[i + 1]);
            }
        }

        return length;
    }

    /// <summary>
    /// Create a basic holder object.
    /// </summary>
    public static void CreatePrimitive(string name, PrimitiveType primType, Vector3 location)
    {
        GameObject basicBox = GameObject.CreatePrimitive(primType);
        basicBox.name = name;
        basicBox.transform.position = location;
    }

    /// <summary>
    /// Compute the direction of an arrow between two positions.
    /// </summary>
    public static void DrawArrow(Vector3 from, Vector3 to, Color lineColor, Color arrowColor, float size = 0.5f)
    {
        Vector3 dir = (to - from).normalized;
        Vector3 right = Vector3.Cross(dir, Vector3.up);
    }

    /// <summary>
    /// Get the midpoint between two positions.
    /// </summary>
    public static Vector3 Midpoint(Vector3 a, Vector3 b)
    {
        return Vector3.Lerp(a, b, 0.5f);
    }

    /// <summary>
    /// Get the midpoint between three positions, for a curve.
    /// </summary>
    public static Vector3 Midpoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return Vector3.Lerp(Vector3.Lerp(p0, p1, t), Vector3.Lerp(p1, p2, t), t);
    }
}
