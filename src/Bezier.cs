using UnityEngine;

/// <summary>
/// Cubic Bezier curve through begin and end, pulled toward the two control points.
/// </summary>
public class Bezier
{
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;
    private Vector3 p3;

    public Bezier(Vector3 begin, Vector3 control1, Vector3 control2, Vector3 end)
    {
        p0 = begin;
        p1 = control1;
        p2 = control2;
        p3 = end;
    }

    /// <summary>
    /// t runs from 0 (begin) to 1 (end).
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        float u = 1 - t;
        return p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
    }
}
