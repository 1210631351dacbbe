/*
 * Drives 2D ambient audio from serializable definitions, keeping one AmbientSoundData per clip
 * name; the owner must call Update each frame. Looping definitions get a single persistent source
 * that fades to the target volume and pan. One-shot definitions replay whenever the time
 * generator's scheduled time passes, with random volume, pitch and pan spread. Applying a set
 * fades out entries whose clip name is absent and updates or creates the rest, so the clip name is
 * a sound's identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class AmbientSoundDefinition
{
    /// <summary>
    /// Key used to match definitions to running sounds; two definitions with the same clip name
    /// share one entry.
    /// </summary>
    public string ClipName;
    public bool Loop;

    [ShowIf("NotLoop")]
    public CountPerDurationTimeGenerator TimeGenerator;
    [Range(0f, 0.99f)]
    [Tooltip("Percent variation of pitch. Also affects playback speed, so values over 0.05 should generally not be used. Has no effect on looping sounds.")]
    [ShowIf("NotLoop")]
    public float PitchVariance;
    [Range(0f, 0.99f)]
    [Tooltip("Percent variation of volume. Has no effect on looping sounds.")]
    [ShowIf("NotLoop")]
    public float VolumeVariance;

    [Range(-1f, 1f)]
    [Tooltip("Left/Right location of the sound. -1 is full left, 0 is center, 1 is full right.")]
    public float PanLocation;
    [Range(0f, 1f)]
    [Tooltip("Variance in the pan location. Has no effect on looping sounds.")]
    [ShowIf("NotLoop")]
    public float PanVariance;

    /// <summary>
    /// Looping sounds fade to this volume, and one-shots use it as the centre of the VolumeVariance
    /// range.
    /// </summary>
    public float Volume = 1f;

    [Tooltip("Time taken to fade in the looping sound when it starts")]
    [ShowIf("Loop")]
    public float FadeToDuration = 1f;

    private bool NotLoop => !Loop;
}

public class AmbientSoundManager2D
{
    private readonly IAudioAssistant AudioManager;
    private List<AmbientSoundData> CurrentAmbientSounds = new List<AmbientSoundData>(4);

    public AmbientSoundManager2D(IAudioAssistant audioManager)
    {
        AudioManager = audioManager;
    }

    /// <summary>
    /// Each entry checks its schedule against Time.time, which only matters for one-shot sounds.
    /// </summary>
    public void Update()
    {
        foreach (AmbientSoundData sound in CurrentAmbientSounds)
        {
            sound.Update(Time.time);
        }
    }

    /// <summary>
    /// Linear search by clip name. A match is reconfigured in place, and a looping match keeps its
    /// source and re-fades. Otherwise a new entry is created, and a looping one starts playing at
    /// once.
    /// </summary>
    public void SetUpAmbientSound(AmbientSoundDefinition soundDefinition)
    {
        bool foundSound = false;
        foreach (AmbientSoundData sound in CurrentAmbientSounds)
        {
            if (sound.Name == soundDefinition.ClipName)
            {
                sound.SetSoundDefinition(soundDefinition);
                foundSound = true;
                break;
            }
        }
        if (!foundSound)
        {
            CurrentAmbientSounds.Add(AmbientSoundData.Create(AudioManager, soundDefinition));
        }
    }

    public void SetupAmbientSoundSet(IList<AmbientSoundDefinition> soundDefinitions)
    {
        IEnumerable<string> currentSoundNames = soundDefinitions.Select(def => def.ClipName);
        // Iterates backwards so RemoveAt does not shift entries not yet visited. Entries whose
        // name is not in the new set fade over the default one second and are dropped from
        // tracking.
        for (int i = CurrentAmbientSounds.Count - 1; i > - 1; i--)
        {
            if (!currentSoundNames.Contains(CurrentAmbientSounds[i].Name))
            {
                CurrentAmbientSounds[i].FadeOutAndDestroy();
                CurrentAmbientSounds.RemoveAt(i);
            }
        }

        foreach (AmbientSoundDefinition soundDefinition in soundDefinitions)
        {
            SetUpAmbientSound(soundDefinition);
        }
    }

    public void StopAllAmbientSounds()
    {
        foreach (AmbientSoundData sound in CurrentAmbientSounds)
        {
            sound.StopAndDestroy();
        }
        CurrentAmbientSounds.Clear();
    }

    public void FadeOutAllAmbientSounds(float fadeDuration = 1f)
    {
        foreach (AmbientSoundData sound in CurrentAmbientSounds)
        {
            sound.FadeOutAndDestroy(fadeDuration);
        }
        // The list is cleared while sources are still fading, so a set applied right after creates
        // fresh entries instead of reusing the fading ones.
        CurrentAmbientSounds.Clear();
    }

    public class AmbientSoundData
    {
        private AmbientSoundDefinition _definition;
        private IAudioAssistant _audioManager;
        private SoundClipFader _fader;
        /// <summary>
        /// MaxValue keeps Update from firing until a one-shot definition schedules a real time;
        /// looping entries keep this value.
        /// </summary>
        private float _timeToPlayNext = float.MaxValue;

        public string Name => _definition.ClipName;
        public AudioSource Source { get; private set; }
        public SoundClipFader Fader { get { if (!_fader) { _fader = Source.GetOrAddComponent<SoundClipFader>(); } return _fader; } }

        public static AmbientSoundData Create(IAudioAssistant audioManager, AmbientSoundDefinition definition)
        {
            var newSound = new AmbientSoundData
            {
                _audioManager = audioManager
            };
            newSound.SetSoundDefinition(definition);
            return newSound;
        }

        public void SetSoundDefinition(AmbientSoundDefinition definition)
        {
            _definition = definition;

            if (_definition.Loop)
            {
                if (!Source)
                {
                    // The looping source starts at volume 0 and pitch 1, so the fade below brings
                    // it up to the definition's volume.
                    Source = _audioManager.ShotHandle(_definition.ClipName, 0f, 0, 1.0f, true, panLocation: _definition.PanLocation);
                }

                // Also runs on every re-apply, so a changed volume or pan on an existing loop
                // glides over FadeToDuration instead of jumping.
                Fader.StartVolumeFade(_definition.Volume, _definition.FadeToDuration);
                Fader.StartPanFade(_definition.PanLocation, _definition.FadeToDuration);
            }
            else
            {
                _definition.TimeGenerator.Initialize();
                _timeToPlayNext = _definition.TimeGenerator.GenerateNextTime();
            }
        }

        public void FadeOutAndDestroy(float duration = 1.0f)
        {
            // A one-shot that has never played has no source, so nothing happens. A playing source
            // fades to silence with its fader flagged to destroy on fade-out, and an idle one is
            // destroyed at once.
            if (Source)
            {
                if (Source.isPlaying)
                {
                    Fader.StartVolumeFade(0.0f, duration);
                    Fader.DestroyOnFadeOut = true;
                }
                else
                {
                    UnityEngine.Object.Destroy(Source.gameObject);
                }
            }
        }

        public void StopAndDestroy()
        {
            if (Source)
            {
                Source.Stop();
                UnityEngine.Object.Destroy(Source.gameObject);
            }
        }

        public void Update(float currentTime)
        {
            // Fires only when strictly past the scheduled time, which is compared as an absolute
            // Time.time value. The next time is fetched even when PlayShot skips because the
            // previous shot is still playing.
            if (!_definition.Loop && currentTime > _timeToPlayNext)
            {
                PlayShot();
                _timeToPlayNext = _definition.TimeGenerator.GenerateNextTime();
            }
        }

        private void PlayShot()
        {
            // One source is reused for all plays of this clip. Each variance picks uniformly
            // around its base; for example, Volume 0.8 with VolumeVariance 0.1 gives 0.7 to 0.9,
            // and PitchVariance 0.05 gives a pitch of 0.95 to 1.05.
            if (!Source)
            {
                Source = _audioManager.ShotHandle(
                    _definition.ClipName,
                    _definition.VolumeVariance > 0 ?
                        UnityEngine.Random.Range(_definition.Volume - _definition.VolumeVariance, _definition.Volume + _definition.VolumeVariance)
                        : _definition.Volume,
                    0,
                    _definition.PitchVariance > 0 ?
                        UnityEngine.Random.Range(1f - _definition.PitchVariance, 1f + _definition.PitchVariance)
                        : 1f,
                    false,
                    panLocation: _definition.PanVariance > 0 ?
                        UnityEngine.Random.Range(_definition.PanLocation - _definition.PanVariance, _definition.PanLocation + _definition.PanVariance)
                        : _definition.PanLocation
                    );
            }
            else if (!Source.isPlaying)
            {
                // Volume, pitch and pan are re-rolled only once the previous shot has finished, so
                // a shot still playing is never interrupted.
                Source.volume = _definition.VolumeVariance > 0 ?
                        UnityEngine.Random.Range(_definition.Volume - _definition.VolumeVariance, _definition.Volume + _definition.VolumeVariance)
                        : _definition.Volume;
                Source.pitch = _definition.PitchVariance > 0 ?
                        UnityEngine.Random.Range(1f - _definition.PitchVariance, 1f + _definition.PitchVariance)
                        : 1f;
                Source.panStereo = _definition.PanVariance > 0 ?
                        UnityEngine.Random.Range(_definition.PanLocation - _definition.PanVariance, _definition.PanLocation + _definition.PanVariance)
                        : _definition.PanLocation;
                Source.Play();
            }
        }
    }
}
