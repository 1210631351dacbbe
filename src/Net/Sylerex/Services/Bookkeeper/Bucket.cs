/*
 * Holds a list of item units together with a Guid version and a BucketID, and converts the whole
 * to and from a JSON object with the keys goods, version and id. The writer emits each item
 * through the serializer, the version as a Guid string and the id through BucketID.ToString. The
 * reader looks values up by key, so property order in the input does not matter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IRT.Marshaller;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(Bucket_JsonNetConverter))]
    public class Bucket
    {
        /// <summary>
        /// Fixed type-name strings returned by the three Get methods below; being static readonly,
        /// they are shared by all instances.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "Bucket";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.Bucket";

        /// <summary>
        /// Starts Goods as an empty list so that WriteJson can iterate it; Version and Id keep
        /// their default values.
        /// </summary>
        public Bucket()
        {
            Goods = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
        }

        /// <summary>
        /// The list is stored by reference, not copied, so later changes made through the caller's
        /// list show up in Goods.
        /// </summary>
        public Bucket(List<Net.Sylerex.Services.Bookkeeper.ItemUnit> p_goods, Guid p_version, Net.Sylerex.Services.Bookkeeper.BucketID p_id)
        {
            Goods = p_goods;
            Version = p_version;
            Id = p_id;
        }

        public string GetPackageName()
        {
            return Bucket.RTTI_PACKAGE;
        }
        
        public string GetClassName()
        {
            return Bucket.RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return Bucket.RTTI_FULLCLASSNAME;
        }

        public List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Goods 
        {
            get;
            set;
        }
        public Guid Version 
        {
            get;
            set;
        }
        public Net.Sylerex.Services.Bookkeeper.BucketID Id 
        {
            get;
            set;
        }
    }

    public class Bucket_JsonNetConverter : JsonNetConverter<Bucket>
    {
        public Bucket_JsonNetConverter() {}
        
        public override void WriteJson(JsonWriter writer, Net.Sylerex.Services.Bookkeeper.Bucket v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("goods");
            writer.WriteStartArray();
            
            // Goods must not be null here, because iterating a null list throws
            // NullReferenceException.
            foreach (var sv in v.Goods) {
                serializer.Serialize(writer, sv);
            }
            
            writer.WriteEndArray();
            writer.WritePropertyName("version");
            writer.WriteValue(v.Version.ToString());
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WriteEndObject();
        }

        public override Net.Sylerex.Services.Bookkeeper.Bucket ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Services.Bookkeeper.Bucket existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            var goods = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
            
            // The cast requires goods to be a JSON array; if the key is missing the cast yields
            // null and the loop throws.
            foreach (var j in (JArray)jsonObject["goods"])
            {
                var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(j.CreateReader());
                goods.Add(tval);
            }
            
            return new Net.Sylerex.Services.Bookkeeper.Bucket(
                goods,
                new Guid(jsonObject["version"].Value<string>()),
                Net.Sylerex.Services.Bookkeeper.BucketID.From(jsonObject["id"].Value<string>())
            );
        }
    }
}
