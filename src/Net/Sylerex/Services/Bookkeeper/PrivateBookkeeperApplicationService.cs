/*
 * Defines both sides of a two-method remote call contract, dump and erase, both under the service
 * name PrivateBookkeeperApplicationService. Each method has an input payload class and an output
 * class hierarchy with a fixed set of cases. Each of these types has a Json.NET converter that
 * sets its wire shape. The client wraps its arguments into the input payload and hands it to a
 * swappable transport along with the service and method names. The dispatcher takes those names
 * and the marshalled data, unmarshals the input, calls a server implementation and marshals the
 * output back; the abstract server base acts as its own dispatch target.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
	/// <summary>
	/// Groups the payload types and their converters, so that the client and the dispatcher use the
	/// same classes.
	/// </summary>
	public static class PrivateBookkeeperApplicationService
	{
		/// <summary>Auto-generated from dump/2:<pre>
		/// InDump:
		///   app: app
		/// </pre></summary>
		[JsonConverter(typeof(InDump_JsonNetConverter))]
		public class InDump
		{
			/// <summary>
			/// The Get...Name methods below return these strings; the full name is the package name
			/// and the class name joined by a dot.
			/// </summary>
			public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateBookkeeperApplicationService";
			public static readonly string RTTI_CLASSNAME = "InDump";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateBookkeeperApplicationService.InDump";

			/// <summary>
			/// The parameterless constructor leaves App null, but WriteJson calls App.ToString(),
			/// so App must be set before serializing or a NullReferenceException is thrown.
			/// </summary>
			public InDump () {
			}

			public InDump (Net.Sylerex.Services.Shared.AppId app)
			{
				this.App = app;
			}

			public string GetPackageName () {
				return RTTI_PACKAGE;
			}

			public string GetClassName () {
				return RTTI_CLASSNAME;
			}

			public string GetFullClassName () {
				return RTTI_FULLCLASSNAME;
			}

			/// <summary>Source scala type:<pre>
			/// app
			/// </pre>
			/// </summary>
			public Net.Sylerex.Services.Shared.AppId App { get; set; }
		}

		/// <summary>InDump_JsonNetConverter: to be used with json.net</summary>
		public class InDump_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDump>
		{
			/// <summary>
			/// Writes the flat object {"app": &lt;id text&gt;}, taking the id text from ToString();
			/// ReadJson rebuilds the id with AppId.From, so the two must agree for a value to
			/// survive a round trip.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InDump v, Newtonsoft.Json.JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WriteEndObject();
			}

			public override InDump ReadJson(JsonReader reader, System.Type objectType, InDump existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				// Loads the whole object first, so the property is found by name and not by its
				// position in the stream.
				var item = JObject.Load(reader);
				// Rebuilds through the constructor that takes app, parsing the id text with
				// AppId.From.
				return new InDump(
					Net.Sylerex.Services.Shared.AppId.From(item["app"].Value<string>())
				);
			}
		}

		/// <summary>Auto-generated from dump/2:<pre>
		/// ApplicationDumpLocation | ApplicationDumpNotFound | CommonFailure
		/// </pre></summary>
		[JsonConverter(typeof(OutDump_JsonNetConverter))]
		public abstract class OutDump
		{
			/// <summary>
			/// Double dispatch: each case calls the visitor overload for its own type, so a caller
			/// handles the three outcomes without type tests.
			/// </summary>
			public abstract void Visit(IOutDumpVisitor visitor);

			public sealed class ApplicationDumpLocation : OutDump
			{
				public Net.Sylerex.Services.Bookkeeper.ApplicationDumpLocation Value { get; private set; }

				public ApplicationDumpLocation(Net.Sylerex.Services.Bookkeeper.ApplicationDumpLocation value) { Value = value; }

				public override void Visit(IOutDumpVisitor visitor) { visitor.Visit(this); }

				/// <summary>
				/// The two explicit operators convert between the case wrapper and the wrapped
				/// value in either direction; converting into the wrapper builds a new instance.
				/// </summary>
				public static explicit operator Net.Sylerex.Services.Bookkeeper.ApplicationDumpLocation(ApplicationDumpLocation m) { return m.Value; }

				public static explicit operator ApplicationDumpLocation(Net.Sylerex.Services.Bookkeeper.ApplicationDumpLocation m) { return new ApplicationDumpLocation(m); }
			}

			public sealed class ApplicationDumpNotFound : OutDump
			{
				public Net.Sylerex.Services.Bookkeeper.ApplicationDumpNotFound Value { get; private set; }

				public ApplicationDumpNotFound(Net.Sylerex.Services.Bookkeeper.ApplicationDumpNotFound value) { Value = value; }

				public override void Visit(IOutDumpVisitor visitor) { visitor.Visit(this); }

				public static explicit operator Net.Sylerex.Services.Bookkeeper.ApplicationDumpNotFound(ApplicationDumpNotFound m) { return m.Value; }

				public static explicit operator ApplicationDumpNotFound(Net.Sylerex.Services.Bookkeeper.ApplicationDumpNotFound m) { return new ApplicationDumpNotFound(m); }
			}

			public sealed class CommonFailure : OutDump
			{
				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }

				public override void Visit(IOutDumpVisitor visitor) { visitor.Visit(this); }

				public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }

				public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
			}

			/// <summary>
			/// Private constructor, so only the nested case classes can derive; the three cases are
			/// the whole set that the converter and the visitor interface cover.
			/// </summary>
			private OutDump() {}

			public interface IOutDumpVisitor
			{
				void Visit(ApplicationDumpLocation visitor);
				void Visit(ApplicationDumpNotFound visitor);
				void Visit(CommonFailure visitor);
			}
		}

		/// <summary>OutDump_JsonNetConverter: to be used with json.net</summary>
		public class OutDump_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDump>
		{
			/// <summary>
			/// Encodes a case as an object with a single property, keyed by the case name and
			/// holding the wrapped value as written by the outer serializer; for example, a
			/// CommonFailure case becomes {"CommonFailure": &lt;serialized failure&gt;}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutDump al, Newtonsoft.Json.JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if (al is OutDump.ApplicationDumpLocation) {
					writer.WritePropertyName("ApplicationDumpLocation");
					var obj = (al as OutDump.ApplicationDumpLocation).Value;
					serializer.Serialize(writer, obj);
				} else if (al is OutDump.ApplicationDumpNotFound) {
					writer.WritePropertyName("ApplicationDumpNotFound");
					var obj = (al as OutDump.ApplicationDumpNotFound).Value;
					serializer.Serialize(writer, obj);
				} else if (al is OutDump.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var obj = (al as OutDump.CommonFailure).Value;
					serializer.Serialize(writer, obj);
				} else {
					throw new Exception ("Unknown OutDump type: " + al);
				}

				writer.WriteEndObject();
			}

			public override OutDump ReadJson(JsonReader reader, System.Type objectType, OutDump existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				var item = JObject.Load(reader);
				// Only the first property is read, so extra keys are ignored, and an empty object
				// makes First() throw InvalidOperationException.
				var prop = item.Properties().First();

				// The property name selects the case, so it must match the name WriteJson wrote
				// exactly, letter case included.
				switch (prop.Name) {
				case "ApplicationDumpLocation": {
					// CreateReader gives the nested value its own reader, so the serializer
					// applies whatever converter is set up for the wrapped type.
					var val = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ApplicationDumpLocation>(prop.Value.CreateReader());
					return new OutDump.ApplicationDumpLocation(val);
				}
				case "ApplicationDumpNotFound": {
					var val = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ApplicationDumpNotFound>(prop.Value.CreateReader());
					return new OutDump.ApplicationDumpNotFound(val);
				}
				case "CommonFailure": {
					var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
					return new OutDump.CommonFailure(val);
				}
				default:
					// Any other key, for example {"Unknown": 1}, throws here and does not produce
					// a null result.
					throw new Exception ("Unknown OutDump type: " + prop.Name);
				}
			}
		}

		/// <summary>Auto-generated from erase/3:<pre>
		/// InErase:
		///   app: app
		///   toDump: flag
		/// </pre></summary>
		[JsonConverter(typeof(InErase_JsonNetConverter))]
		public class InErase
		{
			/// <summary>
			/// Same identity strings as InDump's, ending in InErase.
			/// </summary>
			public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateBookkeeperApplicationService";
			public static readonly string RTTI_CLASSNAME = "InErase";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateBookkeeperApplicationService.InErase";

			public InErase () {
			}

			/// <summary>
			/// Takes the target app and the toDump flag, which is sent to the server unchanged.
			/// </summary>
			public InErase (Net.Sylerex.Services.Shared.AppId app, bool toDump)
			{
				this.App = app;
				this.ToDump = toDump;
			}

			public string GetPackageName () {
				return RTTI_PACKAGE;
			}

			public string GetClassName () {
				return RTTI_CLASSNAME;
			}

			public string GetFullClassName () {
				return RTTI_FULLCLASSNAME;
			}

			/// <summary>Source scala type:<pre>
			/// app
			/// </pre>
			/// </summary>
			public Net.Sylerex.Services.Shared.AppId App { get; set; }

			/// <summary>Source scala type:<pre>
			/// flag
			/// </pre>
			/// </summary>
			public bool ToDump { get; set; }
		}

		/// <summary>InErase_JsonNetConverter: to be used with json.net</summary>
		public class InErase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InErase>
		{
			/// <summary>
			/// Writes {"app": &lt;id text&gt;, "toDump": &lt;bool&gt;}, with ToDump as a JSON
			/// boolean, for example "toDump": true.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InErase v, Newtonsoft.Json.JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("toDump");
				writer.WriteValue(v.ToDump);
				writer.WriteEndObject();
			}

			public override InErase ReadJson(JsonReader reader, System.Type objectType, InErase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				var item = JObject.Load(reader);
				// Reads both keys by name, so their order in the incoming object does not matter.
				return new InErase(
					Net.Sylerex.Services.Shared.AppId.From(item["app"].Value<string>()),
					item["toDump"].Value<bool>()
				);
			}
		}

		/// <summary>Auto-generated from erase/3:<pre>
		/// CommonSuccess | CommonFailure
		/// </pre></summary>
		[JsonConverter(typeof(OutErase_JsonNetConverter))]
		public abstract class OutErase
		{
			/// <summary>
			/// Same union pattern as OutDump, with two cases: success and failure.
			/// </summary>
			public abstract void Visit(IOutEraseVisitor visitor);

			public sealed class CommonSuccess : OutErase
			{
				public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

				public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { Value = value; }

				public override void Visit(IOutEraseVisitor visitor) { visitor.Visit(this); }

				public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) { return m.Value; }

				public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
			}

			public sealed class CommonFailure : OutErase
			{
				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }

				public override void Visit(IOutEraseVisitor visitor) { visitor.Visit(this); }

				public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }

				public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
			}

			/// <summary>
			/// Private constructor, so CommonSuccess and CommonFailure are the only possible cases.
			/// </summary>
			private OutErase() {}

			public interface IOutEraseVisitor
			{
				void Visit(CommonSuccess visitor);
				void Visit(CommonFailure visitor);
			}
		}

		/// <summary>OutErase_JsonNetConverter: to be used with json.net</summary>
		public class OutErase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutErase>
		{
			/// <summary>
			/// Same single-key encoding as OutDump_JsonNetConverter, for example {"CommonSuccess":
			/// &lt;serialized success&gt;}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutErase al, Newtonsoft.Json.JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if (al is OutErase.CommonSuccess) {
					writer.WritePropertyName("CommonSuccess");
					var obj = (al as OutErase.CommonSuccess).Value;
					serializer.Serialize(writer, obj);
				} else if (al is OutErase.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var obj = (al as OutErase.CommonFailure).Value;
					serializer.Serialize(writer, obj);
				} else {
					throw new Exception ("Unknown OutErase type: " + al);
				}

				writer.WriteEndObject();
			}

			public override OutErase ReadJson(JsonReader reader, System.Type objectType, OutErase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				var item = JObject.Load(reader);
				// As with OutDump, only the first property decides the case, and an empty object
				// throws.
				var prop = item.Properties().First();

				switch (prop.Name) {
				case "CommonSuccess": {
					var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
					return new OutErase.CommonSuccess(val);
				}
				case "CommonFailure": {
					var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
					return new OutErase.CommonFailure(val);
				}
				default:
					throw new Exception ("Unknown OutErase type: " + prop.Name);
				}
			}
		}
	}

	/// <summary>
	/// Client side of the contract; C is the per-call context type handed on to the transport, and
	/// the class constraint lets ctx default to null.
	/// </summary>
	public class PrivateBookkeeperApplicationServiceClientGeneric<C> : IPrivateBookkeeperApplicationServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
	{
		public PrivateBookkeeperApplicationServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) { Transport = t; }

		/// <summary>
		/// Each call reads Transport when it sends, so calls made after SetHTTPTransport use the
		/// new transport.
		/// </summary>
		public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

		/// <summary>
		/// blocking chooses between the synchronous and the asynchronous HTTP transport; endpoint,
		/// marshaller and timeout go to either one unchanged.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
			if (blocking) {
				Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			} else {
				Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		/// <summary>
		/// Packs app into InDump and sends it under the method name "dump", which must match the
		/// dispatcher's case label; the outcome comes back through onSuccess or onFailure, with
		/// onAny also given to the transport callback.
		/// </summary>
		public void Dump(Net.Sylerex.Services.Shared.AppId app, System.Action<PrivateBookkeeperApplicationService.OutDump> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
		{
			var inDump = new PrivateBookkeeperApplicationService.InDump(app);
			// The service name here must equal the one the dispatcher returns from
			// GetSupportedService.
			Transport.Send<PrivateBookkeeperApplicationService.InDump, PrivateBookkeeperApplicationService.OutDump>("PrivateBookkeeperApplicationService", "dump",
				inDump,
				new IRT.Transport.Client.ClientTransportCallback<PrivateBookkeeperApplicationService.OutDump>(onSuccess, onFailure, onAny),
				ctx);
		}

		/// <summary>
		/// Works like Dump, but packs app and toDump into InErase and sends it under the method
		/// name "erase".
		/// </summary>
		public void Erase(Net.Sylerex.Services.Shared.AppId app, bool toDump, System.Action<PrivateBookkeeperApplicationService.OutErase> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
		{
			var inErase = new PrivateBookkeeperApplicationService.InErase(app, toDump);
			Transport.Send<PrivateBookkeeperApplicationService.InErase, PrivateBookkeeperApplicationService.OutErase>("PrivateBookkeeperApplicationService", "erase",
				inErase,
				new IRT.Transport.Client.ClientTransportCallback<PrivateBookkeeperApplicationService.OutErase>(onSuccess, onFailure, onAny),
				ctx);
		}
	}

	/// <summary>
	/// Sets the context type to the base IClientTransportContext, for callers that need no custom
	/// context.
	/// </summary>
	public class PrivateBookkeeperApplicationServiceClient : PrivateBookkeeperApplicationServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
	{
		public PrivateBookkeeperApplicationServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) { }
	}

	public class PrivateBookkeeperApplicationServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
	{
        /// <summary>
        /// The method names that Dispatch accepts; GetSupportedMethods returns this array itself,
        /// not a copy.
        /// </summary>
        private static readonly string[] methods = {"dump","erase"};
		protected IRT.Marshaller.IMarshaller<D> marshaller;
		/// <summary>
		/// The object that dispatched calls go to; the server base class below sets it to itself.
		/// </summary>
		protected IPrivateBookkeeperApplicationServiceServer<C> server;

		public PrivateBookkeeperApplicationServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPrivateBookkeeperApplicationServiceServer<C> server) {
			this.marshaller = marshaller;
			this.server = server;
		}

		public string GetSupportedService() { return "PrivateBookkeeperApplicationService"; }

		public string[] GetSupportedMethods() { return methods; }

		/// <summary>
		/// Unmarshals data into the method's input type, calls the matching server method with the
		/// unpacked fields, and marshals the result back into D; for example, "erase" becomes
		/// server.Erase(ctx, app, toDump).
		/// </summary>
		public D Dispatch(C ctx, string method, D data) {
			switch (method) {
			case "dump": {
				var inDump = marshaller.Unmarshal<PrivateBookkeeperApplicationService.InDump>(data);
				return marshaller.Marshal<PrivateBookkeeperApplicationService.OutDump>(server.Dump(ctx, inDump.App));
			}
			case "erase": {
				var inErase = marshaller.Unmarshal<PrivateBookkeeperApplicationService.InErase>(data);
				return marshaller.Marshal<PrivateBookkeeperApplicationService.OutErase>(server.Erase(ctx, inErase.App, inErase.ToDump));
			}
			default:
				// Any name not in the list raises DispatcherException, and the message names the
				// method.
				throw new IRT.DispatcherException(string.Format("Method {0} is not supported by PrivateBookkeeperApplicationServiceDispatcher.", method));
			}
		}
	}

	public abstract class PrivateBookkeeperApplicationServiceServer<C, D> : PrivateBookkeeperApplicationServiceDispatcher<C, D>, IPrivateBookkeeperApplicationServiceServer<C>
	{
		/// <summary>
		/// Passes null to the base because this cannot be used in a constructor initializer, then
		/// sets server to this, so Dispatch calls this object's own Dump and Erase.
		/// </summary>
		public PrivateBookkeeperApplicationServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) { server = this; }

		/// <summary>
		/// These defaults return null; subclasses override them to give real results for dispatched
		/// calls.
		/// </summary>
		public virtual PrivateBookkeeperApplicationService.OutDump Dump(C ctx, Net.Sylerex.Services.Shared.AppId app) { return null; }

		public virtual PrivateBookkeeperApplicationService.OutErase Erase(C ctx, Net.Sylerex.Services.Shared.AppId app, bool toDump) { return null; }
	}
}
