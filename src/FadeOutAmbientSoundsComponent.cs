/*
 * Fades out every ambient sound when one of the configured Messenger broadcasts arrives.
 * Default-duration messages use DefaultFadeDuration, and custom-duration messages carry a float
 * duration. Listeners are added in OnEnable and removed in OnDisable, and the fade is skipped when
 * no AudioAssistant instance exists.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using SharedCore;
using UnityEngine;

public class FadeOutAmbientSoundsComponent : MonoBehaviour
{
    public bool DontDestroyOnLoad;

    [SerializeField]
    [Tooltip("Message broadcasts to listen for to fade with the default duration.")]
    private List<string> MessagesToFadeWithDefaultDuration;
    [SerializeField]
    [Tooltip("Message broadcasts to listen for to fade with a broadcast duration.")]
    private List<string> MessagesToFadeWithCustomDuration;

    public float DefaultFadeDuration = 1f;

    private void Awake()
    {
        // The flag is only read in Awake, so setting it later has no effect.
        if (DontDestroyOnLoad)
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
    }

    private void OnEnable()
    {
        // The lists are read again on disable, so editing them while enabled leaves added
        // listeners unremoved or removes ones never added.
        foreach (string message in MessagesToFadeWithCustomDuration)
        {
            Messenger.AddListener<float>(message, FadeOutAllAmbientSoundsWithCustomDuration);
        }
        foreach (string message in MessagesToFadeWithDefaultDuration)
        {
            Messenger.AddListener(message, FadeOutAllAmbientSoundsWithDefaultDuration);
        }
    }

    private void OnDisable()
    {
        foreach (string message in MessagesToFadeWithCustomDuration)
        {
            Messenger.RemoveListener<float>(message, FadeOutAllAmbientSoundsWithCustomDuration);
        }
        foreach (string message in MessagesToFadeWithDefaultDuration)
        {
            Messenger.RemoveListener(message, FadeOutAllAmbientSoundsWithDefaultDuration);
        }
    }

    [Button]
    public void FadeOutAllAmbientSoundsWithCustomDuration(float duration)
    {
        // Without the service the request is dropped, not queued.
        if (MonoService<AudioAssistant>.HasInstance())
        {
            MonoService<AudioAssistant>.Instance.FadeOutAllAmbientSounds(duration);
        }
    }

    [Button]
    public void FadeOutAllAmbientSoundsWithDefaultDuration()
    {
        FadeOutAllAmbientSoundsWithCustomDuration(DefaultFadeDuration);
    }

    [PropertyOrder(-999)]
    [Button(ButtonSizes.Small), VerticalGroup("Help", PaddingBottom = 8)]
    private void ShowConfluence()
    {
        Application.OpenURL("https://wiki.example/spaces/AUDIO/pages/2D+Ambient+Audio+System");
    }
}
