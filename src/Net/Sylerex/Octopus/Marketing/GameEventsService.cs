/* Generated code, do not edit */

using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Octopus.Marketing
{
    public static class GameEventsService
    {
        [JsonConverter(typeof(InCreate_JsonNetConverter))]
        public class InCreate
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InCreate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InCreate";

            public InCreate()
            {
            }

            public InCreate(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Octopus.Marketing.GameEventData data)
            {
                App = app;
                Data = data;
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

            public Net.Sylerex.Octopus.Apps.AppID App  { get; set; }
            public Net.Sylerex.Octopus.Marketing.GameEventData Data  { get; set; }
        }

        public class InCreate_JsonNetConverter : JsonNetConverter<InCreate>
        {
            public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("data");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Data.GetFullClassName());
                serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
                writer.WriteEndObject();
            }

            public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InCreate(
                    Net.Sylerex.Octopus.Apps.AppID.From(jo["app"].Value<string>()),
                    serializer.Deserialize<Net.Sylerex.Octopus.Marketing.GameEventData>(jo["data"].CreateReader()));
            }

        }

        [JsonConverter(typeof(OutCreate_JsonNetConverter))]
        public abstract class OutCreate
        {
            private OutCreate()
            {}

            public abstract void Visit(IOutCreateVisitor visitor);

            public sealed class GameEventID: OutCreate
            {
                public GameEventID(Net.Sylerex.Octopus.Marketing.GameEventID value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Marketing.GameEventID Value { get; private set; }

                public override void Visit(IOutCreateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Marketing.GameEventID(GameEventID m)
                {
                    return m.Value;
                }
                public static explicit operator GameEventID(Net.Sylerex.Octopus.Marketing.GameEventID m)
                {
                    return new GameEventID(m);
                }
            }

            public sealed class BasicFailure: OutCreate
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutCreateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutCreateVisitor
            {
                void Visit(GameEventID visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutCreate_JsonNetConverter : JsonNetConverter<OutCreate>
        {
            public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutCreate.GameEventID)
                {
                    writer.WritePropertyName("GameEventID");
                    var v = (al as OutCreate.GameEventID).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutCreate.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutCreate.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutCreate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutCreate ReadJson(JsonReader reader, Type objectType, OutCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "GameEventID":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Marketing.GameEventID>(prop.Value.CreateReader());
                       return new OutCreate.GameEventID(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutCreate.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutCreate type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public class InUpdate
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InUpdate";

            public InUpdate()
            {
            }

            public InUpdate(Net.Sylerex.Octopus.Marketing.GameEvent gameEvent)
            {
                GameEvent = gameEvent;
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

            public Net.Sylerex.Octopus.Marketing.GameEvent GameEvent  { get; set; }
        }

        public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate>
        {
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("gameEvent");
                serializer.Serialize(writer, v.GameEvent);
                writer.WriteEndObject();
            }

            public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InUpdate(
                    serializer.Deserialize<Net.Sylerex.Octopus.Marketing.GameEvent>(jo["gameEvent"].CreateReader()));
            }

        }

        [JsonConverter(typeof(OutUpdate_JsonNetConverter))]
        public abstract class OutUpdate
        {
            private OutUpdate()
            {}

            public abstract void Visit(IOutUpdateVisitor visitor);

            public sealed class BasicSuccess: OutUpdate
            {
                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUpdateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m)
                {
                    return m.Value;
                }
                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                {
                    return new BasicSuccess(m);
                }
            }

            public sealed class BasicFailure: OutUpdate
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUpdateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutUpdateVisitor
            {
                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutUpdate_JsonNetConverter : JsonNetConverter<OutUpdate>
        {
            public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutUpdate.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var v = (al as OutUpdate.BasicSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutUpdate.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutUpdate.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutUpdate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUpdate ReadJson(JsonReader reader, Type objectType, OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "BasicSuccess":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                       return new OutUpdate.BasicSuccess(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutUpdate.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutUpdate type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InDelete_JsonNetConverter))]
        public class InDelete
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InDelete";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InDelete";

            public InDelete()
            {
            }

            public InDelete(Net.Sylerex.Octopus.Marketing.GameEventID id)
            {
                Id = id;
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

            public Net.Sylerex.Octopus.Marketing.GameEventID Id  { get; set; }
        }

        public class InDelete_JsonNetConverter : JsonNetConverter<InDelete>
        {
            public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InDelete ReadJson(JsonReader reader, Type objectType, InDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InDelete(
                    Net.Sylerex.Octopus.Marketing.GameEventID.From(jo["id"].Value<string>()));
            }

        }

        [JsonConverter(typeof(OutDelete_JsonNetConverter))]
        public abstract class OutDelete
        {
            private OutDelete()
            {}

            public abstract void Visit(IOutDeleteVisitor visitor);

            public sealed class BasicSuccess: OutDelete
            {
                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDeleteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m)
                {
                    return m.Value;
                }
                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                {
                    return new BasicSuccess(m);
                }
            }

            public sealed class BasicFailure: OutDelete
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDeleteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutDeleteVisitor
            {
                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutDelete_JsonNetConverter : JsonNetConverter<OutDelete>
        {
            public override void WriteJson(JsonWriter writer, OutDelete al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutDelete.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var v = (al as OutDelete.BasicSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutDelete.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutDelete.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutDelete type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutDelete ReadJson(JsonReader reader, Type objectType, OutDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "BasicSuccess":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                       return new OutDelete.BasicSuccess(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutDelete.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutDelete type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InGet_JsonNetConverter))]
        public class InGet
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InGet";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InGet";

            public InGet()
            {
            }

            public InGet(Net.Sylerex.Octopus.Marketing.GameEventID id)
            {
                Id = id;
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

            public Net.Sylerex.Octopus.Marketing.GameEventID Id  { get; set; }
        }

        public class InGet_JsonNetConverter : JsonNetConverter<InGet>
        {
            public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InGet ReadJson(JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InGet(
                    Net.Sylerex.Octopus.Marketing.GameEventID.From(jo["id"].Value<string>()));
            }

        }

        [JsonConverter(typeof(OutGet_JsonNetConverter))]
        public abstract class OutGet
        {
            private OutGet()
            {}

            public abstract void Visit(IOutGetVisitor visitor);

            public sealed class GameEvent: OutGet
            {
                public GameEvent(Net.Sylerex.Octopus.Marketing.GameEvent value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Marketing.GameEvent Value { get; private set; }

                public override void Visit(IOutGetVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Marketing.GameEvent(GameEvent m)
                {
                    return m.Value;
                }
                public static explicit operator GameEvent(Net.Sylerex.Octopus.Marketing.GameEvent m)
                {
                    return new GameEvent(m);
                }
            }

            public sealed class BasicFailure: OutGet
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutGetVisitor
            {
                void Visit(GameEvent visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutGet_JsonNetConverter : JsonNetConverter<OutGet>
        {
            public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutGet.GameEvent)
                {
                    writer.WritePropertyName("GameEvent");
                    var v = (al as OutGet.GameEvent).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutGet.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutGet.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutGet type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGet ReadJson(JsonReader reader, Type objectType, OutGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "GameEvent":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Marketing.GameEvent>(prop.Value.CreateReader());
                       return new OutGet.GameEvent(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutGet.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutGet type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InGetAll_JsonNetConverter))]
        public class InGetAll
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InGetAll";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InGetAll";

            public InGetAll()
            {
            }

            public InGetAll(Net.Sylerex.Octopus.Apps.AppID app, bool includePromotions, Net.Sylerex.Octopus.Common.Iterator iterator)
            {
                App = app;
                IncludePromotions = includePromotions;
                Iterator = iterator;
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

            public Net.Sylerex.Octopus.Apps.AppID App  { get; set; }
            public bool IncludePromotions  { get; set; }
            public Net.Sylerex.Octopus.Common.Iterator Iterator  { get; set; }
        }

        public class InGetAll_JsonNetConverter : JsonNetConverter<InGetAll>
        {
            public override void WriteJson(JsonWriter writer, InGetAll v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("includePromotions");
                writer.WriteValue(v.IncludePromotions);
                if (v.Iterator != null)
                {
                    writer.WritePropertyName("iterator");
                    serializer.Serialize(writer, v.Iterator);
                }
                writer.WriteEndObject();
            }

            public override InGetAll ReadJson(JsonReader reader, Type objectType, InGetAll existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                Net.Sylerex.Octopus.Common.Iterator v2 = null;
                if (jo["iterator"] != null && jo["iterator"].Type != JTokenType.Null)
                    v2 = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(jo["iterator"].CreateReader());
                return new InGetAll(
                    Net.Sylerex.Octopus.Apps.AppID.From(jo["app"].Value<string>()),
                    jo["includePromotions"].Value<bool>(),
                    v2);
            }

        }

        [JsonConverter(typeof(OutGetAll_JsonNetConverter))]
        public abstract class OutGetAll
        {
            private OutGetAll()
            {}

            public abstract void Visit(IOutGetAllVisitor visitor);

            public sealed class GetAllGameEventsResponse: OutGetAll
            {
                public GetAllGameEventsResponse(Net.Sylerex.Octopus.Marketing.GetAllGameEventsResponse value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Marketing.GetAllGameEventsResponse Value { get; private set; }

                public override void Visit(IOutGetAllVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Marketing.GetAllGameEventsResponse(GetAllGameEventsResponse m)
                {
                    return m.Value;
                }
                public static explicit operator GetAllGameEventsResponse(Net.Sylerex.Octopus.Marketing.GetAllGameEventsResponse m)
                {
                    return new GetAllGameEventsResponse(m);
                }
            }

            public sealed class BasicFailure: OutGetAll
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetAllVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutGetAllVisitor
            {
                void Visit(GetAllGameEventsResponse visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutGetAll_JsonNetConverter : JsonNetConverter<OutGetAll>
        {
            public override void WriteJson(JsonWriter writer, OutGetAll al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutGetAll.GetAllGameEventsResponse)
                {
                    writer.WritePropertyName("GetAllGameEventsResponse");
                    var v = (al as OutGetAll.GetAllGameEventsResponse).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutGetAll.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutGetAll.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutGetAll type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetAll ReadJson(JsonReader reader, Type objectType, OutGetAll existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "GetAllGameEventsResponse":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Marketing.GetAllGameEventsResponse>(prop.Value.CreateReader());
                       return new OutGetAll.GetAllGameEventsResponse(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutGetAll.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutGetAll type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InGetPromotions_JsonNetConverter))]
        public class InGetPromotions
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InGetPromotions";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InGetPromotions";

            public InGetPromotions()
            {
            }

            public InGetPromotions(Net.Sylerex.Octopus.Apps.AppID app)
            {
                App = app;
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

            public Net.Sylerex.Octopus.Apps.AppID App  { get; set; }
        }

        public class InGetPromotions_JsonNetConverter : JsonNetConverter<InGetPromotions>
        {
            public override void WriteJson(JsonWriter writer, InGetPromotions v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WriteEndObject();
            }

            public override InGetPromotions ReadJson(JsonReader reader, Type objectType, InGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InGetPromotions(
                    Net.Sylerex.Octopus.Apps.AppID.From(jo["app"].Value<string>()));
            }

        }

        [JsonConverter(typeof(OutGetPromotions_JsonNetConverter))]
        public abstract class OutGetPromotions
        {
            private OutGetPromotions()
            {}

            public abstract void Visit(IOutGetPromotionsVisitor visitor);

            public sealed class AppEntityPromotions: OutGetPromotions
            {
                public AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Apps.AppEntityPromotions Value { get; private set; }

                public override void Visit(IOutGetPromotionsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotions(AppEntityPromotions m)
                {
                    return m.Value;
                }
                public static explicit operator AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions m)
                {
                    return new AppEntityPromotions(m);
                }
            }

            public sealed class BasicFailure: OutGetPromotions
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetPromotionsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutGetPromotionsVisitor
            {
                void Visit(AppEntityPromotions visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutGetPromotions_JsonNetConverter : JsonNetConverter<OutGetPromotions>
        {
            public override void WriteJson(JsonWriter writer, OutGetPromotions al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutGetPromotions.AppEntityPromotions)
                {
                    writer.WritePropertyName("AppEntityPromotions");
                    var v = (al as OutGetPromotions.AppEntityPromotions).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutGetPromotions.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutGetPromotions.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutGetPromotions type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetPromotions ReadJson(JsonReader reader, Type objectType, OutGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "AppEntityPromotions":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityPromotions>(prop.Value.CreateReader());
                       return new OutGetPromotions.AppEntityPromotions(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutGetPromotions.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutGetPromotions type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InPromote_JsonNetConverter))]
        public class InPromote
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InPromote";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InPromote";

            public InPromote()
            {
            }

            public InPromote(Net.Sylerex.Octopus.Marketing.GameEventID id, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Octopus.Apps.SpaceID fromSpace, Net.Sylerex.Octopus.Apps.SpaceID toSpace)
            {
                Id = id;
                Env = env;
                FromSpace = fromSpace;
                ToSpace = toSpace;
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

            public Net.Sylerex.Octopus.Marketing.GameEventID Id  { get; set; }
            public Net.Sylerex.Octopus.Common.Environment Env  { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID FromSpace  { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID ToSpace  { get; set; }
        }

        public class InPromote_JsonNetConverter : JsonNetConverter<InPromote>
        {
            public override void WriteJson(JsonWriter writer, InPromote v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
                if (v.FromSpace != null)
                {
                    writer.WritePropertyName("fromSpace");
                    writer.WriteValue(v.FromSpace.ToString());
                }
                if (v.ToSpace != null)
                {
                    writer.WritePropertyName("toSpace");
                    writer.WriteValue(v.ToSpace.ToString());
                }
                writer.WriteEndObject();
            }

            public override InPromote ReadJson(JsonReader reader, Type objectType, InPromote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                Net.Sylerex.Octopus.Apps.SpaceID v3 = null;
                if (jo["fromSpace"] != null && jo["fromSpace"].Type != JTokenType.Null)
                    v3 = Net.Sylerex.Octopus.Apps.SpaceID.From(jo["fromSpace"].Value<string>());
                Net.Sylerex.Octopus.Apps.SpaceID v4 = null;
                if (jo["toSpace"] != null && jo["toSpace"].Type != JTokenType.Null)
                    v4 = Net.Sylerex.Octopus.Apps.SpaceID.From(jo["toSpace"].Value<string>());
                return new InPromote(
                    Net.Sylerex.Octopus.Marketing.GameEventID.From(jo["id"].Value<string>()),
                    Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jo["env"].Value<string>()),
                    v3,
                    v4);
            }

        }

        [JsonConverter(typeof(OutPromote_JsonNetConverter))]
        public abstract class OutPromote
        {
            private OutPromote()
            {}

            public abstract void Visit(IOutPromoteVisitor visitor);

            public sealed class AppEntityPromotion: OutPromote
            {
                public AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Apps.AppEntityPromotion Value { get; private set; }

                public override void Visit(IOutPromoteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotion(AppEntityPromotion m)
                {
                    return m.Value;
                }
                public static explicit operator AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion m)
                {
                    return new AppEntityPromotion(m);
                }
            }

            public sealed class BasicFailure: OutPromote
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutPromoteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutPromoteVisitor
            {
                void Visit(AppEntityPromotion visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutPromote_JsonNetConverter : JsonNetConverter<OutPromote>
        {
            public override void WriteJson(JsonWriter writer, OutPromote al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutPromote.AppEntityPromotion)
                {
                    writer.WritePropertyName("AppEntityPromotion");
                    var v = (al as OutPromote.AppEntityPromotion).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutPromote.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutPromote.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutPromote type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutPromote ReadJson(JsonReader reader, Type objectType, OutPromote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "AppEntityPromotion":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityPromotion>(prop.Value.CreateReader());
                       return new OutPromote.AppEntityPromotion(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutPromote.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutPromote type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InDemote_JsonNetConverter))]
        public class InDemote
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InDemote";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InDemote";

            public InDemote()
            {
            }

            public InDemote(Net.Sylerex.Octopus.Marketing.GameEventID id, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Octopus.Apps.SpaceID fromSpace)
            {
                Id = id;
                Env = env;
                FromSpace = fromSpace;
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

            public Net.Sylerex.Octopus.Marketing.GameEventID Id  { get; set; }
            public Net.Sylerex.Octopus.Common.Environment Env  { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID FromSpace  { get; set; }
        }

        public class InDemote_JsonNetConverter : JsonNetConverter<InDemote>
        {
            public override void WriteJson(JsonWriter writer, InDemote v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
                if (v.FromSpace != null)
                {
                    writer.WritePropertyName("fromSpace");
                    writer.WriteValue(v.FromSpace.ToString());
                }
                writer.WriteEndObject();
            }

            public override InDemote ReadJson(JsonReader reader, Type objectType, InDemote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                Net.Sylerex.Octopus.Apps.SpaceID v3 = null;
                if (jo["fromSpace"] != null && jo["fromSpace"].Type != JTokenType.Null)
                    v3 = Net.Sylerex.Octopus.Apps.SpaceID.From(jo["fromSpace"].Value<string>());
                return new InDemote(
                    Net.Sylerex.Octopus.Marketing.GameEventID.From(jo["id"].Value<string>()),
                    Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jo["env"].Value<string>()),
                    v3);
            }

        }

        [JsonConverter(typeof(OutDemote_JsonNetConverter))]
        public abstract class OutDemote
        {
            private OutDemote()
            {}

            public abstract void Visit(IOutDemoteVisitor visitor);

            public sealed class BasicSuccess: OutDemote
            {
                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDemoteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m)
                {
                    return m.Value;
                }
                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                {
                    return new BasicSuccess(m);
                }
            }

            public sealed class BasicFailure: OutDemote
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDemoteVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutDemoteVisitor
            {
                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutDemote_JsonNetConverter : JsonNetConverter<OutDemote>
        {
            public override void WriteJson(JsonWriter writer, OutDemote al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutDemote.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var v = (al as OutDemote.BasicSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutDemote.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutDemote.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutDemote type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutDemote ReadJson(JsonReader reader, Type objectType, OutDemote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "BasicSuccess":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                       return new OutDemote.BasicSuccess(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutDemote.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutDemote type: " + prop.Name);
                }
            }
        }

        [JsonConverter(typeof(InClose_JsonNetConverter))]
        public class InClose
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventsService";
            public static readonly string RTTI_CLASSNAME = "InClose";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventsService.InClose";

            public InClose()
            {
            }

            public InClose(Net.Sylerex.Octopus.Marketing.GameEventID id)
            {
                Id = id;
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

            public Net.Sylerex.Octopus.Marketing.GameEventID Id  { get; set; }
        }

        public class InClose_JsonNetConverter : JsonNetConverter<InClose>
        {
            public override void WriteJson(JsonWriter writer, InClose v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InClose ReadJson(JsonReader reader, Type objectType, InClose existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                return new InClose(
                    Net.Sylerex.Octopus.Marketing.GameEventID.From(jo["id"].Value<string>()));
            }

        }

        [JsonConverter(typeof(OutClose_JsonNetConverter))]
        public abstract class OutClose
        {
            private OutClose()
            {}

            public abstract void Visit(IOutCloseVisitor visitor);

            public sealed class BasicSuccess: OutClose
            {
                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutCloseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m)
                {
                    return m.Value;
                }
                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                {
                    return new BasicSuccess(m);
                }
            }

            public sealed class BasicFailure: OutClose
            {
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutCloseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m)
                {
                    return m.Value;
                }
                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new BasicFailure(m);
                }
            }


            public interface IOutCloseVisitor
            {
                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

        }

        public class OutClose_JsonNetConverter : JsonNetConverter<OutClose>
        {
            public override void WriteJson(JsonWriter writer, OutClose al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutClose.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var v = (al as OutClose.BasicSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutClose.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var v = (al as OutClose.BasicFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                {
                    throw new Exception("Unknown OutClose type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutClose ReadJson(JsonReader reader, Type objectType, OutClose existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var prop = jo.Properties().First();
                switch (prop.Name)
                {
                    case "BasicSuccess":
                       var v0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                       return new OutClose.BasicSuccess(v0);
                    case "BasicFailure":
                       var v1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                       return new OutClose.BasicFailure(v1);
                    default:
                       throw new Exception("Unknown OutClose type: " + prop.Name);
                }
            }
        }
    }
}
