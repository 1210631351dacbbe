/*
 * Flattens one game event for monitoring. It turns the dates and exposure into display strings and
 * collects the event's config values by its id.
 */
using System.Collections.Generic;
using SyleRex.TG.Bundles;

namespace SyleRex.TG.Monitoring
{
    public class GameEventInfo
    {
        public int Id;

        public string Name;

        public ParticipationEnum Participation;

        public string StartDate;

        public string EndDate;

        public string MinVersion;

        public string Exposure;

        public Dictionary<string, TGMonitoring.CompositeConfigValue> Values;

        public GameEventInfo(GameEventData gameEvent)
        {
            Id = gameEvent.GameEvent.Id;
            Name = gameEvent.GameEvent.Name;
            Participation = gameEvent.Participation;
            StartDate = gameEvent.GameEvent.StartDate.ToShortDateString();
            EndDate = gameEvent.GameEvent.EndDate.ToShortDateString();
            MinVersion = gameEvent.GameEvent.MinVersion;
            // Exposure is stored as a fraction and shown as a percentage; for example, 0.25
            // becomes "25%". Dates use the current culture's short date format.
            Exposure = (100f * gameEvent.GameEvent.Exposure).ToString() + "%";
            Values = TGMonitoring.GetAllEventValues(gameEvent.GameEvent.Id);
        }
    }
}
