/*
 * A click handler that starts the next Royal Tournament level through RoyalTournamentEvent.
 */
using JetBrains.Annotations;
using UnityEngine;

public class RoyalTournamentPlayButton : MonoBehaviour
{
    [UsedImplicitly]
    public void OnClick()
    {
        RoyalTournamentEvent.PlayNextLevel();
    }
}
