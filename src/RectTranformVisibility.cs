using UnityEngine;

/// <summary>
/// Tells whether at least PercentVisible percent of this RectTransform's area lies on the screen.
/// With IsCheckInUpdate the answer is kept up to date every frame in Visible; otherwise it is
/// worked out when IsVisible is asked.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class RectTranformVisibility : MonoBehaviour
{
    public bool IsCheckInUpdate = true;

    public float PercentVisible = 50f;

    public Camera uiCamera;

    public bool Visible { get; private set; }

    private readonly Vector3[] _corners = new Vector3[4];

    private void Update()
    {
        if (IsCheckInUpdate)
        {
            Visible = IsVisible();
        }
    }

    public bool IsVisible()
    {
        ((RectTransform)transform).GetWorldCorners(_corners);
        Vector2 min = ToScreen(_corners[0]);
        Vector2 max = min;
        for (int i = 1; i < 4; i++)
        {
            Vector2 point = ToScreen(_corners[i]);
            min = Vector2.Min(min, point);
            max = Vector2.Max(max, point);
        }
        float area = (max.x - min.x) * (max.y - min.y);
        if (area <= 0f)
        {
            return false;
        }
        float width = Mathf.Min(max.x, Screen.width) - Mathf.Max(min.x, 0f);
        float height = Mathf.Min(max.y, Screen.height) - Mathf.Max(min.y, 0f);
        float onScreen = Mathf.Max(0f, width) * Mathf.Max(0f, height);
        return onScreen / area * 100f >= PercentVisible;
    }

    /// <summary>
    /// On an overlay canvas (no camera) world positions already are screen pixels.
    /// </summary>
    private Vector2 ToScreen(Vector3 world)
    {
        return uiCamera != null ? (Vector2)uiCamera.WorldToScreenPoint(world) : (Vector2)world;
    }
}
