/// <summary>
/// Holds a single process-wide debug switch, off by default and writable from anywhere.
/// </summary>
public static class FlowQueueDebug
{
	public static bool IsDebugEnabled = false;
}
