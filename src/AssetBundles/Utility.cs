using UnityEngine;

namespace AssetBundles
{
	public static class Utility
	{
		/// <summary>
		/// The name of the running platform as bundles are built and stored for it ("Android",
		/// "iOS", ...). The manifest bundle has this name, and config nodes use it in lower case.
		/// </summary>
		public static string GetPlatformName()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.WebGLPlayer:
					return "WebGL";
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					return "Windows";
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXEditor:
					return "OSX";
				case RuntimePlatform.LinuxPlayer:
				case RuntimePlatform.LinuxEditor:
					return "Linux";
				default:
					return Application.platform.ToString();
			}
		}
	}
}
