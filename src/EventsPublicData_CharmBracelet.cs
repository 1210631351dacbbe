/*
 * Picks the sprite for a CharmBraceletEvent from its current charm key. The list is searched in
 * order and the first matching name wins. With no match the first entry stands in and an error is
 * logged. An empty list, or an event of another type, logs an error and returns null.
 */
using System;
using UnityEngine;

public class EventsPublicData_CharmBracelet : EventsPublicData {
    /// <summary>
    /// Empty by default, so an unconfigured asset reaches the null case.
    /// </summary>
    [SerializeField] CharmNameSpriteAssociation[] _sprites = new CharmNameSpriteAssociation[0];
    
    public override Sprite Sprite(LimitedTimeEventAssistant.EventBase eventBase) {
        var cbEvent = eventBase as CharmBraceletEvent;
        if (cbEvent == null) {
            Log.Error($"Tried to get EventsPublicData_CharmBracelet sprite for event id {eventBase.Id} but it was not a EventsPublicData_CharmBracelet");
            return null;
        }

        var charmName = cbEvent.CurrentCharmKey;
        for (var i = 0; i < _sprites.Length; i++) {
            if (_sprites[i].CharmName == charmName) {
                return _sprites[i].Sprite;
            }
        }

        if (_sprites.Length > 0) {
            Log.Error($"Tried to get EventsPublicData_CharmBracelet sprite for event id {eventBase.Id} but did not have sprite for reward visual {charmName}. Used first sprite as placeholder.");
            return _sprites[0].Sprite;
        }
        
        Log.Error($"Tried to get EventsPublicData_CharmBracelet sprite for event id {eventBase.Id} but did not have any sprites at all.");
        return null;
    }
    [Serializable]
    public class CharmNameSpriteAssociation {
        public string CharmName;
        public Sprite Sprite;
    }
}
