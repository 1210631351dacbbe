/*
 * Writes a profile in a partly flattened JSON layout driven by Vault attributes, and reads that
 * layout back into plain nesting. Members marked VaultDontSave go to the ignored tree and
 * VaultPublic members go to the public object. Expand attributes move values to root keys that
 * carry the dotted member path, prefixed "$e.", "$ea." for sliced arrays or "$ed." for one key per
 * dictionary entry. ConvertToDefaultJobject reverses this: it copies ordinary keys, merges
 * "$public", then rebuilds nested objects from each prefixed key, collecting array slices first
 * and joining them in slice order.
 */
namespace SyleRex.TG.Mediator
{
    using System;
    using Extensions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections;
    using System.Linq;
    using System.Collections.Generic;
    using System.Reflection;
    using Tools;
    using Core;

    public class LegacyPlayerProfileSerializer : BasePlayerProfileSerializer
    {
        /// <summary>
        /// Writes one member of rootObject into current, or into root, ignored or publicJobject as
        /// its attributes decide. The first matching attribute wins and returns; if an expand
        /// helper returns false, the loop goes on and the member is written normally. Complex
        /// objects recurse child by child into a new JObject, and path is current's JSON path, so
        /// values sent to another tree keep the same nested position there.
        /// </summary>
        protected override void GetJson(object rootObject, MemberInfo memberInfo, HashSet<object> links, JObject root, JObject current,
            JObject ignored, JObject publicJobject, GlobalPath globalPath, bool expandRecursive = false, bool isParentPublic = false)
        {
            var memberName = memberInfo.Name;
            var path = current.Path;

            Type type;

            if (memberInfo is FieldInfo)
                type = ((FieldInfo)memberInfo).FieldType;
            else
                type = ((PropertyInfo)memberInfo).PropertyType;

            var attributes = memberInfo.GetCustomAttributes(false);

            if (Array.Find(attributes, a => a is JsonIgnoreAttribute) != null)
                return;

            var objectValue = memberInfo.TryGetValue(rootObject);
            // links holds only the chain of objects currently being written, so a cycle stops
            // here, but a shared object that appears twice is written both times.
            if (objectValue != null && links.Contains(objectValue))
            {
                TGDebug.AppFlow.Log("PlayerProfileExtensions:: Recursive in types: " + type.Name);
                return;
            }

            var jsonPropertyAttribute = Array.Find(attributes, at => at is JsonPropertyAttribute);
            if (jsonPropertyAttribute != null)
                memberName = ((JsonPropertyAttribute)jsonPropertyAttribute).PropertyName;

            foreach (var attribute in attributes)
            {
                // VaultDontSave and VaultPublic are checked before the expandRecursive test, so
                // they also apply inside recursively expanded subtrees.
                if (attribute is VaultDontSaveAttribute)
                {
                    WriteValue(memberName, objectValue, ignored, path, false);
                    return;
                }

                if (attribute.GetType() == typeof(VaultPublicAttribute))
                {
                    WriteValue(memberName, objectValue, publicJobject, path, false);
                    return;
                }

                if (!expandRecursive)
                {
                    if (attribute.GetType() == typeof(VaultExpandDictionaryAttribute))
                    {
                        if (WriteExpandedDictionary(objectValue, root, path, type, memberName))
                            return;
                    }

                    var expandArrayAttribute = attribute as VaultExpandArrayAttribute;
                    if (expandArrayAttribute != null)
                    {
                        if (WriteExpandedArray(objectValue, root, path, type, expandArrayAttribute, memberName))
                            return;
                    }

                    if (attribute.GetType() == typeof(VaultExpandAttribute))
                    {
                        WriteValue(memberName, objectValue, root, path, true);
                        return;
                    }

                    if (attribute.GetType() == typeof(VaultExpandRecursiveAttribute))
                    {
                        // Runs again for the same member with expandRecursive set. In that call
                        // this branch is skipped, so it cannot loop, and every leaf below is
                        // written as a "$e." root key, while the object nesting is still created
                        // in current.
                        GetJson(rootObject, memberInfo, links, root, current, ignored, publicJobject, globalPath, true);
                        return;
                    }
                }
                else
                {
                    if (attribute.GetType() == typeof(VaultStopExpandAttribute))
                    {
                        // VaultStopExpand switches this member and its whole subtree back to
                        // normal writing.
                        GetJson(rootObject, memberInfo, links, root, current, ignored, publicJobject, globalPath);
                        return;
                    }
                }
            }

            if (objectValue != null && !type.IsSimple() && !type.IsArrayListOrDictionary())
            {
                links.Add(objectValue);

                var newObject = new JObject();
                current[memberName] = newObject;

                var memberInfos = type.GetFieldsAndProperies();
                foreach (var childMemberInfo in memberInfos)
                {
                    GetJson(objectValue, childMemberInfo, links, root, newObject, ignored, publicJobject, globalPath, expandRecursive);
                }

                links.Remove(objectValue);
            }
            else if (expandRecursive)
            {
                WriteValue(memberName, objectValue, root, path, true);
            }
            else
            {
                // Simple values and collections are serialized whole with the shared serializer.
                var token = objectValue != null ? JToken.FromObject(objectValue, serializer) : null;
                current[memberName] = token;
            }
        }

