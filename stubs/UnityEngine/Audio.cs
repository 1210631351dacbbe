// Stands in for Unity's audio types: an AudioSource that keeps its state and plays for the clip's length (no sound).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// This stub ignores channels and stream and keeps no sample data, unlike Unity, whose clip
        /// keeps its channel count and holds the samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt = -1f, pausedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => startedAt >= 0f && pausedAt < 0f && Time.time >= startedAt && enabled && gameObject.activeInHierarchy
            && (loop || clip != null && Time.time - startedAt < clip.length / Mathf.Abs(pitch));
        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            startedAt = Time.time + delay;
            pausedAt = -1f;
        }
        public void Stop() => startedAt = pausedAt = -1f;
        public void Pause()
        {
            if (pausedAt < 0f) pausedAt = Time.time;
        }
        public void UnPause()
        {
            if (pausedAt < 0f) return;
            startedAt += Time.time - pausedAt;
            pausedAt = -1f;
        }
    }
}
