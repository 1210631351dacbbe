/*
 * Blocks a worker thread for about the given seconds, then keeps sleeping while Unity is inactive.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;
	using System.Threading;
	
	public class ThreadWaitForSeconds
	{
		public ThreadWaitForSeconds( float seconds  ) {			
			if( MainThreadWatchdog.CheckIfMainThread() ) {
				Debug.Log("Its not allowed to put the MainThread to sleep!");
				return;
			}

			if( ! UnityActivityWatchdog.CheckUnityRunning() )
				return;				
			
			// Rounded to milliseconds with a 1 ms floor, e.g. 0.0004 s gives 1 ms and 0.25 s gives
			// 250 ms.
			Thread.Sleep( (int)Mathf.Max( 1, Mathf.Round( seconds * 1000 ) ) );
			
			// Hold until Unity is active
			
			while( ! UnityActivityWatchdog.CheckUnityActive() )
				Thread.Sleep( 5 );			
		}		
	}
}
