/*
 * Unity component that initialises both watchdogs, pumps the dispatcher on a repeating timer and
 * publishes the frame count each frame.
 */
namespace Garvavik.Threading.Internal
{
	using UnityEngine;


	
	public class MainThreadDispatchHelper : MonoBehaviour {
		
		private readonly float WaitForSecondsTime = 0.005f;
		
		private void Awake() {
			MainThreadWatchdog.Init ();
			UnityActivityWatchdog.Init ();
                        // InvokeRepeating looks the method up by its string name, so that name and
                        // the method must stay in step.
                        InvokeRepeating( "UpdateMainThreadDispatcher", WaitForSecondsTime, WaitForSecondsTime );
		}
		
		private void Update() {
			MainThreadDispatcher.currentFrame = Time.frameCount;
		}

                private void UpdateMainThreadDispatcher() {
                    MainThreadDispatcher.Update();
                }
	}
}
