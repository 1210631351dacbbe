using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Frame rate since the last Reset: lowest, mean and highest of the frames counted. Reset
    /// makes the counting object on first use.
    /// </summary>
    public class FPSCounter : MonoBehaviour
    {
        private static FPSCounter counter;
        private static int frames;
        private static float seconds;

        public static float MixFPS { get; private set; }
        public static float MaxFPS { get; private set; }
        public static float AverageFPS => seconds > 0f ? frames / seconds : 0f;

        public static void Reset()
        {
            if (counter == null)
            {
                var go = new GameObject("FPSCounter");
                DontDestroyOnLoad(go);
                counter = go.AddComponent<FPSCounter>();
            }
            frames = 0;
            seconds = 0f;
            MixFPS = 0f;
            MaxFPS = 0f;
        }

        private void Update()
        {
            var delta = Time.unscaledDeltaTime;
            if (delta <= 0f)
            {
                return;
            }
            var fps = 1f / delta;
            MixFPS = frames == 0 ? fps : Mathf.Min(MixFPS, fps);
            MaxFPS = Mathf.Max(MaxFPS, fps);
            frames++;
            seconds += delta;
        }
    }
}
