namespace Garvavik.Threading.Internal
{
	using System;
	using System.Collections.Concurrent;
	using UnityEngine;

	/// <summary>
	/// Runs on the main thread the work that worker threads hand over. Its helper object calls
	/// Update and copies the frame count for the workers.
	/// </summary>
	public static class MainThreadDispatcher {
		public static int currentFrame;

		private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
		private static MainThreadDispatchHelper helper;

		/// <summary>
		/// Makes the helper object that runs the queue; call it on the main thread.
		/// </summary>
		public static void Init() {
			if( helper != null )
				return;
			helper = new GameObject( "MainThreadDispatcher" ).AddComponent<MainThreadDispatchHelper>();
			UnityEngine.Object.DontDestroyOnLoad( helper.gameObject );
		}

		public static void DispatchToMainThread( Action action ) {
			queue.Enqueue( action );
		}

		public static void Update() {
			Action action;
			while( queue.TryDequeue( out action ) )
				action();
		}
	}
}
