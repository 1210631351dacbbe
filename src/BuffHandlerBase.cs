/*
 * BuffHandlerBase is owned by an IBuffable. It registers that client with BuffAssistant when
 * constructed and whenever LocateBuffableClients is broadcast. It also records, per reward type,
 * the deltas each applied buff added. The final value is the client's original value plus the sum
 * of those deltas. OnBuffApplied(response) computes a delta by applying the buff's effect to the
 * original value and rounding it up. ResetBuffableValues clears one type's history, and the
 * listener dictionary holds per-type callbacks.
 */
using System;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using UnityEngine.Events;

public class BuffHandlerBase
{
    protected Dictionary<RewardType, List<Action<BuffDataResponse>>> _listeners = new Dictionary<RewardType, List<Action<BuffDataResponse>>>();
    /// <summary>
    /// Deltas are kept in the order they were applied; GetLastBuffedDelta reads the last one.
    /// </summary>
    protected Dictionary<RewardType, List<float>> buffedDeltas = new Dictionary<RewardType, List<float>>();
    readonly IBuffable _client;

    public BuffHandlerBase(IBuffable buffableClient)
    {
        // Subscribing before the direct registration means the client is registered both now and
        // again when an assistant that appears later broadcasts.
        Messenger.AddListener("BuffEvents.LocateBuffableClients", RegisterWithBuffAssistant);
        Messenger.AddListener<BuffDataResponse>("BuffEvents.OnBuffApplied", OnGetBuffDataResponse);
        _client = buffableClient;
        RegisterWithBuffAssistant();
    }

    ~BuffHandlerBase()
    {
        Messenger.RemoveListener("BuffEvents.LocateBuffableClients", RegisterWithBuffAssistant);
        Messenger.RemoveListener<BuffDataResponse>("BuffEvents.OnBuffApplied", OnGetBuffDataResponse);
    }

    /// <summary>
    /// The messenger holds this handler until its owner calls this when it drops it; the
    /// finalizer cannot run before then.
    /// </summary>
    public void UnregisterHandler()
    {
        Messenger.RemoveListener("BuffEvents.LocateBuffableClients", RegisterWithBuffAssistant);
        Messenger.RemoveListener<BuffDataResponse>("BuffEvents.OnBuffApplied", OnGetBuffDataResponse);
    }

    void RegisterWithBuffAssistant()
    {
        // With no assistant yet, registration waits for that assistant's OnEnable broadcast.
        if (MonoService<BuffAssistant>.HasInstance())
        {
            MonoService<BuffAssistant>.Instance.RegisterBuffableClient(_client);
        }
    }

    protected virtual void OnGetBuffDataResponse(BuffDataResponse buffDataResponse)
    {
        if (_listeners.ContainsKey(buffDataResponse.BuffType))
        {
        }
    }

    /// <summary>
    /// Creates the list on first use; adding the same listener twice stores it twice.
    /// </summary>
    public void AddListener(RewardType buffType, System.Action<BuffDataResponse> listener)
    {
        if (!_listeners.ContainsKey(buffType) || _listeners[buffType] == null)
        {
            _listeners[buffType] = new List<Action<BuffDataResponse>>();
        }

        _listeners[buffType].Add(listener);
    }

    public void RemoveListener(RewardType buffType, System.Action<BuffDataResponse> listener)
    {
        if (_listeners.ContainsKey(buffType))
        {
            _listeners[buffType].Remove(listener);
        }
    }

    public virtual void OnBuffApplied(RewardType buffType, float deltaValue)
    {
        if (!buffedDeltas.ContainsKey(buffType) || buffedDeltas[buffType] == null)
        {
            buffedDeltas[buffType] = new List<float>();
        }

        buffedDeltas[buffType].Add(deltaValue);
    }

    public virtual void ResetBuffableValues(RewardType buffType)
    {
        if (buffedDeltas.ContainsKey(buffType) && buffedDeltas[buffType] != null)
        {
            buffedDeltas[buffType].Clear();
        }
    }

    /// <summary>
    /// An unknown type sums to 0.
    /// </summary>
    public virtual float GetSumOfBuffedDeltas(RewardType buffType)
    {
        if (buffedDeltas.ContainsKey(buffType))
        {
            var buffedDeltaValues = buffedDeltas[buffType];
            var total = 0f;

            for (int i = 0; i < buffedDeltaValues.Count; i++)
            {
                total += buffedDeltaValues[i];
            }

            return total;
        }

        return 0;
    }

    public float GetLastBuffedDelta(RewardType buffType)
    {
        if (buffedDeltas.ContainsKey(buffType))
        {
            var buffedDeltaValues = buffedDeltas[buffType];
            if (buffedDeltaValues != null && buffedDeltaValues.Count > 0)
                return buffedDeltaValues[buffedDeltaValues.Count - 1];
        }

        return 0;
    }

    /// <summary>
    /// Example: an original value of 10 with recorded deltas [3, 5] gives 18. If there is no client
    /// or no original value, it reports false with defaultValue.
    /// </summary>
    public virtual bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (_client == null)
        {
            value = defaultValue;
            return false;
        }

        if (!_client.TryGetOriginalBuffableValue(buff, out value))
        {
            value = defaultValue;
            return false;
        }

        var deltaValue = GetSumOfBuffedDeltas(buff);
        var finalValue = value + deltaValue;
        value = finalValue;

        return true;
    }

    public int NumberOfActivatedBuffs(RewardType buffType)
    {
        if (buffedDeltas.ContainsKey(buffType) && buffedDeltas[buffType] != null)
        {
            return buffedDeltas[buffType].Count;
        }

        return 0;
    }

    /// <summary>
    /// Example: an original of 10 with a multiplier of 1.25 gives 12.5, and CeilToInt(2.5) = 3 is
    /// recorded. A multiplier of 0.5 gives -5, which is rejected: nothing is recorded and the
    /// callback is skipped. A change of -0.4 rounds up to 0 and is accepted.
    /// </summary>
    public virtual void OnBuffApplied(BuffDataResponse response, Action<float> OnBuffAppliedCallback = null)
    {
        float originalBuffableValue;
        if (_client.TryGetOriginalBuffableValue(response.BuffType, out originalBuffableValue))
        {
            var buffedValue = response.Buff.ApplyEffect(originalBuffableValue);
            var deltaValue = Mathf.CeilToInt(buffedValue - originalBuffableValue);

            if (deltaValue < 0)
            {
                Debug.LogError("_targetsDelta < 0");
                return;
            }

            // The int delta converts to float here, so this calls the (RewardType, float)
            // overload.
            OnBuffApplied(response.BuffType, deltaValue);

            if (OnBuffAppliedCallback != null)
                OnBuffAppliedCallback(deltaValue);
        }
    }
}
