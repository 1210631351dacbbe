using UnityEngine;
 
public class PlayMusicTrack : StateMachineBehaviour{
	public string MusicTrack;
	public float Delay = -1.0f;
	public bool PlayOnExit = false;
	public bool rewindOnPlay = false;
	public bool looping = true;
	
	bool _delayed = false;
	float _stateEnterTimestamp = -1.0f;

	protected virtual string TrackToPlay(Animator animator) {
		return MusicTrack;
	}
	
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// Nothing plays on enter if PlayOnExit is set or the track name is null or empty.
		if(!PlayOnExit && !string.IsNullOrEmpty(TrackToPlay(animator))){
			// A Delay of zero or less plays at once. Otherwise OnStateUpdate plays the track once
			// Delay seconds have passed.
			if(Delay <= 0.0f) {
				MonoService<AudioAssistant>.Instance.PlayMusic(TrackToPlay(animator), rewindOnPlay, looping);
			} else {
				_stateEnterTimestamp = Time.time;
				_delayed = true;
			}
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(_delayed && Time.time >= _stateEnterTimestamp + Delay) {
			_delayed = false;
			// The track is chosen again here, so animator parameters are read as they stand after
			// the delay.
			MonoService<AudioAssistant>.Instance.PlayMusic(TrackToPlay(animator), rewindOnPlay, looping);
		}
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// Exit playback ignores Delay.
		if(PlayOnExit){
			MonoService<AudioAssistant>.Instance.PlayMusic(TrackToPlay(animator), rewindOnPlay, looping);
		}
	}
}
