// Stand-in for StandaloneFileBrowser (gkngkc): the filter type, the platform browser interface, and a browser that answers with the paths set on it.
namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public interface IStandaloneFileBrowser
    {
        string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect);
        string[] OpenFolderPanel(string title, string directory, bool multiselect);
        string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions);
    }

    /// <summary>No dialog can open here: each panel returns the paths the host or a test set (nothing chosen by default).</summary>
    public class PresetFileBrowser : IStandaloneFileBrowser
    {
        public static string[] OpenPaths = new string[0], FolderPaths = new string[0];
        public static string SavePath = string.Empty;

        public string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) { return multiselect || OpenPaths.Length < 2 ? OpenPaths : new[] { OpenPaths[0] }; }

        public string[] OpenFolderPanel(string title, string directory, bool multiselect) { return multiselect || FolderPaths.Length < 2 ? FolderPaths : new[] { FolderPaths[0] }; }

        public string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) { return SavePath; }
    }
}
