/// <summary>
/// String keys for boost-addition events, each built from the class name and the field name. The
/// fields are static but not readonly, so they can be reassigned.
/// </summary>
public static class IBoostAdditionBehaviourEvents
{
    public static string OnAdditionalBoostAdded = "IBoostAdditionBehaviourEvents.OnAdditionalBoostAdded";
    public static string OnAdditionalBoostIntroAdded = "IBoostAdditionBehaviourEvents.OnAdditionalBoostIntroAdded";
    public static string OnRequestAdditionalBoost = "IBoostAdditionBehaviourEvents.OnRequestAdditionalBoost";
    public static string OnRequestAdditionalBoostIntro = "IBoostAdditionBehaviourEvents.OnRequestAdditionalBoostIntro";
}
