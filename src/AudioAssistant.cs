/*
 * Plays the game's music and sound effects as a single service. Banks and group prefabs fill a
 * per-group table from name to clips, and a sound can be found only while its group is in
 * _loadedGroups. Each sound effect gets a new GameObject and AudioSource, tracked in _shots until
 * destroyed; looping ones are also indexed by name so they can be stopped. Music runs on one
 * source created in Awake, and Update recomputes its volume every frame from the user volume, the
 * duck factor and the fade factor. The static entry points do nothing when no instance exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects. Sounds come from sound banks and from group prefabs, and play only
/// while their group is loaded (alwaysInMem always is). Music plays one track at a time; "Menu"
/// and "Field" can be overridden by an event's own tracks. The mutes are set from Config.
/// </summary>
public partial class AudioAssistant : MonoService<AudioAssistant>, IAudioAssistant
{
    public enum AudioGroup
    {
        alwaysInMem,
        map,
        gameplay,
        tales,
        eventMagicMatch,
        eventBadgeCollectionEvent,
        /// <summary>
        /// COUNT gives the number of groups and is not a group itself.
        /// </summary>
        COUNT
    }

    /// <summary>
    /// Named sounds (several clips make variants of one sound) and music tracks of a group.
    /// </summary>
    [Serializable]
    public class SoundBank
    {
        public AudioGroup Group = AudioGroup.alwaysInMem;
        public List<Track> Sounds = new List<Track>();
        public List<Track> MusicTracks = new List<Track>();
    }

    [Serializable]
    public class Track
    {
        public string ClipName;
        public List<AudioClip> Clips = new List<AudioClip>();
    }

    /// <summary>
    /// Called with each sound effect clip that starts.
    /// </summary>
    public static Action<AudioClip> ShotHandler;

    /// <summary>
    /// Multiplier applied to the music while it is ducked: at a music volume of 0.8, TurnMusicDown
    /// makes it play at 0.24.
    /// </summary>
    private const float MusicDownFactor = 0.3f;

    public List<SoundBank> SoundBanks = new List<SoundBank>();
    public bool mute_music;
    public bool mute_sfx;
    public string currentTrack = string.Empty;

    /// <summary>
    /// Maps a group to sound names, then to their clip variants. Registering a name again in the
    /// same group replaces the earlier list.
    /// </summary>
    private readonly Dictionary<AudioGroup, Dictionary<string, List<AudioClip>>> _sounds = new Dictionary<AudioGroup, Dictionary<string, List<AudioClip>>>();
    /// <summary>
    /// Music clips by reference name, shared by all groups. The group passed in is not kept, so
    /// unloading a group leaves its tracks here.
    /// </summary>
    private readonly Dictionary<string, AudioClip> _musicList = new Dictionary<string, AudioClip>();
    /// <summary>
    /// alwaysInMem starts loaded, and SubtractAudioSFXgroup refuses to remove it.
    /// </summary>
    private readonly HashSet<AudioGroup> _loadedGroups = new HashSet<AudioGroup> { AudioGroup.alwaysInMem };
    private readonly Dictionary<AudioGroup, GameObject> _groupInstances = new Dictionary<AudioGroup, GameObject>();
    /// <summary>
    /// Frame on which each name last passed the checks in PlayShot, used for throttling by
    /// interval.
    /// </summary>
    private readonly Dictionary<string, int> _lastShotFrame = new Dictionary<string, int>();
    /// <summary>
    /// First frame on which each name may play again, set by BlockShot.
    /// </summary>
    private readonly Dictionary<string, int> _blockedUntilFrame = new Dictionary<string, int>();
    private readonly Dictionary<string, AudioSource> _loopingSounds = new Dictionary<string, AudioSource>();
    private readonly List<AudioSource> _shots = new List<AudioSource>();
    private AudioSource _music;
    private string _mapMusicOverride = string.Empty;
    private string _gamePlayMusicOverride = string.Empty;
    private float _musicVolume = 1f;
    private float _sfxVolume = 1f;
    private float _musicDown = 1f;
    /// <summary>
    /// Volume factors multiplied together in Update: _musicDown is the duck level and _musicFade
    /// the fade level, and each is 1 when inactive.
    /// </summary>
    private float _musicFade = 1f;
    /// <summary>
    /// Incremented by each new fade, so an older fade coroutine can tell it has been replaced and
    /// stop.
    /// </summary>
    private int _fadeId;
    private Coroutine _musicUpAfter;

    protected override void Awake()
    {
        base.Awake();
        // The music source is created before any bank is registered or any frame runs, because
        // Update and PlayMusic use it without a null check.
        _music = new GameObject("Music").AddComponent<AudioSource>();
        _music.transform.SetParent(transform, false);
        _music.loop = true;
        foreach (SoundBank bank in SoundBanks)
            AddSoundBank(bank);
        AwakeAmbient();
    }

    private void Update()
    {
        // Recomputed every frame, so volume, duck and fade changes take effect without touching
        // the source elsewhere. For example, 1 × 0.3 × 0.5 gives 0.15.
        _music.volume = _musicVolume * _musicDown * _musicFade;
        // Destroyed sources compare equal to null in Unity, so shots that have finished or been
        // removed drop out here.
        _shots.RemoveAll(source => source == null);
        UpdateAmbient();
    }

    partial void AwakeAmbient();

    partial void UpdateAmbient();

    #region Sound effects

    public static void Shot(string clip, float volume = 1f, int interval = 0, int index = -1)
    {
        if (HasInstance())
            Instance.PlayShot(clip, volume, interval, index, 1f, false, 0f, 0f, true, 0f);
    }

    /// <summary>
    /// Keeps the clip from playing for the given number of frames.
    /// </summary>
    public static void BlockShot(string clip, int frames)
    {
        if (HasInstance())
            Instance._blockedUntilFrame[clip] = Time.frameCount + frames;
    }

    public static void AddSoundBankToMainAudioAssistant(SoundBank soundBank)
    {
        if (HasInstance())
            Instance.AddSoundBank(soundBank);
    }

    public void AddSoundBank(SoundBank soundBank)
    {
        foreach (Track sound in soundBank.Sounds)
            SoundsOf(soundBank.Group)[sound.ClipName] = sound.Clips;
        foreach (Track track in soundBank.MusicTracks)
        {
            // Only the first clip of a music track is used, and tracks without clips are skipped.
            if (track.Clips.Count > 0)
                AddToMusicList(track.Clips[0], soundBank.Group, track.ClipName);
        }
    }

    /// <summary>
    /// Loads a group: its sounds play from now on. A prefab brings the group's clips on its
    /// AudioSources, named after the clips.
    /// </summary>
    public void AddAudioSFXgroup(AudioGroup groupName, GameObject prefab = null)
    {
        _loadedGroups.Add(groupName);
        // The group is marked loaded even without a prefab. A prefab for a group that already has
        // an instance is ignored.
        if (prefab == null || _groupInstances.ContainsKey(groupName))
            return;
        GameObject instance = Instantiate(prefab, transform);
        _groupInstances[groupName] = instance;
        foreach (AudioSource source in instance.GetComponentsInChildren<AudioSource>(true))
        {
            if (source.clip != null)
                SoundsOf(groupName)[source.clip.name] = new List<AudioClip> { source.clip };
        }
    }

    public void SubtractAudioSFXgroup(AudioGroup groupName)
    {
        if (groupName == AudioGroup.alwaysInMem)
            return;
        // When the group has no prefab instance, only the loaded flag is cleared. Its bank sounds
        // stay registered and come back if the group is loaded again.
        _loadedGroups.Remove(groupName);
        GameObject instance;
        if (_groupInstances.TryGetValue(groupName, out instance))
        {
            _groupInstances.Remove(groupName);
            // Removing the group's table also drops the sounds that banks added to it, not only
            // the prefab's.
            _sounds.Remove(groupName);
            Destroy(instance);
        }
    }

    public void ShotDelay(string clipName, float wait, float vol = 1f, int interval = 1)
    {
        // interval defaults to 1 here, unlike Shot, so a second delayed call that ends on the same
        // frame is dropped.
        StartCoroutine(ShotAfter(clipName, wait, vol, interval));
    }

    private IEnumerator ShotAfter(string clipName, float wait, float vol, int interval)
    {
        yield return new WaitForSeconds(wait);
        PlayShot(clipName, vol, interval, -1, 1f, false, 0f, 0f, true, 0f);
    }

    /// <summary>
    /// Plays a sound and hands back its source, kept until the caller destroys it unless it
    /// has a lifetime or autoDestroyIfNotLooped is set.
    /// </summary>
    public AudioSource ShotHandle(string clip, float volume, int interval = 0, float pitch = 1, bool loop = false, float wait = 0.0F, float lifeTime = 0.0F, bool autoDestroyIfNotLooped = false, float panLocation = 0.0F)
    {
        return PlayShot(clip, volume, interval, -1, pitch, loop, wait, lifeTime, autoDestroyIfNotLooped, panLocation);
    }

    private AudioSource PlayShot(string clipName, float volume, int interval, int index, float pitch, bool loop, float wait, float lifeTime, bool autoDestroy, float pan)
    {
        int frame = Time.frameCount;
        int blockedUntil, lastFrame;
        // The block window is checked first, then the interval. With interval 3 and a last shot at
        // frame 10, calls on frames 10 to 12 are dropped and frame 13 is allowed. A rejected call
        // returns null and leaves the last frame unchanged.
        if (_blockedUntilFrame.TryGetValue(clipName, out blockedUntil) && frame < blockedUntil)
            return null;
        if (interval > 0 && _lastShotFrame.TryGetValue(clipName, out lastFrame) && frame - lastFrame < interval)
            return null;
        // The frame is recorded even when the clip then turns out not to be found.
        _lastShotFrame[clipName] = frame;

        AudioClip clip = FindSound(clipName, index);
        if (clip == null)
            Debug.LogWarning("AudioAssistant: no loaded sound named " + clipName);
        // A source is still created and tracked when the clip is missing. It is returned without
        // playing, so callers get a non-null handle.
        var source = new GameObject(clipName).AddComponent<AudioSource>();
        source.transform.SetParent(transform, false);
        source.clip = clip;
        source.volume = volume * _sfxVolume;
        source.pitch = pitch;
        source.loop = loop;
        source.panStereo = pan;
        source.mute = mute_sfx;
        _shots.Add(source);
        if (clip == null)
            return source;
        if (wait > 0f)
            source.PlayDelayed(wait);
        else
            source.Play();
        if (loop)
            _loopingSounds[clipName] = source;
        if (lifeTime > 0f)
            Destroy(source.gameObject, wait + lifeTime);
        else if (autoDestroy && !loop)
            Destroy(source.gameObject, wait + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        if (!mute_sfx && ShotHandler != null)
            ShotHandler(clip);
        return source;
    }

    private AudioClip FindSound(string clipName, int index)
    {
        // Groups are searched in HashSet order, so when two loaded groups hold the same name,
        // either one may win.
        foreach (AudioGroup group in _loadedGroups)
        {
            Dictionary<string, List<AudioClip>> sounds;
            List<AudioClip> clips;
            if (_sounds.TryGetValue(group, out sounds) && sounds.TryGetValue(clipName, out clips) && clips.Count > 0)
                return clips[index >= 0 ? index % clips.Count : UnityEngine.Random.Range(0, clips.Count)];
        }
        return null;
    }

    private Dictionary<string, List<AudioClip>> SoundsOf(AudioGroup group)
    {
        Dictionary<string, List<AudioClip>> sounds;
        if (!_sounds.TryGetValue(group, out sounds))
            _sounds[group] = sounds = new Dictionary<string, List<AudioClip>>();
        return sounds;
    }

    public AudioSource isLoopingSoundPlaying(string clipName)
    {
        AudioSource source;
        // A looping sound that was destroyed or has stopped reads as not playing, and the method
        // returns null.
        return _loopingSounds.TryGetValue(clipName, out source) && source != null && source.isPlaying ? source : null;
    }

    public void StopLoopingSound(string clipName)
    {
        AudioSource source;
        if (!_loopingSounds.TryGetValue(clipName, out source))
            return;
        _loopingSounds.Remove(clipName);
        if (source != null)
        {
            source.Stop();
            Destroy(source.gameObject);
        }
    }

    public void StopAllLoopingSounds()
    {
        // The keys are copied first because StopLoopingSound removes entries while the loop runs.
        foreach (string clipName in new List<string>(_loopingSounds.Keys))
            StopLoopingSound(clipName);
    }

    /// <summary>
    /// Stops every sound effect, and the music too unless dontStopMusic.
    /// </summary>
    public void StopAllAudio(bool dontStopMusic = true)
    {
        foreach (AudioSource source in _shots)
        {
            if (source != null)
            {
                source.Stop();
                Destroy(source.gameObject);
            }
        }
        _shots.Clear();
        // The looping entries are cleared because their sources are also in _shots and were
        // destroyed above.
        _loopingSounds.Clear();
        if (!dontStopMusic)
            StopMusic();
    }

    public void SetSoundMute(bool mut)
    {
        mute_sfx = mut;
        // Existing sources are updated here, and new ones take mute_sfx when they are created.
        foreach (AudioSource source in _shots)
        {
            if (source != null)
                source.mute = mut;
        }
    }

    public void ToggleEffectsMute()
    {
        SetSoundMute(!mute_sfx);
    }

    public void ChangeSFXVolume(float newVol)
    {
        // Affects only sounds started afterwards, because PlayShot applies the volume once, at
        // creation.
        _sfxVolume = newVol;
    }

    #endregion

    #region Music

    public void SetMapMusicOverride(string trackName)
    {
        // A null or empty name turns the override off.
        _mapMusicOverride = trackName ?? string.Empty;
    }

    public void SetGamePlayMusicOverride(string trackName)
    {
        _gamePlayMusicOverride = trackName ?? string.Empty;
    }

    public void AddToMusicList(AudioClip musicClip, AudioGroup grp = AudioGroup.alwaysInMem, string refName = null)
    {
        // A later clip with the same reference name replaces the earlier one.
        if (musicClip != null)
            _musicList[refName ?? musicClip.name] = musicClip;
    }

    public void RemoveFromMusicList(string trackName)
    {
        _musicList.Remove(trackName);
    }

    public bool GotMusic(string trackName)
    {
        return _musicList.ContainsKey(trackName);
    }

    /// <summary>
    /// Makes the track the current one and plays it (unless music is muted). An empty name
    /// stops the music and keeps the current track. The same track keeps playing unless
    /// reWind.
    /// </summary>
    public void PlayMusic(string trackName, bool reWind = false, bool looping = true)
    {
        if (string.IsNullOrEmpty(trackName))
        {
            _music.Stop();
            return;
        }
        currentTrack = trackName;
        // currentTrack keeps the requested name, so the override is looked up again on each play
        // and after unmuting. An override that isn't in the music list falls back to the base
        // track.
        if (trackName == "Menu" && _mapMusicOverride != string.Empty && GotMusic(_mapMusicOverride))
            trackName = _mapMusicOverride;
        else if (trackName == "Field" && _gamePlayMusicOverride != string.Empty && GotMusic(_gamePlayMusicOverride))
            trackName = _gamePlayMusicOverride;
        AudioClip clip;
        if (!_musicList.TryGetValue(trackName, out clip))
        {
            Debug.LogWarning("AudioAssistant: no music track named " + trackName);
            return;
        }
        _music.loop = looping;
        // When muted, the track is still recorded as current, so SetMusicMute(false) can start it.
        // A track that is already playing is left running.
        if (mute_music || (_music.clip == clip && _music.isPlaying && !reWind))
            return;
        _music.clip = clip;
        _music.Play();
    }

    public void PlayMusic(AudioClip musicClip)
    {
        AddToMusicList(musicClip);
        // reWind is true, so the clip restarts even if it is already playing.
        PlayMusic(musicClip.name, true);
    }

    public void StopMusic()
    {
        _music.Stop();
    }

    public void PauseMusic()
    {
        _music.Pause();
    }

    public void UnPauseMusic()
    {
        _music.UnPause();
    }

    public void PauseMusic(bool pauseStatus)
    {
        if (pauseStatus)
            PauseMusic();
        else
            UnPauseMusic();
    }

    public void TurnMusicDown()
    {
        _musicDown = MusicDownFactor;
    }

    public void TurnMusicUp()
    {
        // Cancels any pending timed restore so it can't fire later.
        if (_musicUpAfter != null)
        {
            StopCoroutine(_musicUpAfter);
            _musicUpAfter = null;
        }
        _musicDown = 1f;
    }

    public void TurnMusicDownFor(float duration)
    {
        TurnMusicDown();
        if (_musicUpAfter != null)
            StopCoroutine(_musicUpAfter);
        // A new timed duck replaces the earlier timer, so the music comes back duration seconds
        // after the latest call.
        _musicUpAfter = StartCoroutine(MusicUpAfter(duration));
    }

    private IEnumerator MusicUpAfter(float duration)
    {
        yield return new WaitForSeconds(duration);
        _musicUpAfter = null;
        TurnMusicUp();
    }

    /// <summary>
    /// Fades the music out over fadeOut seconds (skipped when fadeOutFirst is false), then
    /// back in over fadeIn seconds.
    /// </summary>
    public static void FadeMusicInOut(float fadeOut = 1f, float fadeIn = 1f, bool fadeOutFirst = true)
    {
        if (HasInstance())
            Instance.StartCoroutine(Instance.FadeMusic(fadeOut, fadeIn, fadeOutFirst));
    }

    private IEnumerator FadeMusic(float fadeOut, float fadeIn, bool fadeOutFirst)
    {
        // Claiming a new id makes any fade already running stop on its next frame and leave
        // _musicFade where it was. This fade then continues from that value.
        int id = ++_fadeId;
        if (fadeOutFirst)
        {
            for (float start = _musicFade, time = 0f; time < fadeOut; time += Time.deltaTime)
            {
                if (id != _fadeId) yield break;
                // Interpolates from the level at the start: starting at 1 with fadeOut 2, the
                // factor is 0.75 after 0.5 s.
                _musicFade = Mathf.Lerp(start, 0f, time / fadeOut);
                yield return null;
            }
            // Snaps to 0 because the loop ends before time reaches fadeOut. With fadeOut 0 the
            // loop never runs and the music goes silent at once.
            _musicFade = 0f;
        }
        for (float start = _musicFade, time = 0f; time < fadeIn; time += Time.deltaTime)
        {
            if (id != _fadeId) yield break;
            _musicFade = Mathf.Lerp(start, 1f, time / fadeIn);
            yield return null;
        }
        // Only the newest fade sets the final value of 1, so a replaced fade can't override a
        // newer one.
        if (id == _fadeId)
            _musicFade = 1f;
    }

    public void SetMusicMute(bool mut)
    {
        mute_music = mut;
        // Muting stops the source through the empty-name path, and unmuting plays currentTrack
        // again from the start.
        PlayMusic(mut ? string.Empty : currentTrack);
    }

    public void ToggleMusicMute()
    {
        SetMusicMute(!mute_music);
    }

    public void ChangeMusicVolume(float newVol)
    {
        // Update applies the new volume on the next frame.
        _musicVolume = newVol;
    }

    #endregion
}
