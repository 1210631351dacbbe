using System;

namespace ApiCommunication
{
    /// <summary>
    /// Announcement and progress dialog of the Star Challenge: stars won on main-map levels fill the
    /// progress meter toward the next chest.
    /// </summary>
    public class StarChallengeDialog : GameEventMapDialog
    {
        public ChallengeEventProgressMeter ProgressMeter;

        public static void Show(ChallengeEvent activeEvent, Action SequenceComplete = null)
        {
            UIAssistant.Instance.ShowDialog("StarChallengeDialog", activeEvent, SequenceComplete);
        }

        public override void ShowScreen(params object[] input)
        {
            base.ShowScreen(input);
            if (ProgressMeter && _activeEvent is ChallengeEvent challengeEvent)
            {
                UIAssistant.Instance.StartCoroutine(ProgressMeter.SetMeterForEvent(challengeEvent));
            }
        }

        public void OnCloseClick()
        {
            UIAssistant.Instance.ShowPreviousDialog();
        }
    }
}
