/*
 * Converts positions from the map camera's view into a UI camera's world space and animates a
 * transform between two converted positions. The three cameras are looked up lazily and cached in
 * static fields. Unity's null check treats a destroyed camera as null, so it is looked up again.
 * Each conversion goes world to screen on the source camera, then screen to world on the target
 * camera. PlayTween reads the finish position again on every frame, so a moving target is
 * followed, and it can hand a delayed reset to a coroutine on CharmKing.
 */
using System.Collections;
using JALDATIX;
using JetBrains.Annotations;
using UnityEngine;

public class CameraUIHelper : MonoBehaviour
{
	private static Camera _uiMapCamera;
	private static Camera _uiCamera;
	private static Camera _mapCamera;

	public static Camera GetUICamera()
	{
		if (_uiCamera != null)
		{
			return _uiCamera;
		}
		_uiCamera = UIAssistant.Instance.UICamera;
		if (_uiCamera == null)
		{
			Debug.LogError("can't find UI camera, trying to use UI Map Camera");
			// If the UI camera is missing, this falls back to the tagged UI map camera, which may
			// also be null.
			_uiCamera = GetUIMapCamera();
		}
		return _uiCamera;
	}

	public static Camera GetUIMapCamera()
	{
		if (_uiMapCamera != null)
		{
			return _uiMapCamera;
		}
		GameObject cameraObject = GameObject.FindGameObjectWithTag("UIMapCamera");
		// Returns null when no object has the tag. An object found without a Camera is logged and
		// null is returned, so the search runs again on the next call.
		if (cameraObject)
		{
			_uiMapCamera = cameraObject.GetComponent<Camera>();
			if (_uiMapCamera == null)
			{
				Debug.LogError("can't find UI Map camera");
			}
			return _uiMapCamera;
		}
		return null;
	}

	public static Camera GetMapCamera()
	{
		if (_mapCamera != null)
		{
			return _mapCamera;
		}
		_mapCamera = MonoService<RegionManager>.Instance.CurrentCamera;
		if (_mapCamera == null)
		{
			Debug.LogError("can't find MapCamera, fallback");
			_mapCamera = Camera.main;
		}
		return _mapCamera;
	}

	public static Vector3 MapCoordinatsToUI(Vector3 objectPosition)
	{
		Camera uICamera = GetUICamera();
		if (uICamera == null)
		{
			Debug.LogError("can't find UI camera, DoTweenMapObjectToUI");
			return objectPosition;
		}
		Camera mapCamera = GetMapCamera();
		return ObjectCameraToRenderCameraCoordinates(mapCamera, objectPosition, uICamera);
	}

	public static Vector3 MapCoordToScreen(Vector3 objectPosition)
	{
		Camera uIMapCamera = GetUIMapCamera();
		if (uIMapCamera == null)
		{
			Debug.LogError("can't find UI camera, DoTweenMapObjectToUI");
			return objectPosition;
		}
		// Unlike GetMapCamera, this looks up the map camera on every call and does not store it in
		// _mapCamera.
		Camera mapCamera = MonoService<RegionManager>.Instance.CurrentCamera;
		if (mapCamera == null)
		{
			Debug.LogError("can't find MapCamera, fallback");
			mapCamera = Camera.main;
		}
		return ObjectCameraToRenderCameraCoordinates(mapCamera, objectPosition, uIMapCamera);
	}

	public static Vector3 ObjectCameraToRenderCameraCoordinates(Camera objectCamera, Vector3 objectPosition, Camera uiCamera)
	{
		// The screen point's z is its distance from the source camera, so ScreenToWorldPoint
		// places the result at that same distance in front of the target camera.
		Vector3 position = objectCamera.WorldToScreenPoint(objectPosition);
		position = uiCamera.ScreenToWorldPoint(position);
		return position;
	}

	public static IEnumerator PlayTween(Transform subject, CoordinatesCameraConverterBase startPosition, CoordinatesCameraConverterBase finishPosition, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve scaleCurve, float duration = 1f, float waitBeforeDestroySubject = 0f, InterpolationType interpolationType = InterpolationType.Linear)
	{
		subject.gameObject.SetActive(true);
		Vector3 startPos = startPosition.GetConvertedPosition();
		Vector3 baseScale = subject.transform.localScale;
		float flightDuration = duration;
		float t = 0f;
		while (t < flightDuration)
		{
			t += Time.deltaTime;
			// t adds up real frame time and percent is clamped, so the last frame lands exactly on
			// 1 even when t overshoots the duration.
			float percent = Mathf.Clamp01(t / flightDuration);
			float xModification = ((curveX != null) ? curveX.Evaluate(percent) : percent);
			float yModification = ((curveY != null) ? curveY.Evaluate(percent) : percent);
			Vector3 finishPos = finishPosition.GetConvertedPosition();
			if (interpolationType == InterpolationType.Linear)
			{
				subject.position = new Vector3(startPos.x + xModification * (finishPos.x - startPos.x), startPos.y + yModification * (finishPos.y - startPos.y), SharedCore.MathExtensions.Mix(startPos.z, finishPos.z, percent));
			}
			else if (interpolationType == InterpolationType.Spherical)
			{
				// In spherical mode the curve values are added to the start coordinates as raw
				// offsets, not scaled by the distance, and that point is then slerped toward the
				// finish.
				Vector3 startVec = new Vector3(startPos.x + xModification, startPos.y + yModification, startPos.z);
				subject.position = Vector3.Slerp(startVec, finishPos, percent);
			}
			float scaleModificator = ((scaleCurve != null) ? scaleCurve.Evaluate(percent) : 1f);
			subject.localScale = baseScale * scaleModificator;
			yield return null;
		}
		// A negative wait leaves the subject active where it stopped. Zero or more schedules the
		// disable and reset on the CharmKing coroutine host.
		if (!(waitBeforeDestroySubject < 0f))
		{
			MonoSingleton<CharmKing>.Instance.StartCoroutine(DisableSubjectAfterWait(subject, waitBeforeDestroySubject, baseScale, startPos));
		}
	}

	private static IEnumerator DisableSubjectAfterWait([NotNull] Transform subject, float wait, Vector3 baseScale, Vector3 originalPosition)
	{
		yield return new WaitForSeconds(wait);
		subject.gameObject.SetActive(false);
		// Restores the scale captured before the flight, so the next tween starts from the same
		// base size.
		subject.localScale = baseScale;
		subject.localPosition = originalPosition;
	}
}
