namespace Garvavik.Threading
{
	using System;
	using System.Threading;
	using Garvavik.Threading.Internal;
	using UnityEngine;

	/// <summary>
	/// Runs the packages of a workload on up to maxThreads worker threads and reports each package
	/// and the end of the workload on the main thread.
	/// </summary>
	public class ThreadPoolScheduler {
		private int pendingPackages;

		public bool isBusy {
			get { return pendingPackages > 0; }
		}

		public void StartASyncThreads<T>( ThreadWorkDistribution<T>[] packages, Action onComplete, Action<ThreadWorkDistribution<T>> onPackageComplete, int maxThreads, bool safeMode ) {
			pendingPackages = packages.Length;
			int next = -1;
			for( int t = Mathf.Min( maxThreads, packages.Length ); t > 0; --t ) {
				SingleThreadStarter.StartSingleThread( () => {
					int index;
					while( ( index = Interlocked.Increment( ref next ) ) < packages.Length ) {
						ThreadWorkDistribution<T> package = packages[index];
						package.Execute( safeMode );
						MainThreadDispatcher.DispatchToMainThread( () => {
							onPackageComplete( package );
							if( --pendingPackages == 0 )
								onComplete();
						} );
					}
				} );
			}
		}
	}
}
