/*
 * Defines an audio service that mutes and sets the volume of music and effects, lowers and
 * restores music, plays or pauses tracks by clip or name, plays one-shot and looping effects by
 * clip name, and loads or unloads sound banks and effect groups.
 */
using UnityEngine;

public interface IAudioAssistant
{
    void SetMusicMute(bool mut);

    void SetSoundMute(bool mut);

    void ChangeMusicVolume(float newVol);

    void ChangeSFXVolume(float newVol);

    void TurnMusicDownFor(float duration);

    void TurnMusicDown();

    void TurnMusicUp();

    void AddSoundBank(AudioAssistant.SoundBank soundBank);

    void AddAudioSFXgroup(AudioAssistant.AudioGroup groupName, GameObject prefab = null);

    void SubtractAudioSFXgroup(AudioAssistant.AudioGroup groupName);

    /// <summary>
    /// Tracks added without a group go into alwaysInMem, and refName defaults to null.
    /// </summary>
    void AddToMusicList(AudioClip musicClip, AudioAssistant.AudioGroup grp = AudioAssistant.AudioGroup.alwaysInMem, string refName = null);

    void RemoveFromMusicList(string trackName);

    bool GotMusic(string trackName);

    void PlayMusic(AudioClip musicClip);

    void PauseMusic();

    void UnPauseMusic();

    void StopAllAudio(bool dontStopMusic = true);

    void PauseMusic(bool pauseStatus);

    void StopMusic();

    void PlayMusic(string trackName, bool reWind = false, bool looping = true);

    void ShotDelay(string clipName, float wait, float vol = 1f, int interval = 1);

    void StopAllLoopingSounds();

    /// <summary>
    /// Returns an AudioSource rather than a bool, so a caller gets the source for the named looping
    /// clip.
    /// </summary>
    AudioSource isLoopingSoundPlaying(string clipName);

    void StopLoopingSound(string clipName);

    /// <summary>
    /// The defaults give a single play at normal pitch, with no wait, lifetime or panning, and the
    /// AudioSource is returned to the caller.
    /// </summary>
    AudioSource ShotHandle(string clip, float volume, int interval = 0, float pitch = 1, bool loop = false, float wait = 0.0F, float lifeTime = 0.0F, bool autoDestroyIfNotLooped = false, float panLocation = 0.0F);

    void ToggleMusicMute();

    void ToggleEffectsMute();
}
