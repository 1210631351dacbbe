/*
 * Maps FileFeature to and from the names of its four members.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Files
{
    public static class FileFeatureHelpers
    {
        public static FileFeature From(string value)
        {
            // Names must match exactly, case included; anything else, null too, throws
            // ArgumentOutOfRangeException.
            switch (value)
            {
                case "Revisions": return FileFeature.Revisions;
                case "DownloadURL": return FileFeature.DownloadURL;
                case "Thumbnail": return FileFeature.Thumbnail;
                case "Count": return FileFeature.Count;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this FileFeature e)
        {
            // Null comes back for a value with no named member.
            return Enum.GetName(typeof(FileFeature), e);
        }
    }
}
