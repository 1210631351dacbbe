/*
 * Splits a work array into contiguous batches, wraps each batch in a ThreadWorkDistribution built
 * for the executor's delegate shape, and hands them all to a scheduler. A session object keeps the
 * caller's callbacks and forwards package and overall completion from the scheduler.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;


	public static class MultithreadedWorkloadHelper {

        public static ThreadPoolScheduler StartMultithreadedWorkloadExecution<D, T>( D executor, T[] workLoad, object extraArgument, MultithreadedWorkloadComplete<T> onComplete, MultithreadedWorkloadPackageComplete<T> onPackageComplete, int maxThreads = -1, ThreadPoolScheduler scheduler = null, bool safeMode = true ) {
			// A supplied scheduler that is still busy is only logged and is still used.
			if( scheduler == null )
				scheduler = Loom.CreateThreadPoolScheduler();
			else if ( scheduler.isBusy) 
				Debug.LogError("Provided Scheduler stil busy!!!");
			
			// Autodetect max threads, we lose one to the main thread
			if( maxThreads <= 0 )
				maxThreads = Mathf.Max( SystemInfo.processorCount - 1, 1 );
			
			int threadMultiplyer = 1;
			
			// With more than one thread, twice as many packages as threads are planned.
			if( maxThreads > 1 )
				threadMultiplyer = 2;
			
			// Capped at the item count, so there are never more packages than items.
			int maxPackages = Mathf.Min( maxThreads * threadMultiplyer, workLoad.Length );
			
            int batchSize = (int)Mathf.Ceil( (float)workLoad.Length / (float)maxPackages );
            // Recomputed from the rounded batch size to drop packages that would be empty, e.g. 10
            // items over 6 planned packages gives batchSize 2 and then 5 packages.
            maxPackages = Mathf.CeilToInt( (float)workLoad.Length / (float)batchSize );

            ThreadWorkDistribution<T>[] workDistributions = new ThreadWorkDistribution<T>[maxPackages];

            System.Type executorType = typeof(D);

			int batchOffset = 0;
			for( int i = 0; i < maxPackages; ++i ) {
				// Clips the last batch to the remaining items, e.g. 10 items with batchSize 3 make
				// the fourth package cover index 9 only.
				int true_batchSize = Mathf.Min( workLoad.Length - batchOffset, batchSize );

                // Chosen by comparing the static type D exactly, not the executor's runtime type;
                // the Arg variants also receive extraArgument.
                if (executorType == typeof(ThreadWorkloadExecutor<T>)) {
                    workDistributions[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutor<T>, workLoad, batchOffset, batchOffset + true_batchSize);
                }
                else if (executorType == typeof(ThreadWorkloadExecutorIndexed<T>))
                    workDistributions[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorIndexed<T>, workLoad, batchOffset, batchOffset + true_batchSize);
                else if (executorType == typeof(ThreadWorkloadExecutorArg<T>))
                    workDistributions[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorArg<T>, workLoad, extraArgument, batchOffset, batchOffset + true_batchSize);
                else if (executorType == typeof(ThreadWorkloadExecutorArgIndexed<T>))
                    workDistributions[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorArgIndexed<T>, workLoad, extraArgument, batchOffset, batchOffset + true_batchSize);

				// ID matches the package's index in the packages array.
				workDistributions[i].ID = i;
				batchOffset += batchSize;
			}
			
                    // The session's bubble methods, not the caller's callbacks, are what the
                    // scheduler receives.
                    ThreadWorkDistributionSession<T> session = new ThreadWorkDistributionSession<T>();
                    session.workLoad = workLoad;
                    session.onComplete = onComplete;
                    session.onPackageComplete = onPackageComplete;
                    session.packages = workDistributions;
			
                    scheduler.StartASyncThreads( workDistributions, session.onCompleteBubble, session.onPackageCompleteBubble, maxThreads, safeMode );
			
                    return scheduler;
		}
	}
}
