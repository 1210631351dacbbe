/*
 * Holds the configured emote definitions and the ids of emotes the player has collected, and
 * answers animation lookups from them. Collected ids live in a user-data list, so rewarding an
 * emote adds its id once, saves through ApiManager and registers a collectable analytics event.
 * The random-reward and clear helpers work on that same list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class EmoteAssistant : MonoService<EmoteAssistant>
{
    [SerializeField] private List<EmoteDefinition> _emoteDefinitions = new List<EmoteDefinition>();

    private EmoteAssistantUserData _userData;

    protected override void Awake()
    {
        base.Awake();

        // The user-data wrapper is created in Awake, so every other method assumes Awake has
        // already run.
        _userData = new EmoteAssistantUserData();
    }

    public void RewardEmote(string id)
    {
        // A duplicate reward returns early, so an emote that is already owned triggers no save and
        // no analytics event.
        if (_userData.EmotesCollectedIds.Contains(id))
            return;

        _userData.EmotesCollectedIds.Add(id);
        MonoSingleton<ApiManager>.Instance.Save();

        int collectableSource = 2;
        int actionType = 6;

        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<CollectableEventMonitor>(CollectableEventMonitor.CollectableEventMonitorEventArgs.Create(actionType: actionType, null, null, 0, collectableSource));
    }

    /// <summary>
    /// Returns a list of animation clips for the emotes we have collected so far.
    /// </summary>
    public List<AnimationClip> GetOwnedEmoteAnimations()
    {
        // The result follows the order of _emoteDefinitions, and a collected id with no matching
        // definition adds nothing.
        return _emoteDefinitions.Where(emoteDef => _userData.EmotesCollectedIds.Contains(emoteDef.Id)).Select(emoteDef => emoteDef.Animation).ToList();
    }

    public AnimationClip GetEmoteAnimation(string emoteId)
    {
        EmoteDefinition emoteDef = _emoteDefinitions.Find(e => e.Id == emoteId);
        return emoteDef != null ? emoteDef.Animation : null;
    }

    public int GetEmoteCount()
    {
        return _emoteDefinitions.Count;
    }

    public void AddRandomUnOwnedEmoteSRD()
    {
        if (!_emoteDefinitions.Any()) return;

        // Example: with definitions a, b and c, where b is owned, this gives [a, c], and each of
        // those two has an equal chance of being rewarded.
        List<string> unownedEmotesIds = _emoteDefinitions.Select(x => x.Id).Where(id => !_userData.EmotesCollectedIds.Contains(id)).ToList();
        if (!unownedEmotesIds.Any()) return;

        int randomIndex = Random.Range(0, unownedEmotesIds.Count);
        RewardEmote(unownedEmotesIds[randomIndex]);
    }

    public void ClearOwnedEmotesSRD()
    {
        _userData.EmotesCollectedIds.Clear();
    }
}

[CreateAssetMenu(fileName = "NewEmoteDefinition", menuName = "Emotes/Emote Definition", order = 10000)]
public class EmoteDefinition : ScriptableObject
{
    public string Id;
    public AnimationClip Animation;

}

public class EmoteAssistantUserData : UserDataFilter
{
    public List<string> EmotesCollectedIds => _userData.EmotesCollectedIds;
}
