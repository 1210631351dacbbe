namespace SyleRex.TG.Tools
{
	/// <summary>
	/// Be careful. It is auto generated info and any changes will be overriden during project build.
	/// </summary>
	public static class BuildInfo
	{
		public const string MAJOR_VERSION = "1";
		public const string MINOR_VERSION = "18";
		public const string PATCH_VERSION = "0";

		public const string BUILD_NUMBER = "BUILD_NUMBER";
		public const string BUILD_TIMESTAMP = "BUILD_TIMESTAMP";
		public const string BUILD_BRANCH = "BUILD_BRANCH";
		public const string BUILD_REVISION = "BUILD_REVISION";
		public const string BUILD_AUTHOR = "BUILD_AUTHOR";

		/// <summary>
		/// Must equal MAJOR, MINOR and PATCH joined by dots, so 1, 18, 0 gives 1.18.0; constants
		/// are not computed.
		/// </summary>
		public const string VERSION = "1.18.0";
		public const string FULL_VERSION = "1.18.0.BUILD_NUMBER";
	}
}
