/*
 * Defines the request and response message types for group administration calls and the Json.NET
 * converters for them. Each call has an In* class that carries its arguments and an Out* closed
 * union with exactly two cases: a success payload and a BasicFailure. The JsonConverter attribute
 * on each base type sends Newtonsoft serialization to its converter. Unions are written as a
 * single-property object keyed by case name, such as {"AdminServiceFailure": {...}}, and In*
 * arguments are written as lowercase named fields. Reading reverses this by key name, and callers
 * then branch on a union through its visitor interface or through type tests.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Admin
{
    /// <summary>
    /// Has no state or members of its own, and every type here is nested. From outside, the types
    /// are named through it, as in GroupsService.OutGetGroups.
    /// </summary>
    public static class GroupsService
    {
        /// <summary>
        /// Result of the get-groups call: either a GetGroupsResponse payload or a BasicFailure. The
        /// attribute makes Json.NET use OutGetGroups_JsonNetConverter wherever a value is handled
        /// as this type.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutGetGroups_JsonNetConverter))]
        public abstract class OutGetGroups
        {
            /// <summary>
            /// Double dispatch: each case overrides this to call the visitor overload for its own
            /// type, so a caller that implements IOutGetGroupsVisitor handles both outcomes without
            /// casts. Adding a case means adding an interface method that every visitor must then
            /// implement.
            /// </summary>
            public abstract void Visit(IOutGetGroupsVisitor visitor);

            /// <summary>
            /// Success case. It wraps the namespace-level GetGroupsResponse, which has the same
            /// simple name as this nested class. Inside this class the bare name means the class
            /// itself, which is why the payload type is written out in full.
            /// </summary>
            public sealed class GetGroupsResponse : OutGetGroups
            {
                public GetGroupsResponse(Net.Sylerex.Octopus.Admin.GetGroupsResponse value) { this.Value = value; }
                public Net.Sylerex.Octopus.Admin.GetGroupsResponse Value { get; private set; }
                public override void Visit(IOutGetGroupsVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// The explicit casts either unwrap the payload or wrap a payload in a new case
                /// object. Unwrapping a null case reference dereferences null, and the wrapping
                /// direction allocates a new object on every cast.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Admin.GetGroupsResponse(GetGroupsResponse m) { return m.Value; }
                public static explicit operator GetGroupsResponse(Net.Sylerex.Octopus.Admin.GetGroupsResponse m) { return new GetGroupsResponse(m); }
            }

            /// <summary>
            /// Failure case carrying a Common.BasicFailure. The converter writes and matches the
            /// literal key "AdminServiceFailure", which does not depend on this class name, so
            /// renaming the class alone leaves the wire format unchanged.
            /// </summary>
            public sealed class AdminServiceFailure : OutGetGroups
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutGetGroupsVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            /// <summary>
            /// One overload per case. The parameter is named visitor, but it receives the case
            /// object being visited.
            /// </summary>
            public interface IOutGetGroupsVisitor
            {
                void Visit(GetGroupsResponse visitor);
                void Visit(AdminServiceFailure visitor);
            }
            /// <summary>
            /// Because the constructor is private, only classes nested inside OutGetGroups can
            /// derive from it. The two cases here are therefore the complete set, and the
            /// converter's type tests cover every non-null value.
            /// </summary>
            private OutGetGroups() {}
        }

        /// <summary>
        /// Converts between OutGetGroups and a JSON object with one property. The property name
        /// selects the case, and the value is the payload, serialized by the same serializer so
        /// that the payload types' own converters and settings apply.
        /// </summary>
        public class OutGetGroups_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetGroups>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetGroups al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Cases are tested with is, in order. A null value fails both tests and reaches
                // the else branch.
                if (al is OutGetGroups.GetGroupsResponse)
                {
                    writer.WritePropertyName("GetGroupsResponse");
                    var o = (al as OutGetGroups.GetGroupsResponse).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutGetGroups.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutGetGroups.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    // A case added to the union without a matching branch here ends up in this
                    // throw. The message appends the value's ToString text.
                    throw new System.Exception("Unknown OutGetGroups type: " + al);
                }
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Loads the whole object into a JObject first, so the case key can be inspected before
            /// the payload is read. existingValue and hasExistingValue are ignored: every path
            /// either returns a new case object or throws.
            /// </summary>
            public override OutGetGroups ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutGetGroups existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // Only the first property is used. For {"AdminServiceFailure": {...}, "extra": 1}
                // the extra key is ignored, and an empty object {} makes Enumerable.First throw
                // InvalidOperationException.
                var prop = System.Linq.Enumerable.First(jObj.Properties());

                // The switch compares strings case-sensitively, so a key such as
                // "getGroupsResponse" falls to the default branch and throws.
                switch (prop.Name)
                {
                    case "GetGroupsResponse":
                        // The bare name resolves to the namespace-level
                        // Net.Sylerex.Octopus.Admin.GetGroupsResponse, not to the nested case
                        // class. That is because this converter sits outside OutGetGroups; moving
                        // it inside the union would change which type is deserialized here.
                        var o = serializer.Deserialize<GetGroupsResponse>(prop.Value.CreateReader());
                        return new OutGetGroups.GetGroupsResponse(o);
                    case "AdminServiceFailure":
                        // CreateReader gives a fresh reader over just the property's value. The
                        // payload is therefore deserialized on its own, with the same serializer
                        // settings, and nothing after it is consumed.
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetGroups.AdminServiceFailure(o1);
                    default:
                        // Any key other than the two case names throws, and the message names the
                        // unexpected key.
                        throw new System.Exception("Unknown OutGetGroups type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the get-group call: a single group id. InGetGroup_JsonNetConverter
        /// serializes it as {"id": "&lt;text&gt;"} instead of by property reflection, so the JSON
        /// key stays lowercase even though the property is named Id.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InGetGroup_JsonNetConverter))]
        public class InGetGroup
        {
            /// <summary>
            /// The parameterless constructor leaves Id at its default value. The converter never
            /// uses it; it always builds through the one-argument constructor.
            /// </summary>
            public InGetGroup() { }
            public InGetGroup(Net.Sylerex.Octopus.Auth.GroupID id) {
                Id = id;
            }

            /// <summary>
            /// The full class name is the package, a dot and the class name:
            /// "net.sylerex.octopus.admin.GroupsService" + "." + "InGetGroup". The three strings
            /// are kept in step by hand, so a rename has to touch all of them.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InGetGroup";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InGetGroup";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Auth.GroupID Id { get; set; }
        }
        /// <summary>
        /// Hand-written field mapping for InGetGroup. The id is written as a plain JSON string and
        /// read back through GroupID.From, so a written value reads back to an equal id only if
        /// From accepts exactly the text that GroupID.ToString produces.
        /// </summary>
        public class InGetGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetGroup>
        {
            public override void WriteJson(JsonWriter writer, InGetGroup v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InGetGroup ReadJson(JsonReader reader, System.Type objectType, InGetGroup existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                // A missing "id" key makes the JObject indexer return null, and nothing checks for
                // that before the value conversion. Any other keys in the object are ignored.
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                return new InGetGroup(
                    Net.Sylerex.Octopus.Auth.GroupID.From(obj["id"].Value<string>())
                );
            }
        }
        
        /// <summary>
        /// Result of the get-group call: either the Group that was found or a BasicFailure. It has
        /// the same shape and wire format as OutGetGroups, with "Group" as the success key.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutGetGroup_JsonNetConverter))]
        public abstract class OutGetGroup
        {
            public abstract void Visit(IOutGetGroupVisitor visitor);

            /// <summary>
            /// Case named after its payload type Group. Inside this class the bare name Group means
            /// the class itself, so the payload type is spelled out in full.
            /// </summary>
            public sealed class Group : OutGetGroup
            {
                public Group(Net.Sylerex.Octopus.Admin.Group value) { this.Value = value; }
                public Net.Sylerex.Octopus.Admin.Group Value { get; private set; }
                public override void Visit(IOutGetGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Admin.Group(Group m) { return m.Value; }
                public static explicit operator Group(Net.Sylerex.Octopus.Admin.Group m) { return new Group(m); }
            }

            public sealed class AdminServiceFailure : OutGetGroup
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutGetGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutGetGroupVisitor
            {
                void Visit(Group visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutGetGroup() {}
        }

        /// <summary>
        /// Writes {"Group": ...} or {"AdminServiceFailure": ...}. On reading, only the first
        /// property of the object is used, and any other key is rejected with an exception.
        /// </summary>
        public class OutGetGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetGroup>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetGroup al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutGetGroup.Group)
                {
                    writer.WritePropertyName("Group");
                    var o = (al as OutGetGroup.Group).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutGetGroup.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutGetGroup.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutGetGroup type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutGetGroup ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutGetGroup existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // As in the other union converters, an empty object fails here in
                // Enumerable.First, and properties after the first are never looked at.
                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "Group":
                        // Group here is the namespace-level payload type
                        // Net.Sylerex.Octopus.Admin.Group, not OutGetGroup.Group, because the
                        // converter is declared outside the union.
                        var o = serializer.Deserialize<Group>(prop.Value.CreateReader());
                        return new OutGetGroup.Group(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetGroup.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutGetGroup type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the create-group call: the group data to create. Its one field is an object
        /// rather than a string id, and the converter writes it with an extra wrapper level.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InCreateGroup_JsonNetConverter))]
        public class InCreateGroup
        {
            public InCreateGroup() { }
            public InCreateGroup(Net.Sylerex.Octopus.Admin.GroupData data) {
                Data = data;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InCreateGroup";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InCreateGroup";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Admin.GroupData Data { get; set; }
        }
        public class InCreateGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreateGroup>
        {
            /// <summary>
            /// Output shape is {"data": {"&lt;full class name of Data&gt;": &lt;Data
            /// serialized&gt;}}. The inner object's single key is whatever Data.GetFullClassName
            /// returns, so the data's class name travels as that key.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCreateGroup v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("data");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Data.GetFullClassName());
                serializer.Serialize(writer, v.Data);
// The two WriteEndObject calls must stay paired with the two WriteStartObject calls. The first
// closes the wrapper around Data, and the second closes the outer message object.
writer.WriteEndObject();
                writer.WriteEndObject();
            }

            public override InCreateGroup ReadJson(JsonReader reader, System.Type objectType, InCreateGroup existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // The whole "data" value, wrapper included, is passed to Deserialize<GroupData>.
                // Reading back therefore depends on GroupData's own deserialization accepting the
                // {"<full class name>": ...} shape written above. A missing "data" key makes the
                // indexer return null, and nothing checks for that before CreateReader.
                return new InCreateGroup(
                    serializer.Deserialize<Net.Sylerex.Octopus.Admin.GroupData>(obj["data"].CreateReader())
                );
            }
        }
        
        /// <summary>
        /// Result of the create-group call: the created Group or a BasicFailure. It uses the same
        /// keys and payload types as OutGetGroup, so the two results look alike on the wire and
        /// only the requested target type tells them apart.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutCreateGroup_JsonNetConverter))]
        public abstract class OutCreateGroup
        {
            public abstract void Visit(IOutCreateGroupVisitor visitor);

            public sealed class Group : OutCreateGroup
            {
                public Group(Net.Sylerex.Octopus.Admin.Group value) { this.Value = value; }
                public Net.Sylerex.Octopus.Admin.Group Value { get; private set; }
                public override void Visit(IOutCreateGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Admin.Group(Group m) { return m.Value; }
                public static explicit operator Group(Net.Sylerex.Octopus.Admin.Group m) { return new Group(m); }
            }

            public sealed class AdminServiceFailure : OutCreateGroup
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutCreateGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutCreateGroupVisitor
            {
                void Visit(Group visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutCreateGroup() {}
        }

        public class OutCreateGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCreateGroup>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreateGroup al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutCreateGroup.Group)
                {
                    writer.WritePropertyName("Group");
                    var o = (al as OutCreateGroup.Group).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutCreateGroup.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutCreateGroup.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutCreateGroup type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutCreateGroup ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutCreateGroup existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "Group":
                        // Group resolves to the namespace-level Net.Sylerex.Octopus.Admin.Group
                        // for the same reason given in OutGetGroup_JsonNetConverter. This line
                        // therefore deserializes the payload, not the OutCreateGroup.Group case.
                        var o = serializer.Deserialize<Group>(prop.Value.CreateReader());
                        return new OutCreateGroup.Group(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutCreateGroup.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutCreateGroup type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the update-group call: the id of the group to change and its new data. They
        /// are serialized as {"id": "&lt;text&gt;", "data": {"&lt;full class name&gt;": ...}}.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InUpdateGroup_JsonNetConverter))]
        public class InUpdateGroup
        {
            public InUpdateGroup() { }
            public InUpdateGroup(Net.Sylerex.Octopus.Auth.GroupID id, Net.Sylerex.Octopus.Admin.GroupData data) {
                Id = id;
                Data = data;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InUpdateGroup";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InUpdateGroup";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Auth.GroupID Id { get; set; }
            public Net.Sylerex.Octopus.Admin.GroupData Data { get; set; }
        }
        public class InUpdateGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdateGroup>
        {
            /// <summary>
            /// Writes id before data. ReadJson looks keys up by name in a JObject, so reading does
            /// not depend on this order.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdateGroup v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("data");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Data.GetFullClassName());
                serializer.Serialize(writer, v.Data);
writer.WriteEndObject();
                writer.WriteEndObject();
            }

            public override InUpdateGroup ReadJson(JsonReader reader, System.Type objectType, InUpdateGroup existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // Both arguments are read by key and passed to the two-argument constructor. The
                // id goes through GroupID.From and the data through the serializer, with the same
                // round-trip requirements as InGetGroup and InCreateGroup.
                return new InUpdateGroup(
                    Net.Sylerex.Octopus.Auth.GroupID.From(obj["id"].Value<string>())
,
                    serializer.Deserialize<Net.Sylerex.Octopus.Admin.GroupData>(obj["data"].CreateReader())
                );
            }
        }
        
        /// <summary>
        /// Result of the update-group call: BasicSuccess or BasicFailure. Only the outcome comes
        /// back; no group data is returned.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdateGroup_JsonNetConverter))]
        public abstract class OutUpdateGroup
        {
            public abstract void Visit(IOutUpdateGroupVisitor visitor);

            /// <summary>
            /// Success case carrying a Common.BasicSuccess. The converter writes and matches it
            /// under the literal key "AdminServiceSuccess".
            /// </summary>
            public sealed class AdminServiceSuccess : OutUpdateGroup
            {
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
                public override void Visit(IOutUpdateGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            public sealed class AdminServiceFailure : OutUpdateGroup
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutUpdateGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutUpdateGroupVisitor
            {
                void Visit(AdminServiceSuccess visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutUpdateGroup() {}
        }

        /// <summary>
        /// Uses the same single-key scheme as the other union converters, with the keys
        /// "AdminServiceSuccess" and "AdminServiceFailure". The delete, add-user and remove-user
        /// results use the same two keys and payload types, so their JSON is interchangeable and
        /// only the type requested at deserialization decides which union is built.
        /// </summary>
        public class OutUpdateGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdateGroup>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdateGroup al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutUpdateGroup.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    var o = (al as OutUpdateGroup.AdminServiceSuccess).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutUpdateGroup.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutUpdateGroup.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutUpdateGroup type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutUpdateGroup ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUpdateGroup existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "AdminServiceSuccess":
                        // The success payload is deserialized as Common.BasicSuccess, through a
                        // fresh reader over just the property's value.
                        var o = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUpdateGroup.AdminServiceSuccess(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUpdateGroup.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutUpdateGroup type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the delete-group call: only the group id, with the same {"id":
        /// "&lt;text&gt;"} wire shape as InGetGroup.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InDeleteGroup_JsonNetConverter))]
        public class InDeleteGroup
        {
            public InDeleteGroup() { }
            public InDeleteGroup(Net.Sylerex.Octopus.Auth.GroupID id) {
                Id = id;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InDeleteGroup";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InDeleteGroup";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Auth.GroupID Id { get; set; }
        }
        /// <summary>
        /// The mapping is identical to InGetGroup_JsonNetConverter, but the two are separate
        /// classes, so a change to the id encoding has to be made in each of them.
        /// </summary>
        public class InDeleteGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDeleteGroup>
        {
            public override void WriteJson(JsonWriter writer, InDeleteGroup v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InDeleteGroup ReadJson(JsonReader reader, System.Type objectType, InDeleteGroup existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                return new InDeleteGroup(
                    Net.Sylerex.Octopus.Auth.GroupID.From(obj["id"].Value<string>())
                );
            }
        }
        
        /// <summary>
        /// Result of the delete-group call: BasicSuccess or BasicFailure. The private constructor
        /// closes it to these two cases.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutDeleteGroup_JsonNetConverter))]
        public abstract class OutDeleteGroup
        {
            public abstract void Visit(IOutDeleteGroupVisitor visitor);

            public sealed class AdminServiceSuccess : OutDeleteGroup
            {
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
                public override void Visit(IOutDeleteGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            public sealed class AdminServiceFailure : OutDeleteGroup
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutDeleteGroupVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutDeleteGroupVisitor
            {
                void Visit(AdminServiceSuccess visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutDeleteGroup() {}
        }

        /// <summary>
        /// Writes exactly one of the two keys. Any value that is neither case, null included,
        /// reaches the throw.
        /// </summary>
        public class OutDeleteGroup_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDeleteGroup>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutDeleteGroup al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutDeleteGroup.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    var o = (al as OutDeleteGroup.AdminServiceSuccess).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutDeleteGroup.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutDeleteGroup.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutDeleteGroup type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutDeleteGroup ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutDeleteGroup existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // The first property decides the case, as in the other union readers. An empty
                // object throws here, and any later properties are ignored.
                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "AdminServiceSuccess":
                        var o = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutDeleteGroup.AdminServiceSuccess(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutDeleteGroup.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutDeleteGroup type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the add-user call: a group id and a user id. Each is written as a JSON
        /// string under the key "group" or "user".
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InAddUser_JsonNetConverter))]
        public class InAddUser
        {
            public InAddUser() { }
            public InAddUser(Net.Sylerex.Octopus.Auth.GroupID group, Net.Sylerex.Octopus.Auth.UserID user) {
                Group = group;
                User = user;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InAddUser";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InAddUser";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Auth.GroupID Group { get; set; }
            public Net.Sylerex.Octopus.Auth.UserID User { get; set; }
        }
        public class InAddUser_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InAddUser>
        {
            /// <summary>
            /// Group is written before user, and both go through ToString. Reading uses
            /// GroupID.From and UserID.From, so each id type must be able to read back its own text
            /// form.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InAddUser v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("group");
                writer.WriteValue(v.Group.ToString());
                writer.WritePropertyName("user");
                writer.WriteValue(v.User.ToString());
                writer.WriteEndObject();
            }

            public override InAddUser ReadJson(JsonReader reader, System.Type objectType, InAddUser existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                // Keys are looked up by name, so their order in the JSON does not matter. Missing
                // keys are not checked before conversion, and extra keys are ignored.
                return new InAddUser(
                    Net.Sylerex.Octopus.Auth.GroupID.From(obj["group"].Value<string>())
,
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["user"].Value<string>())
                );
            }
        }
        
        /// <summary>
        /// Result of the add-user call: BasicSuccess or BasicFailure, with no further payload.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutAddUser_JsonNetConverter))]
        public abstract class OutAddUser
        {
            public abstract void Visit(IOutAddUserVisitor visitor);

            public sealed class AdminServiceSuccess : OutAddUser
            {
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
                public override void Visit(IOutAddUserVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            public sealed class AdminServiceFailure : OutAddUser
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutAddUserVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutAddUserVisitor
            {
                void Visit(AdminServiceSuccess visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutAddUser() {}
        }

        /// <summary>
        /// Writes {"AdminServiceSuccess": ...} or {"AdminServiceFailure": ...}. For equal payloads
        /// this is the same JSON that OutRemoveUser_JsonNetConverter produces.
        /// </summary>
        public class OutAddUser_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutAddUser>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutAddUser al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutAddUser.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    var o = (al as OutAddUser.AdminServiceSuccess).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutAddUser.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutAddUser.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutAddUser type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutAddUser ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutAddUser existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "AdminServiceSuccess":
                        var o = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutAddUser.AdminServiceSuccess(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutAddUser.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutAddUser type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Arguments of the remove-user call. It has the same fields and wire shape as InAddUser,
        /// {"group": "&lt;text&gt;", "user": "&lt;text&gt;"}, so the JSON alone does not show
        /// whether a user is being added or removed.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InRemoveUser_JsonNetConverter))]
        public class InRemoveUser
        {
            public InRemoveUser() { }
            public InRemoveUser(Net.Sylerex.Octopus.Auth.GroupID group, Net.Sylerex.Octopus.Auth.UserID user) {
                Group = group;
                User = user;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.GroupsService";
            public static readonly string RTTI_CLASSNAME = "InRemoveUser";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupsService.InRemoveUser";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public Net.Sylerex.Octopus.Auth.GroupID Group { get; set; }
            public Net.Sylerex.Octopus.Auth.UserID User { get; set; }
        }
        public class InRemoveUser_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRemoveUser>
        {
            /// <summary>
            /// This mapping duplicates InAddUser_JsonNetConverter, so changes to key names or to
            /// the id encoding must be kept in step in both.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InRemoveUser v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("group");
                writer.WriteValue(v.Group.ToString());
                writer.WritePropertyName("user");
                writer.WriteValue(v.User.ToString());
                writer.WriteEndObject();
            }

            public override InRemoveUser ReadJson(JsonReader reader, System.Type objectType, InRemoveUser existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

                return new InRemoveUser(
                    Net.Sylerex.Octopus.Auth.GroupID.From(obj["group"].Value<string>())
,
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["user"].Value<string>())
                );
            }
        }
        
        /// <summary>
        /// Result of the remove-user call: BasicSuccess or BasicFailure, closed to these two cases
        /// by the private constructor.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutRemoveUser_JsonNetConverter))]
        public abstract class OutRemoveUser
        {
            public abstract void Visit(IOutRemoveUserVisitor visitor);

            public sealed class AdminServiceSuccess : OutRemoveUser
            {
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
                public override void Visit(IOutRemoveUserVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            public sealed class AdminServiceFailure : OutRemoveUser
            {
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { this.Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(IOutRemoveUserVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }

            public interface IOutRemoveUserVisitor
            {
                void Visit(AdminServiceSuccess visitor);
                void Visit(AdminServiceFailure visitor);
            }
            private OutRemoveUser() {}
        }

        public class OutRemoveUser_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRemoveUser>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRemoveUser al,
                Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutRemoveUser.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    var o = (al as OutRemoveUser.AdminServiceSuccess).Value;

                    serializer.Serialize(writer, o);
                }
                else if (al is OutRemoveUser.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    var o = (al as OutRemoveUser.AdminServiceFailure).Value;

                    serializer.Serialize(writer, o);
                }
                else
                {
                    throw new System.Exception("Unknown OutRemoveUser type: " + al);
                }
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Reads the whole object, takes its first property and switches on that property's
            /// name. An empty object throws from Enumerable.First, and an unknown key throws with
            /// that key in the message.
            /// </summary>
            public override OutRemoveUser ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRemoveUser existingValue,
                bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Load(reader);

                var prop = System.Linq.Enumerable.First(jObj.Properties());

                switch (prop.Name)
                {
                    case "AdminServiceSuccess":
                        var o = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutRemoveUser.AdminServiceSuccess(o);
                    case "AdminServiceFailure":
                        var o1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutRemoveUser.AdminServiceFailure(o1);
                    default:
                        throw new System.Exception("Unknown OutRemoveUser type: " + prop.Name);
                }
            }
        }
    }
}
