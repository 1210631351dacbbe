/// <summary>
/// The game's log, written to the Unity console. Extra arguments fill the {0}.. placeholders of the
/// message, or are appended to it when it has none (Log.Error(_logPrefix, "text")).
/// </summary>
public static class Log
{
    public static void Message(string message, params object[] args)
    {
        UnityEngine.Debug.Log(Format(message, args));
    }

    public static void Warning(string message, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(message, args));
    }

    public static void Error(string message, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(message, args));
    }

    public static void Debug(string message, params object[] args)
    {
        UnityEngine.Debug.Log(Format(message, args));
    }

    private static string Format(string message, object[] args)
    {
        if (args == null || args.Length == 0)
            return message;
        return message != null && message.Contains("{0")
            ? string.Format(message, args)
            : message + " " + string.Join(" ", args);
    }
}
