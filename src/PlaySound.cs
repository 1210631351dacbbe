/*
 * An Animator state behaviour that plays a named sound through AudioAssistant, either on state
 * entry or on state exit. Entry playback can be deferred by Delay seconds, in which case
 * OnStateEnter only records the time and OnStateUpdate plays the sound once the time has passed.
 * The clip name comes from the overridable SoundToPlay. A looping sound can be skipped if the same
 * loop is already playing. The handle from the last play is kept so that exit can stop and destroy
 * it.
 */
using UnityEngine;

public class PlaySound : StateMachineBehaviour {
	public string SoundClip;
	/// <summary>
	/// A value at or below zero plays at once on entry. A positive value defers the sound to
	/// OnStateUpdate.
	/// </summary>
	public float Delay = -1.0f;
	public bool PlayOnExit = false;
	public bool loop;
	public bool loopAllowDuplicates = true;
	public float volume = 1;
	public float pitch = 1;
	public float startDelay;
	public float durationThenStop;
	public bool killLoopOnStateExit;

	bool _delayed = false;
	float _stateEnterTimestamp = -1.0f;

	protected virtual string SoundToPlay(Animator animator) {
		return SoundClip;
	}

	/// <summary>
	/// Set to the handle returned by every ShotHandle call, so it always refers to the most recent
	/// play.
	/// </summary>
	private AudioSource MySound;
	
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// When PlayOnExit is set, entry playback is suppressed entirely. An empty or null name
		// plays nothing.
		if(!PlayOnExit && !string.IsNullOrEmpty(SoundToPlay(animator))) {
			if(Delay <= 0.0f) {
				string SoundToPlayOnStateEnter = SoundToPlay(animator);
				// With looping on and duplicates disallowed, it returns without playing if
				// AudioAssistant reports that a loop of this clip is already running.
				if (loop && !loopAllowDuplicates && null != MonoService<AudioAssistant>.Instance.isLoopingSoundPlaying(SoundToPlayOnStateEnter)) return;
				MySound = MonoService<AudioAssistant>.Instance.ShotHandle(SoundToPlayOnStateEnter, volume, 0, pitch, loop, startDelay, durationThenStop);
			} else {
				_stateEnterTimestamp = Time.time;
				_delayed = true;
			}
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// For example, entering at 10.0s with a Delay of 1.5 plays on the first update at or after
		// 11.5s. Clearing _delayed first limits this to one play per entry.
		if(_delayed && Time.time >= _stateEnterTimestamp + Delay) {
			_delayed = false;
			string SoundToPlayOnStateEnter = SoundToPlay(animator);
			if (loop && !loopAllowDuplicates && null != MonoService<AudioAssistant>.Instance.isLoopingSoundPlaying(SoundToPlayOnStateEnter)) return;
			MySound = MonoService<AudioAssistant>.Instance.ShotHandle(SoundToPlayOnStateEnter, volume, 0, pitch, loop, startDelay, durationThenStop);
		}
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if(PlayOnExit){
			string SoundToPlayOnStateExit = SoundToPlay(animator);
			if (loop && !loopAllowDuplicates && null != MonoService<AudioAssistant>.Instance.isLoopingSoundPlaying(SoundToPlayOnStateExit)) return;
			MySound = MonoService<AudioAssistant>.Instance.ShotHandle(SoundToPlayOnStateExit, volume, 0, pitch, loop, startDelay, durationThenStop);
        }
        else if (killLoopOnStateExit && null != MySound)
        {
            // Only reached when PlayOnExit is false. Clearing the reference after destroying it
            // makes later exits skip this branch.
            MySound.Stop();
            Destroy(MySound.gameObject);
            MySound = null;
        }
    }
}
