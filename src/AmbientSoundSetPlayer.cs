/*
 * Persistent component that waits for the AudioAssistant service, registers its sound bank, then
 * optionally applies its ambient set.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class AmbientSoundSetPlayer : MonoBehaviour
{
    public AudioAssistant.SoundBank Bank;

    public List<AmbientSoundDefinition> AmbientSounds;

    public bool PlayOnStart = true;

    private IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);

        // Polls once per frame, so the bank is added on the first frame the service exists.
        while (!MonoService<AudioAssistant>.HasInstance())
        {
            yield return null;
        }

        MonoService<AudioAssistant>.Instance.AddSoundBank(Bank);
        
        if (PlayOnStart)
        {
            SetupAmbientSounds();
        }
    }

    [Button]
    public void SetupAmbientSounds()
    {
        if (AmbientSounds != null)
        {
            MonoService<AudioAssistant>.Instance.SetupAmbientSoundSet(AmbientSounds);
        }
    }
}
