/// <summary>
/// Easing curves over t in 0..1.
/// </summary>
public static class EasingFunctions
{
    public static float easeInOutQuad(float t)
    {
        return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
    }
}
