namespace Garvavik.Threading
{
	using Garvavik.Threading.Internal;

	/// <summary>
	/// Entry point of the threading helpers.
	/// </summary>
	public static class Loom {
		/// <summary>
		/// A new scheduler; also makes the main-thread dispatcher that reports its work, so call it on
		/// the main thread.
		/// </summary>
		public static ThreadPoolScheduler CreateThreadPoolScheduler() {
			MainThreadDispatcher.Init();
			return new ThreadPoolScheduler();
		}
	}
}
