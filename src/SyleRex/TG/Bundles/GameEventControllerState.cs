/*
 * Saved state of the game event controller. It holds participation records for known events and
 * the ids of bundles that were downloaded but not yet moved into place. GameEventData mixes saved
 * fields with JsonIgnore runtime fields, which the controller fills in again when it matches a
 * loaded config to its record.
 */
using System.Collections.Generic;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Events;
using SyleRex.TG.Mediator.Controller;
using Newtonsoft.Json;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Bundles
{
    public class GameEventControllerState : BaseControllerState
    {
        /// <summary>
        /// One record per event id. Entries stay after an event ends, so the participation decision
        /// is kept in the saved state.
        /// </summary>
        public List<GameEventData> Participations = new List<GameEventData>();
        /// <summary>
        /// An id is added after its bundle download succeeds and cleared once the controller
        /// rotates that folder into place.
        /// </summary>
        public List<long> DownloadedEvents = new List<long>();
    }

    public class MutationResult
    {
        public string MutationId;
        /// <summary>
        /// Indexes into the mutation's segment list of the segments whose formula evaluated true.
        /// </summary>
        public List<int> ActiveSegments = new List<int>();
        
        public MutationResult()
        {
        }

        public MutationResult(string mutationId)
        {
            MutationId = mutationId;
        }
    }
    
    public class GameEventData
    {
        [JsonIgnore]
        public GameEvent GameEvent;

        [JsonIgnore]
        public bool MutationsCalculated;
        
        [JsonIgnore]
        public bool IsUpdated;

        [JsonIgnore]
        public List<ManifestFile> UsedFiles;

        [JsonIgnore]
        public string StringId;
        
        /// <summary>
        /// Serialized under the name "ActiveMutations".
        /// </summary>
        [JsonProperty("ActiveMutations")]
        public List<MutationResult> CachedMutationResults;
        public int GameEventId;
        
        public ParticipationEnum Participation;
        public System.DateTime GameEventUpdateTime;
        public System.DateTime ParticipationStartTime;
        public bool IsDeletedFromServer = false;
        public bool Finished;

        public GameEventData()
        {
        }

        /// <summary>
        /// Copies the participation fields from an earlier record, but not CachedMutationResults or
        /// IsDeletedFromServer.
        /// </summary>
        public GameEventData(GameEvent gameEvent, GameEventData status)
        {
            GameEvent = gameEvent;
            GameEventId = gameEvent.Id;
            StringId = gameEvent.Id.ToString();
            Participation = status.Participation;
            Finished = status.Finished;
            ParticipationStartTime = status.ParticipationStartTime;
            UsedFiles = status.UsedFiles;
            GameEventUpdateTime = status.GameEventUpdateTime;
        }

        public GameEventData(GameEvent gameEvent)
        {
            GameEventId = gameEvent.Id;
            StringId = gameEvent.Id.ToString();
            GameEvent = gameEvent;
            Participation = ParticipationEnum.NotDefined;
            Finished = false;
            ParticipationStartTime = System.DateTime.MinValue;
        }
    }
}
