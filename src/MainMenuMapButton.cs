/*
 * A main-map bottom-bar button that announces its toggle changes over Messenger and asks for the
 * main-map state on click.
 */
using SharedCore;
using UnityEngine;

public class MainMenuMapButton : ButtonToogleMapBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void ToogleOn()
    {
        base.ToogleOn();

        Messenger.Broadcast(MessengerEvents.ButtonToogleMapBase.OnMainMapButtonToogledOn);
    }

    public override void ToogleOff()
    {
        base.ToogleOff();

        Messenger.Broadcast(MessengerEvents.ButtonToogleMapBase.OnMainMapButtonToogledOff);
    }

    public void UpdateCallout(bool visible)
    {
    }

    protected override void ChangeState()
    {
        // Requests the map only when it is not already the current state.
        if (!MainMapState.IsCurrentState)
        {
            Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest");
        }
    }

    /// <summary>
    /// Also unclickable while already toggled on, so the map tab cannot be selected again.
    /// </summary>
    public override bool IsClickable()
    {
        return base.IsClickable() && (isToogled == false);
    }
}
