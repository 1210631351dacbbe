/*
 * Defines the wire messages for three remote calls, get, put and getContent, each as a request
 * class and a response union, together with the Newtonsoft.Json converters that fix their JSON
 * shape. Each request class carries an AppID plus one more argument and is written as a flat
 * object with the AppID as a string. Each response is a closed union of either a domain value or a
 * BasicFailure, written as a one-property object whose property name selects the case. The client
 * in this program builds these request classes and the dispatcher unmarshals them, so property
 * names and case names here must stay in step on both sides.
 */
using System;
using System.Linq;
using IRT;

namespace Net.Sylerex.Octopus.Apps {
	public static class AppTraitsService {
		/// <summary>
		/// Binds InGet to the converter below, so any Newtonsoft serializer uses the hand-written
		/// shape {"appID": string, "lastVersionContent": bool} for it.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(InGet_JsonNetConverter))]
		public class InGet
		{
			/// <summary>
			/// Type identity strings returned by the three Get...Name methods; the full name is the
			/// package and the class name joined with a dot.
			/// </summary>
			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppTraitsService" ;

			public static readonly string RTTI_CLASSNAME = "InGet" ;

			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppTraitsService.InGet" ;
			/// <summary>
			/// Parameterless constructor leaves both properties at their defaults; the converter
			/// itself always uses the two-argument form.
			/// </summary>
			public InGet(){}
			public InGet(AppID appID, bool lastVersionContent)
			{
				AppID = appID;
				LastVersionContent = lastVersionContent;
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

			public AppID AppID { get; set; }
			public bool LastVersionContent { get; set; }
		}

		/// <summary>
		/// Converter for InGet; the property names it writes must match the ones ReadJson looks up,
		/// since lookup is by exact name.
		/// </summary>
		public class InGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGet>
		{
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGet v, Newtonsoft.Json.JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("appID");
				// AppID goes out as its ToString text and comes back through AppID.From, so those
				// two must round-trip the same text.
				writer.WriteValue(v.AppID.ToString());
				writer.WritePropertyName("lastVersionContent");
				writer.WriteValue(v.LastVersionContent);
				writer.WriteEndObject();
			}

			public override InGet ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				// Loads the whole object first, so the order of properties in the incoming JSON
				// does not matter.
				Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
				
					// Both properties are expected; the casts convert the JSON tokens to string
					// and bool before building the request.
					return new InGet
					(
						AppID.From((string)jObject["appID"])
						, (bool)jObject["lastVersionContent"]
					);
			}
		}

