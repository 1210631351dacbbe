/*
 * A post-level star target with callbacks for a hit and for a map effect request, lookups for its
 * target position and transform, and scheduling.
 */
using UnityEngine;

public interface IPostLevelFlowStarTarget
{
    void OnTargetHit();
    void OnMapFxTargetRequested();
    Vector3 GetTargetPosition();
    Transform GetTargetTransform();
    bool HasTarget();
    bool IsScheduled();
    void Unschedule();
}
