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

        /// <summary>
        /// Megabytes free on the drive of the application's data folder.
        /// </summary>
        public float GetAvailableSpace()
        {
            return new System.IO.DriveInfo(System.IO.Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace / 1048576f;
        }
    }
}
