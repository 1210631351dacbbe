/*
 * One-click dialog button that sends the player to the KingsChallenge event's map, looked up as a
 * LimitedTimeLevelEvent and opened under the name "LTLE".
 */
using UnityEngine;

using Messenger = SharedCore.Messenger;

public class SLTLEYouDidItDialog : MonoBehaviour
{
    public FrameGatedButton LetsGoButton;
    protected void Awake()
    {
        LetsGoButton.IsOnceClickButton = true;
    }

    public void OnLetsGoClicked()
    {
        var eventType = LimitedTimeEventAssistant.EventType.KingsChallenge;

        LimitedTimeLevelEvent ltle = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(eventType) as LimitedTimeLevelEvent;

        SessionAssistant.LoadPlayerToEventMap(ltle, "LTLE");
    }
}
