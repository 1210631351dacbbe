/*
 * Defines the request and response messages of a file service, plus the Json.NET converters that
 * turn each message into JSON and back. Each operation pairs an In type that holds its arguments
 * with an Out type. The Out type is a closed two-case union: a success case wraps the result, and
 * a FileServiceFailure case wraps a BasicFailure. The JsonConverter attribute on each type sends
 * it through its paired converter. That converter writes a fixed property layout and reads it back
 * by loading the whole object as a JObject and picking fields by name. The types share no state,
 * every ReadJson returns a newly built instance, and callers branch on an Out value through its
 * nested visitor interface.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files {

/// <summary>
/// Static holder for the nested message and converter types, which callers reach as
/// FileService.InUpload, FileService.OutUpload and so on. The RTTI package strings end in
/// FileService to match this nesting.
/// </summary>
public static class FileService {	
	/// <summary>
	/// Request for a single upload, carrying one FileRevisionUpload. The attribute makes Json.NET
	/// use InUpload_JsonNetConverter instead of mapping members itself. As a result the JSON key is
	/// the lowercase "upload" and not the property name Upload.
	/// </summary>
	[JsonConverter(typeof(InUpload_JsonNetConverter))]
	public class InUpload
	{
		/// <summary>
		/// Leaves Upload null. Writing such an instance gives {"upload":null}, because
		/// serializer.Serialize writes a JSON null for a null value.
		/// </summary>
		public InUpload()
		{
		}
		/// <summary>
		/// ReadJson builds its result through this constructor, so a round trip depends on it
		/// storing the argument in Upload.
		/// </summary>
		public InUpload(Net.Sylerex.Octopus.Files.FileRevisionUpload upload)
		{
			this.Upload = upload;
		}
		
		/// <summary>
		/// The three getters below return these strings unchanged. FULLCLASSNAME equals PACKAGE +
		/// "." + CLASSNAME, e.g. "net.sylerex.octopus.files.FileService" + "." + "InUpload", so
		/// change all three together.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InUpload";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InUpload";
		/// <summary>
		/// The three getters return the static fields, so every instance of a class reports the
		/// same names whatever its contents.
		/// </summary>
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		/// <summary>
		/// Written and read under the key "upload" by the converter below. Renaming the property
		/// does not change the JSON, but changing the key string breaks reading of data already
		/// written.
		/// </summary>
		public Net.Sylerex.Octopus.Files.FileRevisionUpload Upload { get; set; }
	}
	/// <summary>
	/// Writes an InUpload as {"upload": &lt;FileRevisionUpload&gt;} and reads back only that key.
	/// Any other keys in the input object are ignored.
	/// </summary>
	public class InUpload_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InUpload>
	  {
        public InUpload_JsonNetConverter() { }

	    /// <summary>
	    /// existingValue plays no part in this pairing: ReadJson never fills an existing object, it
	    /// only builds a new one.
	    /// </summary>
	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InUpload v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("upload");
		  // The nested revision goes through the same serializer, so whatever contract or
		  // converter the serializer has for FileRevisionUpload decides its JSON shape here.
		  serializer.Serialize(writer, (object)v.Upload);
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InUpload ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InUpload existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      // JObject.Load consumes the whole object from the reader before any lookup. Fields are
	      // then found by name, so key order in the input does not matter, and a token that is not
	      // an object makes Load throw.
	      JObject jsonObject = JObject.Load(reader);
          // With no "upload" key the indexer returns null and CreateReader throws, so the key is
          // required. An explicit "upload":null instead gives a reader over a JSON null token.
          var upload = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FileRevisionUpload>(jsonObject["upload"].CreateReader());
	      return new Net.Sylerex.Octopus.Files.FileService.InUpload(upload);
	    }
	  }
	
	/// <summary>
	/// Result of a single upload. The constructor is private, and only nested classes can call a
	/// private constructor, so the sole subclasses are the two cases declared inside. A non-null
	/// OutUpload is therefore always an UploadSingleResponse or a FileServiceFailure.
	/// </summary>
	[JsonConverter(typeof(OutUpload_JsonNetConverter))] 
    public abstract class OutUpload
    {
        /// <summary>
        /// Double dispatch: each case overrides this to call the visitor overload for its own type.
        /// Callers can then handle both cases without type tests, and every visitor implementation
        /// must supply both overloads.
        /// </summary>
        public abstract void Visit(IOutUploadVisitor visitor);

        private OutUpload() { }

        /// <summary>
        /// Success case wrapping the Files-namespace UploadSingleResponse. Inside this class the
        /// short name UploadSingleResponse means the nested case itself, which is why the wrapped
        /// type is always written with its full namespace.
        /// </summary>
        public sealed class UploadSingleResponse : OutUpload
        {
            public UploadSingleResponse(Net.Sylerex.Octopus.Files.UploadSingleResponse value)
            {
                this.Value = value;
            }

            /// <summary>
            /// Assigned only in the constructor; the private setter stops code outside the class
            /// from swapping the wrapped response.
            /// </summary>
            public Net.Sylerex.Octopus.Files.UploadSingleResponse Value { get; private set; }

            /// <summary>
            /// Passing this lets overload resolution pick Visit(UploadSingleResponse) at compile
            /// time.
            /// </summary>
            public override void Visit(IOutUploadVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Unwraps the case: (Net.Sylerex.Octopus.Files.UploadSingleResponse)c returns c.Value.
            /// A null c throws NullReferenceException when Value is read.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Files.UploadSingleResponse(UploadSingleResponse m)
            {
                return m.Value;
            }

            /// <summary>
            /// Wraps a plain response. (OutUpload.UploadSingleResponse)resp builds new
            /// UploadSingleResponse(resp), which can then be passed wherever an OutUpload is
            /// expected.
            /// </summary>
            public static explicit operator UploadSingleResponse(Net.Sylerex.Octopus.Files.UploadSingleResponse m)
            {
                return new UploadSingleResponse(m);
            }
        }

        /// <summary>
        /// Failure case wrapping Common.BasicFailure. Each Out union in FileService declares its
        /// own nested FileServiceFailure, so these are separate, unrelated types that only share
        /// the name and the JSON tag.
        /// </summary>
        public sealed class FileServiceFailure : OutUpload
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutUploadVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Gives back the wrapped BasicFailure, so a caller holding this case can reach the
            /// failure details with a cast instead of through Value.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        /// <summary>
        /// Both overloads receive the case object, not a visitor, despite the parameter name. An
        /// implementer reads the result from the case's Value.
        /// </summary>
        public interface IOutUploadVisitor
        {
            void Visit(UploadSingleResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    /// <summary>
    /// Encodes the union as an object with exactly one property, named after the case. A failure f
    /// becomes {"FileServiceFailure": &lt;f&gt;}, and a success s becomes {"UploadSingleResponse":
    /// &lt;s&gt;}.
    /// </summary>
    public class OutUpload_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutUpload>
    {
        public OutUpload_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutUpload al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // The two cases are sealed siblings, so at most one of these type tests can match any
            // value.
            if (al is Net.Sylerex.Octopus.Files.FileService.OutUpload.UploadSingleResponse)
            {
                // These tag strings must equal the case labels in ReadJson character for
                // character. Renaming one side alone makes data written by the other unreadable.
                writer.WritePropertyName("UploadSingleResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpload.UploadSingleResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutUpload.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpload.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutUpload type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutUpload ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutUpload existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // Only the first property decides the case, and any later properties are ignored. An
            // empty object {} makes First throw InvalidOperationException.
            JProperty el = jsonObject.Properties().First();
            // A C# switch on a string compares case-sensitively, so "fileServiceFailure" falls to
            // the default branch.
            switch (el.Name)
            {
                case "UploadSingleResponse":
                    // The payload is read through the same serializer that was passed in, so any
                    // converters it holds for UploadSingleResponse apply to the nested value.
                    var UploadSingleResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.UploadSingleResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpload.UploadSingleResponse(UploadSingleResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpload.FileServiceFailure(FileServiceFailure);
                
                // An unknown tag throws with the tag in the message instead of returning null, so
                // callers never get a null union from a bad tag.
                default: throw new System.Exception("Unknown OutUpload type: " + el.Name);
            }
        }
    }
	


	/// <summary>
	/// Request for several uploads at once. It has the same key as InUpload, "upload", but its
	/// value is a JSON array of FileRevisionUpload objects instead of a single object.
	/// </summary>
	[JsonConverter(typeof(InUploadBatch_JsonNetConverter))]
	public class InUploadBatch
	{
		/// <summary>
		/// Starts with an empty list, so a default-constructed batch writes {"upload":[]} instead
		/// of failing in WriteJson's foreach.
		/// </summary>
		public InUploadBatch()
		{
			this.Upload = new List<Net.Sylerex.Octopus.Files.FileRevisionUpload>();
		}
		/// <summary>
		/// Unlike the parameterless constructor, this stores the argument as given. Passing null
		/// leaves Upload null, and WriteJson's foreach then throws NullReferenceException.
		/// </summary>
		public InUploadBatch(System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileRevisionUpload> upload)
		{
			this.Upload = upload;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InUploadBatch";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InUploadBatch";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		/// <summary>
		/// Read as an array by ReadJson, so list order is the element order in JSON.
		/// </summary>
		public System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileRevisionUpload> Upload { get; set; }
	}
	public class InUploadBatch_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InUploadBatch>
	  {
        public InUploadBatch_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InUploadBatch v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("upload");
	      writer.WriteStartArray();
	      // Elements are serialized in list order, so the order survives a round trip. A null
	      // entry is written as a JSON null and becomes whatever Deserialize returns for a null
	      // token when read back.
	      foreach(var e in v.Upload) {
			serializer.Serialize(writer, (object)e);
	      }

	      writer.WriteEndArray();
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InUploadBatch ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InUploadBatch existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
		  // A new list is always built, and existingValue is ignored, so a deserialized batch
		  // never shares its list with an earlier instance.
		  var upload = new System.Collections.Generic.List<global::Net.Sylerex.Octopus.Files.FileRevisionUpload>();
          // A missing "upload" key gives a null JArray, and the foreach then throws. A value that
          // is not an array makes the cast throw InvalidCastException, while an empty array yields
          // an empty list.
          foreach(var it in (JArray) jsonObject["upload"]) {
            var e = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FileRevisionUpload>(it.CreateReader());
            upload.Add(e);
          }

	      return new Net.Sylerex.Octopus.Files.FileService.InUploadBatch(upload);
	    }
	  }
	
	/// <summary>
	/// Result of a batch upload: either UploadBatchResponse or FileServiceFailure, with its own
	/// visitor interface, closed by the same private-constructor rule as OutUpload.
	/// </summary>
	[JsonConverter(typeof(OutUploadBatch_JsonNetConverter))] 
    public abstract class OutUploadBatch
    {
        public abstract void Visit(IOutUploadBatchVisitor visitor);

        private OutUploadBatch() { }

        /// <summary>
        /// Wraps the Files-namespace UploadBatchResponse, written in full inside this class because
        /// the short name means the nested case.
        /// </summary>
        public sealed class UploadBatchResponse : OutUploadBatch
        {
            public UploadBatchResponse(Net.Sylerex.Octopus.Files.UploadBatchResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.UploadBatchResponse Value { get; private set; }

            public override void Visit(IOutUploadBatchVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.UploadBatchResponse(UploadBatchResponse m)
            {
                return m.Value;
            }

            /// <summary>
            /// (OutUploadBatch.UploadBatchResponse)r wraps r so it can be returned as an
            /// OutUploadBatch.
            /// </summary>
            public static explicit operator UploadBatchResponse(Net.Sylerex.Octopus.Files.UploadBatchResponse m)
            {
                return new UploadBatchResponse(m);
            }
        }

        /// <summary>
        /// A separate type from OutUpload.FileServiceFailure even though it wraps the same
        /// BasicFailure, so a failure from one union cannot be assigned to the other without
        /// rewrapping its Value.
        /// </summary>
        public sealed class FileServiceFailure : OutUploadBatch
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutUploadBatchVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        /// <summary>
        /// Code that handles several operations needs one implementation per union, because each
        /// visitor interface names only its own two cases.
        /// </summary>
        public interface IOutUploadBatchVisitor
        {
            void Visit(UploadBatchResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    /// <summary>
    /// The tags are "UploadBatchResponse" and "FileServiceFailure". A failure written by
    /// OutUpload's converter has identical JSON, so the target type requested from the serializer
    /// alone decides which union it becomes.
    /// </summary>
    public class OutUploadBatch_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutUploadBatch>
    {
        public OutUploadBatch_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutUploadBatch al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.UploadBatchResponse)
            {
                // Adding a third case needs changes in three places: a new branch here, a new case
                // label in ReadJson, and a new overload in IOutUploadBatchVisitor.
                writer.WritePropertyName("UploadBatchResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.UploadBatchResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutUploadBatch type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutUploadBatch ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutUploadBatch existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // Given {"UploadBatchResponse":{...},"FileServiceFailure":{...}}, only the first
            // property is read, so the result is the success case and the failure is dropped.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "UploadBatchResponse":
                    var UploadBatchResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.UploadBatchResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.UploadBatchResponse(UploadBatchResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUploadBatch.FileServiceFailure(FileServiceFailure);
                
                // Reached for any tag other than the two above, including tags from the other
                // unions such as "FileServiceSuccess".
                default: throw new System.Exception("Unknown OutUploadBatch type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Request to update a file, carrying a whole File object under the key "file".
	/// </summary>
	[JsonConverter(typeof(InUpdate_JsonNetConverter))]
	public class InUpdate
	{
		public InUpdate()
		{
		}
		public InUpdate(Net.Sylerex.Octopus.Files.File file)
		{
			// The @ prefix is only an escape; @file and file are the same identifier here.
			this.File = @file;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InUpdate";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InUpdate";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		/// <summary>
		/// Written by the general serializer, so its nested layout follows whatever the serializer
		/// does for File rather than code in this class.
		/// </summary>
		public Net.Sylerex.Octopus.Files.File File { get; set; }
	}
	public class InUpdate_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InUpdate>
	  {
        public InUpdate_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InUpdate v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("file");
		  serializer.Serialize(writer, (object)v.File);
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InUpdate ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // The JObject indexer compares keys case-sensitively. Input keyed by the property name
          // "File" is therefore not found, and the read throws as if the key were missing.
          var file = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.File>(jsonObject["file"].CreateReader());
	      return new Net.Sylerex.Octopus.Files.FileService.InUpdate(file);
	    }
	  }
	
	/// <summary>
	/// Result of an update. The success case carries only a BasicSuccess and not the updated File,
	/// so a caller that needs the new state must fetch it separately.
	/// </summary>
	[JsonConverter(typeof(OutUpdate_JsonNetConverter))] 
    public abstract class OutUpdate
    {
        public abstract void Visit(IOutUpdateVisitor visitor);

        private OutUpdate() { }

        /// <summary>
        /// The name FileServiceSuccess is also used by OutUpdateRevision, OutDelete and
        /// OutDeleteRevision. Each is a separate nested type, and all four share the JSON tag
        /// "FileServiceSuccess".
        /// </summary>
        public sealed class FileServiceSuccess : OutUpdate
        {
            public FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            public override void Visit(IOutUpdateVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Unwraps to the BasicSuccess, letting a visitor that only needs the success payload
            /// skip the Value property.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FileServiceSuccess m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new FileServiceSuccess(m);
            }
        }

        public sealed class FileServiceFailure : OutUpdate
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutUpdateVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        /// <summary>
        /// Visit(FileServiceSuccess) and Visit(FileServiceFailure) are overloads, so each case's
        /// Visit call resolves to the right one by its static type.
        /// </summary>
        public interface IOutUpdateVisitor
        {
            void Visit(FileServiceSuccess visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutUpdate_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutUpdate>
    {
        public OutUpdate_JsonNetConverter() { }

        /// <summary>
        /// Writes {"FileServiceSuccess": &lt;BasicSuccess&gt;} or {"FileServiceFailure":
        /// &lt;BasicFailure&gt;}; both payloads come from the Common namespace.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutUpdate al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceSuccess)
            {
                writer.WritePropertyName("FileServiceSuccess");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceSuccess).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutUpdate type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutUpdate ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // As with the other unions, the first property is the only one consulted, so extra
            // keys added after the tag by another writer are ignored.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileServiceSuccess":
                    var FileServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceSuccess(FileServiceSuccess);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpdate.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutUpdate type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Request carrying a full FileRevision under "revision", written through the serializer as an
	/// object. This differs from the revision-ID requests further down, which write a plain string.
	/// </summary>
	[JsonConverter(typeof(InUpdateRevision_JsonNetConverter))]
	public class InUpdateRevision
	{
		public InUpdateRevision()
		{
		}
		public InUpdateRevision(Net.Sylerex.Octopus.Files.FileRevision revision)
		{
			this.Revision = revision;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InUpdateRevision";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InUpdateRevision";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		/// <summary>
		/// Unlike InGetFileRevisionContent.Revision, which is a FileRevisionID, this holds a whole
		/// FileRevision object.
		/// </summary>
		public Net.Sylerex.Octopus.Files.FileRevision Revision { get; set; }
	}
	public class InUpdateRevision_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InUpdateRevision>
	  {
        public InUpdateRevision_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InUpdateRevision v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("revision");
		  serializer.Serialize(writer, (object)v.Revision);
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InUpdateRevision ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InUpdateRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // A missing "revision" key makes CreateReader throw; JSON null yields a reader over a
          // null token.
          var revision = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FileRevision>(jsonObject["revision"].CreateReader());
	      return new Net.Sylerex.Octopus.Files.FileService.InUpdateRevision(revision);
	    }
	  }
	
	/// <summary>
	/// Result of updating a revision: BasicSuccess or BasicFailure, with the same JSON as
	/// OutUpdate. A payload can be read as either union depending on the type asked for.
	/// </summary>
	[JsonConverter(typeof(OutUpdateRevision_JsonNetConverter))] 
    public abstract class OutUpdateRevision
    {
        public abstract void Visit(IOutUpdateRevisionVisitor visitor);

        private OutUpdateRevision() { }

        public sealed class FileServiceSuccess : OutUpdateRevision
        {
            public FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            public override void Visit(IOutUpdateRevisionVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FileServiceSuccess m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new FileServiceSuccess(m);
            }
        }

        public sealed class FileServiceFailure : OutUpdateRevision
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutUpdateRevisionVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutUpdateRevisionVisitor
        {
            void Visit(FileServiceSuccess visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutUpdateRevision_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision>
    {
        public OutUpdateRevision_JsonNetConverter() { }

        /// <summary>
        /// The branch order does not matter here because the two cases cannot both match one value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceSuccess)
            {
                writer.WritePropertyName("FileServiceSuccess");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceSuccess).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutUpdateRevision type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // Property names are taken exactly as stored, so surrounding whitespace or different
            // casing in a tag leads to the default exception.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileServiceSuccess":
                    var FileServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceSuccess(FileServiceSuccess);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutUpdateRevision.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutUpdateRevision type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Request to delete one file by FileID. Unlike the object-valued requests, the id is written
	/// as a plain JSON string, e.g. {"id":"&lt;id text&gt;"}.
	/// </summary>
	[JsonConverter(typeof(InDelete_JsonNetConverter))]
	public class InDelete
	{
		public InDelete()
		{
		}
		public InDelete(Net.Sylerex.Octopus.Files.FileID id)
		{
			// A default-constructed InDelete keeps Id at its default; WriteJson calls
			// Id.ToString(), so Id must be set before writing.
			this.Id = id;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InDelete";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InDelete";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public Net.Sylerex.Octopus.Files.FileID Id { get; set; }
	}
	public class InDelete_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InDelete>
	  {
        public InDelete_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InDelete v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("id");
		  // The string written here is what ReadJson passes to FileID.From, so FileID's ToString
		  // and From must agree for a round trip to restore the same id.
		  writer.WriteValue(v.Id.ToString());
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InDelete ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // Value<string>() reads the token as a string. A missing key throws, and an explicit
          // JSON null passes null on to FileID.From.
          var id = Net.Sylerex.Octopus.Files.FileID.From(jsonObject["id"].Value<string>());
	      return new Net.Sylerex.Octopus.Files.FileService.InDelete(id);
	    }
	  }
	
	/// <summary>
	/// Result of a file delete: BasicSuccess or BasicFailure, tagged "FileServiceSuccess" or
	/// "FileServiceFailure".
	/// </summary>
	[JsonConverter(typeof(OutDelete_JsonNetConverter))] 
    public abstract class OutDelete
    {
        public abstract void Visit(IOutDeleteVisitor visitor);

        private OutDelete() { }

        /// <summary>
        /// Carries no file data; the success case only signals, through its BasicSuccess, that the
        /// delete went through.
        /// </summary>
        public sealed class FileServiceSuccess : OutDelete
        {
            public FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            public override void Visit(IOutDeleteVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FileServiceSuccess m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new FileServiceSuccess(m);
            }
        }

        public sealed class FileServiceFailure : OutDelete
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutDeleteVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutDeleteVisitor
        {
            void Visit(FileServiceSuccess visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    /// <summary>
    /// Same single-property encoding as the other unions, e.g. a success s is written as
    /// {"FileServiceSuccess": &lt;s&gt;}.
    /// </summary>
    public class OutDelete_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutDelete>
    {
        public OutDelete_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutDelete al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceSuccess)
            {
                writer.WritePropertyName("FileServiceSuccess");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceSuccess).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutDelete type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutDelete ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // JObject keeps properties in the order they appeared in the input, so First returns
            // the property that came first in the source text.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileServiceSuccess":
                    var FileServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceSuccess(FileServiceSuccess);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDelete.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutDelete type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Deletes one revision, identified by FileRevisionID instead of FileID. The JSON layout
	/// {"id":"..."} matches InDelete's, so only the target type decides which ID type is built.
	/// </summary>
	[JsonConverter(typeof(InDeleteRevision_JsonNetConverter))]
	public class InDeleteRevision
	{
		public InDeleteRevision()
		{
		}
		public InDeleteRevision(Net.Sylerex.Octopus.Files.FileRevisionID id)
		{
			this.Id = id;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InDeleteRevision";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InDeleteRevision";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public Net.Sylerex.Octopus.Files.FileRevisionID Id { get; set; }
	}
	public class InDeleteRevision_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InDeleteRevision>
	  {
        public InDeleteRevision_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InDeleteRevision v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("id");
		  // Written with ToString and read with FileRevisionID.From, the same string round trip
		  // InDelete uses for FileID.
		  writer.WriteValue(v.Id.ToString());
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InDeleteRevision ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InDeleteRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // If the id string is absent the method throws before any InDeleteRevision is built, so
          // there is never a partly filled result.
          var id = Net.Sylerex.Octopus.Files.FileRevisionID.From(jsonObject["id"].Value<string>());
	      return new Net.Sylerex.Octopus.Files.FileService.InDeleteRevision(id);
	    }
	  }
	
	/// <summary>
	/// Result of a revision delete: BasicSuccess or BasicFailure, carrying no revision data.
	/// </summary>
	[JsonConverter(typeof(OutDeleteRevision_JsonNetConverter))] 
    public abstract class OutDeleteRevision
    {
        public abstract void Visit(IOutDeleteRevisionVisitor visitor);

        private OutDeleteRevision() { }

        public sealed class FileServiceSuccess : OutDeleteRevision
        {
            public FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            public override void Visit(IOutDeleteRevisionVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FileServiceSuccess m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new FileServiceSuccess(m);
            }
        }

        public sealed class FileServiceFailure : OutDeleteRevision
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutDeleteRevisionVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutDeleteRevisionVisitor
        {
            void Visit(FileServiceSuccess visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutDeleteRevision_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision>
    {
        public OutDeleteRevision_JsonNetConverter() { }

        /// <summary>
        /// The written JSON is identical to OutDelete's for the same payload, so logs or stored
        /// responses alone cannot tell the two operations apart.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceSuccess)
            {
                writer.WritePropertyName("FileServiceSuccess");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceSuccess).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutDeleteRevision type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileServiceSuccess":
                    var FileServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceSuccess(FileServiceSuccess);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDeleteRevision.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutDeleteRevision type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Query for a list of files. It filters by tags and a name filter, sets a sort order, chooses
	/// which features to include, and pages with an Iterator. The three lists are always written,
	/// while NameFilter and Iterator are written only when set.
	/// </summary>
	[JsonConverter(typeof(InGetFiles_JsonNetConverter))]
	public class InGetFiles
	{
		/// <summary>
		/// Fills the three lists with empty lists and leaves NameFilter and Iterator null.
		/// WriteJson turns this into {"tags":[],"sortBy":[],"features":[]}.
		/// </summary>
		public InGetFiles()
		{
			this.Tags = new System.Collections.Generic.List<Net.Sylerex.Octopus.Common.Tag>();
			this.SortBy = new System.Collections.Generic.List<Net.Sylerex.Octopus.Files.SortFeature>();
			this.Features = new System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature>();
		}
		/// <summary>
		/// Stores each argument as given. A null list here makes WriteJson throw in its foreach,
		/// because only NameFilter and Iterator are checked for null before writing.
		/// </summary>
		public InGetFiles(System.Collections.Generic.List<Net.Sylerex.Octopus.Common.Tag> tags, System.Collections.Generic.List<Net.Sylerex.Octopus.Files.SortFeature> sortBy, string nameFilter, System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature> features, Net.Sylerex.Octopus.Common.Iterator iterator)
		{
			this.Tags = tags;
			this.SortBy = sortBy;
			this.NameFilter = nameFilter;
			this.Features = features;
			this.Iterator = iterator;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InGetFiles";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InGetFiles";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public System.Collections.Generic.List<Net.Sylerex.Octopus.Common.Tag> Tags { get; set; }
		
		/// <summary>
		/// Serialized element by element through the serializer, so the list order is kept on the
		/// wire.
		/// </summary>
		public System.Collections.Generic.List<Net.Sylerex.Octopus.Files.SortFeature> SortBy { get; set; }
		
		public string NameFilter { get; set; }
		
		/// <summary>
		/// Unlike Tags and SortBy, the elements are written as strings; see the features loop in
		/// WriteJson.
		/// </summary>
		public System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature> Features { get; set; }
		
		//Null to start iteration
		public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }
	}
	public class InGetFiles_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InGetFiles>
	  {
        public InGetFiles_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InGetFiles v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("tags");
	      writer.WriteStartArray();
	      // Tags go through the serializer one by one, so each Tag's JSON shape comes from the
	      // serializer's contract for that type.
	      foreach(var e in v.Tags) {
			serializer.Serialize(writer, (object)e);
	      }

	      writer.WriteEndArray();

          writer.WritePropertyName("sortBy");
	      writer.WriteStartArray();
	      foreach(var e in v.SortBy) {
			serializer.Serialize(writer, (object)e);
	      }

	      writer.WriteEndArray();

          // A null NameFilter omits the key entirely. ReadJson treats a missing key and a JSON
          // null the same way, so both read back as null.
          if (v.NameFilter != null) {
            writer.WritePropertyName("nameFilter");
            writer.WriteValue(v.NameFilter);
          }
          writer.WritePropertyName("features");
	      writer.WriteStartArray();
	      foreach(var e in v.Features) {
			// Features are written with ToString instead of through the serializer and read back
			// with FileFeatureHelpers.From. The string form is therefore the wire contract for
			// this list, and any serializer converter for FileFeature is bypassed.
			writer.WriteValue(e.ToString());
	      }

	      writer.WriteEndArray();

          // Leaving out a null iterator keeps the key absent; ReadJson maps both absence and JSON
          // null back to a null Iterator.
          if (v.Iterator != null) {
            writer.WritePropertyName("iterator");
            serializer.Serialize(writer, (object)v.Iterator);
          }
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InGetFiles ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InGetFiles existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
		  var tags = new System.Collections.Generic.List<global::Net.Sylerex.Octopus.Common.Tag>();
          // tags, sortBy and features are required keys: a missing one gives a null JArray and the
          // foreach throws. Because the JObject is fully loaded first, their order in the input is
          // free.
          foreach(var it in (JArray) jsonObject["tags"]) {
            var e = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.Tag>(it.CreateReader());
            tags.Add(e);
          }

		  var sortBy = new System.Collections.Generic.List<global::Net.Sylerex.Octopus.Files.SortFeature>();
          foreach(var it in (JArray) jsonObject["sortBy"]) {
            var e = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.SortFeature>(it.CreateReader());
            sortBy.Add(e);
          }

          // Worked example: {"tags":[],"sortBy":[],"features":[],"nameFilter":null} and the same
          // object without nameFilter both give nameFilter == null, while "nameFilter":"report"
          // gives "report".
          var nameFilter = jsonObject["nameFilter"] == null || jsonObject["nameFilter"].Type == JTokenType.Null ? null : jsonObject["nameFilter"].Value<string>();
          var features = new System.Collections.Generic.List<global::Net.Sylerex.Octopus.Files.FileFeature>();
          foreach(var it in (JArray) jsonObject["features"]) {
            // Each element is read as a string token and turned into a FileFeature by
            // FileFeatureHelpers.From. This mirrors the ToString used on the write side.
            var e = global::Net.Sylerex.Octopus.Files.FileFeatureHelpers.From(it.Value<string>());
            features.Add(e);
          }

          // The null-or-JSON-null test guards the Deserialize call, so a request without an
          // iterator reads back with Iterator null, as WriteJson left it.
          var iterator = jsonObject["iterator"] == null || jsonObject["iterator"].Type == JTokenType.Null ? null : serializer.Deserialize<global::Net.Sylerex.Octopus.Common.Iterator>(jsonObject["iterator"].CreateReader());
	      // Argument order must match the five-parameter constructor: tags, sortBy, nameFilter,
	      // features, iterator.
	      return new Net.Sylerex.Octopus.Files.FileService.InGetFiles(tags, sortBy, nameFilter, features, iterator);
	    }
	  }
	
	/// <summary>
	/// Result of a file listing: either FilesResponse, wrapping the Files-namespace response, or a
	/// BasicFailure.
	/// </summary>
	[JsonConverter(typeof(OutGetFiles_JsonNetConverter))] 
    public abstract class OutGetFiles
    {
        public abstract void Visit(IOutGetFilesVisitor visitor);

        private OutGetFiles() { }

        /// <summary>
        /// The nested name FilesResponse hides the Files-namespace type inside this class, so the
        /// wrapped type is spelled with its full namespace.
        /// </summary>
        public sealed class FilesResponse : OutGetFiles
        {
            public FilesResponse(Net.Sylerex.Octopus.Files.FilesResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.FilesResponse Value { get; private set; }

            public override void Visit(IOutGetFilesVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.FilesResponse(FilesResponse m)
            {
                return m.Value;
            }

            public static explicit operator FilesResponse(Net.Sylerex.Octopus.Files.FilesResponse m)
            {
                return new FilesResponse(m);
            }
        }

        public sealed class FileServiceFailure : OutGetFiles
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutGetFilesVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutGetFilesVisitor
        {
            void Visit(FilesResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutGetFiles_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutGetFiles>
    {
        public OutGetFiles_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutGetFiles al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FilesResponse)
            {
                // Tag "FilesResponse", with a plural name, differs from OutGetFile's
                // "FileResponse", so the two unions do not accept each other's success payloads.
                writer.WritePropertyName("FilesResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FilesResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutGetFiles type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutGetFiles ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutGetFiles existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // The tag is the first property's name; its value, not the whole object, is handed to
            // the serializer below.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FilesResponse":
                    var FilesResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FilesResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FilesResponse(FilesResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFiles.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutGetFiles type: " + el.Name);
            }
        }
    }
	


	/// <summary>
	/// Fetches one file by FileID and lists which features to include. The id is written as a
	/// string and features as a string array, neither through the serializer.
	/// </summary>
	[JsonConverter(typeof(InGetFile_JsonNetConverter))]
	public class InGetFile
	{
		/// <summary>
		/// Features starts empty but Id is left unset. WriteJson calls Id.ToString(), so Id has to
		/// be assigned before writing.
		/// </summary>
		public InGetFile()
		{
			this.Features = new System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature>();
		}
		/// <summary>
		/// The features list is stored as given; a null list makes WriteJson throw in its foreach.
		/// </summary>
		public InGetFile(Net.Sylerex.Octopus.Files.FileID id, System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature> features)
		{
			this.Id = id;
			this.Features = features;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InGetFile";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InGetFile";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public Net.Sylerex.Octopus.Files.FileID Id { get; set; }
		
		public System.Collections.Generic.List<Net.Sylerex.Octopus.Files.FileFeature> Features { get; set; }
	}
	public class InGetFile_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InGetFile>
	  {
        public InGetFile_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InGetFile v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("id");
		  // The id is written first and the features array after it; ReadJson finds both by name,
		  // so this order is not required of input.
		  writer.WriteValue(v.Id.ToString());

          writer.WritePropertyName("features");
	      writer.WriteStartArray();
	      foreach(var e in v.Features) {
			writer.WriteValue(e.ToString());
	      }

	      writer.WriteEndArray();
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InGetFile ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InGetFile existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // id is read first. If it is missing, the method throws before the features key is
          // looked at.
          var id = Net.Sylerex.Octopus.Files.FileID.From(jsonObject["id"].Value<string>());
          var features = new System.Collections.Generic.List<global::Net.Sylerex.Octopus.Files.FileFeature>();
          // A missing "features" key throws here even when id is present, so both keys must exist
          // in input.
          foreach(var it in (JArray) jsonObject["features"]) {
            var e = global::Net.Sylerex.Octopus.Files.FileFeatureHelpers.From(it.Value<string>());
            features.Add(e);
          }

	      return new Net.Sylerex.Octopus.Files.FileService.InGetFile(id, features);
	    }
	  }
	
	/// <summary>
	/// Result of fetching one file: either FileResponse or a BasicFailure.
	/// </summary>
	[JsonConverter(typeof(OutGetFile_JsonNetConverter))] 
    public abstract class OutGetFile
    {
        public abstract void Visit(IOutGetFileVisitor visitor);

        private OutGetFile() { }

        public sealed class FileResponse : OutGetFile
        {
            public FileResponse(Net.Sylerex.Octopus.Files.FileResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.FileResponse Value { get; private set; }

            public override void Visit(IOutGetFileVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.FileResponse(FileResponse m)
            {
                return m.Value;
            }

            public static explicit operator FileResponse(Net.Sylerex.Octopus.Files.FileResponse m)
            {
                return new FileResponse(m);
            }
        }

        public sealed class FileServiceFailure : OutGetFile
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutGetFileVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutGetFileVisitor
        {
            void Visit(FileResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutGetFile_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutGetFile>
    {
        public OutGetFile_JsonNetConverter() { }

        /// <summary>
        /// Writes {"FileResponse": &lt;r&gt;} for success; the FileServiceFailure branch writes the
        /// same shape as every other union's failure case.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutGetFile al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileResponse)
            {
                writer.WritePropertyName("FileResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutGetFile type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutGetFile ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutGetFile existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // A payload tagged "FilesResponse" from OutGetFiles is not a case here and reaches the
            // default branch.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileResponse":
                    var FileResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FileResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileResponse(FileResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFile.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutGetFile type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Asks for one revision together with its content, identified by a FileRevisionID written as a
	/// string under "revision".
	/// </summary>
	[JsonConverter(typeof(InGetFileRevisionContent_JsonNetConverter))]
	public class InGetFileRevisionContent
	{
		public InGetFileRevisionContent()
		{
		}
		public InGetFileRevisionContent(Net.Sylerex.Octopus.Files.FileRevisionID revision)
		{
			this.Revision = revision;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InGetFileRevisionContent";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InGetFileRevisionContent";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public Net.Sylerex.Octopus.Files.FileRevisionID Revision { get; set; }
	}
	public class InGetFileRevisionContent_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InGetFileRevisionContent>
	  {
        public InGetFileRevisionContent_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InGetFileRevisionContent v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("revision");
		  // The same string round trip as the other ID fields: ToString here and
		  // FileRevisionID.From in ReadJson.
		  writer.WriteValue(v.Revision.ToString());
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InGetFileRevisionContent ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InGetFileRevisionContent existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // Value<string>() on a missing key throws, so "revision" is required. A JSON null passes
          // null to FileRevisionID.From.
          var revision = Net.Sylerex.Octopus.Files.FileRevisionID.From(jsonObject["revision"].Value<string>());
	      return new Net.Sylerex.Octopus.Files.FileService.InGetFileRevisionContent(revision);
	    }
	  }
	
	/// <summary>
	/// Result of fetching revision content: FileRevisionWithContentResponse or BasicFailure.
	/// </summary>
	[JsonConverter(typeof(OutGetFileRevisionContent_JsonNetConverter))] 
    public abstract class OutGetFileRevisionContent
    {
        public abstract void Visit(IOutGetFileRevisionContentVisitor visitor);

        private OutGetFileRevisionContent() { }

        /// <summary>
        /// The case and the wrapped Files-namespace type share the name
        /// FileRevisionWithContentResponse, so the wrapped type is always written in full.
        /// </summary>
        public sealed class FileRevisionWithContentResponse : OutGetFileRevisionContent
        {
            public FileRevisionWithContentResponse(Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse Value { get; private set; }

            public override void Visit(IOutGetFileRevisionContentVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse(FileRevisionWithContentResponse m)
            {
                return m.Value;
            }

            public static explicit operator FileRevisionWithContentResponse(Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse m)
            {
                return new FileRevisionWithContentResponse(m);
            }
        }

        public sealed class FileServiceFailure : OutGetFileRevisionContent
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutGetFileRevisionContentVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutGetFileRevisionContentVisitor
        {
            void Visit(FileRevisionWithContentResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutGetFileRevisionContent_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent>
    {
        public OutGetFileRevisionContent_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileRevisionWithContentResponse)
            {
                // The tag is the full case name "FileRevisionWithContentResponse" and must match
                // ReadJson's label exactly.
                writer.WritePropertyName("FileRevisionWithContentResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileRevisionWithContentResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutGetFileRevisionContent type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "FileRevisionWithContentResponse":
                    var FileRevisionWithContentResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.FileRevisionWithContentResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileRevisionWithContentResponse(FileRevisionWithContentResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetFileRevisionContent.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutGetFileRevisionContent type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Requests the download of one revision, with a Preview flag sent next to the revision ID.
	/// </summary>
	[JsonConverter(typeof(InDownload_JsonNetConverter))]
	public class InDownload
	{
		/// <summary>
		/// Preview defaults to false and is always written, so an unset flag still appears as
		/// "preview":false.
		/// </summary>
		public InDownload()
		{
		}
		public InDownload(Net.Sylerex.Octopus.Files.FileRevisionID revision, bool preview)
		{
			this.Revision = revision;
			this.Preview = preview;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InDownload";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InDownload";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		public Net.Sylerex.Octopus.Files.FileRevisionID Revision { get; set; }
		
		/// <summary>
		/// A bool can never be null, so WriteJson writes the key without a null check, unlike the
		/// reference-typed optional fields elsewhere.
		/// </summary>
		public bool Preview { get; set; }
	}
	public class InDownload_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InDownload>
	  {
        public InDownload_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InDownload v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("revision");
		  writer.WriteValue(v.Revision.ToString());

          writer.WritePropertyName("preview");
		  // WriteValue(bool) writes a JSON true or false literal, not a string.
		  writer.WriteValue(v.Preview);
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InDownload ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InDownload existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          var revision = Net.Sylerex.Octopus.Files.FileRevisionID.From(jsonObject["revision"].Value<string>());
          // Value<bool>() needs the key to be present, so a missing "preview" throws instead of
          // defaulting to false.
          var preview = jsonObject["preview"].Value<bool>();
	      return new Net.Sylerex.Octopus.Files.FileService.InDownload(revision, preview);
	    }
	  }
	
	/// <summary>
	/// Result of a download request: DownloadSingleResponse or BasicFailure.
	/// </summary>
	[JsonConverter(typeof(OutDownload_JsonNetConverter))] 
    public abstract class OutDownload
    {
        public abstract void Visit(IOutDownloadVisitor visitor);

        private OutDownload() { }

        /// <summary>
        /// Wraps the Files-namespace DownloadSingleResponse; inside this class the short name means
        /// the nested case.
        /// </summary>
        public sealed class DownloadSingleResponse : OutDownload
        {
            public DownloadSingleResponse(Net.Sylerex.Octopus.Files.DownloadSingleResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.DownloadSingleResponse Value { get; private set; }

            public override void Visit(IOutDownloadVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.DownloadSingleResponse(DownloadSingleResponse m)
            {
                return m.Value;
            }

            public static explicit operator DownloadSingleResponse(Net.Sylerex.Octopus.Files.DownloadSingleResponse m)
            {
                return new DownloadSingleResponse(m);
            }
        }

        public sealed class FileServiceFailure : OutDownload
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutDownloadVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutDownloadVisitor
        {
            void Visit(DownloadSingleResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutDownload_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutDownload>
    {
        public OutDownload_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutDownload al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutDownload.DownloadSingleResponse)
            {
                // Tag "DownloadSingleResponse", which matches the case label in ReadJson below.
                writer.WritePropertyName("DownloadSingleResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDownload.DownloadSingleResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutDownload.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutDownload.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutDownload type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutDownload ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutDownload existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            JProperty el = jsonObject.Properties().First();
            // A tag such as "UploadSingleResponse" from another union is not accepted here and
            // falls to the default branch.
            switch (el.Name)
            {
                case "DownloadSingleResponse":
                    var DownloadSingleResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.DownloadSingleResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDownload.DownloadSingleResponse(DownloadSingleResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutDownload.FileServiceFailure(FileServiceFailure);
                
                default: throw new System.Exception("Unknown OutDownload type: " + el.Name);
            }
        }
    }
	

	/// <summary>
	/// Looks up tags matching a hint string, paged through Iterator.
	/// </summary>
	[JsonConverter(typeof(InGetTags_JsonNetConverter))]
	public class InGetTags
	{
		public InGetTags()
		{
		}
		/// <summary>
		/// Both arguments may be null. A null hint is written as a JSON null, and a null iterator
		/// is left out of the output.
		/// </summary>
		public InGetTags(string hint, Net.Sylerex.Octopus.Common.Iterator iterator)
		{
			this.Hint = hint;
			this.Iterator = iterator;
		}
		
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileService";
		public static readonly string RTTI_CLASSNAME = "InGetTags";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileService.InGetTags";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
		/// <summary>
		/// Unlike InGetFiles.NameFilter, this is always written, even when null.
		/// </summary>
		public string Hint { get; set; }
		
		//to start, pass null
		public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }
	}
	public class InGetTags_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.InGetTags>
	  {
        public InGetTags_JsonNetConverter() { }

	    public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.InGetTags v, JsonSerializer serializer)
	    {
	      writer.WriteStartObject();
          writer.WritePropertyName("hint");
		  // hint is written even when null, as a JSON null, because ReadJson requires the key.
		  // With Hint null and no iterator the output is {"hint":null}.
		  writer.WriteValue(v.Hint);

          // Only the iterator is optional on the wire; leaving it out when null matches the
          // missing-or-null test in ReadJson.
          if (v.Iterator != null) {
            writer.WritePropertyName("iterator");
            serializer.Serialize(writer, (object)v.Iterator);
          }
	      writer.WriteEndObject();
	    }

	    public override Net.Sylerex.Octopus.Files.FileService.InGetTags ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.InGetTags existingValue, bool hasExistingValue, JsonSerializer serializer)
	    {
	      JObject jsonObject = JObject.Load(reader);
          // There is no missing-key check here, unlike for nameFilter in InGetFiles. An absent
          // "hint" throws, while "hint":null reads back as null.
          var hint = jsonObject["hint"].Value<string>();
          // Absent or null iterator keys both give a null Iterator; any other value is
          // deserialized through the serializer.
          var iterator = jsonObject["iterator"] == null || jsonObject["iterator"].Type == JTokenType.Null ? null : serializer.Deserialize<global::Net.Sylerex.Octopus.Common.Iterator>(jsonObject["iterator"].CreateReader());
	      return new Net.Sylerex.Octopus.Files.FileService.InGetTags(hint, iterator);
	    }
	  }
	
	/// <summary>
	/// Result of a tag lookup: TagsResponse, wrapping the Files-namespace type, or a BasicFailure.
	/// </summary>
	[JsonConverter(typeof(OutGetTags_JsonNetConverter))] 
    public abstract class OutGetTags
    {
        public abstract void Visit(IOutGetTagsVisitor visitor);

        private OutGetTags() { }

        /// <summary>
        /// The short name TagsResponse means this nested case inside the class, so the wrapped
        /// Files type is written in full.
        /// </summary>
        public sealed class TagsResponse : OutGetTags
        {
            public TagsResponse(Net.Sylerex.Octopus.Files.TagsResponse value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Files.TagsResponse Value { get; private set; }

            public override void Visit(IOutGetTagsVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Files.TagsResponse(TagsResponse m)
            {
                return m.Value;
            }

            public static explicit operator TagsResponse(Net.Sylerex.Octopus.Files.TagsResponse m)
            {
                return new TagsResponse(m);
            }
        }

        public sealed class FileServiceFailure : OutGetTags
        {
            public FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            public override void Visit(IOutGetTagsVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FileServiceFailure m)
            {
                return m.Value;
            }

            public static explicit operator FileServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new FileServiceFailure(m);
            }
        }

        public interface IOutGetTagsVisitor
        {
            void Visit(TagsResponse visitor);
            void Visit(FileServiceFailure visitor);
        }
    }
    public class OutGetTags_JsonNetConverter : JsonNetConverter<Net.Sylerex.Octopus.Files.FileService.OutGetTags>
    {
        public OutGetTags_JsonNetConverter() { }

        public override void WriteJson(JsonWriter writer, Net.Sylerex.Octopus.Files.FileService.OutGetTags al, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            if (al is Net.Sylerex.Octopus.Files.FileService.OutGetTags.TagsResponse)
            {
                // Tag "TagsResponse", which matches the case label in ReadJson below.
                writer.WritePropertyName("TagsResponse");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetTags.TagsResponse).Value;
                serializer.Serialize(writer, (object)v);
            }
            else if (al is Net.Sylerex.Octopus.Files.FileService.OutGetTags.FileServiceFailure)
            {
                writer.WritePropertyName("FileServiceFailure");
                var v = (al as Net.Sylerex.Octopus.Files.FileService.OutGetTags.FileServiceFailure).Value;
                serializer.Serialize(writer, (object)v);
            }
            else throw new System.Exception("Unknown OutGetTags type: " + al);

            writer.WriteEndObject();
        }

        public override Net.Sylerex.Octopus.Files.FileService.OutGetTags ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Octopus.Files.FileService.OutGetTags existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // An object whose first key is an unrelated property, such as
            // {"meta":1,"TagsResponse":{...}}, throws at the default branch even though a valid
            // tag follows.
            JProperty el = jsonObject.Properties().First();
            switch (el.Name)
            {
                case "TagsResponse":
                    var TagsResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Files.TagsResponse>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetTags.TagsResponse(TagsResponse);
                
                case "FileServiceFailure":
                    var FileServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(el.Value.CreateReader());
                    return new Net.Sylerex.Octopus.Files.FileService.OutGetTags.FileServiceFailure(FileServiceFailure);
                
                // Throws with the unknown tag in the message, as the other unions' converters do.
                default: throw new System.Exception("Unknown OutGetTags type: " + el.Name);
            }
        }
    }
	
}
}