			/// <summary>
			/// Response of get: either the requested AppEntities or a BasicFailure. The private
			/// constructor means only the nested case classes can derive from it, so these two
			/// cases are the whole set the visitor and the converter must handle.
			/// </summary>
			[Newtonsoft.Json.JsonConverter(typeof(OutGet_JsonNetConverter))]
			public abstract class OutGet
			{
				private OutGet() {}
				/// <summary>
				/// Double dispatch: each case calls the visitor overload for its own type, so
				/// callers branch on the result without type tests.
				/// </summary>
				public abstract void Visit(IOutGetVisitor visitor);
				/// <summary>
				/// Named like the domain type it wraps; inside OutGet the short name resolves to
				/// this case class, which is why the wrapped type is written with global::.
				/// </summary>
				public sealed class AppEntities : OutGet
				{
					public AppEntities(global::Net.Sylerex.Octopus.Apps.AppEntities value) { Value = value; }
					public global::Net.Sylerex.Octopus.Apps.AppEntities Value { get; private set; }
					public override void Visit(IOutGetVisitor visitor) { visitor.Visit(this); }
					/// <summary>
					/// Explicit casts unwrap a case to its value and wrap a value into a new case
					/// instance.
					/// </summary>
					public static explicit operator global::Net.Sylerex.Octopus.Apps.AppEntities(AppEntities m) { return m.Value; }
					public static explicit operator AppEntities(global::Net.Sylerex.Octopus.Apps.AppEntities m) { return new AppEntities(m); }

				}
				public sealed class AppsServiceFailure : OutGet
				{
					public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
					public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
					public override void Visit(IOutGetVisitor visitor) { visitor.Visit(this); }
					public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
					public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }

				}
				/// <summary>
				/// One method per case; adding a case means adding an overload here and a branch in
				/// both converter methods.
				/// </summary>
				public interface IOutGetVisitor
				{
					void Visit(AppEntities visitor);
					void Visit(AppsServiceFailure visitor);
				}
			}

			/// <summary>
			/// Writes a response as a single-property object keyed by the case name, e.g. an
			/// AppEntities result becomes {"AppEntities": &lt;serialized AppEntities&gt;}; ReadJson
			/// reverses this.
			/// </summary>
			public class OutGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGet>
			{
				public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGet al, Newtonsoft.Json.JsonSerializer serializer)
				{
					writer.WriteStartObject();
					
					if (al is OutGet.AppEntities)
					{
						writer.WritePropertyName("AppEntities");
						var v = (al as OutGet.AppEntities).Value;
						// The inner value goes through the serializer, so its own converter or
						// default contract decides its nested shape.
						serializer.Serialize(writer, v);
					} else if (al is OutGet.AppsServiceFailure)
					{
						writer.WritePropertyName("AppsServiceFailure");
						var v = (al as OutGet.AppsServiceFailure).Value;
						serializer.Serialize(writer, v);
					} else { throw new Exception("Unknown "+nameof(OutGet)+" type: "+al);  }
					writer.WriteEndObject();
				}

				public override OutGet ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGet existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
				{
					Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
					// Only the first property is read: any properties after it are ignored, and an
					// empty object makes First() throw InvalidOperationException.
					var p = jObject.Properties().First();
					// Case names must match the strings written in WriteJson exactly, including
					// capitalisation.
					switch (p.Name)
					{
					case "AppEntities":
					{
						// CreateReader gives a reader over just the nested token, so the
						// serializer reads only the case payload.
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.AppEntities>(p.Value.CreateReader());
						return new OutGet.AppEntities(v);
					}
					case "AppsServiceFailure":
					{
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
						return new OutGet.AppsServiceFailure(v);
					}
					// An unknown case name throws instead of returning null, with the name in the
					// message.
					default: throw new Exception("Unknown "+nameof(OutGet)+" type: "+p.Name); 
					}
				}
			}
		/// <summary>
		/// Request for put: the target AppID and an AppEntityUpload payload, written as {"appID":
		/// string, "upload": object}.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(InPut_JsonNetConverter))]
		public class InPut
		{
			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppTraitsService" ;

			public static readonly string RTTI_CLASSNAME = "InPut" ;

			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppTraitsService.InPut" ;
			public InPut(){}
			public InPut(AppID appID, AppEntityUpload upload)
			{
				AppID = appID;
				Upload = upload;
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

			public AppID AppID { get; set; }
			public AppEntityUpload Upload { get; set; }
		}

		/// <summary>
		/// Unlike InGet, the second field is a complex object, so it is written and read through
		/// the serializer rather than as a primitive value.
		/// </summary>
		public class InPut_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPut>
		{
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InPut v, Newtonsoft.Json.JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("appID");
				writer.WriteValue(v.AppID.ToString());
				writer.WritePropertyName("upload");
				serializer.Serialize(writer, v.Upload);
				writer.WriteEndObject();
			}

			public override InPut ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InPut existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
				
					// The upload property must be present, because CreateReader is called on the
					// looked-up token directly.
					var _upload = serializer.Deserialize<AppEntityUpload>(jObject["upload"].CreateReader());
					return new InPut
					(
						AppID.From((string)jObject["appID"])
						, _upload
					);
			}
		}

			/// <summary>
			/// Response of put: an AppEntityVersion or a BasicFailure, with the same closed-union
			/// pattern and JSON shape as OutGet.
			/// </summary>
			[Newtonsoft.Json.JsonConverter(typeof(OutPut_JsonNetConverter))]
			public abstract class OutPut
			{
				private OutPut() {}
				public abstract void Visit(IOutPutVisitor visitor);
				/// <summary>
				/// Shares its name with the wrapped domain type, hence global:: on the value type.
				/// </summary>
				public sealed class AppEntityVersion : OutPut
				{
					public AppEntityVersion(global::Net.Sylerex.Octopus.Apps.AppEntityVersion value) { Value = value; }
					public global::Net.Sylerex.Octopus.Apps.AppEntityVersion Value { get; private set; }
					public override void Visit(IOutPutVisitor visitor) { visitor.Visit(this); }
					public static explicit operator global::Net.Sylerex.Octopus.Apps.AppEntityVersion(AppEntityVersion m) { return m.Value; }
					public static explicit operator AppEntityVersion(global::Net.Sylerex.Octopus.Apps.AppEntityVersion m) { return new AppEntityVersion(m); }

				}
				public sealed class AppsServiceFailure : OutPut
				{
					public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
					public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
					public override void Visit(IOutPutVisitor visitor) { visitor.Visit(this); }
					public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
					public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }

				}
				public interface IOutPutVisitor
				{
					void Visit(AppEntityVersion visitor);
					void Visit(AppsServiceFailure visitor);
				}
			}

			/// <summary>
			/// Same scheme as OutGet_JsonNetConverter, with case names AppEntityVersion and
			/// AppsServiceFailure; AppsServiceFailure is spelled the same in all three responses.
			/// </summary>
			public class OutPut_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPut>
			{
				public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutPut al, Newtonsoft.Json.JsonSerializer serializer)
				{
					writer.WriteStartObject();
					
					if (al is OutPut.AppEntityVersion)
					{
						writer.WritePropertyName("AppEntityVersion");
						var v = (al as OutPut.AppEntityVersion).Value;
						serializer.Serialize(writer, v);
					} else if (al is OutPut.AppsServiceFailure)
					{
						writer.WritePropertyName("AppsServiceFailure");
						var v = (al as OutPut.AppsServiceFailure).Value;
						serializer.Serialize(writer, v);
					} else { throw new Exception("Unknown "+nameof(OutPut)+" type: "+al);  }
					writer.WriteEndObject();
				}

				public override OutPut ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutPut existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
				{
					Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
					// As in OutGet, only the first property selects the case and the rest are
					// ignored.
					var p = jObject.Properties().First();
					switch (p.Name)
					{
					case "AppEntityVersion":
					{
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.AppEntityVersion>(p.Value.CreateReader());
						return new OutPut.AppEntityVersion(v);
					}
					case "AppsServiceFailure":
					{
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
						return new OutPut.AppsServiceFailure(v);
					}
					default: throw new Exception("Unknown "+nameof(OutPut)+" type: "+p.Name); 
					}
				}
			}
		/// <summary>
		/// Request for getContent: an AppID and a version number, e.g. version 3 is written as the
		/// JSON integer 3 under "version".
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(InGetContent_JsonNetConverter))]
		public class InGetContent
		{
			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppTraitsService" ;

			public static readonly string RTTI_CLASSNAME = "InGetContent" ;

			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppTraitsService.InGetContent" ;
			public InGetContent(){}
			public InGetContent(AppID appID, long version)
			{
				AppID = appID;
				Version = version;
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

			public AppID AppID { get; set; }
			public long Version { get; set; }
		}

		public class InGetContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetContent>
		{
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetContent v, Newtonsoft.Json.JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("appID");
				writer.WriteValue(v.AppID.ToString());
				writer.WritePropertyName("version");
				// Version is written as a JSON integer and read back with a long cast, so the full
				// 64-bit range round-trips.
				writer.WriteValue(v.Version);
				writer.WriteEndObject();
			}

			public override InGetContent ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGetContent existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
				
					return new InGetContent
					(
						AppID.From((string)jObject["appID"])
						, (long)jObject["version"]
					);
			}
		}

			/// <summary>
			/// Response of getContent: an AppEntityContent or a BasicFailure, in the same
			/// one-property JSON form as the other responses.
			/// </summary>
			[Newtonsoft.Json.JsonConverter(typeof(OutGetContent_JsonNetConverter))]
			public abstract class OutGetContent
			{
				private OutGetContent() {}
				public abstract void Visit(IOutGetContentVisitor visitor);
				public sealed class AppEntityContent : OutGetContent
				{
					public AppEntityContent(global::Net.Sylerex.Octopus.Apps.AppEntityContent value) { Value = value; }
					public global::Net.Sylerex.Octopus.Apps.AppEntityContent Value { get; private set; }
					public override void Visit(IOutGetContentVisitor visitor) { visitor.Visit(this); }
					public static explicit operator global::Net.Sylerex.Octopus.Apps.AppEntityContent(AppEntityContent m) { return m.Value; }
					public static explicit operator AppEntityContent(global::Net.Sylerex.Octopus.Apps.AppEntityContent m) { return new AppEntityContent(m); }

				}
				public sealed class AppsServiceFailure : OutGetContent
				{
					public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
					public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
					public override void Visit(IOutGetContentVisitor visitor) { visitor.Visit(this); }
					public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
					public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }

				}
				public interface IOutGetContentVisitor
				{
					void Visit(AppEntityContent visitor);
					void Visit(AppsServiceFailure visitor);
				}
			}

			/// <summary>
			/// Same scheme as the other response converters, with case names AppEntityContent and
			/// AppsServiceFailure.
			/// </summary>
			public class OutGetContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetContent>
			{
				public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetContent al, Newtonsoft.Json.JsonSerializer serializer)
				{
					writer.WriteStartObject();
					
					if (al is OutGetContent.AppEntityContent)
					{
						writer.WritePropertyName("AppEntityContent");
						var v = (al as OutGetContent.AppEntityContent).Value;
						serializer.Serialize(writer, v);
					} else if (al is OutGetContent.AppsServiceFailure)
					{
						writer.WritePropertyName("AppsServiceFailure");
						var v = (al as OutGetContent.AppsServiceFailure).Value;
						serializer.Serialize(writer, v);
					} else { throw new Exception("Unknown "+nameof(OutGetContent)+" type: "+al);  }
					writer.WriteEndObject();
				}

				public override OutGetContent ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGetContent existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
				{
					Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
					// Only the first property is used to pick the case.
					var p = jObject.Properties().First();
					switch (p.Name)
					{
					case "AppEntityContent":
					{
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.AppEntityContent>(p.Value.CreateReader());
						return new OutGetContent.AppEntityContent(v);
					}
					case "AppsServiceFailure":
					{
						var v = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
						return new OutGetContent.AppsServiceFailure(v);
					}
					default: throw new Exception("Unknown "+nameof(OutGetContent)+" type: "+p.Name); 
					}
				}
			}
	}
}
