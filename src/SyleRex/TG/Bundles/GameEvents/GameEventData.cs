/*
 * Holds the saved state of one game event, serialized with Newtonsoft.Json: its id, participation
 * and start time, finished and server-deleted flags, and mutation results under the key
 * ActiveMutations. The GameEvent reference, cached string id and two status flags are JsonIgnore,
 * so they are empty after loading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Events;

namespace SyleRex.TG.Bundles.GameEvents
{
    public class GameEventData
    {
        /// <summary>
        /// Leaves every field at its default, so a loaded object has no GameEvent until one is set.
        /// </summary>
        public GameEventData() { }
        
        public GameEventData(GameEvent gameEvent)
        {
            GameEventId = gameEvent.Id;
            CachedStringId = gameEvent.Id.ToString();
            GameEvent = gameEvent;
            Participation = ParticipationEnum.NotDefined;
            Finished = false;
            ParticipationStartTime = DateTime.MinValue;
        }

        [JsonIgnore] public GameEvent GameEvent;
        [JsonIgnore] public bool MutationsCalculated;
        [JsonIgnore] public bool IsUpdated;
        [JsonIgnore] public string CachedStringId; // non serializable

        [JsonProperty("ActiveMutations")]
        public List<MutationResult> CachedMutationResults;

        public long GameEventId;
        public ParticipationEnum Participation;
        public DateTime ParticipationStartTime;
        public bool IsDeletedFromServer;
        public bool Finished;
    }
}
