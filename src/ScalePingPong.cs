using UnityEngine;

/// <summary>
/// Pulses the object's scale between minScale and maxScale times its own scale while enabled, and
/// puts the scale back when disabled.
/// </summary>
public class ScalePingPong : MonoBehaviour
{
    public float minScale = 1f;

    public float maxScale = 1.1f;

    /// <summary>
    /// Pulses per second.
    /// </summary>
    public float speed = 1f;

    private Vector3 _baseScale;

    private float _startTime;

    private void OnEnable()
    {
        _baseScale = transform.localScale;
        _startTime = Time.time;
    }

    private void Update()
    {
        float t = Mathf.PingPong((Time.time - _startTime) * speed * 2f, 1f);
        transform.localScale = _baseScale * Mathf.Lerp(minScale, maxScale, t);
    }

    private void OnDisable()
    {
        transform.localScale = _baseScale;
    }
}
