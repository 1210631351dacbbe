/*
 * Plays a fanfare clip chosen by the first-try multiplier whenever the configured Messenger
 * message is broadcast. Listening is tied to enable and disable, so the message name should not
 * change while enabled, and an empty name turns listening off. GetComparisonValue picks the cached
 * or current multiplier, falling back to 1 when no multiplier assistant exists.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using SharedCore.InspectorComparors;
using SharedCore;

public class MultiplierAudioFanfare : MonoBehaviour
{
    [Tooltip("Use the value cached from the previous level or the value for the current/next level")]
    [PropertyOrder(-100)]
    public MultiplierValueType MultiplierValue;

    public enum MultiplierValueType
    {
        Cached,
        Current,
    }

    [Tooltip("First element for 3 stars, second for 2 stars, etc")]
    public string[] AudioPerStarLevel;

    public string TrumpetBroadcastMessage = "PlayTrumpetSound";


    public int GetComparisonValue()
    {
        if(!MonoSingleton<FirstTryMultiplierAssistant>.HasInstance())
        {
            return 1;
        }

        switch (MultiplierValue)
        {
            case MultiplierValueType.Cached:
                return MonoSingleton<FirstTryMultiplierAssistant>.Instance.CachedMultiplier;
            case MultiplierValueType.Current:
                return MonoSingleton<FirstTryMultiplierAssistant>.Instance.CurrentMultiplier;
            default:
                return 1;
        }
    }

    protected void OnEnable()
    {
        if (!string.IsNullOrEmpty(TrumpetBroadcastMessage))
        {
            Messenger.AddListener(TrumpetBroadcastMessage, ReactToTrumpetMessage);
        }  
    }

    private void OnDisable()
    {
        if (!string.IsNullOrEmpty(TrumpetBroadcastMessage))
        {
            Messenger.RemoveListener(TrumpetBroadcastMessage, ReactToTrumpetMessage);
        }  
    }

    private void ReactToTrumpetMessage()
    {
        if (!MonoSingleton<FirstTryMultiplierAssistant>.HasInstance())
            return;
        
        if (!MonoSingleton<FirstTryMultiplierAssistant>.Instance.IsEnabledAndUnlocked())
            return;
        
        // The multiplier maps onto AudioPerStarLevel from the top: 3 gives index 0, 2 gives 1 and
        // 1 gives 2. A multiplier above 3 gives a negative index and plays nothing, as does an
        // index past the array's end.
        var audioIndex = 3 - GetComparisonValue();
        if(audioIndex >= 0 && audioIndex < AudioPerStarLevel.Length)
        {
            var audioClipId = AudioPerStarLevel[audioIndex];
            // Empty entries let a star level stay silent.
            if (!string.IsNullOrEmpty(audioClipId))
            {
                AudioAssistant.Shot(audioClipId, 1f, 0, -1); //new audio assistant requires specification of loudness
            }
        }
    }
}
