/*
 * Forwards a sound request by clip name to AudioAssistant; the empty enable and disable hooks are
 * left for subclasses to extend.
 */
using UnityEngine;

public class AudioEvent : MonoBehaviour
{

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public virtual void SoundShot(string clip)
    {
        AudioAssistant.Shot(clip);
    }

}
