namespace Garvavik.Threading
{
	/// <summary>
	/// Work done on one item of a workload with the caller's extra argument, on a worker thread.
	/// </summary>
	public delegate void ThreadWorkloadExecutorArg<T>( T workItem, object extraArgument );
}
