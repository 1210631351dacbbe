/*
 * Carries the request to upload a file revision: an optional file id, a MIME type, and two
 * polymorphic details values. Its converter writes the two details values wrapped under their full
 * class names.
 */
using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    [Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Files.FileRevisionUpload_JsonNetConverter))]
    public class FileRevisionUpload
    {
        public FileRevisionUpload()
        {
        }
        public FileRevisionUpload(FileID file, string mime, FileDetails fileDetails, FileRevisionDetails revisionDetails)
        {
            this.File = file;
            this.Mime = mime;
            this.FileDetails = fileDetails;
            this.RevisionDetails = revisionDetails;
        }

        //RTTI
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileRevisionUpload";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileRevisionUpload";

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// May be null. The converter then leaves out the "file" key, and reading treats a missing
        /// or null key as null.
        /// </summary>
        public FileID File { get; set; }
        public string Mime { get; set; }
        /// <summary>
        /// Both details properties are interface-typed, and each must be non-null when written,
        /// because the converter calls GetFullClassName on it.
        /// </summary>
        public FileDetails FileDetails { get; set; }
        public FileRevisionDetails RevisionDetails { get; set; }
    }
}
