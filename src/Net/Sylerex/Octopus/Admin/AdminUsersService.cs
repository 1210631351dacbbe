/*
 * Defines the JSON wire messages for user administration: seven request records (create, retrieve,
 * retrieve public, retrieve public for a list of ids, update, update role, delete) and nine result
 * types, each paired with a JSON.NET converter. Each request class is a mutable record whose
 * converter writes a flat object with camel-case keys and reads it back through a new instance.
 * Each result is a closed two-case sum type: one success case and an AdminServiceFailure case
 * wrapping BasicFailure. It travels as a single-property object keyed by the case name. The
 * JsonConverter attribute on every type sends all JSON.NET reads and writes of it through its
 * paired converter, and callers branch on results through the visitor interfaces.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;

using Newtonsoft.Json.Linq;

using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;


namespace Net.Sylerex.Octopus.Admin
{
    /// <summary>
    /// Static, so it cannot be instantiated or subclassed; it only groups the message types and
    /// their converters, which callers reach as AdminUsersService.InCreate,
    /// AdminUsersService.OutCreate.UserID and so on.
    /// </summary>
    public static class AdminUsersService
    {
        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InCreate
         * @rtti net.sylerex.octopus.admin.AdminUsersService InCreate
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InCreate_JsonNetConverter))]
        public class InCreate
        {
            /// <summary>
            /// Package part of the RTTI name. It repeats the
            /// net.sylerex.octopus.admin.AdminUsersService path from the type tag above, and every
            /// In type in this class uses the same value.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            public static readonly string RTTI_CLASSNAME = "InCreate";
            /// <summary>
            /// Static field initializers run in text order, so this line must stay below the two
            /// fields it joins. If it moved above them, both would still be null and the result
            /// would be just ".". Here it gives
            /// "net.sylerex.octopus.admin.AdminUsersService.InCreate".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InCreate()
            {
            }

            /** Constructor with parameters */
            public InCreate(
                Net.Sylerex.Octopus.Auth.UserCreateData data)
            {
                // The reference is stored as given, with no null check and no copy, so the caller
                // and this request share one UserCreateData object.
                Data = data;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name Data */
            public Net.Sylerex.Octopus.Auth.UserCreateData Data
            {
                // Public get and set, so Data can be replaced after construction; the converter
                // reads it only when writing, so the value present at that moment is the one sent.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InCreate_JsonNetConverter : JsonNetConverter<InCreate>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InCreate v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The output shape is {"data": ...}. The key is lower-case while the property is
                // Data, and ReadJson looks up the same literal, so the two strings must change
                // together.
                writer.WriteStartObject();
                // The payload goes through serializer.Serialize rather than WriteValue, so the
                // serializer's own handling of UserCreateData, including any converter registered
                // for it, decides the nested JSON.
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InCreate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // JObject.Load buffers the whole object and moves the reader past its closing
                // brace, which lets properties be looked up by name in any order instead of being
                // read token by token.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // obj["data"] is null when the key is absent, so CreateReader throws
                // NullReferenceException and "data" is mandatory. A present value is read through
                // a fresh reader over just that subtree, with the same serializer so its settings
                // still apply.
                Net.Sylerex.Octopus.Auth.UserCreateData l_Data = serializer.Deserialize<Net.Sylerex.Octopus.Auth.UserCreateData>(obj["data"].CreateReader());
                // A new instance is always built; existingValue and hasExistingValue are ignored,
                // so JSON.NET never populates an object the caller already holds.
                return new InCreate(
                    l_Data);

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutCreate
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutCreate_JsonNetConverter))]
        public abstract class OutCreate
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutCreateVisitor visitor);

            /// <summary>
            /// A private constructor is reachable only inside OutCreate's own body, nested classes
            /// included. So UserID and AdminServiceFailure are the only possible subclasses, which
            /// lets the converter and the visitor cover every result with two branches.
            /// </summary>
            private OutCreate() {}

            /**
             * @type net.sylerex.octopus.auth.UserID
             * @rtti net.sylerex.octopus.auth UserID
             */
            public sealed class UserID : OutCreate
            {

                /** Single data value constructor */
                public UserID(Net.Sylerex.Octopus.Auth.UserID value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Auth.UserID Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutCreateVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Auth.UserID(UserID m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator UserID(Net.Sylerex.Octopus.Auth.UserID m) { return new UserID(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutCreate
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutCreateVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutCreateVisitor
            {
                /// <summary>
                /// Inside OutCreate the short name UserID means the nested case class, so the
                /// visitor receives the wrapper and reads the id from its Value. Each case's Visit
                /// override passes this, whose static type picks the overload at compile time, so
                /// callers need no type tests.
                /// </summary>
                void Visit(UserID visitor);
                /// <summary>
                /// Adding a third case would need a new overload here and a matching branch in both
                /// WriteJson and ReadJson of the converter below; nothing enforces that link at
                /// compile time for the converter.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutCreate_JsonNetConverter : JsonNetConverter<OutCreate>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreate al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Writes exactly one property, whose name is the case tag: {"UserID": <id>} or
                // {"AdminServiceFailure": <failure>}. The tag is the case class name, not the
                // payload type, so a failure is tagged AdminServiceFailure although it carries a
                // BasicFailure.
                writer.WriteStartObject();
                // The is operator yields false for null, so a null al fails both tests and reaches
                // the throw instead of producing an empty object.
                if (al is OutCreate.UserID)
                {
                    writer.WritePropertyName("UserID");
                    // The explicit operator declared on OutCreate.UserID unwraps the case to its
                    // Value. The as cannot give null here, because the is test above has already
                    // passed.
                    Net.Sylerex.Octopus.Auth.UserID info = (Net.Sylerex.Octopus.Auth.UserID)(al as OutCreate.UserID);
                    // The unwrapped payload is serialized, so the value under the tag is the
                    // UserID's own JSON form with no extra layer. This goes through the
                    // serializer, unlike the request classes, which write ids as ToString text.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutCreate.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    // Same unwrap for the failure case: the explicit operator hands back the
                    // BasicFailure that the case holds.
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutCreate.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Reachable only with a null al, since the private constructor rules out any
                    // third subclass. The message concatenates al, so null yields the prefix alone
                    // and an instance adds its ToString text.
                    throw new System.Exception("Unknown OutCreate type: " + al);
                }
                // Only the two successful branches reach this line; on the throw path the object
                // opened above is left unclosed in the writer.
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutCreate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Loading the object first lets the tag be taken from whichever property it holds
                // rather than from a fixed key.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // First throws InvalidOperationException on an empty object {}. With several
                // properties only the first is read and the rest are ignored, so {"UserID": ...,
                // "extra": 1} decodes as the UserID case.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // A C# string switch compares ordinally and case-sensitively, so a tag spelled
                // "userid" falls to the default branch.
                switch (first.Name)
                {
                    case "UserID":
                        {
                            // first.Value is the token under the tag; a reader over it lets the
                            // serializer decode just that payload, with the same settings used
                            // when writing.
                            Net.Sylerex.Octopus.Auth.UserID info1 = serializer.Deserialize<Net.Sylerex.Octopus.Auth.UserID>(first.Value.CreateReader());
                            // Wrapping the payload back into the case class inverts the unwrap
                            // done in WriteJson, so a write followed by a read gives the same case
                            // type.
                            return new OutCreate.UserID(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // Failure results follow the same route: the BasicFailure payload is
                            // decoded, then wrapped in the failure case.
                            return new OutCreate.AdminServiceFailure(info1);
                        }

                    default:
                        // An unknown tag throws a plain System.Exception naming it, so a message
                        // carrying a case this converter does not list makes the whole read fail
                        // rather than return null.
                        throw new System.Exception("Unknown OutCreate type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InRetrieve
         * @rtti net.sylerex.octopus.admin.AdminUsersService InRetrieve
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InRetrieve_JsonNetConverter))]
        public class InRetrieve
        {
            /// <summary>
            /// Each request class holds its own copy of this literal, so changing one copy leaves
            /// the others as they are.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            public static readonly string RTTI_CLASSNAME = "InRetrieve";
            /// <summary>
            /// Set after the two fields above because static initializers run in text order, giving
            /// "net.sylerex.octopus.admin.AdminUsersService.InRetrieve".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InRetrieve()
            {
            }

            /** Constructor with parameters */
            public InRetrieve(
                Net.Sylerex.Octopus.Auth.UserID id)
            {
                // No null check: a null id is stored and fails only when the converter calls
                // ToString on it.
                Id = id;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name Id */
            public Net.Sylerex.Octopus.Auth.UserID Id
            {
                // The setter is public, so Id can be changed after construction; the writer uses
                // whatever value is present when it runs.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InRetrieve_JsonNetConverter : JsonNetConverter<InRetrieve>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieve v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The output shape is {"id": "<text>"}: the id travels as a plain JSON string, not
                // as a nested object.
                writer.WriteStartObject();
                // Id.ToString() is called directly, so a null Id throws NullReferenceException
                // here. For a round trip, the text written must be something UserID.From on the
                // reading side turns back into the same id.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The object is buffered so the "id" key can be found wherever it sits among the
                // properties.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // A missing "id" key gives a null token, and the Value<string> call on it throws.
                // A present value is taken as text and handed to UserID.From, which does all the
                // parsing.
                return new InRetrieve(
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["id"].Value<string>()));

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutRetrieve
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
        public abstract class OutRetrieve
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutRetrieveVisitor visitor);

            /// <summary>
            /// Private, so UserFull and AdminServiceFailure below are the only subclasses, and
            /// every retrieve result is one of them.
            /// </summary>
            private OutRetrieve() {}

            /**
             * @type net.sylerex.octopus.auth.UserFull
             * @rtti net.sylerex.octopus.auth UserFull
             */
            public sealed class UserFull : OutRetrieve
            {

                /** Single data value constructor */
                public UserFull(Net.Sylerex.Octopus.Auth.UserFull value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Auth.UserFull Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrieveVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Auth.UserFull(UserFull m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator UserFull(Net.Sylerex.Octopus.Auth.UserFull m) { return new UserFull(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutRetrieve
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrieveVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutRetrieveVisitor
            {
                /// <summary>
                /// Within OutRetrieve the name UserFull means the nested case class, so the visitor
                /// receives the wrapper; the full user record is its Value or an explicit cast to
                /// the Auth type.
                /// </summary>
                void Visit(UserFull visitor);
                /// <summary>
                /// Failure overload: the visitor receives the case object and can cast it to
                /// BasicFailure to read the failure payload.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutRetrieve_JsonNetConverter : JsonNetConverter<OutRetrieve>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrieve al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Success is written as {"UserFull": <user>} and failure as
                // {"AdminServiceFailure": <failure>}; ReadJson expects those exact tags.
                writer.WriteStartObject();
                // The case class is named with its OutRetrieve prefix, and the payload type with
                // its full namespace, so the two same-named UserFull types stay apart.
                if (al is OutRetrieve.UserFull)
                {
                    writer.WritePropertyName("UserFull");
                    // The explicit operator on OutRetrieve.UserFull returns its Value; the
                    // preceding is test ensures the operand is non-null.
                    Net.Sylerex.Octopus.Auth.UserFull info = (Net.Sylerex.Octopus.Auth.UserFull)(al as OutRetrieve.UserFull);
                    // The user record is written in the serializer's own form for that type,
                    // directly under the tag.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutRetrieve.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    // The failure payload is extracted with the case's explicit operator before
                    // serializing, so no wrapper layer appears in the JSON.
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutRetrieve.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Reached only by a null argument; the private constructor makes any third
                    // subclass impossible.
                    throw new System.Exception("Unknown OutRetrieve type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The whole result object is loaded before the tag is examined.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // {} makes First throw InvalidOperationException; any properties after the first
                // are ignored.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // Tags are matched exactly and case-sensitively against the two case class names.
                switch (first.Name)
                {
                    case "UserFull":
                        {
                            // The payload under the tag is decoded as the Auth UserFull record
                            // with the same serializer settings.
                            Net.Sylerex.Octopus.Auth.UserFull info1 = serializer.Deserialize<Net.Sylerex.Octopus.Auth.UserFull>(first.Value.CreateReader());
                            // Rewraps the record so the caller gets an OutRetrieve and dispatches
                            // through Visit.
                            return new OutRetrieve.UserFull(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // A failure payload is decoded as BasicFailure and wrapped in the
                            // failure case.
                            return new OutRetrieve.AdminServiceFailure(info1);
                        }

                    default:
                        // Any tag other than the two listed ends the read with an exception naming
                        // the tag.
                        throw new System.Exception("Unknown OutRetrieve type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InRetrievePublic
         * @rtti net.sylerex.octopus.admin.AdminUsersService InRetrievePublic
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InRetrievePublic_JsonNetConverter))]
        public class InRetrievePublic
        {
            /// <summary>
            /// Same package literal as in the other request types, held separately per class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            /// <summary>
            /// Class-name literal; it differs from InRetrieve's value only in this string, while
            /// the converter code is otherwise shaped the same.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InRetrievePublic";
            /// <summary>
            /// Text-order initialization gives
            /// "net.sylerex.octopus.admin.AdminUsersService.InRetrievePublic".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InRetrievePublic()
            {
            }

            /** Constructor with parameters */
            public InRetrievePublic(
                Net.Sylerex.Octopus.Auth.UserID id)
            {
                // Stores the id without a check; a null id is kept and fails later in the writer's
                // ToString call.
                Id = id;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name Id */
            public Net.Sylerex.Octopus.Auth.UserID Id
            {
                // Public getter and setter; nothing ties Id to the value passed to the constructor
                // once the object exists.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InRetrievePublic_JsonNetConverter : JsonNetConverter<InRetrievePublic>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrievePublic v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Same wire shape as InRetrieve, {"id": "<text>"}. Only the target type chosen
                // when reading tells the two apart; the JSON itself carries no type name.
                writer.WriteStartObject();
                // Calls ToString on Id, so a null Id throws NullReferenceException; the text must
                // parse back through UserID.From.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InRetrievePublic ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InRetrievePublic existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Buffered so the "id" key is found regardless of position.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // A missing "id" key makes the Value<string> call throw; otherwise its text is
                // parsed by UserID.From into the request's id.
                return new InRetrievePublic(
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["id"].Value<string>()));

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutRetrievePublic
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutRetrievePublic_JsonNetConverter))]
        public abstract class OutRetrievePublic
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutRetrievePublicVisitor visitor);

            /// <summary>
            /// Private constructor: the closed set of results is UserPublic and
            /// AdminServiceFailure.
            /// </summary>
            private OutRetrievePublic() {}

            /**
             * @type net.sylerex.octopus.auth.UserPublic
             * @rtti net.sylerex.octopus.auth UserPublic
             */
            public sealed class UserPublic : OutRetrievePublic
            {

                /** Single data value constructor */
                public UserPublic(Net.Sylerex.Octopus.Auth.UserPublic value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Auth.UserPublic Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrievePublicVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Auth.UserPublic(UserPublic m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator UserPublic(Net.Sylerex.Octopus.Auth.UserPublic m) { return new UserPublic(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutRetrievePublic
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrievePublicVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutRetrievePublicVisitor
            {
                /// <summary>
                /// The visitor receives the nested UserPublic case, not the Auth record; the record
                /// is reached through Value.
                /// </summary>
                void Visit(UserPublic visitor);
                /// <summary>
                /// The failure overload mirrors the one in every other result type in this class,
                /// all carrying BasicFailure.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutRetrievePublic_JsonNetConverter : JsonNetConverter<OutRetrievePublic>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrievePublic al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Success is written as {"UserPublic": <user>} and failure as
                // {"AdminServiceFailure": <failure>}.
                writer.WriteStartObject();
                if (al is OutRetrievePublic.UserPublic)
                {
                    writer.WritePropertyName("UserPublic");
                    // The payload type is named in full and the case with its OutRetrievePublic
                    // prefix, so the unwrap picks the case class's explicit operator.
                    Net.Sylerex.Octopus.Auth.UserPublic info = (Net.Sylerex.Octopus.Auth.UserPublic)(al as OutRetrievePublic.UserPublic);
                    // The public user record is written in the serializer's own form for that
                    // type, under the tag.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutRetrievePublic.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutRetrievePublic.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Only a null argument reaches this branch.
                    throw new System.Exception("Unknown OutRetrievePublic type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutRetrievePublic ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutRetrievePublic existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The result object is buffered before dispatch.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // An empty object makes First throw InvalidOperationException; only the first
                // property counts.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // Exact, case-sensitive match on the tag.
                switch (first.Name)
                {
                    case "UserPublic":
                        {
                            // Decodes the payload under the tag as the Auth UserPublic record.
                            Net.Sylerex.Octopus.Auth.UserPublic info1 = serializer.Deserialize<Net.Sylerex.Octopus.Auth.UserPublic>(first.Value.CreateReader());
                            // Rewraps the payload into the case class for visitor dispatch.
                            return new OutRetrievePublic.UserPublic(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // Failure payloads are decoded and wrapped the same way as in the
                            // other converters.
                            return new OutRetrievePublic.AdminServiceFailure(info1);
                        }

                    default:
                        // Any other tag raises an exception naming the tag.
                        throw new System.Exception("Unknown OutRetrievePublic type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InRetrievePublicFor
         * @rtti net.sylerex.octopus.admin.AdminUsersService InRetrievePublicFor
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InRetrievePublicFor_JsonNetConverter))]
        public class InRetrievePublicFor
        {
            /// <summary>
            /// Package literal, again kept as a separate copy in this class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            /// <summary>
            /// Class-name literal; GetClassName returns this and does not derive it from the type.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InRetrievePublicFor";
            /// <summary>
            /// Must follow the two fields above it because of text-order initialization. Here it
            /// gives "net.sylerex.octopus.admin.AdminUsersService.InRetrievePublicFor".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InRetrievePublicFor()
            {
                // Starts with an empty list rather than null, so a request built this way
                // serializes as {"ids": []} and callers can Add without a null check.
                Ids = new List<Net.Sylerex.Octopus.Auth.UserID>();
            }

            /** Constructor with parameters */
            public InRetrievePublicFor(
                List<Net.Sylerex.Octopus.Auth.UserID> ids)
            {
                // The list is stored by reference, not copied, so later changes the caller makes
                // to it appear in this request. A null list is accepted here and makes the
                // writer's foreach throw.
                Ids = ids;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name Ids */
            public List<Net.Sylerex.Octopus.Auth.UserID> Ids
            {
                // The setter is public, so the empty list from the parameterless constructor is
                // only a starting value and may be replaced, including with null.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InRetrievePublicFor_JsonNetConverter : JsonNetConverter<InRetrievePublicFor>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrievePublicFor v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The output shape is {"ids": ["<text>", ...]}, one string per id in list order.
                writer.WriteStartObject();
                writer.WritePropertyName("ids");
                // An empty list still writes the key with [], so the reader always finds an array
                // for output from this writer.
                writer.WriteStartArray();
                // Iterating a null Ids throws NullReferenceException. Changing the list during the
                // loop makes List's enumerator throw InvalidOperationException.
                foreach (var i in v.Ids)
                {
                    // Each id is written as its ToString text, the same encoding as the single-id
                    // requests, so a null element throws NullReferenceException here.
                    writer.WriteValue(i.ToString());
                }
                writer.WriteEndArray();

                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InRetrievePublicFor ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InRetrievePublicFor existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The object is loaded whole so "ids" can be found by key.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // A new list is filled and passed to the constructor, so the result never shares
                // storage with the parsed JSON tokens.
                List<Net.Sylerex.Octopus.Auth.UserID> l_Ids = new List<Net.Sylerex.Octopus.Auth.UserID>();
                // "ids" must be a JSON array. A missing key gives null, so foreach throws
                // NullReferenceException; a non-array token makes the cast throw
                // InvalidCastException; [] yields an empty list.
                foreach (var m in (Newtonsoft.Json.Linq.JArray)obj["ids"])
                {
                    // Each element is read as a string and parsed by UserID.From, one call per
                    // element in array order.
                    var inst = Net.Sylerex.Octopus.Auth.UserID.From(m.Value<string>());
                    // Every element is added as it appears, so repeated ids stay repeated and
                    // order is preserved.
                    l_Ids.Add(inst);
                }

                // The freshly built list becomes the request's Ids; existingValue is not used.
                return new InRetrievePublicFor(
                    l_Ids);

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutRetrievePublicFor
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutRetrievePublicFor_JsonNetConverter))]
        public abstract class OutRetrievePublicFor
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutRetrievePublicForVisitor visitor);

            /// <summary>
            /// Private, so only UsersPublicResponse and AdminServiceFailure can extend
            /// OutRetrievePublicFor.
            /// </summary>
            private OutRetrievePublicFor() {}

            /**
             * @type net.sylerex.octopus.admin.UsersPublicResponse
             * @rtti net.sylerex.octopus.admin UsersPublicResponse
             */
            public sealed class UsersPublicResponse : OutRetrievePublicFor
            {

                /** Single data value constructor */
                public UsersPublicResponse(Net.Sylerex.Octopus.Admin.UsersPublicResponse value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Admin.UsersPublicResponse Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrievePublicForVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Admin.UsersPublicResponse(UsersPublicResponse m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator UsersPublicResponse(Net.Sylerex.Octopus.Admin.UsersPublicResponse m) { return new UsersPublicResponse(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutRetrievePublicFor
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutRetrievePublicForVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutRetrievePublicForVisitor
            {
                /// <summary>
                /// Inside OutRetrievePublicFor the short name resolves to the nested case class, so
                /// this overload receives the wrapper, whose Value is the admin-namespace response.
                /// </summary>
                void Visit(UsersPublicResponse visitor);
                /// <summary>
                /// The failure overload, alike across all result types in this class.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutRetrievePublicFor_JsonNetConverter : JsonNetConverter<OutRetrievePublicFor>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrievePublicFor al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Success is written as {"UsersPublicResponse": <response>} and failure as
                // {"AdminServiceFailure": <failure>}.
                writer.WriteStartObject();
                // The case class is named with its OutRetrievePublicFor prefix because the bare
                // name means a different type in this converter.
                if (al is OutRetrievePublicFor.UsersPublicResponse)
                {
                    writer.WritePropertyName("UsersPublicResponse");
                    // Within this converter the short name UsersPublicResponse resolves to the
                    // namespace-level Net.Sylerex.Octopus.Admin.UsersPublicResponse. The nested
                    // case class of the same name is in scope only inside OutRetrievePublicFor. So
                    // the cast unwraps the case to its payload, and the variable holds that
                    // payload.
                    UsersPublicResponse info = (Net.Sylerex.Octopus.Admin.UsersPublicResponse)(al as OutRetrievePublicFor.UsersPublicResponse);
                    // Since info is declared as the payload type, the serializer writes the
                    // response record itself, not the case wrapper.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutRetrievePublicFor.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    // The failure payload is unwrapped with the case's explicit operator before
                    // writing.
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutRetrievePublicFor.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Reached only for null.
                    throw new System.Exception("Unknown OutRetrievePublicFor type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutRetrievePublicFor ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutRetrievePublicFor existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The result object is buffered before the tag is read.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // {} makes First throw InvalidOperationException; properties after the first are
                // ignored.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                switch (first.Name)
                {
                    // Exact tag match; "UsersPublicResponse" is both the case name and the payload
                    // type name here.
                    case "UsersPublicResponse":
                        {
                            // ReadJson spells out both names in full, the admin-namespace type for
                            // the payload and OutRetrievePublicFor.UsersPublicResponse for the
                            // case.
                            Net.Sylerex.Octopus.Admin.UsersPublicResponse info1 = serializer.Deserialize<Net.Sylerex.Octopus.Admin.UsersPublicResponse>(first.Value.CreateReader());
                            // Rewraps the decoded response for visitor dispatch.
                            return new OutRetrievePublicFor.UsersPublicResponse(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // A failure payload becomes the failure case.
                            return new OutRetrievePublicFor.AdminServiceFailure(info1);
                        }

                    default:
                        // Any tag other than the two known ones ends the read with an exception.
                        throw new System.Exception("Unknown OutRetrievePublicFor type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InUpdate
         * @rtti net.sylerex.octopus.admin.AdminUsersService InUpdate
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public class InUpdate
        {
            /// <summary>
            /// Package literal copy held by this class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            /// <summary>
            /// Class-name literal for InUpdate.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            /// <summary>
            /// Gives "net.sylerex.octopus.admin.AdminUsersService.InUpdate" through text-order
            /// initialization.
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InUpdate()
            {
            }

            /** Constructor with parameters */
            public InUpdate(
                Net.Sylerex.Octopus.Auth.UserFull user,
                string pass)
            {
                // The user record is stored by reference with no check.
                User = user;
                // Pass may be null; the converter treats null as "no password in the message" and
                // leaves the key out.
                Pass = pass;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name User */
            public Net.Sylerex.Octopus.Auth.UserFull User
            {
                // Public setter; the writer serializes whatever record is held when it runs.
                get;
                set;
            }
            /** @name Pass */
            public string Pass
            {
                // Null here means the key is omitted on write. An empty string is not null, so it
                // is written as "pass": "".
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdate v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The shape is {"user": ..., "pass": "..."}, with the pass key present only when
                // Pass is non-null.
                writer.WriteStartObject();
                // User is always written, even when null, and goes through the serializer, so its
                // nested form comes from however the serializer handles UserFull.
                writer.WritePropertyName("user"); serializer.Serialize(writer, v.User);
                // Leaving the key out rather than writing "pass": null keeps {"user": ...} alone a
                // complete request; ReadJson accepts either form.
                if (v.Pass != null)
                {
                    // The password goes out as a plain JSON string value.
                    writer.WritePropertyName("pass"); writer.WriteValue(v.Pass);

                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InUpdate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The update object is buffered so both keys can be found by name.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // "user" is required on read: a missing key gives null and CreateReader throws
                // NullReferenceException.
                Net.Sylerex.Octopus.Auth.UserFull l_User = serializer.Deserialize<Net.Sylerex.Octopus.Auth.UserFull>(obj["user"].CreateReader());
                // Null is the starting value, so the absence of "pass" maps back to the same null
                // the writer used to omit it.
                string l_Pass = null;
                // Both an absent key and an explicit JSON null leave l_Pass null, so {"user":u}
                // and {"user":u,"pass":null} decode to the same request.
                if (obj["pass"] != null && obj["pass"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    // Only a present, non-null token reaches the Value<string> call.
                    l_Pass = obj["pass"].Value<string>();
                }
                // Builds a new request; a later write of it omits "pass" again whenever l_Pass
                // stayed null.
                return new InUpdate(
                    l_User,
                    l_Pass);

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutUpdate
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdate_JsonNetConverter))]
        public abstract class OutUpdate
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutUpdateVisitor visitor);

            /// <summary>
            /// Private, so AdminServiceSuccess and AdminServiceFailure are the only update
            /// outcomes.
            /// </summary>
            private OutUpdate() {}

            /**
             * @type net.sylerex.octopus.common.BasicSuccess
             * @rtti net.sylerex.octopus.common BasicSuccess
             */
            public sealed class AdminServiceSuccess : OutUpdate
            {

                /** Single data value constructor */
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutUpdate
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutUpdateVisitor
            {
                /// <summary>
                /// Success carries a BasicSuccess payload rather than no data, so a visitor can
                /// read it from the case's Value.
                /// </summary>
                void Visit(AdminServiceSuccess visitor);
                /// <summary>
                /// Failure overload, carrying BasicFailure as in every result type in this class.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutUpdate_JsonNetConverter : JsonNetConverter<OutUpdate>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdate al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Writes {"AdminServiceSuccess": <success>} or {"AdminServiceFailure": <failure>}.
                writer.WriteStartObject();
                // The is test rejects null, which then falls through to the throw.
                if (al is OutUpdate.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    // The explicit operator on the success case returns its BasicSuccess payload.
                    Net.Sylerex.Octopus.Common.BasicSuccess info = (Net.Sylerex.Octopus.Common.BasicSuccess)(al as OutUpdate.AdminServiceSuccess);
                    // The payload is written directly under the tag, in the serializer's own form
                    // for BasicSuccess.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutUpdate.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutUpdate.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Only a null argument ends up here.
                    throw new System.Exception("Unknown OutUpdate type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutUpdate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Buffers the result so the tag can be read first.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // An empty object makes First throw InvalidOperationException.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // Case-sensitive dispatch on the first property name.
                switch (first.Name)
                {
                    case "AdminServiceSuccess":
                        {
                            // The success payload is decoded as BasicSuccess from the value under
                            // the tag.
                            Net.Sylerex.Octopus.Common.BasicSuccess info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(first.Value.CreateReader());
                            // Rewraps it for visitor dispatch.
                            return new OutUpdate.AdminServiceSuccess(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // A failure payload is decoded as BasicFailure and wrapped.
                            return new OutUpdate.AdminServiceFailure(info1);
                        }

                    default:
                        // Unknown tags raise an exception naming them.
                        throw new System.Exception("Unknown OutUpdate type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InUpdateRole
         * @rtti net.sylerex.octopus.admin.AdminUsersService InUpdateRole
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InUpdateRole_JsonNetConverter))]
        public class InUpdateRole
        {
            /// <summary>
            /// Package literal copy for this class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            /// <summary>
            /// Class-name literal returned by GetClassName.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InUpdateRole";
            /// <summary>
            /// Must stay below the fields it joins, given text-order static initialization. Here it
            /// gives "net.sylerex.octopus.admin.AdminUsersService.InUpdateRole".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InUpdateRole()
            {
            }

            /** Constructor with parameters */
            public InUpdateRole(
                Net.Sylerex.Octopus.Auth.UserID userId,
                Net.Sylerex.Octopus.Auth.UserRole role)
            {
                // The id is stored without a check, so a null id fails later in the writer's
                // ToString call.
                UserId = userId;
                // The role is stored as given; the writer turns it into text.
                Role = role;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name UserId */
            public Net.Sylerex.Octopus.Auth.UserID UserId
            {
                // The key for this field on the wire is "userId", unlike the "id" key of the other
                // single-id requests.
                get;
                set;
            }
            /** @name Role */
            public Net.Sylerex.Octopus.Auth.UserRole Role
            {
                // Public setter, read by the converter only at write time.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InUpdateRole_JsonNetConverter : JsonNetConverter<InUpdateRole>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdateRole v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The shape is {"userId": "<text>", "role": "<text>"}, both as strings.
                writer.WriteStartObject();
                // The key is "userId", not "id", so this request's JSON differs from the retrieve
                // and delete requests.
                writer.WritePropertyName("userId"); writer.WriteValue(v.UserId.ToString());
                // Role is written as its ToString text and read back with UserRoleHelpers.From, so
                // a round trip depends on those two agreeing on the text form of each role.
                writer.WritePropertyName("role"); writer.WriteValue(v.Role.ToString());
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InUpdateRole ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InUpdateRole existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // The object is buffered so both keys can be found by name.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Both keys are required: a missing one gives a null token and its Value<string>
                // call throws. Parsing of each value is left to UserID.From and
                // UserRoleHelpers.From.
                return new InUpdateRole(
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["userId"].Value<string>()),
                    Net.Sylerex.Octopus.Auth.UserRoleHelpers.From(obj["role"].Value<string>()));

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutUpdateRole
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdateRole_JsonNetConverter))]
        public abstract class OutUpdateRole
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutUpdateRoleVisitor visitor);

            /// <summary>
            /// Private, so the role-update result is either AdminServiceSuccess or
            /// AdminServiceFailure.
            /// </summary>
            private OutUpdateRole() {}

            /**
             * @type net.sylerex.octopus.common.BasicSuccess
             * @rtti net.sylerex.octopus.common BasicSuccess
             */
            public sealed class AdminServiceSuccess : OutUpdateRole
            {

                /** Single data value constructor */
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutUpdateRoleVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutUpdateRole
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutUpdateRoleVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutUpdateRoleVisitor
            {
                /// <summary>
                /// The success case holds a BasicSuccess, reached by the visitor through Value.
                /// </summary>
                void Visit(AdminServiceSuccess visitor);
                /// <summary>
                /// Failure overload with a BasicFailure payload.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutUpdateRole_JsonNetConverter : JsonNetConverter<OutUpdateRole>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdateRole al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Writes {"AdminServiceSuccess": ...} or {"AdminServiceFailure": ...}, the same
                // tags OutUpdate uses, so the JSON alone does not tell the two result types apart.
                writer.WriteStartObject();
                if (al is OutUpdateRole.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    // The success case's explicit operator yields its payload for writing.
                    Net.Sylerex.Octopus.Common.BasicSuccess info = (Net.Sylerex.Octopus.Common.BasicSuccess)(al as OutUpdateRole.AdminServiceSuccess);
                    serializer.Serialize(writer, info);
                }
                else if (al is OutUpdateRole.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutUpdateRole.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Reached only with null.
                    throw new System.Exception("Unknown OutUpdateRole type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutUpdateRole ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutUpdateRole existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Result object loaded whole before dispatch.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // {} makes First throw InvalidOperationException; extra properties are ignored.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                switch (first.Name)
                {
                    // Tag matched exactly against the success case name.
                    case "AdminServiceSuccess":
                        {
                            // The value under the tag is decoded as BasicSuccess.
                            Net.Sylerex.Octopus.Common.BasicSuccess info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(first.Value.CreateReader());
                            // Rewrapped as the OutUpdateRole success case.
                            return new OutUpdateRole.AdminServiceSuccess(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // A failure payload becomes the OutUpdateRole failure case.
                            return new OutUpdateRole.AdminServiceFailure(info1);
                        }

                    default:
                        // Any other tag raises an exception naming it.
                        throw new System.Exception("Unknown OutUpdateRole type: " + first.Name);
                }
            }
        }


        /**
         * @type net.sylerex.octopus.admin.AdminUsersService.InDelete
         * @rtti net.sylerex.octopus.admin.AdminUsersService InDelete
         **/
        [Newtonsoft.Json.JsonConverter(typeof(InDelete_JsonNetConverter))]
        public class InDelete
        {
            /// <summary>
            /// Package literal copy for the delete request.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin.AdminUsersService";
            /// <summary>
            /// Class-name literal for InDelete.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InDelete";
            /// <summary>
            /// Gives "net.sylerex.octopus.admin.AdminUsersService.InDelete".
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

            /** Default constructor. */
            public InDelete()
            {
            }

            /** Constructor with parameters */
            public InDelete(
                Net.Sylerex.Octopus.Auth.UserID id)
            {
                // Stores the id unchecked; a null id throws later in the writer's ToString call.
                Id = id;
            }

            /** Get package name */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /** Get class name */
            public string GetClassName() { return RTTI_CLASSNAME; }
            /** Get full class name */
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /** @name Id */
            public Net.Sylerex.Octopus.Auth.UserID Id
            {
                // Public setter, so the id to delete can be changed until serialization.
                get;
                set;
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class InDelete_JsonNetConverter : JsonNetConverter<InDelete>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InDelete v, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Same {"id": "<text>"} shape as InRetrieve and InRetrievePublic; the type chosen
                // when reading decides which request it becomes.
                writer.WriteStartObject();
                // A null Id throws NullReferenceException at the ToString call.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override InDelete ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InDelete existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Buffered so "id" is found by key.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // A missing "id" makes the Value<string> call throw; otherwise the text is parsed
                // by UserID.From.
                return new InDelete(
                    Net.Sylerex.Octopus.Auth.UserID.From(obj["id"].Value<string>()));

            }
        }

        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutDelete
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutDelete_JsonNetConverter))]
        public abstract class OutDelete
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutDeleteVisitor visitor);

            /// <summary>
            /// Private, so deletion results are limited to the success and failure cases below.
            /// </summary>
            private OutDelete() {}

            /**
             * @type net.sylerex.octopus.common.BasicSuccess
             * @rtti net.sylerex.octopus.common BasicSuccess
             */
            public sealed class AdminServiceSuccess : OutDelete
            {

                /** Single data value constructor */
                public AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutDeleteVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AdminServiceSuccess m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AdminServiceSuccess(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutDelete
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutDeleteVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutDeleteVisitor
            {
                /// <summary>
                /// Success overload; the case holds a BasicSuccess.
                /// </summary>
                void Visit(AdminServiceSuccess visitor);
                /// <summary>
                /// Failure overload; the case holds a BasicFailure.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutDelete_JsonNetConverter : JsonNetConverter<OutDelete>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutDelete al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Writes {"AdminServiceSuccess": ...} or {"AdminServiceFailure": ...}, with the
                // same tags as the update results.
                writer.WriteStartObject();
                if (al is OutDelete.AdminServiceSuccess)
                {
                    writer.WritePropertyName("AdminServiceSuccess");
                    // Unwraps the success case to its payload with its explicit operator.
                    Net.Sylerex.Octopus.Common.BasicSuccess info = (Net.Sylerex.Octopus.Common.BasicSuccess)(al as OutDelete.AdminServiceSuccess);
                    serializer.Serialize(writer, info);
                }
                else if (al is OutDelete.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutDelete.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Only null reaches this throw.
                    throw new System.Exception("Unknown OutDelete type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutDelete ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutDelete existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Loads the result object before reading the tag.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // An empty object makes First throw InvalidOperationException.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // Exact, case-sensitive tag match.
                switch (first.Name)
                {
                    case "AdminServiceSuccess":
                        {
                            // Decodes the success payload as BasicSuccess.
                            Net.Sylerex.Octopus.Common.BasicSuccess info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(first.Value.CreateReader());
                            // Wraps it as the OutDelete success case.
                            return new OutDelete.AdminServiceSuccess(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // Wraps a decoded BasicFailure as the OutDelete failure case.
                            return new OutDelete.AdminServiceFailure(info1);
                        }

                    default:
                        // Unknown tags end the read with an exception.
                        throw new System.Exception("Unknown OutDelete type: " + first.Name);
                }
            }
        }


        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutAll
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutAll_JsonNetConverter))]
        public abstract class OutAll
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutAllVisitor visitor);

            /// <summary>
            /// Private, so a listing result is either AllResponse or AdminServiceFailure.
            /// </summary>
            private OutAll() {}

            /**
             * @type net.sylerex.octopus.admin.AllResponse
             * @rtti net.sylerex.octopus.admin AllResponse
             */
            public sealed class AllResponse : OutAll
            {

                /** Single data value constructor */
                public AllResponse(Net.Sylerex.Octopus.Admin.AllResponse value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Admin.AllResponse Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutAllVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Admin.AllResponse(AllResponse m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AllResponse(Net.Sylerex.Octopus.Admin.AllResponse m) { return new AllResponse(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutAll
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutAllVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutAllVisitor
            {
                /// <summary>
                /// Inside OutAll the short name AllResponse is the nested case, so the visitor
                /// receives the wrapper and reads the admin-namespace AllResponse from its Value.
                /// </summary>
                void Visit(AllResponse visitor);
                /// <summary>
                /// Failure overload with a BasicFailure payload.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutAll_JsonNetConverter : JsonNetConverter<OutAll>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutAll al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Writes {"AllResponse": <response>} or {"AdminServiceFailure": <failure>}.
                writer.WriteStartObject();
                // The case is named with its OutAll prefix because the bare name means the payload
                // type in this converter.
                if (al is OutAll.AllResponse)
                {
                    writer.WritePropertyName("AllResponse");
                    // The short name AllResponse here resolves to the namespace-level
                    // Net.Sylerex.Octopus.Admin.AllResponse, because the nested case class is in
                    // scope only inside OutAll. The cast unwraps the case to that payload.
                    AllResponse info = (Net.Sylerex.Octopus.Admin.AllResponse)(al as OutAll.AllResponse);
                    // The listing payload is written directly under the tag, with no wrapper
                    // layer.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutAll.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutAll.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Reached only with null.
                    throw new System.Exception("Unknown OutAll type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutAll ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutAll existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Buffers the result object.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // {} makes First throw InvalidOperationException; later properties are ignored.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                // Case-sensitive match on the first property name.
                switch (first.Name)
                {
                    case "AllResponse":
                        {
                            // The value under the tag is decoded as the admin-namespace
                            // AllResponse.
                            Net.Sylerex.Octopus.Admin.AllResponse info1 = serializer.Deserialize<Net.Sylerex.Octopus.Admin.AllResponse>(first.Value.CreateReader());
                            // Rewrapped as the OutAll case for visitor dispatch.
                            return new OutAll.AllResponse(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // A failure payload is wrapped as the OutAll failure case.
                            return new OutAll.AdminServiceFailure(info1);
                        }

                    default:
                        // Any other tag raises an exception naming it.
                        throw new System.Exception("Unknown OutAll type: " + first.Name);
                }
            }
        }


        /**
         * Algebraic data type.
         *
         * @type net.sylerex.octopus.admin.AdminUsersService.OutAllInactives
         */
        [Newtonsoft.Json.JsonConverter(typeof(OutAllInactives_JsonNetConverter))]
        public abstract class OutAllInactives
        {
            /**
             * Visitor pattern implementation.
             *
             * @param visitor visitor type object.
             */
            public abstract void Visit(IOutAllInactivesVisitor visitor);

            /// <summary>
            /// Private, so only the two nested cases can extend OutAllInactives.
            /// </summary>
            private OutAllInactives() {}

            /**
             * @type net.sylerex.octopus.admin.AllResponse
             * @rtti net.sylerex.octopus.admin AllResponse
             */
            public sealed class AllResponse : OutAllInactives
            {

                /** Single data value constructor */
                public AllResponse(Net.Sylerex.Octopus.Admin.AllResponse value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Admin.AllResponse Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutAllInactivesVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Admin.AllResponse(AllResponse m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AllResponse(Net.Sylerex.Octopus.Admin.AllResponse m) { return new AllResponse(m); }
            }

            /**
             * @type net.sylerex.octopus.common.BasicFailure
             * @rtti net.sylerex.octopus.common BasicFailure
             */
            public sealed class AdminServiceFailure : OutAllInactives
            {

                /** Single data value constructor */
                public AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }

                /** Wrapped value */
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /** Visit method implementation. */
                public override void Visit(IOutAllInactivesVisitor visitor) { visitor.Visit(this); }
                /** Cast data value to base type */
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AdminServiceFailure m) { return m.Value; }
                /** Cast base type to data value */
                public static explicit operator AdminServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AdminServiceFailure(m); }
            }


            /** Visitor interface. Should be implemented by visitors. */
            public interface IOutAllInactivesVisitor
            {
                /// <summary>
                /// The short name here means OutAllInactives.AllResponse, the nested wrapper, whose
                /// Value is the same admin-namespace AllResponse type that OutAll carries.
                /// </summary>
                void Visit(AllResponse visitor);
                /// <summary>
                /// Failure overload, as in the other result types.
                /// </summary>
                void Visit(AdminServiceFailure visitor);
            }
        }

        /** @brief Marshalling support for JSON.NET */
        public class OutAllInactives_JsonNetConverter : JsonNetConverter<OutAllInactives>
        {
            /** Write JSON data */
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutAllInactives al, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Uses the same tags and payload types as OutAll, so a given JSON text decodes as
                // either; the target type the caller requests decides which.
                writer.WriteStartObject();
                // The case is named with its OutAllInactives prefix to keep it apart from the
                // namespace-level payload type.
                if (al is OutAllInactives.AllResponse)
                {
                    writer.WritePropertyName("AllResponse");
                    // The declared type of info is the namespace-level AllResponse, so the
                    // explicit operator on the OutAllInactives case supplies the unwrapped
                    // payload.
                    AllResponse info = (Net.Sylerex.Octopus.Admin.AllResponse)(al as OutAllInactives.AllResponse);
                    // The serializer writes the listing record in its own form under the tag.
                    serializer.Serialize(writer, info);
                }
                else if (al is OutAllInactives.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure info = (Net.Sylerex.Octopus.Common.BasicFailure)(al as OutAllInactives.AdminServiceFailure);
                    serializer.Serialize(writer, info);
                }
                else
                {
                    // Only a null argument reaches this branch.
                    throw new System.Exception("Unknown OutAllInactives type: " + al);
                }
                writer.WriteEndObject();
            }

            /** Read JSON data */
            public override OutAllInactives ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutAllInactives existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Result object loaded before the tag is read.
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // An empty object makes First throw InvalidOperationException.
                Newtonsoft.Json.Linq.JProperty first = obj.Properties().First();
                switch (first.Name)
                {
                    // Exact match on the listing tag, identical to OutAll's.
                    case "AllResponse":
                        {
                            // Decodes the payload as the admin-namespace AllResponse.
                            Net.Sylerex.Octopus.Admin.AllResponse info1 = serializer.Deserialize<Net.Sylerex.Octopus.Admin.AllResponse>(first.Value.CreateReader());
                            // Wraps it as the OutAllInactives case, not the OutAll one, even
                            // though the JSON is the same.
                            return new OutAllInactives.AllResponse(info1);
                        }

                    case "AdminServiceFailure":
                        {
                            Net.Sylerex.Octopus.Common.BasicFailure info1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(first.Value.CreateReader());
                            // Failure payload wrapped as the OutAllInactives failure case.
                            return new OutAllInactives.AdminServiceFailure(info1);
                        }

                    default:
                        // Any tag other than the two known ones ends the read with an exception.
                        throw new System.Exception("Unknown OutAllInactives type: " + first.Name);
                }
            }
        }

    }
}
