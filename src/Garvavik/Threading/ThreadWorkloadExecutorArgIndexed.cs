namespace Garvavik.Threading
{
	/// <summary>
	/// Work done on one item of a workload, its index and the caller's extra argument, on a worker thread.
	/// </summary>
	public delegate void ThreadWorkloadExecutorArgIndexed<T>( T workItem, int index, object extraArgument );
}
