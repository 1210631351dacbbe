/*
 * Sends the request to load back into the main map when its button is clicked.
 */
using JetBrains.Annotations;
using UnityEngine;

[RequireComponent(typeof(FrameGatedButton))]
public class RoyalTournamentBackButton : MonoBehaviour
{
    public void OnButtonClick()
    {
        SharedCore.Messenger.Broadcast(MessengerEvents.GameFlow.OnLoadIntoMainMapRequest);
    }
}
