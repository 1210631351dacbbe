using UnityEngine;

/// <summary>
/// Marks the objects whose level path (RegionMarkerList) is edited as a spline; RegionMarkerList
/// requires it beside itself.
/// </summary>
public class SplineTools : MonoBehaviour
{
}
