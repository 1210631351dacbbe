/// <summary>
/// The two chests of a limited-time level event, used as claim-state ids (LTLE.ChestFirstId and
/// LTLE.Chest3StarId): Collect for finishing every level, Perfect for three stars on all of them.
/// </summary>
public enum LTLEReward
{
    Collect = 0,
    Perfect = 1
}
