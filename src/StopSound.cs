/*
 * Animator state behaviour that stops a named looping sound through AudioAssistant. The sound
 * stops on state entry, or on state exit when StopOnStateExit is set. An empty name does nothing.
 */
using JetBrains.Annotations;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class StopSound : StateMachineBehaviour
{
	public string SoundClipName;
	public bool StopOnStateExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( StopOnStateExit == false && !string.IsNullOrEmpty( SoundClipName ) )
		{
			MonoService<AudioAssistant>.Instance.StopLoopingSound( SoundClipName );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( StopOnStateExit && !string.IsNullOrEmpty( SoundClipName ) )
		{
			MonoService<AudioAssistant>.Instance.StopLoopingSound( SoundClipName );
		}
	}
}