        protected override void ResolveAllExpandedValues(JObject from, JObject to)
        {
            // Array slices are gathered per target path and keyed by slice index, because keys may
            // arrive in any order; the sorted dictionary lets ImposeSortedArrays join them in
            // index order.
            var sortedArrays = new Dictionary<string, SortedDictionary<int, JToken[]>>();
            foreach (var kvp in from)
            {
                // The three prefixes differ at the third character, so a "$ed." or "$ea." key
                // never matches "$e.".
                if (kvp.Key.StartsWith(EXPAND_PREFIX, StringComparison.OrdinalIgnoreCase))
                {
                    ResolveExpanded(to, kvp.Key, kvp.Value);
                }
                else if (kvp.Key.StartsWith(EXPAND_DICTIONARY_PREFIX, StringComparison.OrdinalIgnoreCase))
                {
                    ResovleExpandedDictionary(to, kvp.Key, kvp.Value);
                }
                else if (kvp.Key.StartsWith(EXPAND_ARRAY_PREFIX, StringComparison.OrdinalIgnoreCase))
                {
                    ResolveExpandedArray(to, kvp.Key, kvp.Value, sortedArrays);
                }
            }

            ImposeSortedArrays(to, sortedArrays);
        }

        public override JObject ConvertToDefaultJobject(JObject from)
        {
            var defaultProfile = new JObject();

            // Later steps override earlier ones where keys overlap, and nested objects from
            // "$public" are merged by DeepImpose instead of replaced.
            defaultProfile = ResolveDefaultValues(from, defaultProfile);
            ResolvePublicValues(from, defaultProfile);
            ResolveAllExpandedValues(from, defaultProfile);
            return defaultProfile;
        }

