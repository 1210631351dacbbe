/*
 * Remembers the first thread that calls Init and passes its checks as the main thread, so callers
 * can later ask whether they run on it.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;
	using System.Threading;

	
	public class MainThreadWatchdog {
		static Thread mainThread;
	
		public static void Init(  ) {
			if (mainThread == null) {
				Thread thread = Thread.CurrentThread;
                // MTA, thread-pool or managed id above 1 is refused with a log, leaving mainThread
                // null for a later call.
                if (thread.GetApartmentState() == ApartmentState.MTA || thread.ManagedThreadId > 1 || thread.IsThreadPoolThread)
					Debug.Log ("Trying to Init a WorkerThread as the MainThread! ");
				else
					mainThread = thread;
			}
		}
				
		public static bool CheckIfMainThread(){
			Init ();
			return ( Thread.CurrentThread == mainThread );
		}	
	}
}
