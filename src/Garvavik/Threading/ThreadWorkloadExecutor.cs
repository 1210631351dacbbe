namespace Garvavik.Threading
{
	/// <summary>
	/// Work done on one item of a workload, on a worker thread.
	/// </summary>
	public delegate void ThreadWorkloadExecutor<T>( T workItem );
}
