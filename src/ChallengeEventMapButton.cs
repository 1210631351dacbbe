/*
 * Shows the map button only when the challenge event assistant allows it for this event type.
 */
using UnityEngine;

public class ChallengeEventMapButton : GameEventButtonMapUI
{
    public override bool IsVisible()
    {
        return MonoService<ChallengeEventAssistant>.Instance.IsShowMapButton(EventType);
    }
}
