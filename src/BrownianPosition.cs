using UnityEngine;

/*!
 * \class BrownianPosition
 *
 * Simulates Brownian motion by defining a point through Brown/Perlin noise functions.
 *
 * To the point we apply a sequence of translations (TRS).
 *
 * Variables Speed denotes how fast the noise is sampled. Increasing the speed we decrease the period which
 * increases the frequency of the waves.
 *
 * Variables Range is the amplitude.
 */
public class BrownianPosition : MonoBehaviour
{
    public float RotationSpeed;
    public float RotationDecay;

    public float Speed = 1.0f;
    public float Range = 1.0f;
    public float RotationPulseRate = 3.0f;

    private float _zOffset;
    private Vector3 _startPosition;
    private Vector3 _rotation = new Vector3();
    float _impulseTimestamp;
    private void OnEnable()
    {
        // A random z offset between 0 and 50 makes instances differ on z. x and y are the same for
        // all instances at the same time.
        _zOffset = Random.Range(0.0f, 50);
        // The drift centre is taken on each enable, so moving the object while it is disabled sets
        // a new centre.
        _startPosition = transform.position;
    }

    private void Update()
    {
        // Perlin is roughly 0 to 1, so subtracting 0.5 centres it, and each axis drifts about ±0.5
        // × Range from the start.
        transform.position = _startPosition + new Vector3(
                                 Mathf.PerlinNoise(Time.time * Speed, 0.0f) - 0.5f,
                                 Mathf.PerlinNoise(0.0f, Time.time * Speed) - 0.5f,
                                 Mathf.PerlinNoise(Time.time * Speed + _zOffset, Time.time * Speed + _zOffset) - 0.5f) * Range;

        // The first impulse waits until Time.time passes RotationPulseRate, since the timestamp
        // starts at 0.
        if(RotationSpeed > 0 && Time.time > _impulseTimestamp + RotationPulseRate)
        {
            _rotation += new Vector3(Random.Range(-RotationSpeed, RotationSpeed), Random.Range(-RotationSpeed, RotationSpeed), Random.Range(-RotationSpeed, RotationSpeed));
            _impulseTimestamp = Time.time;

        }
        transform.Rotate(_rotation);
        // Decay is per frame, so it depends on frame rate. For example, 0.9 leaves about 35% after
        // 10 frames, and a value of 1 or more never fades.
        _rotation = RotationDecay * _rotation;
    }
}
