/*
 * Sets the speed and start point of the object's default Animation clip and, when realTimeScale is
 * on, steps it forward by unscaled time each frame.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[RequireComponent( typeof( Animation ) )]
public class AnimationSpeed : MonoBehaviour
{
    public float speed = 1;
    public float offset = 0;
    public bool realTimeScale = false;

    private Animation anim;

    private string state;

    void Start()
    {
        anim = GetComponent<Animation>();
        state = anim.clip.name;
        anim[ state ].speed = speed;
        // offset is a fraction of the clip length, so 0.5 on a 2-second clip starts at 1 second.
        anim[ state ].time = ( offset * anim[ state ].length );
    }

    void Update()
    {
        if( realTimeScale == false )
            return;

        anim.enabled = true;
        anim[state].time += Time.unscaledDeltaTime;
        anim.Sample();
        anim.enabled = false;
    }
}
