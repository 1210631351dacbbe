namespace Garvavik.Threading.Internal
{
	using System;
	using UnityEngine;

	/// <summary>
	/// One package of a workload: the items from startIndex up to endIndex (exclusive), done by one
	/// of the four executor kinds on a worker thread.
	/// </summary>
	public class ThreadWorkDistribution<T> {
		public int ID;
		public readonly T[] workLoad;
		public readonly int startIndex;
		public readonly int endIndex;

		private readonly Action<T, int> execute;

		private ThreadWorkDistribution( T[] workLoad, int startIndex, int endIndex, Action<T, int> execute ) {
			this.workLoad = workLoad;
			this.startIndex = startIndex;
			this.endIndex = endIndex;
			this.execute = execute;
		}

		public ThreadWorkDistribution( ThreadWorkloadExecutor<T> executor, T[] workLoad, int startIndex, int endIndex )
			: this( workLoad, startIndex, endIndex, ( item, index ) => executor( item ) ) { }

		public ThreadWorkDistribution( ThreadWorkloadExecutorIndexed<T> executor, T[] workLoad, int startIndex, int endIndex )
			: this( workLoad, startIndex, endIndex, ( item, index ) => executor( item, index ) ) { }

		public ThreadWorkDistribution( ThreadWorkloadExecutorArg<T> executor, T[] workLoad, object extraArgument, int startIndex, int endIndex )
			: this( workLoad, startIndex, endIndex, ( item, index ) => executor( item, extraArgument ) ) { }

		public ThreadWorkDistribution( ThreadWorkloadExecutorArgIndexed<T> executor, T[] workLoad, object extraArgument, int startIndex, int endIndex )
			: this( workLoad, startIndex, endIndex, ( item, index ) => executor( item, index, extraArgument ) ) { }

		/// <summary>
		/// Runs the package. In safe mode an item that throws is logged and the next item goes on.
		/// </summary>
		public void Execute( bool safeMode ) {
			for( int i = startIndex; i < endIndex; ++i ) {
				if( !safeMode ) {
					execute( workLoad[i], i );
					continue;
				}
				try {
					execute( workLoad[i], i );
				}
				catch( Exception exception ) {
					Debug.LogException( exception );
				}
			}
		}
	}
}
