/*
 * Describes one delivery of a package: the goods handed over now, the item units scheduled for
 * later times, and the PackageID they belong to. The converter writes "next" and "goods" as JSON
 * arrays whose elements go through the serializer, so each NextItemUnit and ItemUnit is shaped by
 * its own converter. It writes "package" as the PackageID string. Reading rebuilds both lists
 * element by element in array order and parses the id with PackageID.From, so all three keys must
 * be present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  PackageDelivery
    /// </summary>
    [JsonConverter(typeof(PackageDelivery_JsonNetConverter))]
    public class PackageDelivery
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "PackageDelivery";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PackageDelivery";

        /// <summary>
        /// Both lists start empty so WriteJson can loop over them on a default instance. Package
        /// stays null, and WriteJson's v.Package.ToString() throws a NullReferenceException unless
        /// Package is set first.
        /// </summary>
        public PackageDelivery() : base()
        {
            Next = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.NextItemUnit>();
            Goods = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// The lists are kept as the references passed in. Later changes made through either
        /// reference are visible through both.
        /// </summary>
        public PackageDelivery(System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.NextItemUnit> next, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> goods, Net.Sylerex.Services.Bookkeeper.PackageID package)
        {
            Next = next;
            Goods = goods;
            Package = package;
        }

        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.NextItemUnit> Next
        {
            get;
            set;
        }

        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Goods
        {
            get;
            set;
        }

        public Net.Sylerex.Services.Bookkeeper.PackageID Package
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  PackageDelivery_JsonNetConverter
    /// </summary>
    public class PackageDelivery_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PackageDelivery>
    {

        public PackageDelivery_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, PackageDelivery v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("next");
            writer.WriteStartArray();
            // Each NextItemUnit is serialized in list order, with "when" as text and "unit"
            // nested.
            foreach (var _item in v.Next)
            {
                serializer.Serialize(writer, _item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("goods");
            writer.WriteStartArray();
            foreach (var _item in v.Goods)
            {
                serializer.Serialize(writer, _item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("package");
            // Written as the single string PackageID.ToString produces, for example
            // "PackageID#<app>:<id>".
            writer.WriteValue(v.Package.ToString());
            writer.WriteEndObject();

        }

        public override PackageDelivery ReadJson(JsonReader reader, Type objectType, PackageDelivery existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            JArray __jo_next = jo["next"] as JArray;
            System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.NextItemUnit> __var_next = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.NextItemUnit>();
            // If "next" is absent or not an array, __jo_next is null and this foreach throws a
            // NullReferenceException. The same holds for "goods" below.
            foreach(var jsonToken in __jo_next)
            {
                var __var_item = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NextItemUnit>(jsonToken.CreateReader());
                __var_next.Add( __var_item);
            }
                

            JArray __jo_goods = jo["goods"] as JArray;
            System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> __var_goods = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
            foreach(var jsonToken in __jo_goods)
            {
                // Each element is read through its own token reader, so ItemUnit's converter
                // handles exactly one item.
                var __var_item = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(jsonToken.CreateReader());
                __var_goods.Add( __var_item);
            }
                

            // PackageID.From throws an ArgumentException if the string lacks the "PackageID#"
            // prefix or does not split into exactly two parts.
            return new PackageDelivery(next: __var_next, goods: __var_goods, package: Net.Sylerex.Services.Bookkeeper.PackageID.From(jo["package"].Value<System.String>()));
        }
    }
}
