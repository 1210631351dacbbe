namespace Garvavik.Threading.Internal
{
	using UnityEngine;

	/// <summary>
	/// Tells worker threads whether Unity still runs (not quitting) and is active (not paused), so
	/// their waits hold while the application is paused and end when it quits.
	/// </summary>
	public class UnityActivityWatchdog : MonoBehaviour {
		private static volatile bool running = true;
		private static volatile bool active = true;
		private static UnityActivityWatchdog instance;

		public static void Init() {
			if( instance != null )
				return;
			instance = new GameObject( "UnityActivityWatchdog" ).AddComponent<UnityActivityWatchdog>();
			DontDestroyOnLoad( instance.gameObject );
		}

		public static bool CheckUnityRunning() {
			return running;
		}

		public static bool CheckUnityActive() {
			return running && active;
		}

		private void OnApplicationPause( bool paused ) {
			active = !paused;
		}

		private void OnApplicationQuit() {
			running = false;
		}
	}
}
