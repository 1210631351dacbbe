namespace Garvavik.Threading.Internal
{
	/// <summary>
	/// Joins the packages of one workload to the caller's completion handlers.
	/// </summary>
	public class ThreadWorkDistributionSession<T> {
		public T[] workLoad;
		public ThreadWorkDistribution<T>[] packages;
		public MultithreadedWorkloadComplete<T> onComplete;
		public MultithreadedWorkloadPackageComplete<T> onPackageComplete;

		public void onCompleteBubble() {
			if( onComplete != null )
				onComplete( workLoad );
		}

		public void onPackageCompleteBubble( ThreadWorkDistribution<T> package ) {
			if( onPackageComplete != null )
				onPackageComplete( workLoad, package.startIndex, package.endIndex );
		}
	}
}