        /// <summary>
        /// Merges from into to. Nested objects are merged key by key, and any other token replaces
        /// what to holds, also when to holds a JObject but from holds a non-object value.
        /// </summary>
        public override void DeepImpose(JObject to, JObject from)
        {
            foreach (var kvp in from)
            {
                var t = to[kvp.Key];
                if (t is JObject && kvp.Value is JObject)
                    DeepImpose((JObject) to[kvp.Key], (JObject) kvp.Value);
                else
                    to[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Splits a collection into root keys "$ea.&lt;path&gt;.&lt;name&gt;.&lt;slice&gt;" holding
        /// at most SliceSize items each. For example, a five-item list with SliceSize 2 writes
        /// slices 0, 1 and 2 holding 2, 2 and 1 items. Dictionaries become JObject slices keyed by
        /// each entry key's string form. Items are converted with JToken.FromObject's default
        /// serializer, not the shared one. Returns true for null, which omits the member, and false
        /// for unsupported types, so the caller writes them normally.
        /// </summary>
        private bool WriteExpandedArray(object obj, JObject root, string path, Type type,
            VaultExpandArrayAttribute attribute, string name)
        {
            if (obj == null)
                return true;

            Type[] implementedInterfaces = type.GetInterfaces();
            if (Array.IndexOf(implementedInterfaces, typeof (ICollection)) == -1)
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" element is not array. Type: \"{1}\"", name,
                    type.ToString());
                return false;
            }

            int sliceSize = attribute.SliceSize;
            var sliceIndex = 0;
            var firstKey = 0;

            var baseName = StringUtils.Concat(EXPAND_ARRAY_PREFIX, GetFullPath(path, name), ".");

            if (Array.IndexOf(implementedInterfaces, typeof (IDictionary)) >= 0)
            {
                Type keyType = type.GetGenericArguments()[0];
                if (!keyType.IsSimple())
                {
                    TGDebug.AppFlow.LogWarning(
                        "PlayerProfileExtensions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name,
                        keyType.ToString());
                    return false;
                }

                var arrayPart = new JObject();
                foreach (DictionaryEntry dictionaryEntry in (IDictionary) obj)
                {
                    var token = dictionaryEntry.Value != null
                        ? JToken.FromObject(dictionaryEntry.Value)
                        : null;
                    arrayPart.Add(dictionaryEntry.Key.ToString(), token);
                    if (++sliceIndex == sliceSize)
                    {
                        root[baseName + firstKey] = arrayPart;
                        arrayPart = new JObject();
                        firstKey++;
                        sliceIndex = 0;
                    }
                }

                // Writes the trailing partial slice, or an empty slice 0 when the collection was
                // empty; with 4 items and SliceSize 2 the loop ends at firstKey 2 and sliceIndex
                // 0, so no third key is written.
                if (firstKey == 0 || sliceIndex != 0)
                    root[baseName + firstKey] = arrayPart;
            }
            else
            {
                var arrayPart = new JArray();
                foreach (var item in (ICollection) obj)
                {
                    var token = item != null
                        ? JToken.FromObject(item)
                        : null;
                    arrayPart.Add(token);

                    if (++sliceIndex == sliceSize)
                    {
                        root[baseName + firstKey] = arrayPart;
                        arrayPart = new JArray();
                        firstKey++;
                        sliceIndex = 0;
                    }
                }

                if (firstKey == 0 || sliceIndex != 0)
                    root[baseName + firstKey] = arrayPart;
            }

            return true;
        }

        /// <summary>
        /// Writes each entry as its own root key "$ed.&lt;path&gt;.&lt;name&gt;.&lt;key&gt;", with
        /// a null value stored as null. Returns true for null, which omits the member, and false
        /// when the type is not an IDictionary or its key type is not simple.
        /// </summary>
        private bool WriteExpandedDictionary(object obj, JObject root, string path, Type type, string name)
        {
            if (obj == null)
                return true;

            if (!type.GetInterfaces().Contains(typeof (IDictionary)))
            {
                TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: \"{0}\" element is not dictionary. Type: \"{1}\"",
                    name, type.ToString());
                return false;
            }

            Type keyType = type.GetGenericArguments()[0];
            if (!keyType.IsSimple())
            {
                TGDebug.AppFlow.LogWarning(
                    "PlayerProfileExtensions:: \"{0}\" have key with not simple type. Type: \"{1}\"", name, keyType.ToString());
                return false;
            }

            string baseName = StringUtils.Concat(EXPAND_DICTIONARY_PREFIX, GetFullPath(path, name), ".");
            foreach (DictionaryEntry dictionaryEntry in (IDictionary) obj)
            {
                root[baseName + dictionaryEntry.Key] = dictionaryEntry.Value != null
                    ? JToken.FromObject(dictionaryEntry.Value)
                    : null;
            }

            return true;
        }

        /// <summary>
        /// Without expandRecursive, writes the token at the same nested path inside rootJObject,
        /// creating missing parent objects; with it, writes one flat key at the top. For example,
        /// path "a.b" and name "c" give rootJObject["a"]["b"]["c"] or rootJObject["$e.a.b.c"].
        /// </summary>
        private void WriteValue(string name, object objectValue, JObject rootJObject, string path,
            bool expandRecursive)
        {
            JToken token = null;
            if (objectValue != null)
            {
                token = JToken.FromObject(objectValue, serializer);
            }

            if (!expandRecursive)
            {
                var parentJObject = path == string.Empty
                    ? rootJObject
                    : GetReliableJObject(rootJObject, path.Split('.'));

                parentJObject[name] = token;
            }
            else
            {
                var localPath = EXPAND_PREFIX + GetFullPath(path, name);
                rootJObject[localPath] = token;
            }
        }

        private string GetFullPath(string path, string name)
        {
            return path != string.Empty ? StringUtils.Concat(path, ".", name) : name;
        }

