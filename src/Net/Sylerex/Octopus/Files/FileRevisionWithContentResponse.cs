/*
 * Returns one file revision's content as a string, together with that revision's id and its MIME
 * type. The converter stores the id in its text form.
 */
using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    [Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse_JsonNetConverter))]
    public class FileRevisionWithContentResponse
    {
        public FileRevisionWithContentResponse()
        {
        }
        public FileRevisionWithContentResponse(FileRevisionID revisionID, string mime, string content)
        {
            this.RevisionID = revisionID;
            this.Mime = mime;
            this.Content = content;
        }

        //RTTI
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileRevisionWithContentResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileRevisionWithContentResponse";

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
        /// The converter writes this through ToString as "FileRevisionID#file:id", so it must be
        /// set before the response is serialized.
        /// </summary>
        public FileRevisionID RevisionID { get; set; }
        public string Mime { get; set; }
        /// <summary>
        /// Held as a string, so any binary content has to be encoded as text by the code that fills
        /// it in.
        /// </summary>
        public string Content { get; set; }
    }
}
