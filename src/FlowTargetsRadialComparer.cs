/*
 * Orders post-level star targets by the angle of the direction from each target toward a fixed
 * origin, measured in degrees around z from world up; a pair with a null target compares as equal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlowTargetsRadialComparer : IComparer<IPostLevelFlowStarTarget>
{
    private Vector3 _origin;

    public FlowTargetsRadialComparer(Vector3 origin)
    {
        _origin = origin;
    }

    public int Compare(IPostLevelFlowStarTarget targetA, IPostLevelFlowStarTarget targetB)
    {
        if (targetA == null || targetB == null)
        {
            return 0;
        }

        float angleA = CalculateAngle(targetA.GetTargetPosition(), _origin);
        float angleB = CalculateAngle(targetB.GetTargetPosition(), _origin);
        return angleA.CompareTo(angleB);
    }

    public static float CalculateAngle(Vector3 from, Vector3 to)
    {
        // The result lies between 0 and 360: a target straight below the origin gives 0, and a
        // target to its right gives 90 because the direction then points left.
        float angle = Quaternion.FromToRotation(Vector3.up, to - from).eulerAngles.z;
        return angle;
    }
}
