/// <summary>
/// Data point types the tournaments send with their points (star 1, royal 2, magic match 3, badge 4).
/// </summary>
public enum AmplitudeFunnelPointType
{
    DailyGoalPoint = 3
}
