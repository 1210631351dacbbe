// Stands in for Unity's Instantiate: copies an object tree and the serialized fields of its components, remapping references inside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };
        static readonly Assembly stubs = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fields Unity would serialize (for the stand-ins' own types: every field not marked [NonSerialized]).</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Fields))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (t.Assembly == stubs || (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && Serializable(field.FieldType))) yield return field;
                }
            }
        }

        /// <summary>As Unity's serializer leaves a new component or asset: serialized strings, lists, arrays and
        /// serializable classes of the game's own fields are empty, never null (nested to Unity's depth of 7).</summary>
        internal static void FillSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (field.DeclaringType.Assembly == stubs || type.IsValueType || typeof(Object).IsAssignableFrom(type) || field.GetValue(target) != null) continue;
                object value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                    : type.IsInterface || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
                if (value == null) continue;
                if (!type.IsArray && !(value is IList) && value is not string) FillSerialized(value, depth + 1);
                field.SetValue(target, value);
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericType) return false;
            return type.Assembly == stubs || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly);
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject asset) World.AwakenAsset(asset);
                return copy;
            }
            World.suspended++;
            GameObject clone;
            try
            {
                clone = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component component && component is not Transform) CopyFields(component, pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                var transform = clone.transform;
                if (parent != null) transform.SetParent(parent, worldSpace);
                if (position.HasValue)
                {
                    transform.position = position.Value;
                    transform.rotation = rotation.Value;
                }
            }
            finally
            {
                World.suspended--;
            }
            if (clone.activeInHierarchy) World.ActivationChanged(clone, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            var from = source.transform;
            var to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            CopyFields(from, to, map, from is RectTransform ? typeof(RectTransform) : null);
            foreach (var component in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var added = (Component)Create(component.GetType());
                copy.AttachComponent(added);
                if (component is Behaviour behaviour) ((Behaviour)added).enabled = behaviour.enabled;
                map[component] = added;
            }
            foreach (var child in from.children)
            {
                var childCopy = CopyTree(child.gameObject, map).transform;
                childCopy.parentTransform = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                var created = RuntimeHelpers.GetUninitializedObject(type);
                if (created is Object o) o.NewInstanceId();
                return created;
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, Type only = null)
        {
            foreach (var field in only == null ? SerializedFields(from.GetType()) : only.GetFields(Fields))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            var type = value.GetType();
            if (value is Object || value is string || value is Delegate || (type.IsValueType && (type.IsPrimitive || type.IsEnum || type.Assembly == stubs))) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = CopyValue(entry.Value, map);
                return copy;
            }
            if (value is IEnumerable) return map[value] = Activator.CreateInstance(type, value);
            if (!Serializable(type)) return value;
            // A serializable struct is copied too: its references inside the tree are remapped.
            var instance = Create(type);
            // Each reference-type copy is recorded, so fields that shared one instance also share
            // one copy in the clone; Unity's serializer stores such instances inline, so each
            // field gets its own copy.
            if (!type.IsValueType) map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
