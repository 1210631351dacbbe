/*
 * Turns an object graph into JSON by reflection, splitting it into a main tree, an ignored tree
 * and a public tree, and later rebuilds one plain tree from the pieces. GetJson handles one member
 * at a time. Its Json and Vault attributes decide whether the value is skipped, sent to the
 * ignored object, routed to the public object, nested under its parent, or flattened into a
 * top-level root entry keyed by a prefix plus the dot-joined path. Lists, dictionaries and complex
 * values recurse back into GetJson for each element or member. ConvertToDefaultJobject reverses
 * the flattening: ResolveAllExpandedValues parses the prefixed keys, sorts them shallowest first
 * and rebuilds the nesting through GetReliableJObject. DeepImpose merges one tree into another in
 * place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Extensions;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator
{
    public class AdvancedPlayerProfileSerializer : BasePlayerProfileSerializer
    {
        /// <summary>
        /// Writes one member of rootObject. globalPath is the parent's path without this member's
        /// name, and the recursive calls here always pass a clone, so appending to it never changes
        /// the caller's path. expandRecursive and isParentPublic come from the parent and can be
        /// changed by this member's attributes before they are handed on to its children.
        /// </summary>
        protected override void GetJson(object rootObject, MemberInfo memberInfo, HashSet<object> links, JObject root, JObject current, JObject ignored, JObject publicJobject, GlobalPath globalPath,
            bool expandRecursive,
            bool isParentPublic)
        {
            var name = memberInfo.Name;
            var type = memberInfo is FieldInfo ? ((FieldInfo) memberInfo).FieldType : ((PropertyInfo) memberInfo).PropertyType;
            var haveConvertor = false;
            var jsonSerializer = serializer;
            // The attributes are read in two passes. This first pass settles the output name and
            // serializer before the value is read; the second pass decides where the value goes.
            var customAttributes = memberInfo.GetCustomAttributes(true);
            foreach (var attribute in customAttributes)
            {
                // JsonIgnore drops the member at once, before its value is even read.
                if (attribute is JsonIgnoreAttribute)
                    return;

                var jsonPropertyAttribute = attribute as JsonPropertyAttribute;
                if (jsonPropertyAttribute != null)
                {
                    // The renamed key is used for every write below, including the path segment
                    // its children get.
                    name = jsonPropertyAttribute.PropertyName;
                    continue;
                }

                if (attribute is JsonConverterAttribute)
                {
                    var jsonConverterAttribute = (JsonConverterAttribute) attribute;
                    if (jsonConverterAttribute.ConverterType.IsSubclassOf(typeof(JsonConverter)))
                    {
                        // The converter is constructed with the attribute's ConverterParameters as
                        // constructor arguments, and the serializer GetSerializer builds around it
                        // replaces the default one for this member only.
                        var jsonConverter = (JsonConverter) Activator.CreateInstance(jsonConverterAttribute.ConverterType, jsonConverterAttribute.ConverterParameters);
                        jsonSerializer = GetSerializer(new List<JsonConverter>
                        {
                            jsonConverter
                        });
                        haveConvertor = true;
                    }
                    else
                    {
                        // A converter type that doesn't derive from JsonConverter is logged and
                        // otherwise ignored, so the member is written as if the attribute were
                        // absent.
                        TGDebug.AppFlow.LogWarning("Json converter type \"{0}\" doesn't derive from \"JsonConverter\"!", jsonConverterAttribute.ConverterType.Name);
                    }
                }
            }

            var value = memberInfo.TryGetValue(rootObject);
            // links holds the complex objects being walked; meeting one again means a cycle,
            // and the member is skipped so the recursion stops.
            if (value != null && links.Contains(value))
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: Recursive in types" + type.Name);
                return;
            }

            // Second pass: the first placement attribute that applies ends the method.
            // VaultPublic, VaultExpandRecursive and VaultStopExpand only change flags, which are
            // used later in this pass and after it.
            foreach (var attribute in customAttributes)
            {
                var attributeType = attribute.GetType();
                if (attributeType == typeof(VaultDontSaveAttribute))
                {
                    // VaultDontSave is checked before the converter and public rules for each
                    // attribute. The value, serialized with this member's serializer, is nested at
                    // the parent path inside ignored, and nothing reaches root.
                    WriteValue(name, value, ignored, globalPath.Clone(), false, jsonSerializer);
                    return;
                }

                if (attributeType == typeof(VaultPublicAttribute))
                    isParentPublic = true;
                else
                {
                    // With a converter, only VaultExpand is honored, writing the converted value
                    // under a flattened key. Every other Vault attribute, including the
                    // expand-recursive switches, is skipped.
                    if (haveConvertor)
                    {
                        if (attributeType == typeof(VaultExpandAttribute))
                        {
                            WriteValue(name, value, root, globalPath.Clone(), true, jsonSerializer);
                            return;
                        }
                        continue;
                    }

                    // Once the member is public, whether inherited from the parent or set by an
                    // earlier VaultPublic in this loop, the remaining expand attributes are
                    // ignored.
                    if (isParentPublic)
                        continue;

                    if (attributeType == typeof(VaultExpandDictionaryAttribute))
                    {
                        // On failure (the value isn't a dictionary, or its key type isn't simple)
                        // the helper has only logged a warning and written nothing, so the loop
                        // goes on and the member can still be written normally below.
                        if (WriteExpandedDictionary(value, root, globalPath.Clone(), type, name, links, ignored, publicJobject, expandRecursive))
                            return;
                    }

                    if (attributeType == typeof(VaultExpandArrayAttribute))
                    {
                        if (WriteExpandedArray(value, root, globalPath.Clone(), type, (VaultExpandArrayAttribute) attribute, name, links, ignored, publicJobject, expandRecursive))
                            return;
                    }

                    if (attributeType == typeof(VaultExpandAttribute))
                    {
                        // A simple value becomes a single root entry keyed by the prefix and its
                        // path. A complex one gets its own flattened object, whose members are
                        // filled in by recursion.
                        if (type.IsSimple())
                            WriteValue(name, value, root, globalPath.Clone(), true, serializer);
                        else
                            WriteComplexExpandValue(name, globalPath.Clone(), links, value, root, ignored, publicJobject, expandRecursive);

                        return;
                    }

                    // These two only set the flag. It takes effect for this member in the code
                    // after the loop and is passed on to its children.
                    if (attributeType == typeof(VaultExpandRecursiveAttribute))
                        expandRecursive = true;

                    if (attributeType == typeof(VaultStopExpandAttribute))
                        expandRecursive = false;
                }
            }

            // A converter member not placed by VaultExpand is written at its path inside root, in
            // containers built by GetReliableJObject, rather than into current.
            if (haveConvertor)
            {
                WriteValue(name, value, root, globalPath.Clone(), false, jsonSerializer);
                return;
            }

            // A null value whose type is a list or dictionary falls through to
            // WriteComplexPublicValue, which writes nothing for null. A null simple value is
            // written as a JSON null.
            if (isParentPublic)
            {
                // Public values are written into publicJobject as both target and current, so the
                // nesting is rebuilt there and not in root. A list or dictionary is built whole,
                // elements included, at its parent's place there.
                if (type.IsSimple())
                    WriteValue(name, value, publicJobject, globalPath.Clone(), false, jsonSerializer);
                else if (value != null && type.IsArrayOrList())
                    WriteArray(name, value, links, publicJobject, (JObject) GetReliableJObject(publicJobject, globalPath), ignored, publicJobject, globalPath.Clone(), false, false);
                else if (value != null && type.IsDictionary())
                    WriteDictionary(type, name, value, links, publicJobject, (JObject) GetReliableJObject(publicJobject, globalPath), ignored, publicJobject, globalPath.Clone(), false, false);
                else
                    WriteComplexPublicValue(name, globalPath.Clone(), links, value, publicJobject, ignored, publicJobject, false);
            }
            else
            {
                // Only a closed Dictionary<,> takes this branch; other dictionary types are not
                // matched here.
                if (value != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    WriteDictionary(type, name, value, links, root, current, ignored, publicJobject, globalPath.Clone(), expandRecursive, isParentPublic);
                    return;
                }

                if (value != null && type.IsArrayOrList())
                {
                    WriteArray(name, value, links, root, current, ignored, publicJobject, globalPath.Clone(), expandRecursive, isParentPublic);
                    return;
                }

                if (value != null && !type.IsSimple())
                {
                    // The object stays in links only while its members are walked and is removed
                    // afterwards. The same instance reached again through a sibling is therefore
                    // written again; only a loop back to an ancestor is cut.
                    links.Add(value);
                    var innerJObject = new JObject();
                    // The child object is linked into current before it is filled, and the
                    // recursion writes its members into that same instance.
                    current[name] = innerJObject;

                    // This globalPath is this call's own clone, so appending the name gives each
                    // child the path parent.name without touching the caller's path.
                    globalPath.AppendPath(name, PathElementType.Unknown);
                    var membersInfo = type.GetFieldsAndProperies();
                    foreach (var member in membersInfo)
                        GetJson(value, member, links, root, innerJObject, ignored, publicJobject, globalPath.Clone(), expandRecursive, isParentPublic);

                    links.Remove(value);
                }
                else
                {
                    // Simple or null values: with recursive expansion on, the value leaves the
                    // tree and becomes a flattened root entry. Otherwise it is stored inline, and
                    // a null value is written as a JSON null.
                    if (expandRecursive)
                        WriteValue(name, value, root, globalPath.Clone(), true, serializer);
                    else
                        current[name] = value != null ? JToken.FromObject(value, serializer) : null;
                }
            }
        }

        /// <summary>
        /// Only keys starting with one of the three prefixes take part; every other key of from is
        /// ignored here.
        /// </summary>
        protected override void ResolveAllExpandedValues(JObject from, JObject to)
        {
            var expandedItems = new List<ExpandedItem>();
            foreach (var element in from)
            {
                if (element.Key.StartsWith(EXPAND_PREFIX, StringComparison.Ordinal))
                {
                    var item = ExpandedItem.Parse(element.Key, element.Value, EXPAND_PREFIX);
                    expandedItems.Add(item);
                    continue;
                }

                if (element.Key.StartsWith(EXPAND_DICTIONARY_PREFIX, StringComparison.Ordinal))
                {
                    var item = ExpandedItem.Parse(element.Key, element.Value, EXPAND_DICTIONARY_PREFIX);
                    expandedItems.Add(item);
                    continue;
                }

                if (element.Key.StartsWith(EXPAND_ARRAY_PREFIX, StringComparison.Ordinal))
                {
                    var item = ExpandedItem.ParseArray(element.Key, element.Value, EXPAND_ARRAY_PREFIX);
                    expandedItems.Add(item);
                }
            }

            // Items are applied shallowest first, since SortingWeight is the segment count, so a
            // parent object is in place before deeper entries are written into it instead of being
            // replaced by it. At equal depth, SliceIndex orders array pieces: the null marker (-1)
            // comes first, then slices 0, 1, 2, so the appends build the array in element order.
            // List.Sort is not stable, so items tied on both keys can be applied in any order.
            expandedItems.Sort((item1, item2) =>
            {
                if (item1.SortingWeight < item2.SortingWeight)
                    return -1;

                if (item1.SortingWeight > item2.SortingWeight)
                    return +1;

                return item1.SliceIndex.CompareTo(item2.SliceIndex);
            });

            foreach (var expItem in expandedItems)
            {
                // Array slices are appended to any array already at the path; every other prefix
                // assigns its value at the path.
                switch (expItem.Prefix)
                {
                    case EXPAND_ARRAY_PREFIX:
                        ResolveExpandedArray(to, expItem);
                        break;
                    default:
                        ResolveExpanded(to, expItem);
                        break;
                }
            }
        }

        /// <summary>
        /// The object returned by ResolveDefaultValues becomes the target. Expanded entries are
        /// placed into it next, and public values are resolved last.
        /// </summary>
        public override JObject ConvertToDefaultJobject(JObject from)
        {
            var to = new JObject();

            to = ResolveDefaultValues(from, to);
            ResolveAllExpandedValues(from, to);
            ResolvePublicValues(from, to);

            return to;
        }

        /// <summary>
        /// Merges from into to in place, key by key. Objects meet objects and arrays meet arrays
        /// recursively; any other pair, or a key missing from to, takes the value from from. A C#
        /// null value is skipped.
        /// </summary>
        public override void DeepImpose(JObject to, JObject from)
        {
            foreach (var element in from)
            {
                if (element.Value == null)
                    continue;

                // If the target is an object but the source value isn't, the source value
                // replaces it.
                var toObject = to[element.Key] as JObject;
                if (toObject != null && element.Value is JObject)
                    DeepImpose(toObject, element.Value as JObject);
                else
                {
                    var toArray = to[element.Key] as JArray;
                    if (toArray != null && element.Value is JArray)
                        DeepImposeArray(toArray, element.Value as JArray);
                    else
                        to[element.Key] = element.Value;
                }
            }
        }

        #region Write

        /// <summary>
        /// Goes only up to the shorter of the two counts; extra items in from are not added.
        /// </summary>
        private void DeepImposeArray(JArray to, JArray from)
        {
            for (var i = 0; i < to.Count && i < from.Count; i++)
            {
                if (from[i] == null)
                    continue;

                var toObject = to[i] as JObject;
                var fromObject = from[i] as JObject;
                // Paired objects are merged recursively; any other pair, including two nested
                // arrays, is replaced by the item from from.
                if (toObject != null && fromObject != null)
                    DeepImpose(toObject, fromObject);
                else
                    to[i] = from[i];
            }
        }

        /// <summary>
        /// Serializes a collection as a JArray and places it either inline at current[name] or,
        /// with recursive expansion on, whole as one flattened root entry keyed by the prefix and
        /// the array's path. Complex elements are written member by member through GetJson with the
        /// path array.index, e.g. items.3 for the fourth element, so any of their own expanded
        /// members land at root under that index.
        /// </summary>
        private void WriteArray(string name, object objectValue, HashSet<object> links, JObject root, JObject current, JObject ignored, JObject publicJobject, GlobalPath globalPath, bool expandRecursive, bool isParentPublic)
        {
            var index = 0;
            var jArray = new JArray();

            globalPath.AppendPath(name, PathElementType.Array);

            // The value must be an ICollection. Elements keep their order, and a null element is
            // added as a JSON null so indexes stay aligned.
            foreach (var element in (System.Collections.ICollection) objectValue)
            {
                JToken jToken = null;
                if (element != null)
                {
                    if (element.GetType().IsSimple())
                    {
                        // Simple elements use JToken.FromObject without the member's serializer,
                        // so a converter from the member's attribute does not apply to them.
                        jToken = JToken.FromObject(element);
                    }
                    else
                    {
                        var jObjectInArray = new JObject();
                        jToken = jObjectInArray;
                        // Members come from the element's runtime type, so elements of derived
                        // types keep their own fields.
                        var membersInfo = element.GetType().GetFieldsAndProperies();
                        foreach (var member in membersInfo)
                        {
                            var path = globalPath.Clone();
                            path.AppendPath(index.ToString(), PathElementType.ArrayIndex);
                            GetJson(element, member, links, root, jObjectInArray, ignored, publicJobject, path, expandRecursive, isParentPublic);
                        }
                    }
                }

                jArray.Add(jToken);
                index++;
            }

            if (expandRecursive)
            {
                var path = EXPAND_PREFIX + globalPath.FullPath;
                root[path] = jArray;
            }
            else
            {
                current[name] = jArray;
            }
        }

        /// <summary>
        /// Works like WriteArray for a Dictionary&lt;K,V&gt;. Entries become properties keyed by
        /// key.ToString(), and complex values recurse with the path dictionary.key. A key type that
        /// isn't simple drops the whole member after a warning.
        /// </summary>
        private void WriteDictionary(Type type, string name, object objectValue, HashSet<object> links, JObject root, JObject current, JObject ignored, JObject publicJobject, GlobalPath globalPath, bool expandRecursive,
            bool isParentPublic)
        {
            var genericArgumentTypes = type.GetGenericArguments();
            var keyType = genericArgumentTypes[0];
            var valueType = genericArgumentTypes[1];

            if (keyType.IsSimple() == false)
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name, keyType.ToString());
                return;
            }

            var dictionaryJObject = new JObject();

            globalPath.AppendPath(name, PathElementType.Unknown);

            var dictionary = (System.Collections.IDictionary) objectValue;
            foreach (System.Collections.DictionaryEntry element in dictionary)
            {
                // Distinct keys that print as the same string map to one property; the later entry
                // overwrites the earlier one.
                var key = element.Key.ToString();
                JToken jToken = null;
                if (element.Value != null)
                {
                    // Whether a value counts as simple is decided by the declared value type,
                    // while the members of a complex value come from that value's runtime type.
                    if (valueType.IsSimple())
                    {
                        jToken = JToken.FromObject(element.Value);
                    }
                    else
                    {
                        var jObjectInDict = new JObject();
                        jToken = jObjectInDict;
                        var membersInfo = element.Value.GetType().GetFieldsAndProperies();
                        foreach (var member in membersInfo)
                        {
                            var path = globalPath.Clone();
                            path.AppendPath(key, PathElementType.Unknown);
                            GetJson(element.Value, member, links, root, jObjectInDict, ignored, publicJobject, path, expandRecursive, isParentPublic);
                        }
                    }
                }

                dictionaryJObject[key] = jToken;
            }

            if (expandRecursive)
            {
                var path = EXPAND_PREFIX + globalPath.FullPath;
                root[path] = dictionaryJObject;
            }
            else
            {
                current[name] = dictionaryJObject;
            }
        }

        /// <summary>
        /// Splits a collection into slices of attribute.SliceSize elements, each stored at root
        /// under the array prefix, the array's path and the slice number. Example: five elements
        /// with SliceSize 2 give slices .0 [e0,e1], .1 [e2,e3] and .2 [e4]. Returns false, writing
        /// nothing, when the type doesn't implement ICollection.
        /// </summary>
        private bool WriteExpandedArray(object obj, JObject root, GlobalPath globalPath, Type type, VaultExpandArrayAttribute attribute, string name, HashSet<object> links, JObject ignored, JObject publicJObject, bool expandRecursive)
        {
            globalPath.AppendPath(name, PathElementType.Array);

            // A null collection is marked by a single entry without a slice number, which
            // ParseArray later reads as SliceIndex -1.
            if (obj == null)
            {
                root[EXPAND_ARRAY_PREFIX + globalPath.FullPath] = null;
                return true;
            }

            var interfaces = type.GetInterfaces();
            if (Array.IndexOf(interfaces, typeof(System.Collections.ICollection)) == -1)
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" element is not array. Type: \"{1}\"", name, type.ToString());
                return false;
            }

            var maxinumSliceSize = attribute.SliceSize;
            var elementIndex = 0;
            var sliceIndex = 0;

            var pathWithoutSliceIndex = EXPAND_ARRAY_PREFIX + globalPath.FullPath + ".";

            var jArray = new JArray();
            foreach (var element in (System.Collections.ICollection) obj)
            {
                JToken jToken = null;
                if (element != null)
                {
                    if (element.GetType().IsSimple())
                    {
                        jToken = JToken.FromObject(element);
                    }
                    else
                    {
                        var jObjectInArray = new JObject();
                        jToken = jObjectInArray;
                        var membersInfo = element.GetType().GetFieldsAndProperies();
                        foreach (var member in membersInfo)
                        {
                            // localIndex is the element's index in the whole collection. For e4
                            // above it is 2 * 2 + 0 = 4, so child paths keep full-array indexes
                            // even though the element sits in slice 2.
                            var localIndex = sliceIndex * maxinumSliceSize + elementIndex;
                            var path = globalPath.Clone();
                            path.AppendPath(localIndex.ToString(), PathElementType.ArrayIndex);
                            // Children of an expanded array are never public, whatever the
                            // parent's flag.
                            GetJson(element, member, links, root, jObjectInArray, ignored, publicJObject, path, expandRecursive, false);
                        }
                    }
                }

                jArray.Add(jToken);
                elementIndex++;
                // A full slice is flushed and a new one started. With a SliceSize of zero or less
                // this test never matches after the increment, so all elements go into slice 0.
                if (elementIndex == maxinumSliceSize)
                {
                    root[pathWithoutSliceIndex + sliceIndex] = jArray;
                    jArray = new JArray();
                    sliceIndex++;
                    elementIndex = 0;
                }
            }

            // Writes the last partial slice, or slice 0 for an empty collection so that an empty
            // array still appears. With four elements and SliceSize 2, both slices are already
            // written and nothing more is added.
            if (sliceIndex == 0 || elementIndex != 0)
                root[pathWithoutSliceIndex + sliceIndex] = jArray;

            return true;
        }

        /// <summary>
        /// Flattens a dictionary into one root entry per key, keyed by the dictionary prefix, the
        /// dictionary's path and the key. For example, path p.inv with keys a and b gives entries
        /// ending p.inv.a and p.inv.b. Returns false without writing when the type isn't an
        /// IDictionary or its key type isn't simple, so GetJson can fall back.
        /// </summary>
        private bool WriteExpandedDictionary(object obj, JObject root, GlobalPath globalPath, Type type, string name, HashSet<object> links, JObject ignored, JObject publicJObject, bool expandRecursive)
        {
            globalPath.AppendPath(name, PathElementType.Unknown);
            // A null dictionary writes one entry holding null, at the dictionary's own path with
            // no key appended.
            if (obj == null)
            {
                root[EXPAND_DICTIONARY_PREFIX + globalPath.FullPath] = null;
                return true;
            }

            var interfaces = type.GetInterfaces();
            if (Array.IndexOf(interfaces, typeof(System.Collections.IDictionary)) == -1)
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" element is not dictionary. Type: \"{1}\"", name, type.ToString());
                return false;
            }

            var genericArguments = type.GetGenericArguments();
            var keyType = genericArguments[0];
            var valueType = genericArguments[1];
            if (keyType.IsSimple() == false)
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name, keyType.ToString());
                return false;
            }

            var path = EXPAND_DICTIONARY_PREFIX + globalPath.FullPath + ".";

            var dictionary = (System.Collections.IDictionary) obj;
            // An empty dictionary has no per-key entries, so an empty object is written at the
            // dictionary's own path to keep it present after resolving.
            if (dictionary.Count == 0)
            {
                root[EXPAND_DICTIONARY_PREFIX + globalPath.FullPath] = new JObject();
                return true;
            }

            foreach (var element in dictionary)
            {
                JToken jToken = null;
                if (((DictionaryEntry) element).Value != null)
                {
                    if (valueType.IsSimple())
                    {
                        jToken = JToken.FromObject(((DictionaryEntry) element).Value);
                    }
                    else
                    {
                        var jObjectInDict = new JObject();
                        jToken = jObjectInDict;
                        var membersInfo = ((DictionaryEntry) element).Value.GetType().GetFieldsAndProperies();
                        foreach (var member in membersInfo)
                        {
                            var pathWithKey = globalPath.Clone();
                            pathWithKey.AppendPath(((DictionaryEntry) element).Key.ToString(), PathElementType.Unknown);
                            GetJson(((DictionaryEntry) element).Value, member, links, root, jObjectInDict, ignored, publicJObject, pathWithKey, expandRecursive, false);
                        }
                    }
                }

                // The key is joined through its string form, and a null value becomes a null
                // entry.
                root[path + ((DictionaryEntry) element).Key] = jToken;
            }

            return true;
        }

        /// <summary>
        /// Stores a new object, or null for a null value, at root under the prefix and the member's
        /// path, then fills it through GetJson with the value's fields and properties. The object
        /// is linked into root before it is filled, so the members written later appear in it.
        /// Children are written as not public.
        /// </summary>
        private void WriteComplexExpandValue(string name, GlobalPath globalPath, HashSet<object> links, object objectValue, JObject root, JObject ignored, JObject publicJObject, bool expandRecursive)
        {
            var complexObject = objectValue != null ? new JObject() : null;

            globalPath.AppendPath(name, PathElementType.Unknown);
            var path = EXPAND_PREFIX + globalPath.FullPath;
            root[path] = complexObject;

            if (objectValue != null)
            {
                var membersInfo = objectValue.GetType().GetFieldsAndProperies();
                foreach (var member in membersInfo)
                    GetJson(objectValue, member, links, root, complexObject, ignored, publicJObject, globalPath.Clone(), expandRecursive, false);
            }
        }

        /// <summary>
        /// Walks a public complex value without attaching an object of its own. Each member is
        /// recursed with isParentPublic true, and root here is the public object, so every child
        /// reaches publicJobject through its own path. A null value writes nothing.
        /// </summary>
        private void WriteComplexPublicValue(string name, GlobalPath globalPath, HashSet<object> links, object objectValue, JObject root, JObject ignored, JObject publicJObject, bool expandRecursive)
        {
            var complexObject = objectValue != null ? new JObject() : null;

            globalPath.AppendPath(name, PathElementType.Unknown);
            if (objectValue != null)
            {
                var membersInfo = objectValue.GetType().GetFieldsAndProperies();
                foreach (var member in membersInfo)
                    GetJson(objectValue, member, links, root, complexObject, ignored, publicJObject, globalPath.Clone(), expandRecursive, true);
            }
        }

        /// <summary>
        /// Serializes one value with the given serializer and writes it nested or flattened.
        /// Nested, it goes under name at rootJObject itself when the path is empty, or else inside
        /// the containers GetReliableJObject builds along the path. Flattened, name is appended to
        /// the path and the token is stored at rootJObject under the prefix plus the full path;
        /// e.g. path profile.stats and name hp give the prefix followed by profile.stats.hp.
        /// </summary>
        private void WriteValue(string name, object objectValue, JObject rootJObject, GlobalPath globalPath, bool expandRecursive, JsonSerializer jsonSerializer)
        {
            JToken childToken = null;
            if (objectValue != null)
                childToken = JToken.FromObject(objectValue, jsonSerializer);

            if (expandRecursive == false)
            {
                var reliableJObject = string.IsNullOrEmpty(globalPath.FullPath) ? rootJObject : GetReliableJObject(rootJObject, globalPath);
                reliableJObject[name] = childToken;
            }
            else
            {
                // An array token marks this last step as Array; a null value maps through
                // Undefined to Unknown.
                globalPath.AppendPath(name, childToken != null ? childToken.Type : JTokenType.Undefined);
                var selfPath = EXPAND_PREFIX + globalPath.FullPath;
                rootJObject[selfPath] = childToken;
            }
        }

        /// <summary>
        /// Walks the path from root, creating each missing or null step, and returns the token at
        /// its end. A new step's container comes from JPath.GetToken: a JArray for Array steps and
        /// a JObject otherwise. Example on an empty object with the steps items (Array) and 2
        /// (ArrayIndex): items becomes a new JArray, then index 2 pads it to [null, null, {}] and
        /// that new object is returned.
        /// </summary>
        private JToken GetReliableJObject(JToken root, GlobalPath globalPath)
        {
            var pathLength = globalPath.Path.Count;

            for (var i = 0; i < pathLength; i++)
            {
                var jPath = globalPath.Path[i];

                JToken child = null;
                // An ArrayIndex step leaves child null, so it always takes the creation branch,
                // where it selects or pads an item of the current array instead of looking up a
                // property.
                if (jPath.ElementType != PathElementType.ArrayIndex)
                    child = root[jPath.Name];

                if (child == null || child.Type == JTokenType.Null)
                {
                    // For ArrayIndex steps this token is discarded and replaced by the array item.
                    child = jPath.GetToken();
                    if (jPath.ElementType == PathElementType.ArrayIndex)
                    {
                        child = GetFictionalItemFromJArray((JArray) root, int.Parse(jPath.Name));
                    }
                    else
                    {
                        root[jPath.Name] = child;
                    }
                }
                else
                {
                    // An existing array reached by name consumes the next step as its index and
                    // descends into that item, padding if needed. This matches the name-then-index
                    // steps that WriteArray builds.
                    var jArrayInJObject = root[jPath.Name] as JArray;
                    if (jArrayInJObject != null)
                    {
                        i++;
                        root = GetFictionalItemFromJArray(jArrayInJObject, int.Parse(globalPath.Path[i].Name));
                        continue;
                    }
                }

                root = child;
            }

            return root;
        }

        /// <summary>
        /// Returns the item at index, growing the array first when index is at or past its end. An
        /// index already inside the array returns the existing item, whatever its type.
        /// </summary>
        private JToken GetFictionalItemFromJArray(JArray jarr, int index)
        {
            if (jarr.Count <= index)
            {
                var countToFill = index - jarr.Count + 1;
                FillJArrayWithData(jarr, countToFill, index);
            }

            return jarr[index];
        }

        /// <summary>
        /// Adds count nulls, then turns the slot at index into an empty object. Example: Count 1
        /// and index 3 give count 3, so the array ends as [x, null, null, {}].
        /// </summary>
        private void FillJArrayWithData(JArray jarr, int count, int index)
        {
            for (var i = 0; i < count; i++)
            {
                jarr.Add(JValue.CreateNull());
            }

            jarr[index] = new JObject();
        }

        /// <summary>
        /// String-path variant used when resolving flattened keys. It steps through pathes minus
        /// the last offsetFromEnd entries, creating a JObject for each missing or null step. An
        /// existing array consumes the next segment as an index and descends into that item, which
        /// must already exist and be an object; unlike the GlobalPath variant, nothing is padded.
        /// </summary>
        private JToken GetReliableJObject(JToken root, string[] pathes, int offsetFromEnd = 0)
        {
            for (var i = 0; i < pathes.Length - offsetFromEnd; i++)
            {
                var path = pathes[i];

                var child = root[path];
                if (child == null || child.Type == JTokenType.Null)
                {
                    child = new JObject();
                    root[path] = child;
                }
                else
                {
                    var jArrayInJObject = root[path] as JArray;
                    if (jArrayInJObject != null)
                    {
                        i++;
                        var index = int.Parse(pathes[i]);
                        root = (JObject) jArrayInJObject[index];
                        continue;
                    }
                }

                root = child;
            }

            return root;
        }

        /// <summary>
        /// Assigns the item's value at its path: the parent is found or built with the last segment
        /// left out, then the last segment is set on it. Example: segments profile, stats and hp
        /// place the value at to.profile.stats.hp.
        /// </summary>
        private void ResolveExpanded(JObject to, ExpandedItem expItem)
        {
            var elementNameInJObject = expItem.Segments[expItem.Segments.Length - 1];

            JToken reliableJObject;
            reliableJObject = GetReliableJObject(to, expItem.Segments, 1);

            reliableJObject[elementNameInJObject] = expItem.Value;
        }

        /// <summary>
        /// The first slice, or a null marker, is assigned when nothing is at the path yet; later
        /// slices are appended item by item. This relies on the sort order in
        /// ResolveAllExpandedValues.
        /// </summary>
        private void ResolveExpandedArray(JObject to, ExpandedItem expItem)
        {
            var elementNameInJObject = expItem.Segments[expItem.Segments.Length - 1];
            var reliableJObject = GetReliableJObject(to, expItem.Segments, 1);
            if (reliableJObject[elementNameInJObject] == null || reliableJObject[elementNameInJObject].Type == JTokenType.Null)
            {
                reliableJObject[elementNameInJObject] = expItem.Value;
            }
            else
            {
                var baseArray = (JArray) reliableJObject[elementNameInJObject];
                var appendedArray = (JArray) expItem.Value;
                foreach (var jToken in appendedArray)
                    baseArray.Add(jToken);
            }
        }

        #endregion

        /// <summary>
        /// One flattened root entry, parsed for resolving.
        /// </summary>
        private struct ExpandedItem
        {
            public string Prefix;
            public string[] Segments;
            public JToken Value;
            /// <summary>
            /// Number of path segments; smaller values are resolved first.
            /// </summary>
            public int SortingWeight;

            /// <summary>
            /// The slice number from the key for array entries, -1 for a null array, and 0 for the
            /// other prefixes.
            /// </summary>
            public int SliceIndex;

            /// <summary>
            /// Drops the first dot-separated part of the key and keeps the rest as the path.
            /// Example: a key splitting into four parts keeps the last three as Segments, and
            /// SortingWeight becomes 3.
            /// </summary>
            public static ExpandedItem Parse(string fullPath, JToken valueToken, string prefix)
            {
                var expItem = new ExpandedItem();
                expItem.Value = valueToken;
                expItem.Prefix = prefix;
                expItem.SliceIndex = 0;

                var segments = fullPath.Split('.');
                expItem.Segments = new string[segments.Length - 1];
                for (var i = 1; i < segments.Length; i++)
                    expItem.Segments[i - 1] = segments[i];

                expItem.SortingWeight = expItem.Segments.Length;

                return expItem;
            }

            /// <summary>
            /// Array keys end with a slice number unless the value is null. A non-null entry drops
            /// both the first and the last part and reads the last as SliceIndex. A null entry,
            /// written without a slice number, drops only the first. Example: a key splitting into
            /// three parts, the last being 2, with an array value gives the middle part as its only
            /// segment and SliceIndex 2.
            /// </summary>
            public static ExpandedItem ParseArray(string fullPath, JToken valueToken, string prefix)
            {
                var expItem = new ExpandedItem();
                expItem.Value = valueToken;
                expItem.Prefix = prefix;

                int to;
                int from;

                var segments = fullPath.Split('.');

                if (valueToken.Type != JTokenType.Null)
                {
                    expItem.SliceIndex = int.Parse(segments[segments.Length - 1]);
                    to = 2;
                    from = 1;
                }
                else
                {
                    expItem.SliceIndex = -1;
                    to = 1;
                    from = 0;
                }

                expItem.Segments = new string[segments.Length - to];

                for (var i = 1; i < segments.Length - from; i++)
                    expItem.Segments[i - 1] = segments[i];

                expItem.SortingWeight = expItem.Segments.Length;

                return expItem;
            }
        }
    }
}
