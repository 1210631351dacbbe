/*
 * BuffAssistant turns "BuffEvents.OnBuffReceived" messages into buff objects and answers value
 * queries on behalf of registered IBuffable clients. A reward type whose enum name contains
 * "instant" becomes an InstantBuff. That buff is broadcast at once as OnBuffApplied, together with
 * the first asset that lists its type. Other types are stored by type in buffCollection. Clients
 * register through BuffHandlerBase, which answers the LocateBuffableClients broadcast sent from
 * OnEnable. Each query method walks the clients in registration order, skips any that are not
 * eligible, and uses the first one that answers.
 */
using System.Collections.Generic;
using SyleRex.TG;
using SharedCore;
using UnityEngine;

public class BuffAssistant : MonoService<BuffAssistant>
{
    /// <summary>
    /// Matched as a case-sensitive substring of the reward type's enum name.
    /// </summary>
    const string instantBuffKey = "instant";
    const string durationBuffKey = "duration";

    List<IBuffable> buffableClients = new List<IBuffable>();
    Dictionary<RewardType, List<BuffBase>> buffCollection = new Dictionary<RewardType, List<BuffBase>>();

    [SerializeField]
    List<BuffAssetData> BuffAssets = new List<BuffAssetData>();

    private void OnEnable()
    {
        AddListeners();
        Messenger.Broadcast("BuffEvents.LocateBuffableClients");
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        Messenger.AddListener<RewardType, float>("BuffEvents.OnBuffReceived", OnBuffReceived);
    }

    void RemoveListeners()
    {
        Messenger.RemoveListener<RewardType, float>("BuffEvents.OnBuffReceived", OnBuffReceived);
    }

    /// <summary>
    /// Null and already registered clients are ignored, so repeated registration broadcasts are
    /// harmless.
    /// </summary>
    public void RegisterBuffableClient(IBuffable client)
    {
        if (client == null || buffableClients.Contains(client))
            return;

        buffableClients.Add(client);
    }

    void OnBuffReceived(RewardType buffType, float value)
    {
        BuffBase buff = CreateBuff(buffType, value);

        if (buff is InstantBuff)
        {
            Messenger.Broadcast("BuffEvents.OnBuffApplied", CreateBuffDataResponse(buff));
            return;
        }

        if (!buffCollection.ContainsKey(buffType))
        {
            buffCollection[buffType] = new List<BuffBase>();
        }

        buffCollection[buffType].Add(buff);
    }

    BuffBase CreateBuff(RewardType buffType, float value)
    {
        if (buffType.ToString().Contains(instantBuffKey))
            return new InstantBuff(buffType, value);

        return null;
    }

    BuffDataResponse CreateBuffDataResponse(BuffBase buff)
    {
        // List.Find returns the first asset whose list holds the type, or null when none does, so
        // Assets can be null.
        BuffDataResponse response = new BuffDataResponse()
        {
            Buff = buff,
            Assets = BuffAssets.Find(a => a.ApplicableBuffTypes.Contains(buff.BuffType))
        };

        return response;
    }

    #region IBuffableClient
    /// <summary>
    /// The first eligible client that supplies a value wins; defaultValue is used only when none
    /// does.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        IBuffable activeClient;

        foreach (var client in buffableClients)
        {
            if (!client.IsEligibleForBuff())
                continue;

            activeClient = client;

            if (!activeClient.TryGetOriginalBuffableValue(buff, out value))
                continue;

            return true;
        }

        value = defaultValue;
        return false;
    }

    /// <summary>
    /// Like TryGetOriginalBuffableValue, but the value with the buffs applied.
    /// </summary>
    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        foreach (var client in buffableClients)
        {
            if (client.IsEligibleForBuff() && client.TryGetFinalBuffableValue(buff, out value))
                return true;
        }

        value = defaultValue;
        return false;
    }

    /// <summary>
    /// True as soon as any eligible client accepts the buff.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        IBuffable activeClient;

        foreach (var client in buffableClients)
        {
            if (!client.IsEligibleForBuff())
                continue;

            activeClient = client;

            if (!activeClient.CanDisplayBuff(buff))
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Since result is passed as out, a client that fails can still overwrite it; string.Empty is
    /// certain only when no client is eligible.
    /// </summary>
    public string GetBuffIconName(RewardType buff)
    {
        IBuffable activeClient;
        var result = string.Empty;

        foreach (var client in buffableClients)
        {
            if (!client.IsEligibleForBuff())
                continue;

            activeClient = client;

            if (!activeClient.TryGetBuffIconName(buff, out result))
                continue;

            break;
        }

        return result;
    }

    public GameObject GetBuffIconPrefab(RewardType buff)
    {
        IBuffable activeClient;
        GameObject result = null;

        foreach (var client in buffableClients)
        {
            if (!client.IsEligibleForBuff())
                continue;

            activeClient = client;

            if (!activeClient.TryGetBuffIconPrefab(buff, out result))
                continue;

            break;
        }

        return result;
    }
    #endregion
}
