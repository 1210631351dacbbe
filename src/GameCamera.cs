/*
 * Drives the field camera and publishes itself and its Camera through the static main and cam
 * fields on Awake. ShowFieldWithTransitionRoutine places the camera one view height below the
 * field. It then waits until no UI animation is counted and the field area exists, and slides the
 * camera up to the origin. The playing flag marks the field as shown, and fieldAnimationOnGoing
 * marks the slide as running. Quality setup runs once, on the first pre-render.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCamera : MonoBehaviour {
	public static GameCamera main; // camera for just field
	public static Camera cam;

	public bool playing = false;
	public bool fieldAnimationOnGoing = false;

	[HideInInspector]
	public bool settingQualityInProgress = false;
	bool _setQuality = true;
	[HideInInspector]
	public bool qualityToDo = true;

	void Awake () {
		Log.Message("AWAKE FROM THE DEEP!  " + this.GetType() +"  " + this.name);
		main = this;
				
		cam = GetComponent<Camera>();
	}

	public void ResetPosition() {
		transform.position = Vector3.zero;
	}

	public void HideField () {
		main.playing = false;
	}

	/// <summary>
	/// Unity calls this before the camera renders; clearing _setQuality limits the setup to the
	/// first render.
	/// </summary>
	public void OnPreRender()
	{
		if (_setQuality)
		{
			Log.Message("main camera onPreRender setup");
			SetupQuality();
			_setQuality = false;
		}
	}

	public void SetupQuality()
	{
		if (settingQualityInProgress)
		{
			return;
		}
		if (!qualityToDo)
		{
			return;
		}
		if (GraphicsHelper.CheckSlowOldDevice) {
		}
		qualityToDo = false;
	}

	IEnumerator EnableUpscale(bool withFade = false)
	{
		yield break;
	}

	public void TurnAllCams(bool on)
	{
		var cams = Resources.FindObjectsOfTypeAll<Camera>();
		for (var i =0; i < cams.Length; i++)
		{
			cams[i].enabled = on;
		}
	}

	public void MoveCameraOutsideTheField()
	{
		if (playing)
		{
			return;
		}

		// Twice the orthographic size is the full visible height, so with a size of 5 the camera
		// sits at y = -10, a whole screen below the field.
		Vector3 startPosition = -Vector3.up * cam.orthographicSize*2;
		
		
		transform.position = startPosition;
	}

	public IEnumerator ShowFieldWithTransitionRoutine () {
		bool scrollIn = true;
		Vector3 startPosition = -Vector3.up * cam.orthographicSize*2;
		MoveCameraOutsideTheField();
		while (UIAssistant.animationCount > 0) {yield return null;}
		playing = true;
		fieldAnimationOnGoing = true;
		while (FieldArea.main == null)
		{
			yield return null;
		}
		FieldArea.main.UpdateParameters();
		if (scrollIn) {
			Vector3 targetPosition = Vector3.zero;
			float duration = 0.75f;
			float t = 0;
			// On the last frame t / duration reaches or passes 1, and Vector3.Lerp clamps it, so
			// the camera ends exactly at the origin after 0.75 s.
			while ( t < duration) {
				t += Time.deltaTime;
				transform.position = Vector3.Lerp(startPosition, targetPosition, t / duration);
				
				yield return null;
			}
			
		}
    	if (GraphicsHelper.CheckUseBackgroundBake && BakeBackground.Instance)
			BakeBackground.Instance.SetStateBakeBackground( true );
		fieldAnimationOnGoing = false;
	}
}
