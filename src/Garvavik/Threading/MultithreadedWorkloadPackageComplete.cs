namespace Garvavik.Threading
{
	/// <summary>
	/// Called on the main thread when one package (the items from firstIndex up to lastIndex, exclusive) is done.
	/// </summary>
	public delegate void MultithreadedWorkloadPackageComplete<T>( T[] workLoad, int firstIndex, int lastIndex );
}
