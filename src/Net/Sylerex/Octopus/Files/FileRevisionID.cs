/*
 * Identifies a file revision by two longs, a file and an id. It round-trips through the text form
 * "FileRevisionID#file:id": ToString writes that form and From parses it back. Its converter uses
 * this text as the JSON value.
 */
using System;

using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    [Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Files.FileRevisionID_JsonNetConverter))]
    public class FileRevisionID
    {
        public FileRevisionID()
        {
        }
        public FileRevisionID(long file, long id)
        {
            this.File = file;
            this.Id = id;
        }

        //RTTI
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileRevisionID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileRevisionID";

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

        public long File { get; set; }
        public long Id { get; set; }

        private static char[] idSplitter = { ':' };

        /// <summary>
        /// For example, File 12 and Id 7 give "FileRevisionID#12:7".
        /// </summary>
        public override string ToString()
        {
            String reqResult = this.File.ToString() + ":" + this.Id.ToString();

            return "FileRevisionID#" + reqResult;
        }
        /// <summary>
        /// Null input throws ArgumentNullException, and a missing prefix throws ArgumentException.
        /// The prefix check is case-sensitive.
        /// </summary>
        public static FileRevisionID From(string value)
        {
            if(value == null)
            {
                throw new ArgumentNullException("value");
            }
            if(!value.StartsWith("FileRevisionID#", StringComparison.Ordinal))
            {
                throw new ArgumentException(String.Format("Expected identifier for type FileRevisionID, got {0}", value));
            }
            // The prefix "FileRevisionID#" is 15 characters long. Stripping it from
            // "FileRevisionID#12:7" leaves "12:7", which splits into ["12", "7"].
            String[] parts = value.Substring(15, value.Length - 15).Split(idSplitter);
            // Input with no colon or more than one colon, such as "1:2:3", is rejected here.
            if(parts.Length != 2)
            {
                throw new ArgumentException(String.Format("Expected identifier for type FileRevisionID with 2 parts, got {0} in string {1}", parts.Length, value));
            }
            // long.Parse throws if either part is not a valid integer or is out of the long range.
            return new FileRevisionID() { File = long.Parse(parts[0]), Id = long.Parse(parts[1]) };
        }
    }
}
