/*
 * Turns a player profile object into a JSON tree by reflecting over its fields and properties, and
 * turns such a tree back into a profile. Serialization walks members recursively and routes each
 * one by its attributes. Some members go to a separate ignored object and some to a "$public"
 * object. Others are flattened onto the root under "$e.", "$ea." or "$ed." keys that carry their
 * dotted path. Parsing reverses this: ConvertToDefaultJobject copies plain keys, imposes the
 * public block and rebuilds nested members from the prefixed keys, then the result is
 * deserialized. Rewrite copies one live profile into another member by member without going
 * through JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SyleRex.TG.Core;
using SyleRex.TG.Extensions;
using SyleRex.TG.Tools;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Mediator {
    public static class PlayerProfileExtentions {
        /// <summary>
        /// ObjectCreationHandling.Replace makes deserialization build fresh collections and objects
        /// instead of filling ones that already exist. This matters most for Populate in
        /// LoadFromJObject, where the target's existing lists would otherwise be appended to.
        /// </summary>
        private static readonly JsonSerializer serializer = new JsonSerializer { ObjectCreationHandling = ObjectCreationHandling.Replace };
        /// <summary>
        /// Older data keeps public members under this key. ResolvePublicValues falls back to it and
        /// reports that the data should be rewritten under PUBLIC. Because it lacks the "$" prefix,
        /// ResolveDefaultValues also copies it as an ordinary member.
        /// </summary>
        public const string OLD_PUBLIC = "public";
        public const string PUBLIC = "$public";

        /// <summary>
        /// Key prefixes for flattened members; the member's dotted path follows each one. The third
        /// character differs between them, so StartsWith on one prefix never matches a key made
        /// with another.
        /// </summary>
        private const string EXPAND_PREFIX = "$e.";
        private const string EXPAND_ARRAY_PREFIX = "$ea.";
        private const string EXPAND_DICTIONARY_PREFIX = "$ed.";

        /// <summary>
        /// Holds the JSON of a freshly constructed profile and is filled on the first
        /// GetDefaultJson call.
        /// </summary>
        private static JObject defaultProfileJObject;
        /// <summary>
        /// Visited set reused by every top-level Rewrite call; each such call clears it instead of
        /// allocating a new set.
        /// </summary>
        private static HashSet<object> rewriteLinksCache = new HashSet<object>(ObjectReferenceComparer.Instance);

        public static JObject GetJson(this IPlayerProfile playerProfile) {
            JObject ignored;
            return playerProfile.GetJson(out ignored);
        }

        /// <summary>
        /// The cache is built once, from whichever profile type calls first, and later calls reuse
        /// it whatever the receiver's type. Callers get a deep clone, so editing the result never
        /// changes the cache.
        /// </summary>
        public static JObject GetDefaultJson(this IPlayerProfile playerProfile) {
            if (defaultProfileJObject == null) {
                defaultProfileJObject = New(playerProfile).GetJson();
            }

            return defaultProfileJObject.DeepClone() as JObject;
        }

        /// <summary>
        /// Writes one member of rootObject. Plain members land in current under their JSON name.
        /// Attributes redirect them to ignored, to publicJobject or to flattened keys on root, and
        /// path (current's JSON path, empty at the root) places them there. links holds the objects
        /// on the current recursion chain. expandRecursive turns every leaf below into a "$e." key
        /// on root until a VaultStopExpand member switches it off.
        /// </summary>
        private static void GetJson(object rootObject, MemberInfo memberInfo, HashSet<object> links, JObject root, JObject current, JObject ignored, JObject publicJobject, bool expandRecursive = false) {
            Type type;
            var name = memberInfo.Name;
            var path = current.Path;
            // Any member that is not a field is treated as a property.
            if (memberInfo is FieldInfo) {
                type = (memberInfo as FieldInfo).FieldType;
            } else {
                type = (memberInfo as PropertyInfo).PropertyType;
            }

            var customAttributes = memberInfo.GetCustomAttributes(false);

            if (Array.Find(customAttributes, a => a is JsonIgnoreAttribute) != null) {
                return;
            }

            var value = memberInfo.TryGetValue(rootObject);

            // An instance still being walked is skipped, which breaks cycles.
            if (value != null && links.Contains(value)) {
                FlowDebug.LogWarning("PlayerProfileExtentions:: Recursive in types" + type.Name);
                return;
            }

            // A JsonProperty name replaces the member name in every destination, flattened keys
            // included.
            var propertyAttribute = Array.Find(customAttributes, at => at is JsonPropertyAttribute);
            if (propertyAttribute != null) {
                name = (propertyAttribute as JsonPropertyAttribute).PropertyName;
            }

            // Attributes are checked in declaration order, and the first one that handles the
            // member ends the method. The dictionary and array expanders return false on
            // unsuitable types, so the loop goes on; if nothing handles the member, it is written
            // normally below. While expandRecursive is on, only VaultDontSave, VaultPublic and
            // VaultStopExpand are acted on.
            foreach (var attribute in customAttributes) {
                if (attribute is VaultDontSaveAttribute) {
                    WriteValue(name, value, ignored, path, false);
                    return;
                } else if (attribute.GetType() == typeof(VaultPublicAttribute)) {
                    WriteValue(name, value, publicJobject, path, false);
                    return;
                } else if (!expandRecursive) {
                    if (attribute.GetType() == typeof(VaultExpandDictionaryAttribute)) {
                        if (WriteExpandedDictionary(value, root, path, type, name)) {
                            return;
                        }
                    }

                    var expandArrayAttribute = attribute as VaultExpandArrayAttribute;
                    if (expandArrayAttribute != null) {
                        if (WriteExpandedArray(value, root, path, type, expandArrayAttribute, name)) {
                            return;
                        }
                    } else if (attribute.GetType() == typeof(VaultExpandAttribute)) {
                        // Writes the whole value, even a nested object, as one token under "$e."
                        // plus its full path; path "Stats" and name "Gold" give "$e.Stats.Gold".
                        WriteValue(name, value, root, path, true);
                        return;
                    } else if (attribute.GetType() == typeof(VaultExpandRecursiveAttribute)) {
                        // Re-enters this method for the same member with expandRecursive set. The
                        // member's own type then decides whether it is walked or written as a
                        // flattened leaf.
                        GetJson(rootObject, memberInfo, links, root, current, ignored, publicJobject, true);
                        return;
                    }
                } else if (attribute.GetType() == typeof(VaultStopExpandAttribute)) {
                    // Re-enters for the same member with expansion off, so it and everything under
                    // it are written into the nested tree normally.
                    GetJson(rootObject, memberInfo, links, root, current, ignored, publicJobject, false);
                    return;
                }
            }

            // Simple values, arrays, lists and dictionaries are written whole. Other objects are
            // walked member by member so attributes on nested members take effect.
            if (value != null && !type.IsSimple() && !type.IsArrayOrList() && !type.IsDictionary()) {
                // The value is added before descending and removed afterwards, so links holds only
                // the ancestors of the member being walked. A shared instance reached through two
                // separate branches is written both times.
                links.Add(value);

                var typeObject = new JObject();
                // The nested object is attached before its members are walked because their path
                // comes from typeObject.Path, which is only right once the object sits in the
                // tree. Under expandRecursive it can stay empty, since its leaves go to root.
                current[name] = typeObject;
                var fields = type.GetFieldsAndProperies();

                foreach (var f in fields) {
                    GetJson(value, f, links, root, typeObject, ignored, publicJobject, expandRecursive);
                }

                links.Remove(value);
            } else {
                if (expandRecursive) {
                    WriteValue(name, value, root, path, true);
                } else {
                    // Uses the shared serializer, so the value's own Json attributes apply, but
                    // Vault attributes inside the value are not seen.
                    current[name] = value != null ? JToken.FromObject(value, serializer) : null;
                }
            }
        }

        /// <summary>
        /// Splits a collection into numbered slices of at most SliceSize items, stored on root as
        /// "$ea.&lt;path&gt;.&lt;index&gt;". Returns true when handled, including a null value,
        /// which writes nothing. Returns false for non-collections and for dictionaries whose key
        /// type is not simple, leaving the member to the caller.
        /// </summary>
        private static bool WriteExpandedArray(object obj, JObject root, string path, Type type, VaultExpandArrayAttribute attribute, string name) {
            if (obj == null) {
                return true;
            }

            var interfaces = type.GetInterfaces();

            if (Array.IndexOf(interfaces, typeof (ICollection)) >= 0) {
                var sliceSize = attribute.SliceSize;
                var currentSliceSize = 0;

                // Path "Bag" and name "Items" give "$ea.Bag.Items." followed by the slice index.
                var keyBase = EXPAND_ARRAY_PREFIX + GetFullPath(path, name) + ".";
                var currentSliceIndex = 0;
                var isDictionary = Array.IndexOf(type.GetInterfaces(), typeof(IDictionary)) >= 0;

                if (isDictionary) {
                    var genericType = type.GetGenericArguments()[0]; 
                    
                    if (!genericType.IsSimple()) {
                        FlowDebug.LogWarning("PlayerProfileExtentions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name, genericType.ToString());
                        return false;
                    }

                    // Dictionary slices are JObjects keyed by each key's ToString(), so
                    // ResolveExpandedArray can tell them from list slices by token type.
                    var slice = new JObject();
                    foreach (DictionaryEntry o in (IDictionary)obj) {
                        // Values go through JToken.FromObject without the shared serializer,
                        // unlike the normal write path.
                        slice.Add(o.Key.ToString(), o.Value != null ? JToken.FromObject(o.Value) : null);
                        currentSliceSize++;
                        if (currentSliceSize == sliceSize) {
                            root[keyBase + currentSliceIndex] = slice;

                            slice = new JObject();
                            currentSliceIndex++;
                            currentSliceSize = 0;
                        }
                    }

                    // Writes the last partial slice, or slice 0 when the collection is empty. Five
                    // items with SliceSize 2 give slices 0 [a,b], 1 [c,d] and 2 [e]. Four items
                    // stop after slice 1, because currentSliceSize is back to 0. A SliceSize of
                    // zero or less is never matched, so all items go into slice 0.
                    if (currentSliceIndex == 0 || currentSliceSize != 0) {
                        root[keyBase + currentSliceIndex] = slice;
                    }

                    return true;
                }
                
                var arraySlice = new JArray();
                foreach (var o in (ICollection)obj) {
                    var v = o != null ? JToken.FromObject(o) : null;

                    arraySlice.Add(v);
                    currentSliceSize++;
                    if (currentSliceSize == sliceSize) {
                        root[keyBase + currentSliceIndex] = arraySlice;

                        arraySlice = new JArray();
                        currentSliceIndex++;
                        currentSliceSize = 0;
                    }
                }


                if (currentSliceIndex == 0 || currentSliceSize != 0) {
                    root[keyBase + currentSliceIndex] = arraySlice;
                }

                return true;
            }
            
            FlowDebug.LogWarning("PlayerProfileExtentions:: \"{0}\" element is not array. Type: \"{1}\"", name, type.ToString());
            return false;

        }

        /// <summary>
        /// Writes each entry as its own root key "$ed.&lt;path&gt;.&lt;name&gt;.&lt;key&gt;", such
        /// as "$ed.Bag.Prices.sword". Returns true when written or when the value is null. Returns
        /// false with a warning when the type is not a dictionary or its key type is not simple, so
        /// the caller keeps trying.
        /// </summary>
        private static bool WriteExpandedDictionary(object obj, JObject root, string path, Type type, string name) {
            if (obj == null) {
                return true;
            }

            if (!type.GetInterfaces().Contains(typeof(IDictionary))) {
                FlowDebug.LogWarning("PlayerProfileExtentions:: \"{0}\" element is not dictionary. Type: \"{1}\"", name, type.ToString());
            }
            else {
                var genericType = type.GetGenericArguments()[0];
                
                if (!genericType.IsSimple()) {
                    FlowDebug.LogWarning("PlayerProfileExtentions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name, genericType.ToString());
                }
                else {
                    var key = EXPAND_DICTIONARY_PREFIX + GetFullPath(path, name) + ".";

                    foreach (DictionaryEntry o in (IDictionary)obj) {
                        root[key + o.Key] = o.Value != null ? JToken.FromObject(o.Value) : null;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Non-expanded writes mirror the member's nesting inside jObj and build missing parent
        /// objects from the dotted path, so ignored and public keep the same shape as the main
        /// tree. Expanded writes put the token directly on jObj under "$e." and the full path.
        /// </summary>
        private static void WriteValue(string name, object obj, JObject jObj, string path, bool expandRecursive) {
            JToken token = null;
            if (obj != null) {
                token = JToken.FromObject(obj, serializer);
            }

            if (!expandRecursive) {
                var root = path == string.Empty ? jObj : GetReliableJObject(jObj, path.Split('.'));
                root[name] = token;
            } else {
                var fullKey = EXPAND_PREFIX + GetFullPath(path, name);
                jObj[fullKey] = token;
            }
        }

        private static string GetFullPath(string path, string name) {
            if (path != string.Empty) {
                var fullPath = path + "." + name;
                return fullPath;
            } else {
                return name;
            }
        }

        /// <summary>
        /// Walks root through all but the last offsetFromEnd names, replaces any missing or
        /// non-object step with a new JObject, and returns the last object reached. With names
        /// [Bag, Items, 1] and offset 2 it returns root["Bag"], creating it if needed.
        /// </summary>
        private static JObject GetReliableJObject(JObject root, IList<string> pathes, int offsetFromEnd = 0) {
            for (var i = 0; i < pathes.Count - offsetFromEnd; i++) {
                var path = pathes[i];
                var intermediate = root[path] as JObject;
                if (intermediate == null || intermediate.Type == JTokenType.Null) {
                    intermediate = new JObject();
                    root[path] = intermediate;
                }
                root = intermediate;
            }

            return root;
        }

        /// <summary>
        /// Walks every field and property of the profile's runtime type into a fresh tree. ignored
        /// receives the VaultDontSave members. The public members are attached under PUBLIC only if
        /// there are any, so a profile without them produces no "$public" key.
        /// </summary>
        public static JObject GetJson(this IPlayerProfile playerProfile, out JObject ignored) {
            var result = new JObject();
            var links = new HashSet<object>(ObjectReferenceComparer.Instance);
            ignored = new JObject();
            var publicJobject = new JObject();

            var type = playerProfile.GetType();
            var fields = type.GetFieldsAndProperies();

            foreach (var f in fields) {
                GetJson(playerProfile, f, links, result, result, ignored, publicJobject);
            }

            if (publicJobject.HasValues) {
                result.Add(PUBLIC, publicJobject);
            }

            return result;
        }

        public static T Parse<T>(this T profile, JObject data) where T : IPlayerProfile {
            bool forceUpdatePublic;
            return profile.Parse(data, out forceUpdatePublic);
        }

        /// <summary>
        /// Returns a new instance of the profile's runtime type built from the resolved JSON; the
        /// receiver only supplies the type and is not changed.
        /// </summary>
        public static T Parse<T>(this T profile, JObject from, out bool forceUpdatePublic) where T : IPlayerProfile {
            var to = ConvertToDefaultJobject(from, out forceUpdatePublic);
            return (T)to.ToObject(profile.GetType(), serializer);
        }

        public static JObject ConvertToDefaultJobject(JObject from) {
            bool forceUpdatePublic;
            return ConvertToDefaultJobject(from, out forceUpdatePublic);
        }

        /// <summary>
        /// Rebuilds the plain nested layout from stored data in three passes: non-"$" keys first,
        /// then the public block imposed over them, then flattened keys written into their nested
        /// positions. forceUpdatePublic is true only when the public values came from the
        /// OLD_PUBLIC key.
        /// </summary>
        public static JObject ConvertToDefaultJobject(JObject from, out bool forceUpdatePublic) {
            var to = new JObject();

            to = ResolveDefaultValues(from, to);
            ResolvePublicValues(from, to, out forceUpdatePublic);
            ResolveAllExpandedValues(from, to);

            return to;
        }

        /// <summary>
        /// Skips every key starting with "$", which covers PUBLIC and all three expand prefixes.
        /// </summary>
        private static JObject ResolveDefaultValues(JObject from, JObject to) {
            foreach (var keyValue in from) {
                if (keyValue.Key.StartsWith("$")) {
                    continue;
                }
                
                to[keyValue.Key] = keyValue.Value;
            }

            return to;
        }

        /// <summary>
        /// PUBLIC takes precedence when present; OLD_PUBLIC is read only when PUBLIC is absent.
        /// </summary>
        private static void ResolvePublicValues(JObject from, JObject to, out bool forceUpdatePublic) {
            var publicValues = from[PUBLIC];
            if (publicValues != null) {
                forceUpdatePublic = false;
            } else {
                publicValues = from[OLD_PUBLIC];
                forceUpdatePublic = publicValues != null;
            }

            if (publicValues != null) {
                to.DeepImpose(publicValues as JObject);
            }
        }

        /// <summary>
        /// Creates a blank instance of the receiver's runtime type through its public parameterless
        /// constructor; a null receiver returns default(T).
        /// </summary>
        public static T New<T>(this T profile) where T : IPlayerProfile {
            if (profile == null) {
                return default(T);
            }

            return (T)Activator.CreateInstance(profile.GetType());
        }

        /// <summary>
        /// Local loads copy VaultDontSave members too. Server loads, below, leave the destination's
        /// VaultDontSave members as they are.
        /// </summary>
        public static void LoadFromLocalProfile(this IPlayerProfile destination, IPlayerProfile source) {
            Rewrite(destination, source, true);
        }

        public static void LoadFromServerProfile(this IPlayerProfile destination, IPlayerProfile source) {
            Rewrite(destination, source, false);
        }

        /// <summary>
        /// Populates the existing destination from the JObject as given. Prefixed keys are not
        /// resolved here as they are in Parse, so this fits data already in the plain nested
        /// layout, such as the output of ConvertToDefaultJobject.
        /// </summary>
        public static void LoadFromJObject(this IPlayerProfile destination, JObject source) {
            using (var reader = source.CreateReader()) {
                serializer.Populate(reader, destination);
            }
        }

        /// <summary>
        /// Regenerates the profile's JSON and compares both the main tree and the ignored tree; the
        /// fresh trees are handed back so callers can keep them.
        /// </summary>
        public static bool IsJsonEquals(this IPlayerProfile profile, JObject compared, JObject comparedIgnore, out JObject profileJobject, out JObject profileIgnore) {
            profileJobject = profile.GetJson(out profileIgnore);
            return JToken.DeepEquals(profileJobject, compared) && JToken.DeepEquals(profileIgnore, comparedIgnore);
        }

        /// <summary>
        /// Compares only the main tree, so VaultDontSave members play no part in the result.
        /// </summary>
        public static bool IsJsonEquals(this IPlayerProfile profile, JObject compared, out JObject profileJobject) {
            JObject ignore;
            profileJobject = profile.GetJson(out ignore);
            return JToken.DeepEquals(profileJobject, compared);
        }

        /// <summary>
        /// Copies src into dist member by member, but only when both have exactly the same runtime
        /// type. Members marked JsonIgnore are skipped, as are constants, and VaultDontSave members
        /// are skipped when rewriteVaultDontSaveFields is false. Nested objects are updated in
        /// place rather than replaced.
        /// </summary>
        private static void Rewrite(object dist, object src, bool rewriteVaultDontSaveFields, HashSet<object> links = null) {
            if (dist == null || src == null) {
                return;
            }

            var distType = dist.GetType();
            if (distType != src.GetType()) {
                FlowDebug.LogWarning("PlayerProfileExtentions:: Distanation and source type mismatch. Dist: " + distType + ". Source: " + src.GetType());
                return;
            }
            
            // Only the top-level call passes null, so the shared set is cleared once per copy and
            // then passed down through the recursion.
            if (links == null) {
                links = rewriteLinksCache;
                links.Clear();
            }
            
            if (links.Contains(dist)) {
                FlowDebug.LogWarning("PlayerProfileExtentions:: Recursive in type: " + distType.Name);
                return;
            }
            // Never removed, so an instance reached twice in one copy, through a cycle or a shared
            // reference, is copied only the first time.
            links.Add(dist);

            var fields = distType.GetFieldsAndProperies();

            foreach (var f in fields) {
                if (f.GetCustomAttributes(typeof(JsonIgnoreAttribute), false).Length > 0) {
                    continue;
                }
                
                if (!rewriteVaultDontSaveFields && (f.GetCustomAttributes(typeof (VaultDontSaveAttribute), false).Length > 0)) {
                    continue;
                }

                if (f.IsConst()) {
                    continue;
                }

                var type = f.TryGetFieldType();

                // Simple values, arrays, lists and dictionaries are assigned directly; other
                // members are copied recursively.
                if (type.IsSimple() || type.IsArrayOrList() || type.IsDictionary()) {
                    // Assigned as one value and not walked, so dist receives src's value for that
                    // member, null included.
                    var value = f.TryGetValue(src);
                    f.TrySetValue(dist, value);
                }
                else {
                    var distValue = f.TryGetValue(dist);
                    var srcValue = f.TryGetValue(src);

                    // If dist has no nested object but src does, one is created from the member's
                    // type; if both are null, the member is skipped. A non-null dist with a null
                    // src is left unchanged, because the recursive call returns at once.
                    if (distValue == null) {
                        if (srcValue != null) {
                            try {
                                distValue = Activator.CreateInstance(type);
                            }
                            catch (MissingMethodException)
                            {
                                FlowDebug.LogWarning("PlayerProfileExtentions:: Can't create new instance of " + type + " becouse it doesn't has public constuctor without parametrs.");
                                continue;
                            }

                            f.TrySetValue(dist, distValue);
                        } else {
                            continue;
                        }
                    }

                    Rewrite(distValue, srcValue, rewriteVaultDontSaveFields, links);
                }
            }
        }

        /// <summary>
        /// Array slices are collected by path first and imposed after the loop. A list is therefore
        /// assembled in ascending numeric slice order, whatever order its keys appear in, and slice
        /// 10 follows slice 9.
        /// </summary>
        private static void ResolveAllExpandedValues(JObject from, JObject to) {
            var sortedArrays = new Dictionary<string, SortedDictionary<int, JToken[]>>();
            foreach (var keyValue in from) {
               
                if (keyValue.Key.StartsWith(EXPAND_PREFIX)) {
                    ResolveExpanded(to, keyValue.Key, keyValue.Value);
                }
                else if (keyValue.Key.StartsWith(EXPAND_DICTIONARY_PREFIX)) {
                    ResovleExpandedDictionary(to, keyValue.Key, keyValue.Value);
                }
                else if (keyValue.Key.StartsWith(EXPAND_ARRAY_PREFIX)) {
                    ResolveExpandedArray(to, keyValue.Key, keyValue.Value, sortedArrays);
                }
            }

            ImposeSortedArrays(to, sortedArrays);
        }

        /// <summary>
        /// Assigns a new JArray at each collected path, replacing whatever was there, and appends
        /// every slice's items in index order. "Bag.Items" with slices 0 and 1 gives
        /// to["Bag"]["Items"] holding slice 0's items, then slice 1's.
        /// </summary>
        private static void ImposeSortedArrays(JObject to, Dictionary<string, SortedDictionary<int, JToken[]>> sortedArrays) {
            foreach (var i in sortedArrays) {
                var s1 = i.Key;

                var resolvedValuePathArray = new JArray();

                var pathes = s1.Split('.');
                var arrayName = pathes[pathes.Length - 1];
                var lastObjectInPath = GetReliableJObject(to, pathes, 1);
                lastObjectInPath[arrayName] = resolvedValuePathArray;

                foreach (var keyT in i.Value) {
                    
                    foreach (var v in keyT.Value) {
                        resolvedValuePathArray.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// "$e.Stats.Gold" sets to["Stats"]["Gold"], creating Stats if absent and overwriting any
        /// existing Gold.
        /// </summary>
        private static void ResolveExpanded(JObject to, string fullKey, JToken value) {
            var pathes = fullKey.Remove(0, EXPAND_PREFIX.Length).Split('.');
            var key = pathes[pathes.Length - 1];

            var lastObjectInPath = GetReliableJObject(to, pathes, offsetFromEnd: 1);

            lastObjectInPath[key] = value;
        }

        /// <summary>
        /// The text after the last '.' is the slice index; "$ea.Bag.Items.1" gives index 1 and path
        /// "Bag.Items". List slices are held back for ImposeSortedArrays, while object slices from
        /// dictionaries are merged straight into the member's JObject.
        /// </summary>
        private static void ResolveExpandedArray(JObject to, string key, JToken values, Dictionary<string, SortedDictionary<int, JToken[]>> sortedArrays) {
            var onlyKey = key.Remove(0, EXPAND_ARRAY_PREFIX.Length);
            var indexOfLastPoint = onlyKey.LastIndexOf('.');

            var indexKey = onlyKey.Substring(indexOfLastPoint + 1, onlyKey.Length - indexOfLastPoint - 1);
            var index = int.Parse(indexKey);

            if (values is JArray) {
                var onlyPath = onlyKey.Substring(0, indexOfLastPoint);

                SortedDictionary<int, JToken[]> values2Dict;
                if (!sortedArrays.TryGetValue(onlyPath, out values2Dict)) {
                    values2Dict = new SortedDictionary<int, JToken[]>();
                    sortedArrays[onlyPath] = values2Dict;
                }

                values2Dict[index] = values.ToArray();
            }
            else {
                // pathes still ends with the index, so the member name is second to last and
                // offset 2 builds only its parents.
                var pathes = onlyKey.Split('.');
                var twoStep = pathes[pathes.Length - 2];

                var lastObjectInPath = GetReliableJObject(to, pathes, offsetFromEnd: 2);

                JObject bodyObject = null;
                if (lastObjectInPath[twoStep] == null || lastObjectInPath[twoStep].Type == JTokenType.Null) {
                    bodyObject = new JObject();
                    lastObjectInPath[twoStep] = bodyObject;
                }
                else {
                    bodyObject = lastObjectInPath[twoStep] as JObject;
                }

                // Enumerating a JObject yields JProperty items; JObject.Add throws if bodyObject
                // already has a property with the same name.
                foreach (var value in values) {
                    bodyObject.Add(value);
                }
            }
        }

        /// <summary>
        /// "$ed.Bag.Prices.sword" adds the property sword to to["Bag"]["Prices"], creating Bag and
        /// Prices when absent.
        /// </summary>
        private static void ResovleExpandedDictionary(JObject to, string fullKey, JToken value) {
            var pathes = fullKey.Remove(0, EXPAND_DICTIONARY_PREFIX.Length).Split('.');
            var dictionaryName = pathes[pathes.Length - 2];
            var onlyKey = pathes[pathes.Length - 1];

            var lastObjectInPath = GetReliableJObject(to, pathes, offsetFromEnd: 2);

            if (lastObjectInPath[dictionaryName] == null || lastObjectInPath[dictionaryName].Type == JTokenType.Null) {
                lastObjectInPath[dictionaryName] = new JObject {{onlyKey, value}};
            } else {
                (lastObjectInPath[dictionaryName] as JObject).Add(onlyKey, value);
            }
        }

        /// <summary>
        /// Reference identity, so Rewrite and GetJson track each instance separately even when a
        /// type overrides Equals.
        /// </summary>
        private class ObjectReferenceComparer : BaseSingleton<ObjectReferenceComparer>, IEqualityComparer<object> {
            public bool Equals(object x, object y) {
                return ReferenceEquals(x, y);
            }

            /// <summary>
            /// The same reference always gives the same hash, which is all HashSet needs alongside
            /// ReferenceEquals.
            /// </summary>
            public int GetHashCode(object obj) {
                return obj.GetHashCode();
            }
        }
    }
}
