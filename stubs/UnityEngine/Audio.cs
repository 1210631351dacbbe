// Stands in for Unity's audio types: an AudioSource that keeps its state and plays for the clip's length (no sound).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool isPlaying => startedAt >= 0f && enabled && gameObject.activeInHierarchy && (loop || clip != null && Time.time - startedAt < clip.length / Mathf.Abs(pitch));
        public void Play() => startedAt = Time.time;
        public void Stop() => startedAt = -1f;
    }
}
