/*
 * Plays a named sound through the audio service, either on demand or automatically when the object
 * is enabled, with optional delay, volume and a frame interval.
 */
using UnityEngine;

public class AudioActionComponent : MonoBehaviour
{
	public string AudioClipName = string.Empty;
	[Range (0, 5)]
	public float Volume = 1;
	[Range (0, 100.0f)]
	public float Delay;
	[Range (0, 1000)]
	public int IntervalInFrames = 1;
	public bool IsPlayOnEnable;

	void OnEnable ()
	{
		if (IsPlayOnEnable) {
			PlaySound ();
		}
	}

	public void PlaySound ()
	{
		if (!MonoService<AudioAssistant>.HasInstance ()) {
			Debug.LogError ("AudioAssistant has no instance. Can't play any sound");
			return;
		}
		// With any positive delay the clip is scheduled through the service instance; otherwise
		// the static method plays it at once.
		if (Delay > 0) {
			MonoService<AudioAssistant>.Instance.ShotDelay (AudioClipName, Delay, Volume, IntervalInFrames);
		} else {
			AudioAssistant.Shot (AudioClipName, Volume, IntervalInFrames);
		}
	}

}
