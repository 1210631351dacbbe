/*
 * Returns the current segment of the first active tournament event that has one. Returns null when
 * the event service is absent or no tournament yields a segment.
 */
using UnityEngine;

public class TournamentHelper : MonoBehaviour
{
    public static string GetFirstActiveTournamentSegment()
    {
        if (!MonoService<LimitedTimeEventAssistant>.Instance)
            return null;

        var activeEvents = MonoService<LimitedTimeEventAssistant>.Instance.GetCurrentActiveEvents();

        foreach (var evt in activeEvents)
        {
            // Non-tournament events are skipped, and a tournament with a null segment does not
            // stop the search.
            var tournament = evt as TournamentBaseEvent;
            
            if (tournament == null)
                continue;

            var segment = tournament.CurrentSegment();

            if (segment != null)
                return segment;
        }

        return null;
    }
}
