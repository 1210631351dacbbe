/// <summary>
/// Holds string keys for buff messages: a data request with its response, multiplier requests,
/// applying and receiving buffs, and locating buffable clients. Each value starts with the class
/// name.
/// </summary>
public static class BuffEvents
{
    public const string OnBuffDataRequest = "BuffEvents.OnBuffDataRequested";
    public const string OnBuffDataResponse = "BuffEvents.OnBuffDataResponse";
    public const string OnBuffMultipierRequest = "BuffEvents.OnBuffMultipierRequest";
    public const string OnBuffApplied = "BuffEvents.OnBuffApplied";
    public const string OnBuffReceived = "BuffEvents.OnBuffReceived";

    public const string LocateBuffableClients = "BuffEvents.LocateBuffableClients";
}
