namespace BezierCurves
{
    /// <summary>
    /// How a walker goes along a spline; Once stops exactly at the end point.
    /// </summary>
    public enum SplineWalkerMode
    {
        Once,
        Loop,
        PingPong
    }
}
