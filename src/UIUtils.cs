/*
 * Static helpers for moving map objects into UI space. GetUICamera prefers UIAssistant's camera
 * and falls back to an object tagged UIMapCamera. MapCoordinatsToUI projects a world point through
 * the map camera to the screen, then back out through the UI camera. The tween helpers run on the
 * CharmKing singleton, so the flight doesn't depend on the caller staying active. The subject
 * moves along per-axis curves and is scaled, then is hidden and has its local position and scale
 * restored.
 */
using System.Collections;
using SharedCore;
using UnityEngine;

public class UIUtils : MonoBehaviour
{
    public static Camera GetUICamera()
    {
        Camera uiCamera = UIAssistant.Instance.UICamera;

        if (uiCamera == null)
        {
            GameObject cameraObject = GameObject.FindGameObjectWithTag("UIMapCamera");
            // With no tagged object, null is returned without logging. The error is logged only
            // when the tagged object has no Camera.
            if (cameraObject)
            {
                uiCamera = cameraObject.GetComponent<Camera>();
                if (uiCamera == null)
                {
                    Debug.LogError("can't find UI camera, DoTweenMapObjectToUI");
                    return null;
                }
            }
        }

        return uiCamera;
    }

    public static Vector3 MapCoordinatsToUI(Vector3 objectPosition)
    {
        Vector3 newPosition = objectPosition;
        Camera uiCamera = GetUICamera();
        if (uiCamera == null)
        {
            Debug.LogError("can't find UI camera, DoTweenMapObjectToUI");
            // Without a UI camera the input comes back unchanged.
            return objectPosition;
        }

        Camera mapCamera = Map.main.MapCamera;
        if (mapCamera == null)
        {
            Debug.LogError("can't find MapCamera, fallback");
            mapCamera = Camera.main;
        }

        newPosition = mapCamera.WorldToScreenPoint(newPosition);
        // ScreenToWorldPoint reuses the depth from WorldToScreenPoint. A point 10 units in front
        // of the map camera ends up 10 units in front of the UI camera.
        newPosition = uiCamera.ScreenToWorldPoint(newPosition);

        return newPosition;
    }

    public static Vector3 WorldToUI(Vector3 objectPosition)
    {
        Vector3 newPosition = objectPosition;

        return newPosition;
    }

    public static void TweenMapObjectToUI (Transform subject, Transform target, AnimationCurve  curveX, AnimationCurve curveY, AnimationCurve scaleCurve, float duration = 1f, float waitBeforeDestroySubject = 0.0f)
    {
        MonoSingleton<CharmKing>.Instance.StartCoroutine (DoTweenMapObjectToUI (subject, target, curveX, curveY, scaleCurve, duration, waitBeforeDestroySubject));
    }

    public static IEnumerator TweenMapObjectToUIRoutine (Transform subject, Transform target, AnimationCurve  curveX, AnimationCurve curveY, AnimationCurve scaleCurve, float duration = 1f, float waitBeforeDestroySubject = 0.0f)
    {
        // Yielding the nested coroutine resumes the caller when the flight ends. The
        // hide-after-wait runs separately and isn't waited for.
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine (DoTweenMapObjectToUI (subject, target, curveX, curveY, scaleCurve, duration, waitBeforeDestroySubject));
    }

    private static IEnumerator DoTweenMapObjectToUI (Transform subject, Transform target, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve scaleCurve, float duration = 1f, float waitBeforeDestroySubject = 0.0f)
    {
        subject.gameObject.SetActive(true);

        // Both ends are captured once, so a target that moves during the flight isn't followed.
        Vector3 origin = subject.position;
        Vector3 destination = target.position;
        Vector3 originalPosition = subject.gameObject.transform.localPosition;
        Vector3 baseScale = subject.transform.localScale;

        float flightDuration = duration;
        float t = 0;
        // A duration of zero or less skips the loop, so the subject doesn't move.
        while (t < flightDuration)
        {
            t += Time.deltaTime;
            // Clamping makes the last frame land exactly at percent 1. Each curve scales its own
            // axis offset: if curveX is 0.5 at some point, x is halfway there.
            float percent = Mathf.Clamp01 (t / flightDuration);
            subject.position = new Vector3 (
                origin.x + curveX.Evaluate (percent) * (destination.x - origin.x), 
                origin.y + curveY.Evaluate (percent) * (destination.y - origin.y), 
                MathExtensions.Mix(origin.z, destination.z, percent)
            );
            subject.localScale = baseScale * scaleCurve.Evaluate (percent);

            yield return null;
        }
        
		// A negative wait leaves the subject visible at the destination with its final scale.
		if (waitBeforeDestroySubject >= 0f)
		{
			MonoSingleton<CharmKing>.Instance.StartCoroutine (DisableSubjectAfterWait (subject, waitBeforeDestroySubject, baseScale, originalPosition));
		}
    }

    private static IEnumerator DisableSubjectAfterWait (Transform subject, float wait, Vector3 baseScale, Vector3 originalPosition)
    {
        yield return new WaitForSeconds (wait);
        subject.gameObject.SetActive(false);
        subject.localScale = baseScale;
        // Restores the local position captured before the flight, undoing the move.
        subject.localPosition = originalPosition;
    }
}
