using System.Runtime.InteropServices.ComTypes;

namespace SFB {
	/// <summary>
	/// Every call goes to the single wrapper set in the static constructor: the platform's browser,
	/// here the stand-in that returns the paths the host or a test gave it.
	/// </summary>
	public class StandaloneFileBrowser {
		private static IStandaloneFileBrowser _platformWrapper;

		static StandaloneFileBrowser() {

			_platformWrapper = new PresetFileBrowser();
			
        }
        #region Open File

        /// <summary>
        /// Native open file panel for selecting one file.
        /// </summary>
        /// <returns>The selected file path.</returns>
        /// <param name="title">Title of the window.</param>
        /// <param name="directory">Root directory to start.</param>
        /// <param name="extension">allowed file extension. (Example: "png")</param>
        /// <param name="multiselect">Allow multiple file selection.</param>
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) {
			// A null or empty extension means no filter (a null array); otherwise one filter with
			// an empty name.
			var extensions = (string.IsNullOrEmpty(extension)) ?  null : new [] { new ExtensionFilter(string.Empty, extension) };
			return OpenFilePanel(title, directory, extensions, multiselect);
		}

		/// <summary>
		/// Native open file panel for selecting one or more files of multiple types
		/// </summary>
		/// <returns>The selected file path(s).</returns>
		/// <param name="title">Title of the window.</param>
		/// <param name="directory">Root directory to start.</param>
		/// <param name="extensions">Filters specifying name and allowed extensions</param>
		/// <param name="multiselect">Allow multiple file selection.</param>
		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) {
			// Callers must treat an empty array as nothing selected.
			return _platformWrapper.OpenFilePanel(title, directory, extensions, multiselect);
		}

		/// <summary>
		/// Dialog for selecting one folder.
		/// </summary>
		/// <returns>The path of selected folder.</returns>
		/// <param name="title">Title of the window.</param>
		/// <param name="directory">Root directory to start.</param>
		public static string[] OpenFolderPanel(string title, string directory, bool multiselect) {
			// multiselect is passed through even though the summary describes one folder.
			return _platformWrapper.OpenFolderPanel(title, directory, multiselect);
		}
        #endregion

        #region SaveFile

        /// <summary>
        /// Native save file panel for saving specific type of file.
        /// </summary>
        /// <returns>The selected path with file name.</returns>
        /// <param name="title">Title of the window.</param>
        /// <param name="directory">Root directory to start.</param>
        /// <param name="defaultName">Default file name.</param>
        /// <param name="extension">Default file extension.</param>
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) {
			// Same extension rule as OpenFilePanel.
			var extensions = (string.IsNullOrEmpty(extension)) ?  null : new [] { new ExtensionFilter(string.Empty, extension) };
			return SaveFilePanel(title, directory, defaultName, extensions);
		}

		/// <summary>
		/// Native save file panel for saving file with specific types.
		/// </summary>
		/// <returns>The selected path with file name.</returns>
		/// <param name="title">Title of the window.</param>
		/// <param name="directory">Root directory to start.</param>
		/// <param name="defaultName">Default file name.</param>
		/// <param name="extensions">Allowed extensions.</param>
		public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) {
			// An empty string means no path was chosen.
			return _platformWrapper.SaveFilePanel(title, directory, defaultName, extensions);
		}
		#endregion
    }
}
