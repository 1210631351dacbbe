/*
 * Gives a chip's animation callable helpers to cross-fade animations over 0.2 seconds, destroy its
 * object, or play a named sound.
 */
using UnityEngine;


public class ChipAnimationEvent : MonoBehaviour
{
    void PlayAnimation(string name)
    {
        GetComponent<Animation>().CrossFade(name, 0.2f);
    }

    void DestroySelf()
    {
        Object.Destroy(gameObject);
    }

    private void SoundShot(string sound_name)
    {
        AudioAssistant.Shot(sound_name, 1.0f, 0, -1);
    }
}
