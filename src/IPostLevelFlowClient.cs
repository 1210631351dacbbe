/// <summary>
/// A post-level flow client that reports scheduling, points and repeat counts, and can unschedule
/// itself.
/// </summary>
public interface IPostLevelFlowClient
{
    bool IsScheduled();
    void Unschedule();
    int GetPointsAmount();
    int GetRepeatsAmount();
}
