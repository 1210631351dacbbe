/*
 * Unity component that aborts threads started through SingleThreadStarter when the application
 * quits.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;

	public class SingleThreadHelper : MonoBehaviour {

		private void OnApplicationQuit() {
			SingleThreadStarter.AbortRunningThreads();
		}
		
	}
}
