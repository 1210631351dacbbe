/*
 * Defines JSON-serializable data types: an AdHawk report request, report and validation results, a
 * union of Digger job kinds, the Digger jobs configuration, and file-processing jobs. Each class
 * with RTTI names returns them through GetPackageName, GetClassName and GetFullClassName. Each
 * *Struct class also keeps a static map from full class name to constructor, which its static
 * constructor fills by scanning the executing assembly with reflection. The ReportResult,
 * ValidationResult and ProcessS3Files converters write a one-property wrapper object keyed by the
 * runtime full class name, then read it back by looking the name up in the matching Struct
 * registry and populating a new instance. Converters for the concrete classes write flat objects
 * with fixed camelCase keys and rebuild instances through their constructors, so the write and
 * read halves must use the same key names. DiggerJob is a closed two-case union, serialized as an
 * object whose single property names the case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
// Do not change the generated file. It will automatically be reformatted upon recompiling your IRT file.

namespace Net.Sylerex.Adhawk.Creds
{
    // AdHawk API Credentials
    
    [JsonConverter(typeof(ReportRequestStruct_JsonNetConverter))]
    public class ReportRequestStruct : global::Net.Sylerex.Adhawk.Creds.ReportRequest , IRT.IRTTI
    {
        /// <summary>
        /// The full class name is the package, a ".", then the class name, and it is the key under
        /// which the static constructor registers this type in __ctors.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.creds.ReportRequest";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.creds.ReportRequest.Struct";
        /// <summary>
        /// Maps full class names to constructors. Being static, one map serves the whole process;
        /// the static constructor fills it once, and afterwards only Register and Unregister change
        /// it.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors;

        public ReportRequestStruct()
        {
        }

        /// <summary>
        /// Stores the three values exactly as given, with no check that startDate comes before
        /// endDate; a null auth is kept as null.
        /// </summary>
        public ReportRequestStruct(DateTime startDate, DateTime endDate, Credentials auth)
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.Auth = auth;
        }

        /// <summary>
        /// Runs once, before the type is first used, so every CreateInstance call sees the scanned
        /// entries. It registers every non-interface type in the executing assembly that is
        /// assignable to ReportRequest and has a public RTTI_FULLCLASSNAME field, this class
        /// included, keyed by that field's value. Types in other assemblies are found only if
        /// registered by hand.
        /// </summary>
        static ReportRequestStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var type = typeof(ReportRequest);

            var asms = new System.Reflection.Assembly[] {
                System.Reflection.Assembly.GetExecutingAssembly(),
            };

            foreach (var asm in asms) {
                Type[] ts = null;
                // GetTypes throws when some types of the assembly cannot be loaded; the catch then
                // skips the whole assembly. With only the executing assembly listed, the map stays
                // empty and every CreateInstance throws.
                try {
                    ts = asm.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in ts) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        // GetField without binding flags finds public fields only. The RTTI fields
                        // are static, so GetValue(null) reads them without an instance.
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null)
                        {
                            Register((string)fi.GetValue(null), () => {
                                // Each foreach iteration captures its own tp, so each lambda
                                // builds its own type. Activator.CreateInstance needs a public
                                // parameterless constructor on that type.
                                return Activator.CreateInstance(tp);
                            });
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

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Credentials Auth { get; set; }

        /// <summary>
        /// Builds a new ReportRequestStruct and assigns the three properties from this one. Later
        /// assignments to either object's properties do not affect the other.
        /// </summary>
        public ReportRequest ToReportRequest() {
            return new ReportRequestStruct() {
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                Auth = this.Auth,
            };
        }

        /// <summary>
        /// Overwrites all three properties from any ReportRequest implementation; a null value
        /// throws NullReferenceException on the first read.
        /// </summary>
        public void LoadReportRequest(ReportRequest value) {
            this.StartDate = value.StartDate;
            this.EndDate = value.EndDate;
            this.Auth = value.Auth;
        }

        /// <summary>
        /// Uses indexer assignment, so registering an id a second time replaces the first entry
        /// instead of throwing. This is how a caller overrides a type the scan found.
        /// </summary>
        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }

        /// <summary>
        /// Dictionary.Remove returns false for an id that is not present, so removing an unknown
        /// name does nothing.
        /// </summary>
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Looks up the id and calls its constructor, giving a fresh object on every call. An
        /// unknown id, such as "net.sylerex.adhawk.creds.ReportRequest.Other", throws an exception
        /// whose message names both the id and ReportRequest. A null id throws
        /// ArgumentNullException from the dictionary.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface ReportRequest.");
            }
            return ctor();
        }
    }

    public class ReportRequestStruct_JsonNetConverter : JsonNetConverter<ReportRequestStruct>
    {
        /// <summary>
        /// Writes {"startDate": ..., "endDate": ..., "auth": ...}. The dates use yyyy-MM-dd, so the
        /// time of day is not written. Auth goes back through the serializer, so Credentials is
        /// written by its own contract or converter.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ReportRequestStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("startDate");
            writer.WriteValue(v.StartDate.ToString("yyyy-MM-dd"));
            writer.WritePropertyName("endDate");
            writer.WriteValue(v.EndDate.ToString("yyyy-MM-dd"));
            writer.WritePropertyName("auth");
            serializer.Serialize(writer, v.Auth);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Loads the whole object into a JObject first, so key order in the input does not matter.
        /// DateTime.Parse on a yyyy-MM-dd string gives midnight of that day with an unspecified
        /// kind, so a round trip loses any time of day. If a key is missing, the indexer returns
        /// null and the read throws.
        /// </summary>
        public override ReportRequestStruct ReadJson(JsonReader reader, Type objectType, ReportRequestStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            // Deserializes auth through a reader over only that sub-token, so the serializer's
            // settings and converters apply to Credentials.
            var auth = serializer.Deserialize<Credentials>(obj["auth"].CreateReader());
            return new ReportRequestStruct (DateTime.Parse(obj["startDate"].Value<string>()), DateTime.Parse(obj["endDate"].Value<string>()), auth);
        }
    }
    
    public class ReportResult_JsonNetConverter : JsonNetConverter<ReportResult>
    {
        /// <summary>
        /// The name written must be a key in ReportResultStruct's registry, or ReadJson cannot
        /// rebuild the value. The inner Serialize call resolves the value's runtime type, so a
        /// ReportResultStruct body is written by ReportResultStruct_JsonNetConverter through its
        /// attribute.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ReportResult value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // This writes a wrapper object whose single property is the runtime class's full name,
            // holding that class's own JSON. For example:
            // {"net.sylerex.adhawk.creds.ReportResult.Struct": {"error": null, "success": true,
            // "content": "..."}}.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads only the first property of the wrapper and ignores any others; an empty object
        /// makes First throw InvalidOperationException. Calling ReportResultStruct.CreateInstance
        /// triggers that class's static constructor, so the registry is scanned before the lookup.
        /// </summary>
        public override ReportResult ReadJson(JsonReader reader, Type objectType, ReportResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var prop = obj.Properties().First();
            var r = ReportResultStruct.CreateInstance(prop.Name);
            // Populate fills the new instance from the inner object. Keys such as "error" reach
            // the Error property through Json.NET's case-insensitive name matching.
            serializer.Populate(prop.Value.CreateReader(), r);
            // The cast holds for every type the scan registered, because the scan keeps only types
            // assignable to ReportResult. A constructor added through Register that returns some
            // other type fails here with InvalidCastException.
            return (ReportResult)r;
        }
    }
    
    /// <summary>
    /// Holds the error, success flag and content of one report call. The attribute makes the
    /// serializer use the flat converter below for this runtime type, including inside the
    /// ReportResult wrapper.
    /// </summary>
    [JsonConverter(typeof(ReportResultStruct_JsonNetConverter))]
    public class ReportResultStruct : global::Net.Sylerex.Adhawk.Creds.ReportResult , IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.creds.ReportResult";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.creds.ReportResult.Struct";
        /// <summary>
        /// This registry belongs to this class alone, separate from ReportRequestStruct's, and is
        /// keyed by full class names of types assignable to ReportResult.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors;

        public ReportResultStruct()
        {
        }

        public ReportResultStruct(string error, bool success, string content)
        {
            this.Error = error;
            this.Success = success;
            this.Content = content;
        }

        /// <summary>
        /// Performs the same assembly scan as ReportRequestStruct's static constructor, but for
        /// ReportResult. It first runs at the latest when ReportResult_JsonNetConverter.ReadJson
        /// first calls CreateInstance.
        /// </summary>
        static ReportResultStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var type = typeof(ReportResult);

            var asms = new System.Reflection.Assembly[] {
                System.Reflection.Assembly.GetExecutingAssembly(),
            };

            foreach (var asm in asms) {
                Type[] ts = null;
                try {
                    ts = asm.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in ts) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null)
                        {
                            Register((string)fi.GetValue(null), () => {
                                return Activator.CreateInstance(tp);
                            });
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

        public string Error { get; set; }
        public bool Success { get; set; }
        public string Content { get; set; }

        /// <summary>
        /// Returns a new ReportResultStruct with Error, Success and Content assigned from this
        /// instance.
        /// </summary>
        public ReportResult ToReportResult() {
            return new ReportResultStruct() {
                Error = this.Error,
                Success = this.Success,
                Content = this.Content,
            };
        }

        /// <summary>
        /// Copies the three values from any ReportResult implementation; a null value throws
        /// NullReferenceException.
        /// </summary>
        public void LoadReportResult(ReportResult value) {
            this.Error = value.Error;
            this.Success = value.Success;
            this.Content = value.Content;
        }

        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Builds a new instance for a registered id; an unknown id throws an exception whose
        /// message names ReportResult.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface ReportResult.");
            }
            return ctor();
        }
    }

    public class ReportResultStruct_JsonNetConverter : JsonNetConverter<ReportResultStruct>
    {
        /// <summary>
        /// Writes {"error": ..., "success": ..., "content": ...}; a null Error or Content is
        /// written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ReportResultStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("error");
            writer.WriteValue(v.Error);
            writer.WritePropertyName("success");
            writer.WriteValue(v.Success);
            writer.WritePropertyName("content");
            writer.WriteValue(v.Content);
            writer.WriteEndObject();
        }

        /// <summary>
        /// All three keys must be present, because a missing key gives a null token and the call on
        /// it throws. A JSON null for error or content reads back as null.
        /// </summary>
        public override ReportResultStruct ReadJson(JsonReader reader, Type objectType, ReportResultStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            return new ReportResultStruct ((string)obj["error"].Value<string>(), (bool)obj["success"].Value<bool>(), (string)obj["content"].Value<string>());
        }
    }
    
    /// <summary>
    /// Uses the same wrapper shape as ReportResult_JsonNetConverter, e.g.
    /// {"net.sylerex.adhawk.creds.ValidationResult.Struct": {"error": ..., "success": ...}}. It
    /// reads back through ValidationResultStruct's registry.
    /// </summary>
    public class ValidationResult_JsonNetConverter : JsonNetConverter<ValidationResult>
    {
        public override void WriteJson(JsonWriter writer, ValidationResult value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads only the first property. An empty wrapper throws from First, and an unregistered
        /// name throws from CreateInstance before Populate runs.
        /// </summary>
        public override ValidationResult ReadJson(JsonReader reader, Type objectType, ValidationResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var prop = obj.Properties().First();
            var r = ValidationResultStruct.CreateInstance(prop.Name);
            serializer.Populate(prop.Value.CreateReader(), r);
            return (ValidationResult)r;
        }
    }
    
    /// <summary>
    /// A two-field result with no content, otherwise built the same way as ReportResultStruct.
    /// </summary>
    [JsonConverter(typeof(ValidationResultStruct_JsonNetConverter))]
    public class ValidationResultStruct : global::Net.Sylerex.Adhawk.Creds.ValidationResult , IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.creds.ValidationResult";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.creds.ValidationResult.Struct";
        private static Dictionary<string, Func<object>> __ctors;

        public ValidationResultStruct()
        {
        }

        public ValidationResultStruct(string error, bool success)
        {
            this.Error = error;
            this.Success = success;
        }

        /// <summary>
        /// Scans for types assignable to ValidationResult, in the same way as the other Struct
        /// static constructors.
        /// </summary>
        static ValidationResultStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var type = typeof(ValidationResult);

            var asms = new System.Reflection.Assembly[] {
                System.Reflection.Assembly.GetExecutingAssembly(),
            };

            foreach (var asm in asms) {
                Type[] ts = null;
                try {
                    ts = asm.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in ts) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null)
                        {
                            Register((string)fi.GetValue(null), () => {
                                return Activator.CreateInstance(tp);
                            });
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

        public string Error { get; set; }
        public bool Success { get; set; }

        /// <summary>
        /// Returns a new ValidationResultStruct with Error and Success taken from this one.
        /// </summary>
        public ValidationResult ToValidationResult() {
            return new ValidationResultStruct() {
                Error = this.Error,
                Success = this.Success,
            };
        }

        /// <summary>
        /// Copies Error and Success from any ValidationResult implementation; a null value throws
        /// NullReferenceException.
        /// </summary>
        public void LoadValidationResult(ValidationResult value) {
            this.Error = value.Error;
            this.Success = value.Success;
        }

        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }

        /// <summary>
        /// An unknown id throws an exception whose message names ValidationResult; a known one
        /// gives a new instance on every call.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface ValidationResult.");
            }
            return ctor();
        }
    }

    public class ValidationResultStruct_JsonNetConverter : JsonNetConverter<ValidationResultStruct>
    {
        /// <summary>
        /// Writes {"error": ..., "success": ...}, with a null Error written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ValidationResultStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("error");
            writer.WriteValue(v.Error);
            writer.WritePropertyName("success");
            writer.WriteValue(v.Success);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Both keys are required; a missing one leaves a null token and the read throws.
        /// </summary>
        public override ValidationResultStruct ReadJson(JsonReader reader, Type objectType, ValidationResultStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            return new ValidationResultStruct ((string)obj["error"].Value<string>(), (bool)obj["success"].Value<bool>());
        }
    }
}

namespace Net.Sylerex.Services.Common.Digger
{
    using Net.Sylerex.Adhawk.Creds;
    // Describes a job to be performed by Digger
    
    [JsonConverter(typeof(DiggerJob_JsonNetConverter))]
    public abstract class DiggerJob
    {
        /// <summary>
        /// The union case that wraps a namespace-level ProcessShovelJob. Only the constructor sets
        /// Value, so the wrapped reference does not change after construction.
        /// </summary>
        public sealed class ProcessShovelJob : DiggerJob
        {
            public ProcessShovelJob(Net.Sylerex.Services.Common.Digger.ProcessShovelJob value) {
                this.Value = value;
            }

            public Net.Sylerex.Services.Common.Digger.ProcessShovelJob Value { get; private set; }

            /// <summary>
            /// Calls the visitor overload for this case, so a visitor handles the concrete case
            /// without type tests.
            /// </summary>
            public override void Visit(IDiggerJobVisitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Unwrapping returns the stored reference itself; applying it to a null case throws
            /// NullReferenceException.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Common.Digger.ProcessShovelJob(DiggerJob.ProcessShovelJob m) {
                return m.Value;
            }

            /// <summary>
            /// Each wrap builds a new case object, so wrapping one job twice gives two distinct
            /// cases holding the same job.
            /// </summary>
            public static explicit operator DiggerJob.ProcessShovelJob(Net.Sylerex.Services.Common.Digger.ProcessShovelJob m) {
                return new DiggerJob.ProcessShovelJob(m);
            }
        }

        /// <summary>
        /// The union case that wraps a namespace-level ProcessAdHawkJob, laid out the same way as
        /// the shovel case.
        /// </summary>
        public sealed class ProcessAdHawkJob : DiggerJob
        {
            public ProcessAdHawkJob(Net.Sylerex.Services.Common.Digger.ProcessAdHawkJob value) {
                this.Value = value;
            }

            public Net.Sylerex.Services.Common.Digger.ProcessAdHawkJob Value { get; private set; }

            /// <summary>
            /// Calls the visitor overload for ProcessAdHawkJob.
            /// </summary>
            public override void Visit(IDiggerJobVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Common.Digger.ProcessAdHawkJob(DiggerJob.ProcessAdHawkJob m) {
                return m.Value;
            }

            public static explicit operator DiggerJob.ProcessAdHawkJob(Net.Sylerex.Services.Common.Digger.ProcessAdHawkJob m) {
                return new DiggerJob.ProcessAdHawkJob(m);
            }
        }
        /// <summary>
        /// Has one overload per case. A new case needs a new overload here, and every implementer
        /// stops compiling until it handles that case.
        /// </summary>
        public interface IDiggerJobVisitor
        {
            void Visit(ProcessShovelJob visitor);
            void Visit(ProcessAdHawkJob visitor);
        }
        /// <summary>
        /// Each case overrides this to call its own overload, which is how a visitor learns the
        /// runtime case.
        /// </summary>
        public abstract void Visit(IDiggerJobVisitor visitor);
        /// <summary>
        /// The private constructor means only types nested in DiggerJob can derive from it, so the
        /// two sealed cases make up the whole union.
        /// </summary>
        private DiggerJob() {}
    }

    public class DiggerJob_JsonNetConverter : JsonNetConverter<DiggerJob>
    {
        /// <summary>
        /// Writes {"ProcessShovelJob": {...}} or {"ProcessAdHawkJob": {...}}, keyed by the case
        /// name rather than an RTTI full name. The inner object comes from the job class's own
        /// converter. The final else is reached only by a value that is neither case.
        /// </summary>
        public override void WriteJson(JsonWriter writer, DiggerJob al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is DiggerJob.ProcessShovelJob)
            {
                writer.WritePropertyName("ProcessShovelJob");
                var value = (al as DiggerJob.ProcessShovelJob).Value;
                serializer.Serialize(writer, value);
            }
            else if (al is DiggerJob.ProcessAdHawkJob)
            {
                writer.WritePropertyName("ProcessAdHawkJob");
                var value = (al as DiggerJob.ProcessAdHawkJob).Value;
                serializer.Serialize(writer, value);
            }
            else
            {
                throw new Exception("Unknown DiggerJob type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads only the first property; its name selects the case, and the inner object is
        /// deserialized as that job.
        /// </summary>
        public override DiggerJob ReadJson(JsonReader reader, Type objectType, DiggerJob existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);
            var prop = obj.Properties().First();
            
            switch (prop.Name)
            {
                 case "ProcessShovelJob":
                     // Inside this converter the bare name ProcessShovelJob means the
                     // namespace-level job class, not the nested case, so the payload is
                     // deserialized first and then wrapped.
                     var drProcessShovelJob = serializer.Deserialize<ProcessShovelJob>(prop.Value.CreateReader());
                     return new DiggerJob.ProcessShovelJob (drProcessShovelJob);
                 case "ProcessAdHawkJob":
                     var drProcessAdHawkJob = serializer.Deserialize<ProcessAdHawkJob>(prop.Value.CreateReader());
                     return new DiggerJob.ProcessAdHawkJob (drProcessAdHawkJob);
            // Names are compared case-sensitively, so a key such as "processShovelJob" ends up
            // here and throws.
            default:
                throw new Exception("Unknown DiggerJob type: " + prop.Name);
            }
        }
    }
    
    // Generic configuration describing the topic for Digger jobs and
    // the client ID prefix used for communication
    
    [JsonConverter(typeof(DiggerJobsConf_JsonNetConverter))]
    public class DiggerJobsConf
    {
        /// <summary>
        /// Carries RTTI names but does not implement IRT.IRTTI and has no registry; the three name
        /// methods just return these fields.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.digger";
        public static readonly string RTTI_CLASSNAME = "DiggerJobsConf";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.digger.DiggerJobsConf";

        public DiggerJobsConf()
        {
        }

        /// <summary>
        /// Stores both strings as given, nulls included.
        /// </summary>
        public DiggerJobsConf(string clientIdPrefix, string jobsTopic)
        {
            this.ClientIdPrefix = clientIdPrefix;
            this.JobsTopic = jobsTopic;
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

        public string ClientIdPrefix { get; set; }
        public string JobsTopic { get; set; }
    }

    public class DiggerJobsConf_JsonNetConverter : JsonNetConverter<DiggerJobsConf>
    {
        /// <summary>
        /// Writes {"clientIdPrefix": ..., "jobsTopic": ...}, with null values written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, DiggerJobsConf v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("clientIdPrefix");
            writer.WriteValue(v.ClientIdPrefix);
            writer.WritePropertyName("jobsTopic");
            writer.WriteValue(v.JobsTopic);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Both keys must be present, because a missing key leaves a null token and the read
        /// throws.
        /// </summary>
        public override DiggerJobsConf ReadJson(JsonReader reader, Type objectType, DiggerJobsConf existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            return new DiggerJobsConf ((string)obj["clientIdPrefix"].Value<string>(), (string)obj["jobsTopic"].Value<string>());
        }
    }
    
    /// <summary>
    /// A file-processing job that also names a credentials provider. It is registered under its own
    /// full name in ProcessS3FilesStruct's registry.
    /// </summary>
    [JsonConverter(typeof(ProcessAdHawkJob_JsonNetConverter))]
    public class ProcessAdHawkJob : ProcessS3Files , IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.digger";
        public static readonly string RTTI_CLASSNAME = "ProcessAdHawkJob";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.digger.ProcessAdHawkJob";

        /// <summary>
        /// Starts with an empty list so that WriteJson can iterate Files on a job built with the
        /// default constructor.
        /// </summary>
        public ProcessAdHawkJob()
        {
            this.Files = new List<string>();
        }

        /// <summary>
        /// Keeps the list it is given, null included; a null Files makes WriteJson throw in its
        /// loop.
        /// </summary>
        public ProcessAdHawkJob(CredsProvider adProvider, List<string> files)
        {
            this.AdProvider = adProvider;
            this.Files = files;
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

        public CredsProvider AdProvider { get; set; }
        public List<string> Files { get; set; }

        /// <summary>
        /// Keeps only Files and drops AdProvider. The returned struct holds the same list object,
        /// so items added through one are visible through the other.
        /// </summary>
        public ProcessS3Files ToProcessS3Files() {
            return new ProcessS3FilesStruct() {
                Files = this.Files,
            };
        }

        /// <summary>
        /// Replaces Files with the given object's list reference and leaves AdProvider unchanged; a
        /// null value throws NullReferenceException.
        /// </summary>
        public void LoadProcessS3Files(ProcessS3Files value) {
            this.Files = value.Files;
        }
    }

    public class ProcessAdHawkJob_JsonNetConverter : JsonNetConverter<ProcessAdHawkJob>
    {
        /// <summary>
        /// Writes {"adProvider": ..., "files": [...]}. The provider is written as its ToString
        /// text, which ReadJson turns back into a value through CredsProviderHelpers.From, so the
        /// two must agree on the text form.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ProcessAdHawkJob v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("adProvider");
            writer.WriteValue(v.AdProvider.ToString());
            writer.WritePropertyName("files");
            writer.WriteStartArray();
            foreach (var item in v.Files)
            {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        /// <summary>
        /// "files" must be an array. A missing key gives null and the foreach throws; an element
        /// that is not a string value fails in Value&lt;string&gt;.
        /// </summary>
        public override ProcessAdHawkJob ReadJson(JsonReader reader, Type objectType, ProcessAdHawkJob existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var arr = new System.Collections.Generic.List<string>();
            foreach (var t0 in (JArray)obj["files"])
            {
                var t1 = (string)t0.Value<string>();
                arr.Add(t1);
            }
            // Both keys are required. The files list is rebuilt before the provider text is
            // converted, and both are passed to the two-argument constructor.
            return new ProcessAdHawkJob (Net.Sylerex.Adhawk.Creds.CredsProviderHelpers.From((string)obj["adProvider"].Value<string>()), arr);
        }
    }
    
    /// <summary>
    /// Writes the wrapper under the runtime class's full name, so a ProcessShovelJob, for example,
    /// appears as {"net.sylerex.services.common.digger.ProcessShovelJob": {"files": [...]}}.
    /// </summary>
    public class ProcessS3Files_JsonNetConverter : JsonNetConverter<ProcessS3Files>
    {
        public override void WriteJson(JsonWriter writer, ProcessS3Files value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Follows the same read path as the other wrapper converters, with the name resolved in
        /// ProcessS3FilesStruct's registry. An empty wrapper or an unregistered name throws.
        /// </summary>
        public override ProcessS3Files ReadJson(JsonReader reader, Type objectType, ProcessS3Files existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var prop = obj.Properties().First();
            var r = ProcessS3FilesStruct.CreateInstance(prop.Name);
            serializer.Populate(prop.Value.CreateReader(), r);
            return (ProcessS3Files)r;
        }
    }
    
    /// <summary>
    /// A plain file-list implementation of ProcessS3Files whose registry also serves the job
    /// classes that derive from ProcessS3Files.
    /// </summary>
    [JsonConverter(typeof(ProcessS3FilesStruct_JsonNetConverter))]
    public class ProcessS3FilesStruct : global::Net.Sylerex.Services.Common.Digger.ProcessS3Files , IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.digger.ProcessS3Files";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.digger.ProcessS3Files.Struct";
        private static Dictionary<string, Func<object>> __ctors;

        /// <summary>
        /// Starts with an empty list so that serialization can iterate Files on a default-built
        /// instance.
        /// </summary>
        public ProcessS3FilesStruct()
        {
            this.Files = new List<string>();
        }

        public ProcessS3FilesStruct(List<string> files)
        {
            this.Files = files;
        }

        /// <summary>
        /// Scans for types assignable to ProcessS3Files, so the registry also holds
        /// ProcessShovelJob and ProcessAdHawkJob.
        /// </summary>
        static ProcessS3FilesStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var type = typeof(ProcessS3Files);

            var asms = new System.Reflection.Assembly[] {
                System.Reflection.Assembly.GetExecutingAssembly(),
            };

            foreach (var asm in asms) {
                Type[] ts = null;
                try {
                    ts = asm.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in ts) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null)
                        {
                            // ProcessShovelJob and ProcessAdHawkJob derive from ProcessS3Files and
                            // declare RTTI_FULLCLASSNAME, so this scan also registers them under
                            // their full names. For example,
                            // "net.sylerex.services.common.digger.ProcessShovelJob" maps to a new
                            // ProcessShovelJob.
                            Register((string)fi.GetValue(null), () => {
                                return Activator.CreateInstance(tp);
                            });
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

        public List<string> Files { get; set; }

        /// <summary>
        /// Returns a new struct that shares this instance's list object.
        /// </summary>
        public ProcessS3Files ToProcessS3Files() {
            return new ProcessS3FilesStruct() {
                Files = this.Files,
            };
        }

        /// <summary>
        /// Takes the given object's list reference; a null value throws NullReferenceException.
        /// </summary>
        public void LoadProcessS3Files(ProcessS3Files value) {
            this.Files = value.Files;
        }

        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }

        /// <summary>
        /// An unknown id throws an exception whose message names ProcessS3Files.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface ProcessS3Files.");
            }
            return ctor();
        }
    }

    public class ProcessS3FilesStruct_JsonNetConverter : JsonNetConverter<ProcessS3FilesStruct>
    {
        /// <summary>
        /// Writes {"files": [...]}, and a null Files throws in the foreach.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ProcessS3FilesStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("files");
            writer.WriteStartArray();
            foreach (var item in v.Files)
            {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        /// <summary>
        /// "files" must be present and an array; otherwise the cast or the loop throws.
        /// </summary>
        public override ProcessS3FilesStruct ReadJson(JsonReader reader, Type objectType, ProcessS3FilesStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var arr = new System.Collections.Generic.List<string>();
            foreach (var t0 in (JArray)obj["files"])
            {
                var t1 = (string)t0.Value<string>();
                arr.Add(t1);
            }
            return new ProcessS3FilesStruct (arr);
        }
    }
    
    /// <summary>
    /// A file-processing job with only a list of files. DiggerJob.ProcessShovelJob wraps this class
    /// as a union case.
    /// </summary>
    [JsonConverter(typeof(ProcessShovelJob_JsonNetConverter))]
    public class ProcessShovelJob : ProcessS3Files , IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.digger";
        public static readonly string RTTI_CLASSNAME = "ProcessShovelJob";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.digger.ProcessShovelJob";

        /// <summary>
        /// Starts with an empty list so its converter can iterate Files on a default-built job.
        /// </summary>
        public ProcessShovelJob()
        {
            this.Files = new List<string>();
        }

        /// <summary>
        /// Keeps the list it is given, which may be null.
        /// </summary>
        public ProcessShovelJob(List<string> files)
        {
            this.Files = files;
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

        public List<string> Files { get; set; }

        /// <summary>
        /// Returns a new ProcessS3FilesStruct that shares this job's list object.
        /// </summary>
        public ProcessS3Files ToProcessS3Files() {
            return new ProcessS3FilesStruct() {
                Files = this.Files,
            };
        }

        /// <summary>
        /// Takes the given object's list reference; a null value throws NullReferenceException.
        /// </summary>
        public void LoadProcessS3Files(ProcessS3Files value) {
            this.Files = value.Files;
        }
    }
}
