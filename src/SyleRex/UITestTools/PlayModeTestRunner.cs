namespace SyleRex.UITestTools
{
    /// <summary>
    /// The play-mode runner of the suites (Unity's test runner with its overlay; not part of this
    /// build). The helpers hide its overlay while they take screenshots.
    /// </summary>
    public static class PlayModeTestRunner
    {
        public static bool IsTestUIEnabled { get; set; } = true;
    }
}
