namespace Garvavik.Threading
{
	/// <summary>
	/// Work done on one item of a workload and its index, on a worker thread.
	/// </summary>
	public delegate void ThreadWorkloadExecutorIndexed<T>( T workItem, int index );
}