        /// <summary>
        /// Walks the first Length minus offsetFromEnd segments down from root, replacing a missing
        /// or null step with a new JObject, and returns the last object reached; offsetFromEnd
        /// drops trailing segments that name the member or slice instead of a parent.
        /// </summary>
        private JObject GetReliableJObject(JObject root, string[] pathes, int offsetFromEnd = 0)
        {
            for (int i = 0; i < pathes.Length - offsetFromEnd; i++)
            {
                var path = pathes[i];

                var targetObj = root[path] != null && root[path].Type != JTokenType.Null ? (JObject) root[path] : null;

                if (targetObj == null || targetObj.Type == JTokenType.Null)
                {
                    targetObj = new JObject();
                    root[path] = targetObj;
                }

                root = targetObj;
            }

            return root;
        }

        /// <summary>
        /// Replaces whatever the target member holds with a new array made by concatenating the
        /// slices in ascending index, so slices 0, 1 and 2 of sizes 2, 2 and 1 rebuild the
        /// five-item list.
        /// </summary>
        private void ImposeSortedArrays(JObject to, Dictionary<string, SortedDictionary<int, JToken[]>> sortedArrays)
        {
            foreach (var kvp in sortedArrays)
            {
                var path = kvp.Key;
                JArray finalArray = new JArray();
                var pathes = path.Split('.');

                string arrayPartName = pathes[pathes.Length - 1];

                var targetObj = GetReliableJObject(to, pathes, 1);

                targetObj[arrayPartName] = finalArray;
                foreach (var sortedIndexSlice in kvp.Value)
                {
                    foreach (var token in sortedIndexSlice.Value)
                    {
                        finalArray.Add(token);
                    }
                }
            }
        }

        private void ResolveExpanded(JObject to, string fullKey, JToken value)
        {
            // For "$e.a.b.c" the path is a.b.c; a and b are ensured as objects and c is set to the
            // value.
            var path = fullKey.Remove(0, EXPAND_PREFIX.Length);
            var pathes = path.Split('.');

            var memberName = pathes[pathes.Length - 1];
            var targetObj = GetReliableJObject(to, pathes, 1);

            targetObj[memberName] = value;
        }

        private void ResolveExpandedArray(JObject to, string key, JToken values,
            Dictionary<string, SortedDictionary<int, JToken[]>> sortedArrays)
        {
            // For "$ea.a.list.1", fullKey is "a.list.1", the slice index is 1 and the array path
            // is "a.list". JArray values are list slices held back for sorting; anything else is a
            // dictionary slice whose properties are added straight into the member object.
            var fullKey = key.Remove(0, EXPAND_ARRAY_PREFIX.Length);
            var lastDotPos = fullKey.LastIndexOf('.');
            var strKeyValue = fullKey.Substring(lastDotPos + 1, fullKey.Length - lastDotPos - 1);
            var keyValue = int.Parse(strKeyValue);
            if (values is JArray)
            {
                var path = fullKey.Substring(0, lastDotPos);
                if (!sortedArrays.ContainsKey(path))
                    sortedArrays[path] = new SortedDictionary<int, JToken[]>();
                sortedArrays[path][keyValue] = ((JArray) values).ToArray();
            }
            else
            {
                var pathes = fullKey.Split('.');
                var memberName = pathes[pathes.Length - 2];

                JObject targetObj = GetReliableJObject(to, pathes, 2);
                JObject memberJObj = null;
                if (targetObj[memberName] == null || targetObj[memberName].Type == JTokenType.Null)
                {
                    memberJObj = new JObject();
                    targetObj[memberName] = memberJObj;
                }
                else
                    memberJObj = targetObj[memberName] as JObject;

                // Iterating a JObject yields its JProperty children, so each dictionary entry is
                // added under its own key.
                foreach (var token in values)
                {
                    memberJObj.Add(token);
                }
            }
        }

        private void ResovleExpandedDictionary(JObject to, string fullKey, JToken value)
        {
            // For "$ed.a.dict.k" the member is dict under object a and k is the entry key; the
            // member object is created on the first entry and extended by later ones.
            var path = fullKey.Remove(0, EXPAND_DICTIONARY_PREFIX.Length);
            var pathes = path.Split('.');

            var memberName = pathes[pathes.Length - 2];
            var key = pathes[pathes.Length - 1];

            var targetObj = GetReliableJObject(to, pathes, 2);

            if (targetObj[memberName] == null || targetObj[memberName].Type == JTokenType.Null)
                targetObj[memberName] = new JObject {{key, value}};
            else
                ((JObject) targetObj[memberName]).Add(key, value);
        }
    }
}
