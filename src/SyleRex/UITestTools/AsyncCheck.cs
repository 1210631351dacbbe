/*
 * Lets UI tests wait for a named sound. CheckSoundPlaying starts a SoundWaiter, which passes once
 * any scene AudioSource is playing a clip with that name or a one-shot clip with that name has
 * been reported. The ShowInEditor entries feed editor code generation: one generator emits code
 * that creates the waiter with the clip playing right now, and the others emit code that later
 * waits for it or stops and checks it. The two void methods serve only as menu anchors and throw
 * if they are run.
 */
using System;
using UnityEngine;
using System.Linq;

namespace SyleRex.UITestTools
{
	public static class AsyncCheck
	{
		class SoundWaiter : AbstractAsyncWaiter
		{
			public SoundWaiter (string expectedClipName, float timeout)
			{
				this.expectedClipName = expectedClipName;
				// Subscribing here records one-shot clips reported through this event in a flag,
				// so Check can pass even when no AudioSource is still playing that clip.
				AudioAssistant.ShotHandler += ShotHandler;
				StartWait (timeout);
			}

			protected override bool Check ()
			{
				var sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
				var found = sources.Any(source => source.isPlaying && source.clip && source.clip.name == expectedClipName);
				return found || expectedShotSoundPlayed;
			}

			private void ShotHandler (AudioClip clip)
			{
				if (clip != null && clip.name == expectedClipName)
				{
					expectedShotSoundPlayed = true;
					// Unsubscribes after the first matching clip. The flag then stays true for the
					// rest of the waiter's life.
					AudioAssistant.ShotHandler -= ShotHandler;
				}
			}

			readonly string expectedClipName;
			bool expectedShotSoundPlayed;

			protected override string errorMessage => "can't find playing audio clip with name: " + expectedClipName;
		}

		class WaitSoundPlayingClass : ShowHelperBase
		{
			public override AbstractGenerator CreateGenerator (GameObject go)
			{
				return new WaitForVariable<SoundWaiter> ();
			}
		}
		
		class StopAndCheckSoundPlayingClass : ShowHelperBase
		{
			public override AbstractGenerator CreateGenerator (GameObject go)
			{
				return new StopAndCheckWaitVariable<SoundWaiter> ();
			}
		}

		[ShowInEditor (typeof(CheckSoundPlayingClass), "Async Check/Start Wait For Sound", false)]
		public static AbstractAsyncWaiter CheckSoundPlaying (string soundName, float timeout = 30)
		{
			return new SoundWaiter (soundName, timeout);
		}

		[ShowInEditor (typeof(WaitSoundPlayingClass), "Async Check/End Wait For Sound", false)]
		public static void WaitSoundPlaying ()
		{
			throw new Exception ("WaitSoundPlaying method is only for code generation, don't use it");
		}
		
		[ShowInEditor (typeof(StopAndCheckSoundPlayingClass), "Async Check/Stop And Check Sound", false)]
		public static void StopAndCheckSoundPlaying ()
		{
			throw new Exception ("StopAndCheckSoundPlaying method is only for code generation, don't use it");
		}
		
		class CheckSoundPlayingClass : ShowHelperBase
		{
			public override AbstractGenerator CreateGenerator(GameObject go)
			{
				// Falls back to "no_audio" when the scene has no source, or no playing source with
				// a clip, so the generated call still gets a string.
				var audioSourceName = "no_audio";
				var sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
				if(sources.Length > 0)
				{
					var playingSource = sources.FirstOrDefault(s => s.isPlaying);
					if(playingSource && playingSource.clip)
						audioSourceName = playingSource.clip.name;
				}
				
				// The generated call passes the detected clip name and a timeout of 1, not the
				// method's default of 30.
				return new CreateWaitVariable<SoundWaiter>()
					.Append(new MethodName())
					.String(audioSourceName)
					.Float(1); 
			}
		}
	}
}
