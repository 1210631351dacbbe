/*
 * Sends a line of tales text, and optionally its speaker, over the shared messenger when the
 * animator state is entered. If ShowAutomatically is off, the details go out immediately under the
 * in-waiting message names. If it is on, they go out under the regular names, either at once or
 * after Delay seconds counted from state enter.
 */
using I2.Loc;
using UnityEngine;
using Object = System.Object;

public class SetTalesText : StateMachineBehaviour {

	public const string SetTalesSpeakerMessage = "SetTalesText.SetTalesSpeakerMessage";
	public const string SetTalesSpeakerInWaitingMessage = "SetTalesText.SetTalesSpeakerInWaitingMessage";
    public const string SetTalesTextMessage = "SetTalesText.SetTalesText";
    public const string SetTalesTextInWaitingMessage = "SetTalesText.SetTalesTextInWaitingMessage";

	public const string IbidSpeaker = "ibid";

	public enum TalesTextStyle {
		Dialog,
		Narrative
	}
	public TalesTextStyle Style;
	[TextArea(8, 12)]
    public string Text;
	public string Speaker = IbidSpeaker;
	public float Delay;
	public bool ShowAutomatically;

	private bool _delayed;
	private float _stateEnterTimestamp = -1;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// A manual show takes priority over Delay: the in-waiting messages are sent right away,
		// whatever Delay is set to.
		if (!ShowAutomatically) {
			BroadcastTextDetails(true);
		} else if (Delay <= 0) {
            BroadcastTextDetails();
        } else {
            _stateEnterTimestamp = Time.time;
            _delayed = true;
        }
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (_delayed && Time.time >= (_stateEnterTimestamp + Delay)) {
			_delayed = false;
			BroadcastTextDetails();
		}
	}

    public void BroadcastTextDetails(bool delayed = false) {
	    // When the speaker is the "ibid" default, no speaker message is sent; only the text
	    // message follows.
	    if (Speaker != IbidSpeaker) {
		    var localizedSpeaker = LocalizationManager.GetTermTranslation(Speaker);
			// Falls back to the raw Speaker term when the translation comes back null or empty.
			SharedCore.Messenger.Broadcast(delayed ? SetTalesSpeakerInWaitingMessage : SetTalesSpeakerMessage, (string.IsNullOrEmpty(localizedSpeaker) ? Speaker : localizedSpeaker));
		}

		// The text itself is sent without localization, paired with its style.
		SharedCore.Messenger.Broadcast(delayed ? SetTalesTextInWaitingMessage : SetTalesTextMessage, Style, Text);
	}
}
