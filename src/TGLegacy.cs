/// <summary>
/// What is left of the legacy TG layer: its log, whose messages go to the game's Log.
/// </summary>
public static class TGLegacy
{
    public static class Log
    {
        public static void Error(string message)
        {
            global::Log.Error(message);
        }
    }
}
