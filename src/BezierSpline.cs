using System;
using UnityEngine;

/// <summary>
/// A path of cubic Bezier curves. Curve i runs from control point 3i to 3i+3, with 3i+1 and 3i+2
/// as its handles; the points are in the spline object's local space. GetPoint walks the whole
/// path as t goes from 0 to 1 and returns world positions.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    [Serializable]
    private class SavedPoints
    {
        public Vector3[] points;
        public bool loop;
    }

    [SerializeField]
    private Vector3[] points = NewCurve(Vector3.zero);

    [SerializeField]
    private bool loop;

    public int ControlPointCount
    {
        get { return points.Length; }
    }

    public int CurveCount
    {
        get { return (points.Length - 1) / 3; }
    }

    /// <summary>
    /// A looping path ends where it starts: setting it moves the last point onto the first.
    /// </summary>
    public bool Loop
    {
        get { return loop; }
        set
        {
            loop = value;
            if (value)
            {
                points[points.Length - 1] = points[0];
            }
        }
    }

    public Vector3 GetControlPoint(int index)
    {
        return points[index];
    }

    public void SetControlPoint(int index, Vector3 point)
    {
        points[index] = point;
        if (loop && (index == 0 || index == points.Length - 1))
        {
            points[0] = points[points.Length - 1] = point;
        }
    }

    public Vector3 GetPoint(float t)
    {
        int curve;
        if (t >= 1f)
        {
            t = 1f;
            curve = CurveCount - 1;
        }
        else
        {
            t = Mathf.Clamp01(t) * CurveCount;
            curve = (int)t;
            t -= curve;
        }
        int i = curve * 3;
        float u = 1f - t;
        Vector3 point = u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3];
        return transform.TransformPoint(point);
    }

    /// <summary>
    /// Adds a straight curve of one unit along x after the last point.
    /// </summary>
    public void AddCurve()
    {
        Vector3 last = points[points.Length - 1];
        Array.Resize(ref points, points.Length + 3);
        for (int i = 1; i <= 3; i++)
        {
            points[points.Length - 4 + i] = last + new Vector3(i, 0f, 0f);
        }
        Loop = loop;
    }

    /// <summary>
    /// Back to a single straight curve from the origin.
    /// </summary>
    public void Reset()
    {
        points = NewCurve(Vector3.zero);
        loop = false;
    }

    public void ExtensionSaveToJson(string key)
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(new SavedPoints { points = points, loop = loop }));
    }

    public void ExtensionLoadFromJson(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return;
        }
        SavedPoints saved = JsonUtility.FromJson<SavedPoints>(PlayerPrefs.GetString(key));
        points = saved.points;
        loop = saved.loop;
    }

    private static Vector3[] NewCurve(Vector3 start)
    {
        return new[] { start, start + new Vector3(1f, 0f, 0f), start + new Vector3(2f, 0f, 0f), start + new Vector3(3f, 0f, 0f) };
    }
}
