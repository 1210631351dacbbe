using System.IO;
using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Names of screenshots and of their folders; references are kept per platform and screen
    /// size, since a capture only matches one taken at the same size.
    /// </summary>
    public static class TestScreenshotTools
    {
        /// <summary>
        /// For example "LinuxPlayer/750x1334".
        /// </summary>
        public static string GenerateScreenshotSubfolderPath()
        {
            return Application.platform.ToString() + Path.DirectorySeparatorChar + Screen.width + "x" + Screen.height;
        }

        public static string GenerateScreenshotName(string name)
        {
            return name + ".png";
        }
    }
}
