namespace SRDebugger
{
	/// <summary>
	///     Tab reference for activating default tabs
	/// </summary>
	public enum DefaultTabs
	{
		/// <summary>
		/// Values follow declaration order, so SystemInformation is 0 and Testing 5.
		/// </summary>
		SystemInformation,
		Options,
		Console,
		Profiler,
		BugReporter,
		Testing
	}
}
