/*
 * Picks the sprite for a LevelUpChallengeEvent from its current reward visual, matching codes
 * against the serialized list in order. Without a match the first entry is used and an error
 * logged; an empty list or another event type logs an error and returns null. CurrentRewardVisual
 * is unspecified once collected chests run past the visual list, so an entry coded unspecified
 * covers that case.
 */
using System;
using UnityEngine;

public class EventsPublicData_LevelUpChallenge : EventsPublicData {
    [SerializeField] RewardVisualSpriteAssociation[] _sprites = new RewardVisualSpriteAssociation[0];
    
    public override Sprite Sprite(LimitedTimeEventAssistant.EventBase eventBase) {
        var luEvent = eventBase as LevelUpChallengeEvent;
        if (luEvent == null) {
            Log.Error($"Tried to get EventsPublicData_LevelUpChallenge sprite for event id {eventBase.Id} but it was not a EventsPublicData_LevelUpChallenge");
            return null;
        }

        var rewardVisual = luEvent.CurrentRewardVisual;
        for (var i = 0; i < _sprites.Length; i++) {
            if (_sprites[i].RewardVisualCode == rewardVisual) {
                return _sprites[i].Sprite;
            }
        }

        if (_sprites.Length > 0) {
            Log.Error($"Tried to get EventsPublicData_LevelUpChallenge sprite for event id {eventBase.Id} but did not have sprite for reward visual {rewardVisual.ToString()}. Used first sprite as placeholder.");
            return _sprites[0].Sprite;
        }
        
        Log.Error($"Tried to get EventsPublicData_LevelUpChallenge sprite for event id {eventBase.Id} but did not have any sprites at all.");
        return null;
    }
    [Serializable]
    public class RewardVisualSpriteAssociation {
        public RewardVisual RewardVisualCode;
        public Sprite Sprite;
    }
}
