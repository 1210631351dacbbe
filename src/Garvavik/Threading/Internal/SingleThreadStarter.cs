namespace Garvavik.Threading.Internal
{
	using System.Collections.Generic;
	using System.Threading;
	using UnityEngine;

	/// <summary>
	/// Starts single worker threads and keeps them, so that they can be stopped when the
	/// application quits.
	/// </summary>
	public static class SingleThreadStarter {
		private static readonly List<Thread> runningThreads = new List<Thread>();
		private static SingleThreadHelper helper;

		/// <summary>
		/// Starts work on a new background thread; the first call (on the main thread) also makes
		/// the helper object that stops the threads on quit.
		/// </summary>
		public static Thread StartSingleThread( ThreadStart work ) {
			if( helper == null ) {
				helper = new GameObject( "SingleThreadHelper" ).AddComponent<SingleThreadHelper>();
				Object.DontDestroyOnLoad( helper.gameObject );
			}
			Thread thread = new Thread( work ) { IsBackground = true };
			lock( runningThreads ) {
				runningThreads.RemoveAll( t => !t.IsAlive );
				runningThreads.Add( thread );
			}
			thread.Start();
			return thread;
		}

		/// <summary>
		/// Wakes every running thread out of its sleep or wait with a ThreadInterruptedException.
		/// </summary>
		public static void AbortRunningThreads() {
			lock( runningThreads ) {
				foreach( Thread thread in runningThreads )
					if( thread.IsAlive )
						thread.Interrupt();
				runningThreads.Clear();
			}
		}
	}
}
