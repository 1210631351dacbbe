using System;
using System.IO;

namespace Host
{
    /// <summary>The start: does Unity's part for the game's first scene. See README.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "editor") return EditorStart.Run(args);
            // The player's save (server and device) stays in this folder between runs.
            var state = args.Length > 1 && args[0] == "--state" ? args[1] : Path.Combine(Path.GetTempPath(), "match3-game-host");
            return GameStart.Run(Path.GetFullPath(state));
        }
    }
}
