/*
 * Orders post-level star targets from left to right by the x of their target position, and a pair
 * where either target is null compares as equal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlowTargetsLinearComparer : IComparer<IPostLevelFlowStarTarget>
{

    public FlowTargetsLinearComparer()
    {

    }

    public int Compare(IPostLevelFlowStarTarget targetA, IPostLevelFlowStarTarget targetB)
    {
        if (targetA == null || targetB == null)
        {
            return 0;
        }

        Vector3 posA = targetA.GetTargetPosition();
        return posA.x.CompareTo(targetB.GetTargetPosition().x);
    }
}
