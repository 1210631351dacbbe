namespace SyleRex.TG.Mediator.Native
{
    using UnityEngine;

    public class EditorPlatform : IPlatform
    {
        public float GetDPI()
        {
            return Screen.dpi;
        }

        public int GetProcessorFrequency()
        {
            return SystemInfo.processorFrequency;
        }

        public float GetAvailableSpace()
        {
            // Free space is not measured here and is always 0.
            return 0;
        }
    }
}
