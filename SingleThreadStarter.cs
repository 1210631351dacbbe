namespace Garvavik.Threading.Internal
{
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Starts single worker threads and keeps them, so that they can be stopped when the
	/// application quits.
	/// </summary>
	public static class SingleThreadStarter {
		private static readonly List<Thread> runningThreads = new List<Thread>();

		public static Thread StartSingleThread( ThreadStart work ) {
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
