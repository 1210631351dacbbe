/*
 * Reads configuration variables by path as typed values. Get methods return the value directly.
 * Try methods return a bool, write the value to an out parameter and take a default.
 */
using System;


namespace SyleRex.TG
{
	public interface IVariableStorage
	{
		TGBinaryInfo GetBinaryInfo(string path);
		bool GetBool(string path);
		DateTime GetDateTime(string path, bool ignoreTimezone = false);
		double GetDouble(string path);
		int GetInt(string path);
		string GetString(string path);

		bool TryGetBool(string path, out bool result, bool defval = false);
		/// <summary>
		/// Writes its result as a DateTimeOffset. The default has no preset value in the signature,
		/// so every caller must pass one.
		/// </summary>
		bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false);
		bool TryGetDouble(string path, out double result, double defval = 0);

		bool TryGetInt(string path, out int result, int defval = 0);
		bool TryGetString(string path, out string result, string defval = "");
	}
}
