// Stands in for Unity's audio types: an AudioSource that keeps its state and plays for the clip's length (no sound).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get => startedAt < 0f ? 0f : Time.time - startedAt; set => startedAt = Time.time - value; }
        public bool isPlaying => startedAt >= 0f && enabled && gameObject.activeInHierarchy && (loop || clip != null && time < clip.length);
        public void Play() => startedAt = Time.time;
        public void PlayDelayed(float delay) => startedAt = Time.time + delay;
        public void Stop() => startedAt = -1f;
        public void Pause() => startedAt = -1f;
        public void UnPause() { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
