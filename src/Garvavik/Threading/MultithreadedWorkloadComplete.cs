namespace Garvavik.Threading
{
	/// <summary>
	/// Called on the main thread when every package of a workload is done.
	/// </summary>
	public delegate void MultithreadedWorkloadComplete<T>( T[] workLoad );
}
