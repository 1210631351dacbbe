/*
 * Runs the Royal Tournament region on the map as a MonoService. On a messenger event it moves the
 * map camera to the region's play button plus an offset. It exposes that button and offset to
 * other code, and shows the region only while a Royal Tournament event is active.
 */
using UnityEngine;

public class RoyalTournamentRegion : MonoService<RoyalTournamentRegion>
{
    [SerializeField]
    private GameObject royalTornamentRegion = null;
    [SerializeField]
    private GameObject royalTornamentRegionPlayButton = null;
    [SerializeField]
    private Vector2 tournamentRegionOffset = Vector2.zero;

    protected override void Awake()
    {
        base.Awake();
        // Registered for the object's whole lifetime, while the bool event below is only listened
        // to while the object is enabled.
        SharedCore.Messenger.AddListener("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately", GoToTournamentsImmidiately);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SharedCore.Messenger.RemoveListener("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately", GoToTournamentsImmidiately);
    }

    protected void OnEnable()
    {
        SharedCore.Messenger.AddListener<bool>("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately_Bool", GoToTournamentsRegionAndShowPopup);
    }

    protected void OnDisable()
    {
        SharedCore.Messenger.RemoveListener<bool>("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately_Bool", GoToTournamentsRegionAndShowPopup);
    }

    private void GoToTournamentsRegionAndShowPopup(bool showLevelStart)
    {
        Debug.LogError("Not implemented: DoGoToTournamentsRegionAndShowPopup ");
    }

    private void GoToTournamentsImmidiately()
    {
        // The Vector2 offset becomes a Vector3 with z 0 and is added to the play button's world
        // position, and the camera is sent to that point.
        Vector3 localPos = royalTornamentRegionPlayButton.transform.position + (Vector3)tournamentRegionOffset;
        SharedCore.Messenger.Broadcast("MessengerEvents.MapCamera.SetCamera_Vector3", localPos);
    }

    public Transform GetRoyalTornamentRegionPlayButton()
    {
        return royalTornamentRegionPlayButton.transform;
    }

    public Vector2 GetRoyalTournamentRegionOffset()
    {
        return tournamentRegionOffset;
    }

    public void SetRoyalTournamentRegion()
    {
        LimitedTimeEventAssistant.EventBase currentTournamentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent);
        bool isEventActive = currentTournamentEvent != null;
        // Hidden when LimitedTimeEventAssistant reports no active Royal Tournament event.
        royalTornamentRegion.SetActive(isEventActive);
    }
}
