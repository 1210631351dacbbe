/*
 * Forms a tree of named config variables and serves typed lookups by dot-separated path. Each node
 * keeps its children in Nodes, a reference to the shared root and its own path relative to that
 * root. Accessors prefix the caller's path with that relative path and resolve it through the
 * root, so every node answers from the same root tree. The tree is turned back into JSON in two
 * ways: ToObject builds a plain object of values and deserializes it into a caller type, while
 * ToJObject writes the typed form with version fields and mutation segments.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;

// ReSharper disable PossibleNullReferenceException

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigNode : ConfigVariable, IVariableStorage, INodeStorage
    {
        /// <summary>
        /// Children keyed by a single path segment. A child may itself be a ConfigNode, which forms
        /// the next level.
        /// </summary>
        public Dictionary<string, ConfigVariable> Nodes = new Dictionary<string, ConfigVariable>();

        /// <summary>
        /// Shared root used by every accessor and by PopulateNode; those lookups go through it
        /// instead of this node's own dictionary.
        /// </summary>
        protected BaseConfigRoot root;

        /// <summary>
        /// Path of this node from the root, used as the prefix in GetFullPath; empty when built
        /// from a null token.
        /// </summary>
        protected string relativePath;

        public ConfigNode(BaseConfigRoot root, JToken jtoken)
        {
            this.root = root;
            if (jtoken != null)
            {
                // Json.NET's token path, e.g. "game.shop" for a token two levels down, becomes the
                // prefix for lookups made through this node.
                relativePath = jtoken.Path;
            }
            else
            {
                relativePath = string.Empty;
            }
        }

        public void SetRelativePath(string path)
        {
            relativePath = path;
        }

        /// <summary>
        /// Collects every variable of type T in this subtree into retList, depth first. A matching
        /// child node is added after its own descendants because the recursion runs before the type
        /// test.
        /// </summary>
        public void FindByType<T>(List<T> retList) where T : ConfigVariable
        {
            foreach (var item in Nodes)
            {
                if (item.Value is ConfigNode node)
                {
                    if (node.Nodes != null)
                    {
                        node.FindByType(retList);
                    }
                }

                if (item.Value is T retNode)
                {
                    retList.Add(retNode);
                }
            }
        }

        public ConfigVariable FindByPathDirect(string path)
        {
            var fullPath = GetFullPath(path);

            // Walks down from this node one segment at a time; e.g. "a.b" reads Nodes["a"] and
            // then that node's Nodes["b"]. An empty full path looks up the key "".
            var nodeParts = fullPath.Split('.');
            ConfigVariable retVar = this;
            foreach (var nodePath in nodeParts)
            {
                // Reaching a non-node before the last segment means the path cannot continue, so
                // it is treated as not found.
                if (!(retVar is ConfigNode node))
                {
                    retVar = null;
                    break;
                }
                if (node.Nodes.TryGetValue(nodePath, out var res))
                {
                    retVar = res;
                }
                else
                {
                    retVar = null;
                    break;
                }
            }

            if (retVar == null)
            {
                // The exception carries the caller's path, not the prefixed one.
                throw new TGNotFoundValueException(path);
            }

            return retVar;
        }

        /// <summary>
        /// Same walk as above, but a found variable of another type throws TGWrongTypeException
        /// naming the path, the wanted type and the actual type.
        /// </summary>
        public T FindByPathDirect<T>(string path) where T : ConfigVariable
        {
            var retVar = FindByPathDirect(path);
            if (!(retVar is T))
            {
                throw new TGWrongTypeException(path, typeof(T), retVar.GetType());
            }

            return (T)retVar;
        }

        public override ConfigDataType Type => ConfigDataType.Node;

        /// <summary>
        /// Builds a plain JObject of this subtree's values and lets Json.NET map it onto T, using
        /// the given serializer when one is passed.
        /// </summary>
        public T ToObject<T>(JsonSerializer serializer = null)
        {
            var retJObject = PopulateNode();
            if (serializer != null)
            {
                return retJObject.ToObject<T>(serializer);
            }

            return retJObject.ToObject<T>();
        }

        /// <summary>
        /// Recurses into child nodes by key. Each leaf is re-read through the root by its full
        /// path, not taken from the Nodes entry, and is then converted to a JSON primitive.
        /// </summary>
        private JObject PopulateNode()
        {
            var retObj = new JObject();

            foreach (var variable in Nodes)
            {
                if (variable.Value.Type == ConfigDataType.Node)
                {
                    var node = (ConfigNode) variable.Value;
                    retObj.Add(variable.Key, node.PopulateNode());
                    continue;
                }

                var retPath = GetFullPath(variable.Key);

                var valVariable = root.TryFindByPath<ConfigVariable>(retPath);

                switch (valVariable.Type)
                {
                    case ConfigDataType.Number:
                        // Numbers are written as their double value, so ValueInt's truncation
                        // plays no part here.
                        retObj.Add(variable.Key, ((ConfigNumber) valVariable).ValueDouble);
                        break;
                    case ConfigDataType.Text:
                        // Only ConfigText values are written; other Text-typed variables such as
                        // ConfigLeaderboardSegments are left out of the object.
                        if (valVariable is ConfigText valText)
                        {
                            retObj.Add(variable.Key, valText.Value);
                        }

                        break;
                    case ConfigDataType.Boolean:
                        retObj.Add(variable.Key, ((ConfigBool) valVariable).Value);
                        break;
                    case ConfigDataType.Binary:
                        // Binary values pass through BinaryInfoConverter, giving a nested object
                        // with its six keys.
                        retObj.Add(variable.Key, JToken.FromObject(((ConfigBinary) valVariable).Value));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }


            return retObj;
        }

        /// <summary>
        /// Writes the typed form. Each leaf becomes a Type/Value object from GetData and nested
        /// nodes become nested objects. Root-level version fields follow, and a "$mutations" array
        /// is added only when mutations exist.
        /// </summary>
        public virtual JObject ToJObject()
        {
            var obj = GenerateJObject(this);
            // The version fields come from the root even when this is called on a child node, so
            // every output carries them.
            obj.Add("$formatVersion", root.FormatVersion);
            obj.Add("$version", root.Version);
            if (root.Mutations.Count > 0)
            {
                var mutationsArray = new JArray();
                foreach (var mutation in root.Mutations)
                {
                    // Each mutation keeps its name, node id, path and id, and lists its segments
                    // with each formula under "segmentStructure" and the values in typed form.
                    var mutationObj = new JObject {{"name", mutation.Name}, {"$nodeId", mutation.NodeId}, {"path", mutation.Path},
                        {"id", mutation.Id}};
                    var segmentArray = new JArray();
                    foreach (var seg in mutation.Segments)
                    {
                        var segObj = new JObject
                        {
                            {"id", seg.Id},
                            {"name", seg.Name},
                            {
                                "segmentStructure",
                                JToken.FromObject(seg.Formula)
                            }
                        };
                        var valueArray = new JArray();
                        foreach (var val in seg.Values)
                        {
                            // Each segment value uses the same GetData encoding as a tree leaf, so
                            // a ConfigNode value here would throw.
                            valueArray.Add(GetData(val.Value.Value));
                        }

                        segObj.Add("values", valueArray);
                        segmentArray.Add(segObj);
                    }


                    mutationObj.Add("segments", segmentArray);
                    mutationsArray.Add(mutationObj);
                }

                obj.Add("$mutations", mutationsArray);
            }

            return obj;
        }

        /// <summary>
        /// Encodes one variable as an object with a lowercase "Type" tag. The subtype checks run
        /// from specific to general so that ConfigText subclasses get their extra fields.
        /// </summary>
        private JObject GetData(ConfigVariable elem)
        {
            if (elem is ConfigBinary bin)
            {
                return new JObject
                {
                    {"Type", "binary"},
                    {"Value", JToken.FromObject(bin.Value)}
                };
            }

            if (elem is ConfigBool @bool)
            {
                return new JObject
                {
                    {"Type", "boolean"},
                    {"Value", JToken.FromObject(@bool.Value)}
                };
            }

            if (elem is ConfigLeaderboardSegments segments)
            {
                return new JObject
                {
                    {"Type", "text"},
                    {"segmentations", JToken.FromObject(segments.Segments)}
                };
            }

            if (elem is ConfigText text)
            {
                var retObj = new JObject
                {
                    {"Type", "text"},
                    {"Value", JToken.FromObject(string.IsNullOrEmpty(text.Value) ? "null" : text.Value)}
                };
                // Subclasses add a marker: expressions add "structure" (null when there is no
                // formula), while package, item and flow ids add "$st".
                if (text is ConfigExpression exp)
                {
                    retObj.Add("structure", exp.ConditionFormula != null ? JToken.FromObject(exp.ConditionFormula) : null);
                    return retObj;
                }

                if (text is ConfigPackageId)
                {
                    retObj.Add("$st", "Package");
                    return retObj;
                }

                if (text is ConfigItemId)
                {
                    retObj.Add("$st", "Item");
                    return retObj;
                }

                if (text is ConfigFlowId)
                {
                    retObj.Add("$st", "Flow");
                }


                return retObj;
            }

            if (elem is ConfigNumber number)
            {
                return new JObject
                {
                    {"Type", "number"},
                    {"Value", JToken.FromObject(number.ValueDouble)}
                };
            }

            // ConfigNode and any type not handled above throw. GenerateJObject keeps nodes away
            // from this method.
            throw new ArgumentOutOfRangeException(nameof(elem));
        }

        /// <summary>
        /// Mirrors the tree: nested nodes become nested objects and leaves go through GetData,
        /// using the stored objects directly rather than root lookups.
        /// </summary>
        private JObject GenerateJObject(ConfigNode node)
        {
            var retObj = new JObject();
            foreach (var pair in node.Nodes)
            {
                if (pair.Value is ConfigNode configNode)
                {
                    retObj.Add(pair.Key, GenerateJObject(configNode));
                }
                else
                {
                    retObj.Add(pair.Key, GetData(pair.Value));
                }
            }

            return retObj;
        }

        /// <summary>
        /// Resolves a child node by relative path through the root's typed direct lookup.
        /// </summary>
        public ConfigNode GetNode(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPathDirect<ConfigNode>(retPath);
        }

        public bool TryGetNode(string path, out ConfigNode result)
        {
            // Any exception from the lookup becomes false with a null result, so a wrong type and
            // a missing path look the same to the caller.
            try
            {
                result = GetNode(path);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// ConfigText parses the text once and caches it; a string that is not a date makes
        /// DateTimeOffset.Parse throw.
        /// </summary>
        public DateTime GetDateTime(string path, bool ignoreTimezone = false)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigText>(retPath).AsDateTime(ignoreTimezone);
        }

        /// <summary>
        /// Returns false with the default only when no text exists at the path. A text that is
        /// present but is not a date still throws while parsing.
        /// </summary>
        public bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval,
            bool ignoreTimezone = false)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigText>(retPath);
            // The DateTime default converts implicitly to DateTimeOffset.
            result = val?.AsDateTime(ignoreTimezone) ?? defval;
            return val != null;
        }

        /// <summary>
        /// Like every Get and TryGet pair below, the Get form goes through root.FindByPath. The Try
        /// form goes through root.TryFindByPath, where a null result gives the default and a false
        /// return.
        /// </summary>
        public double GetDouble(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigNumber>(retPath).ValueDouble;
        }

        public bool TryGetDouble(string path, out double result, double defval = 0)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigNumber>(retPath);
            result = val?.ValueDouble ?? defval;
            return val != null;
        }

        public int GetInt(string path)
        {
            var retPath = GetFullPath(path);
            // ValueInt is the truncated value, e.g. 2.9 gives 2.
            return root.FindByPath<ConfigNumber>(retPath).ValueInt;
        }

        public bool TryGetInt(string path, out int result, int defval = 0)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigNumber>(retPath);
            result = val?.ValueInt ?? defval;
            return val != null;
        }

        public ConfigVariable GetVariable(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath(retPath);
        }

        public bool TryGetVariable(string path, out ConfigVariable result)
        {
            var retPath = GetFullPath(path);
            return root.TryFindByPath(retPath, out result);
        }

        public string GetString(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigText>(retPath).Value;
        }

        /// <summary>
        /// A text that exists but holds null still returns true, with the null replaced by defval
        /// through the ?? operator.
        /// </summary>
        public bool TryGetString(string path, out string result, string defval = "")
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigText>(retPath);
            result = val?.Value ?? defval;
            return val != null;
        }

        public long GetFlowId(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigFlowId>(retPath).FlowIdentifier.Id;
        }

        public bool TryGetFlowId(string path, out long result, long defval = 0)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigFlowId>(retPath);
            result = val?.FlowIdentifier.Id ?? defval;
            return val != null;
        }

        public Guid GetPackageId(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigPackageId>(retPath).PackageIdentifier.Id;
        }

        public bool TryGetPackageId(string path, out Guid result, Guid defval = default)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigPackageId>(retPath);
            result = val?.PackageIdentifier.Id ?? defval;
            return val != null;
        }

        public Guid GetItemId(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigItemId>(retPath).ItemIdentifier.Id;
        }

        public bool TryGetItemId(string path, out Guid result, Guid defval = default)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigItemId>(retPath);
            result = val?.ItemIdentifier.Id ?? defval;
            return val != null;
        }

        public bool GetBool(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigBool>(retPath).Value;
        }

        public bool TryGetBool(string path, out bool result, bool defval = false)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigBool>(retPath);
            result = val?.Value ?? defval;
            return val != null;
        }

        public BinaryInfo GetBinaryInfo(string path)
        {
            var retPath = GetFullPath(path);
            return root.FindByPath<ConfigBinary>(retPath).Value;
        }

        /// <summary>
        /// With no binary at the path, the result is null and false is returned.
        /// </summary>
        public bool TryGetBinaryInfo(string path, out BinaryInfo result)
        {
            var retPath = GetFullPath(path);
            var val = root.TryFindByPath<ConfigBinary>(retPath);
            result = val?.Value;
            return val != null;
        }

        /// <summary>
        /// Joins this node's relative path and the caller's path with '.' when both are non-empty.
        /// Otherwise plain concatenation returns whichever one is set; e.g. an empty prefix leaves
        /// "speed" unchanged.
        /// </summary>
        private string GetFullPath(string path)
        {
            if (!string.IsNullOrEmpty(relativePath) && !string.IsNullOrEmpty(path))
            {
                return StringUtils.JoinParams(".", relativePath, path);
            }

            return relativePath + path;
        }

        /// <summary>
        /// Yields each child key paired with the variable the root finds at the full path, not the
        /// entry stored in Nodes.
        /// </summary>
        public IEnumerator<KeyValuePair<string, ConfigVariable>> GetEnumerator()
        {
            foreach (var node in Nodes)
            {
                var fullPath = GetFullPath(node.Key);
                yield return new KeyValuePair<string, ConfigVariable>(node.Key, root.FindByPath(fullPath));
            }
        }
    }
}
