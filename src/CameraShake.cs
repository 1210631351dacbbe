/*
 * Shakes the object by moving its transform away from the position recorded in Start, frame by
 * frame. The offsets come from two curves sampled over the shake's duration and scaled by
 * strength. When the time runs out, the transform snaps back to that recorded position.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public Camera cam;
    bool active = false;

    public float duration = 1.0f;

    public float strength = 1.0f;

    public AnimationCurve xOffsetCurve;
    public AnimationCurve yOffsetCurve;

    Vector3 homePos =Vector3.zero;
    float homeOrthoSize = 5.6902971267700195f;

    private void Start()
    {
        
        if(cam == null)
            cam = GetComponentInChildren<Camera>();

        homePos = transform.position;
        homeOrthoSize = cam.orthographicSize;


    }

    public void StartShakeCamera(float dur = -1.0f, float str = -1.0f)
    {
        // Values of zero or below fall back to the inspector defaults, so StartShakeCamera() with
        // no arguments uses duration and strength.
        if (dur <= 0) dur = duration;
        if (str <= 0) str = strength;
        StartCoroutine(UpdateShakeCamera(dur, str));

        Log.Message("StartShakeCamera");
    }

    void Update()
    {
        
    }



    IEnumerator UpdateShakeCamera(float dur, float str)
    {
        float t = 0.0f;
        while (t < dur)
        {
            Vector3 newPos = homePos;

            // Progress runs from 0 toward 1. For example, with dur 0.5 and t 0.25 both curves are
            // read at 0.5. Offsets are applied to homePos, not to the current position, so they do
            // not add up from frame to frame.
            float lerp = t / dur;
            float xo = xOffsetCurve.Evaluate(lerp);
            float yo = yOffsetCurve.Evaluate(lerp);
            newPos.x += xo * str;
            newPos.y += yo * str;

            transform.position = newPos;

            t += Time.deltaTime;
            yield return null;
        }

        // The last frame inside the loop can leave a nonzero offset, so the position is reset
        // here.
        transform.position = homePos;
        yield return null;
    }


}
