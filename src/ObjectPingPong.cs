/*
 * Switches the target object on and off in a repeating cycle. The sine of scaled real time, plus a
 * bias, decides whether the object is active each frame.
 */
using UnityEngine;

public class ObjectPingPong : MonoBehaviour {
    [Tooltip("drag object to be controlled here. dont use same object that script is on. once it is turnd off, this script will be also")]
    public GameObject ObjectToToggleOnOff;


    [Tooltip("is switchHard is true, use this to bias one color or the other to stay on longer. range -1 to +1")]
    public float switchBias = 0.0f;

    
    public float timeOffset = 0.0f;
    public bool randomTimeOffset = false;
    public float frequency = 1f;

    // Use this for initialization
    void Start () {
	    if(randomTimeOffset)
            timeOffset = Random.Range (0f, 50f);
        

    }
	
	// Update is called once per frame
	void Update () {

        // With no target assigned there is nothing to toggle.
        if (ObjectToToggleOnOff == null)
            return;

        // Time.realtimeSinceStartup ignores timeScale. One unit of shiftedTime is one full turn,
        // so frequency 1 gives one on/off cycle per second.
        float shiftedTime = Time.realtimeSinceStartup * frequency + timeOffset;
        float radiansPerSec = shiftedTime * 360f * Mathf.Deg2Rad;
            // The bias moves where the sine crosses zero. At bias 0.5 the object is on whenever
            // sin is -0.5 or more, which is two thirds of each cycle. At +1 it stays on all the
            // time.
            float sinLerp = Mathf.Sin( radiansPerSec ) + Mathf.Clamp (switchBias, -1.0f, 1.0f);
            if(sinLerp >=0.0f)
            ObjectToToggleOnOff.SetActive(true);
            else
            ObjectToToggleOnOff.SetActive(false);


        
    
	}
}
