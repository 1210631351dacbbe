using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    /// <summary>
    /// Reads a config tree: an object is a node, an object with "Type" a value, and the "$" keys
    /// at the top are the config's own ("$version", "$formatVersion", "$mutations"; the others go
    /// to ProcessRejections). Writes the tree back as ToJObject gives it.
    /// </summary>
    public class ConfigRootBasedConverter<T> : JsonNetConverter<T> where T : BaseConfigRoot, new()
    {
        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer) => value.ToJObject().WriteTo(writer);

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var json = JObject.Load(reader);
            var root = new T();
            var rejections = new Dictionary<string, JToken>();
            foreach (var property in json.Properties())
            {
                switch (property.Name)
                {
                    case "$version": root.Version = property.Value.Value<int>(); break;
                    case "$formatVersion": root.FormatVersion = property.Value.Value<string>(); break;
                    case "$mutations": root.Mutations = ConfigTree.ReadMutations(property.Value); break;
                    default:
                        if (property.Name.StartsWith("$", StringComparison.Ordinal)) rejections[property.Name] = property.Value;
                        else ConfigTree.Add(root, root, property);
                        break;
                }
            }
            root.ProcessRejections(rejections);
            return root;
        }
    }

    internal static class ConfigTree
    {
        public static List<ConfigMutation> ReadMutations(JToken mutations)
        {
            var result = new List<ConfigMutation>();
            foreach (var mutation in mutations) result.Add(new ConfigMutation((JObject)mutation));
            return result;
        }

        /// <summary>
        /// Adds the property to the node: a value when it has a "Type" (other than "node"), else
        /// a node with its properties.
        /// </summary>
        public static void Add(BaseConfigRoot root, ConfigNode parent, JProperty property)
        {
            if (property.Value is JObject value)
            {
                var type = value["Type"];
                if (type != null && type.Type == JTokenType.String && (string)type != "node")
                {
                    parent.Nodes[property.Name] = ConfigVariableFactory.Create(value, property.Name);
                    return;
                }
                var node = new ConfigNode(root, value);
                foreach (var child in value.Properties())
                {
                    if (child.Name != "Type") Add(root, node, child);
                }
                parent.Nodes[property.Name] = node;
            }
        }
    }
}
