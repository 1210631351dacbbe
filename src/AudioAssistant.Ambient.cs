using System.Collections.Generic;

/// <summary>
/// The ambient sounds of AudioAssistant: loops and timed one-shots of the current scene.
/// </summary>
public partial class AudioAssistant
{
    private AmbientSoundManager2D _ambientSounds;

    partial void AwakeAmbient()
    {
        _ambientSounds = new AmbientSoundManager2D(this);
    }

    partial void UpdateAmbient()
    {
        _ambientSounds.Update();
    }

    public void SetupAmbientSoundSet(IList<AmbientSoundDefinition> soundDefinitions)
    {
        _ambientSounds.SetupAmbientSoundSet(soundDefinitions);
    }

    public void FadeOutAllAmbientSounds(float fadeDuration = 1f)
    {
        _ambientSounds.FadeOutAllAmbientSounds(fadeDuration);
    }
}
