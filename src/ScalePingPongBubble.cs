/*
 * Makes the object pulse in size around its starting local scale. Each axis follows its own sine
 * wave at the same frequency. Y and Z are shifted in phase from X by the set number of degrees, so
 * the axes swell at different moments.
 */
using UnityEngine;

public class ScalePingPongBubble : MonoBehaviour {

    public float timeOffset = 0.0f;
    public bool randomTimeOffset = false;
    public float frequency = 1f;

    public float scaleMaxMultiplyX = 0.05f;
    public float scaleMaxMultiplyY = 0.05f;
    public float scaleMaxMultiplyZ = 0.05f;

    public float YsyncDegrees = 90f;
    public float ZsyncDegrees = 120f;

    
    Vector3 homeScale = Vector3.zero;

    // Use this for initialization
    void Start () {
        // Every Update multiplies this stored base, so the scale never compounds on itself.
        homeScale = transform.localScale;
        if (randomTimeOffset)
            timeOffset = Random.Range (0f, 50f);
        

    }
	
	// Update is called once per frame
	void Update () {
        float sinLerpX = GetScalar(0f, scaleMaxMultiplyX);
        float sinLerpY = GetScalar(YsyncDegrees, scaleMaxMultiplyY);
        float sinLerpZ = GetScalar(ZsyncDegrees, scaleMaxMultiplyZ);


        Vector3 newScale = homeScale;
        newScale.x = homeScale.x * sinLerpX;
        newScale.y = homeScale.y * sinLerpY;
        newScale.z = homeScale.z * sinLerpZ;

        transform.localScale = newScale;





    }

    float GetScalar(float frequencySync, float max)
    {
        float shiftedTime = Time.realtimeSinceStartup * frequency + timeOffset;
        // The per-axis phase is given in degrees and added here after being turned into radians.
        // With YsyncDegrees 90, Y runs a quarter cycle ahead of X.
        float radiansPerSec = (shiftedTime * 360f * Mathf.Deg2Rad) + (frequencySync * Mathf.Deg2Rad);
        // The factor swings around 1. For example, max 0.05 keeps it between 0.95 and 1.05.
        float sinLerp = 1 + Mathf.Sin(radiansPerSec) * max;

        return sinLerp;
    }
}
