/*
 * Implements the file-browser interface without showing any dialog: the open panels return empty
 * arrays and the save panel returns an empty string.
 */
using System;

namespace SFB {
	/// <summary>
	/// Placeholder implementation that shows no dialog and returns empty results.
	/// </summary>
    public class StandaloneFileBrowserDummy : IStandaloneFileBrowser
    {
        public string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            // Returning an empty array rather than null lets callers test Length directly.
            return new string[] { };
        }

        public string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            return new string[] { };
        }

        public string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        { 
            return String.Empty;
        }
    }
}
