/*
 * Drives a slider showing progress for the first active event of EventType, with start, end and
 * max counts supplied by subclasses. Start places the bar at once. A non-instant Refresh acts only
 * when that event is announcable, queueing the tweened animation as an input-locked map flow
 * operation ordered by the event's icon priority.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SharedCore;
using Sirenix.OdinInspector;

public partial class EventNodeIconProgressBar : MonoBehaviour
{
	public LimitedTimeEventAssistant.EventType EventType;

	public Slider ProgressBar;

	public string OnPlayAnimationBroadcast;

	public float AnimateDuration = 0.333f;

	protected void Awake()
	{
	}

	protected void OnDestroy()
	{
	}

	protected void Start()
	{
		Refresh(instant: true);
	}

	[Button]
	public void Refresh(bool instant = false)
	{
		if (instant)
		{
			// The instant path runs the coroutine directly, and it stops right after placing the
			// bar at the start value.
			StartCoroutine(DoProgressAnimation(true));
			return;
		}
		LimitedTimeEventAssistant.EventBase firstActiveEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(EventType);
		if (firstActiveEvent is EventBaseAnnouncable announcableEvent)
		{
			OperationInputLockAdapter operation = new OperationInputLockAdapter(new CoroutineFlowOperation(DoProgressAnimation(false), announcableEvent.EventIconPriority, "EventNodeIconProgressBar: " + EventType, (MonoBehaviour)this));
			Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation);
		}
	}

	/// <summary>
	/// The counts the bar shows: the value it starts from, the value it ends at and its full span.
	/// A bar without a kind of event of its own shows no progress.
	/// </summary>
	protected virtual int GetStart(LimitedTimeEventAssistant.EventBase evt) => 0;

	protected virtual int GetEnd(LimitedTimeEventAssistant.EventBase evt) => 0;

	protected virtual int GetMax(LimitedTimeEventAssistant.EventBase evt) => 0;

	private IEnumerator DoProgressAnimation(bool instant)
	{
		LimitedTimeEventAssistant.EventBase evt = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(EventType);
		int start = GetStart(evt);
		int end = GetEnd(evt);
		int max = GetMax(evt);
		ProgressBar.value = ((float)end / (float)max);
		// The bar begins at start / max, or at 0 when max is 0.
		ProgressBar.value = ((max == 0) ? 0f : ((float)start / (float)max));
		if (instant)
		{
			yield break;
		}
		float totalTime = 0f;
		int currentTargetsRounded = start;
		while (totalTime < AnimateDuration)
		{
			// smoothDeltaTime advances the clock each frame; the elapsed fraction is clamped to at
			// most 1.
			totalTime += Time.smoothDeltaTime;
			// A zero duration is replaced by 1 to avoid dividing by zero.
			float percent = Mathf.Clamp01(totalTime / ((AnimateDuration != 0f) ? AnimateDuration : 1f));
			// Mixes the start and end counts by the elapsed fraction; the bar then shows that
			// count divided by max.
			float percentTween = MathExtensions.Mix(start, end, percent);
			ProgressBar.value = ((max == 0) ? 0f : (percentTween / (float)max));
			if ((int)percentTween != currentTargetsRounded)
			{
				currentTargetsRounded = (int)percentTween;
			}
			yield return null;
		}
	}
}
