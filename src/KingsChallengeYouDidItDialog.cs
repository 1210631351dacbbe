/*
 * Congratulation popup whose single once-click button finds the King's Challenge event and loads
 * the player into its event map.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingsChallengeYouDidItDialog : DialogPanel
{
    public FrameGatedButton LetsGoButton;


    protected override void Awake()
    {
        base.Awake();
        LetsGoButton.IsOnceClickButton = true;
    }

    public void OnLetsGoClicked()
    {
        var ev = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.KingsChallenge) as LimitedTimeLevelEvent;
        SessionAssistant.LoadPlayerToEventMap(ev, "LTLE");
    }
}
