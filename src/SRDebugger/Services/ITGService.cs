namespace SRDebugger.Services
{
	/// <summary>
	/// This service handles options scanning and provides a handle to interact with options.
	/// </summary>
	public interface ITGService
	{
		System.Collections.Generic.ICollection<SRDebugger.Internal.OptionDefinition> Options { get; }

		/// <summary>
		/// Scans obj for options; the results are read back through Options.
		/// </summary>
		void Scan(System.Object obj);
	}
}
