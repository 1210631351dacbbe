using System;

namespace Host
{
    /// <summary>The start: does Unity's part for the game's first scene. See README.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "editor") return EditorStart.Run(args);
            Console.WriteLine("host: the Preloader scene's objects are not in the build yet (see README, files left out)");
            return 0;
        }
    }
}
