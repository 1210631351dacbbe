/*
 * Holds one file revision's comment, size, SHA-256 text and version, and is the concrete
 * FileRevisionDetails type that Json.NET reads and writes through the attached converter. It also
 * keeps a static table that maps full class names to factories, so code can build a
 * FileRevisionDetails from a name string. The static constructor fills that table by reflection
 * before any static member is used. Register, Unregister and CreateInstance all share the same
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using IRT;
using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    [Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Files.FileRevisionDetailsStruct_JsonNetConverter))]
    public class FileRevisionDetailsStruct : FileRevisionDetails, IRTTI
    {
        public FileRevisionDetailsStruct()
        {
        }
        public FileRevisionDetailsStruct(string comment, int size, string sha256, long version)
        {
            this.Comment = comment;
            this.Size = size;
            this.Sha256 = sha256;
            this.Version = version;
        }

        //RTTI
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileRevisionDetails";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// The static constructor finds this field by its exact name, "RTTI_FULLCLASSNAME", through
        /// reflection, so renaming it drops the type from the factory table.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileRevisionDetails.Struct";

        /// <summary>
        /// Only the executing assembly is scanned, and only non-interface types that implement
        /// FileRevisionDetails and declare this field get registered. Each factory calls
        /// Activator.CreateInstance, which needs a public parameterless constructor.
        /// </summary>
        static FileRevisionDetailsStruct()
        {
            Type interfaceType = typeof(FileRevisionDetails);
            Assembly[] assemblies = { Assembly.GetExecutingAssembly() };

            foreach (Assembly assembly in assemblies) {
                Type[] assemblyTypes;
                try {
                    assemblyTypes = assembly.GetTypes();
                } catch(Exception) {
                    // An assembly whose types cannot be loaded is skipped instead of failing the
                    // type initializer.
                    continue;
                }
                foreach (Type tp in assemblyTypes) {
                    if (interfaceType.IsAssignableFrom(tp) && !tp.IsInterface) {
                        FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if(fi != null) {
                            // The lambda captures the foreach variable, which is a fresh variable
                            // on each pass, so each factory builds its own type. The static field
                            // initializer for __ctors has already run, so Register has a
                            // dictionary to write to.
                            Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }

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


        public string Comment { get; set; }
        public int Size { get; set; }
        public string Sha256 { get; set; }
        public long Version { get; set; }

        /// <summary>
        /// Builds a new instance copied field by field. The strings are shared references, but
        /// reassigning a property on the copy does not affect the original.
        /// </summary>
        public FileRevisionDetails ToFileRevisionDetails()
        {
            FileRevisionDetailsStruct v = new FileRevisionDetailsStruct();
            v.Comment = this.Comment;
            v.Size = this.Size;
            v.Sha256 = this.Sha256;
            v.Version = this.Version;
            return v;
        }
        /// <summary>
        /// Overwrites all four properties from any FileRevisionDetails implementation, so value
        /// must not be null.
        /// </summary>
        public void LoadFileRevisionDetails(FileRevisionDetails value)
        {
            this.Comment = value.Comment;
            this.Size = value.Size;
            this.Sha256 = value.Sha256;
            this.Version = value.Version;
        }

        //Constructors
        static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        public static void Register(string id, Func<object> ctor)
        {
            // The indexer assignment means a duplicate id replaces the earlier factory instead of
            // throwing.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id)
        {
            // Removing an id that is not registered does nothing.
            __ctors.Remove(id);
        }

        /// <summary>
        /// Throws for an id that has no factory. Otherwise it returns whatever the factory builds,
        /// typed as object.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface FileRevisionDetails.");
            }
            return ctor();
        }
    }
}
