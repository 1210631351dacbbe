/*
 * Blocking wait for worker threads: the constructor sleeps until the main thread has advanced past
 * a given number of frames.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;
	using System.Threading;
	
	public class ThreadWaitForNextFrame
	{
		public ThreadWaitForNextFrame( int waitFrames = 1, int sleepTime = 5  ) {
			if( waitFrames > 0 ) {
				// Sleeping the main thread would stop currentFrame advancing, so it returns at
				// once.
				if( MainThreadWatchdog.CheckIfMainThread() ) {
					Debug.Log("Its not allowed to put the MainThread to sleep!");
					return;
				}
				
				int tmp_frame = MainThreadDispatcher.currentFrame;

				if( ! UnityActivityWatchdog.CheckUnityRunning() )
					return;				
				
				Thread.Sleep( sleepTime );
				
				// E.g. recorded frame 100 and waitFrames 1 keep sleeping while currentFrame is at
				// most 101, and also while Unity is inactive.
				while( ! UnityActivityWatchdog.CheckUnityActive() || tmp_frame + waitFrames >= MainThreadDispatcher.currentFrame )
					Thread.Sleep( sleepTime );
			}
		}
	}
}
