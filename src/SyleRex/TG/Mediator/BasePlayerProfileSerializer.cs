/*
 * Converts player profiles to and from Newtonsoft JSON trees by reflecting over their fields and
 * properties, and leaves the per-member layout to a subclass through GetJson,
 * ConvertToDefaultJobject and DeepImpose. Writing splits the output into the main tree, an ignored
 * tree, and a "$public" object folded into the main tree. Reading goes through
 * ConvertToDefaultJobject, which restores plain nesting, and then through the shared serializer.
 * Rewrite copies one live profile into another member by member.
 */
namespace SyleRex.TG.Mediator
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using Extensions;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Tools;
    using Core;

	public abstract class BasePlayerProfileSerializer
	{
		#region Consts

		/// <summary>
		/// Key under which public members are stored in the root; like every key starting with "$",
		/// ResolveDefaultValues skips it and ResolvePublicValues merges it back.
		/// </summary>
		public const string PUBLIC = "$public";
		protected const string EXPAND_PREFIX = "$e.";
		protected const string EXPAND_ARRAY_PREFIX = "$ea.";
		protected const string EXPAND_DICTIONARY_PREFIX = "$ed.";

		#endregion

		protected readonly JsonSerializer serializer;

		private JObject defaultProfileJObject;
		private HashSet<object> rewriteLinksCache = new HashSet<object>(ObjectReferenceComparer.Instance);

		/// <summary>
		/// Compares by identity, so two distinct objects that are Equals-equal are still tracked
		/// separately.
		/// </summary>
		class ObjectReferenceComparer : BaseSingleton<ObjectReferenceComparer>, IEqualityComparer<object>
		{
			public bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return obj.GetHashCode();
			}
		}

		public BasePlayerProfileSerializer()
		{
			serializer = GetSerializer();
		}

		/// <summary>
		/// Replace makes Populate and ToObject assign new collections and objects instead of adding
		/// into ones a constructor already filled, so default list items are not duplicated on
		/// load.
		/// </summary>
		protected JsonSerializer GetSerializer(IList<JsonConverter> converters = null)
		{
			return JsonSerializer.Create(new JsonSerializerSettings
			{
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				Converters = converters
			});
		}

		public JObject GetJson(IPlayerProfile playerProfile)
		{
			JObject ignored;
			return GetJson(playerProfile, out ignored);
		}

		public JObject GetDefaultJson(IPlayerProfile playerProfile)
		{
			// Built from a fresh instance of the profile's type on the first call only; each call
			// returns a deep clone, so callers can edit the result without changing the cache.
			if (defaultProfileJObject == null)
				defaultProfileJObject = GetJson(New(playerProfile));

			return defaultProfileJObject.DeepClone() as JObject;
		}

		public JObject GetJson(IPlayerProfile playerProfile, out JObject ignored)
		{
			var root = new JObject();
			var links = new HashSet<object>(ObjectReferenceComparer.Instance);
			ignored = new JObject();

			JObject publicJObject = new JObject();

			var type = playerProfile.GetType();

			var memberInfos = type.GetFieldsAndProperies();

			foreach (var memberInfo in memberInfos)
			{
				GetJson(playerProfile, memberInfo, links, root, root, ignored, publicJObject, new GlobalPath(new List<JPath>()));
			}

			if (publicJObject.HasValues)
				root.Add(PUBLIC, publicJObject);

			return root;
		}

		public void LoadFromLocalProfile(IPlayerProfile destination, IPlayerProfile source)
		{
			// Local loads also copy members marked VaultDontSave, which server loads leave
			// untouched in the destination.
			Rewrite(destination, source, true);
		}

		public void LoadFromServerProfile(IPlayerProfile destination, IPlayerProfile source)
		{
			Rewrite(destination, source, false);
		}

		public void LoadFromJObject(IPlayerProfile destination, JObject source)
		{
			using (var reader = source.CreateReader())
			{
				serializer.Populate(reader, destination);
			}
		}

		public bool IsJsonEquals(IPlayerProfile profile, JObject compared, JObject comparedIgnore,
			out JObject profileJobject, out JObject profileIgnore)
		{
			profileJobject = GetJson(profile, out profileIgnore);

			return JToken.DeepEquals(profileJobject, compared) && JToken.DeepEquals(profileIgnore, comparedIgnore);
		}

		public bool IsJsonEquals(IPlayerProfile profile, JObject compared, out JObject profileJobject)
		{
			JObject profileIgnore;
			profileJobject = GetJson(profile, out profileIgnore);

			return JToken.DeepEquals(profileJobject, compared);
		}

		public T New<T>(T profile) where T : IPlayerProfile
		{
			if (profile == null)
				return default (T);
			return (T) Activator.CreateInstance(profile.GetType());
		}

		public T Parse<T>(T profile, JObject from) where T : IPlayerProfile
		{
			// Deserializes into the runtime type of the given profile, so passing a base-typed
			// variable still builds the concrete subclass.
			return (T) ConvertToDefaultJobject(from).ToObject(profile.GetType(), serializer);
		}

		protected abstract void GetJson(object rootObject, MemberInfo memberInfo, HashSet<object> links, JObject root,
			JObject current, JObject ignored, JObject publicJobject, GlobalPath path, bool expandRecursive = false, bool isParentPublic = false);

		protected abstract void ResolveAllExpandedValues(JObject from, JObject to);
		public abstract JObject ConvertToDefaultJobject(JObject from);

		public abstract void DeepImpose(JObject to, JObject from);

		protected JObject ResolveDefaultValues(JObject from, JObject to)
		{
			foreach (var kvp in from)
			{
				// Keys starting with "$" are public or expanded entries and are restored by the
				// other Resolve steps.
				if (kvp.Key.StartsWith("$"))
					continue;

				to[kvp.Key] = kvp.Value;
			}

			return to;
		}

		protected void ResolvePublicValues(JObject from, JObject to)
		{
			var publicAssets = from[PUBLIC];
			if (publicAssets is JObject)
				DeepImpose(to, (JObject) publicAssets);
		}

		/// <summary>
		/// Depth-first copy from src into dist. Members whose type passes IsSimple or
		/// IsArrayListOrDictionary are assigned the value read from src, while nested objects are
		/// rewritten in place, so dist keeps its existing instances. A null dist or src ends that
		/// branch, so a dist member whose src counterpart is null keeps its old value.
		/// </summary>
		private void Rewrite(object dist, object src, bool rewriteVaultDontSaveFields, HashSet<object> links = null)
		{
			if (dist == null || src == null)
				return;

			var type = dist.GetType();
			var srcType = src.GetType();

			if (type != srcType)
			{
				TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: Distanation and source type mismatch. Dist: " +
				                             type + ". Source: " + src.GetType());
				return;
			}

			//links are needed to prevent cycling
			if (links == null)
			{
				links = rewriteLinksCache;
				links.Clear();
            }

			if (links.Contains(dist))
			{
				TGDebug.AppFlow.LogWarning("PlayerProfileExtensions:: Recursive in type: " + type.Name);
				return;
			}

			// Visited objects are never removed, so an object reachable by two paths is rewritten
			// only at the first one.
			links.Add(dist);

			var memberInfos = type.GetFieldsAndProperies();

			foreach (var memberInfo in memberInfos)
			{
				if (memberInfo.GetCustomAttributes(typeof(JsonIgnoreAttribute), false).Length != 0)
					continue;
				
				if (!rewriteVaultDontSaveFields && memberInfo.GetCustomAttributes(typeof(VaultDontSaveAttribute), false).Length != 0)
					continue;

				if (memberInfo.IsConst())
					continue;

				var fieldType = memberInfo.TryGetFieldType();

				if (fieldType.IsSimple() || fieldType.IsArrayListOrDictionary())
				{
					var src_fieldValue = memberInfo.TryGetValue(src);
					memberInfo.TrySetValue(dist, src_fieldValue);
				}
				else
				{
					var fieldValue = memberInfo.TryGetValue(dist);
					var srcFieldValue = memberInfo.TryGetValue(src);

					if (fieldValue == null)
					{
						if (srcFieldValue != null)
						{
							try
							{
								// A null dist member with a non-null src gets a new instance to
								// copy into; types lacking a public parameterless constructor are
								// skipped with a warning.
								fieldValue = Activator.CreateInstance(fieldType);
							}
							catch (MissingMethodException)
							{
								TGDebug.AppFlow.LogWarning(
									"PlayerProfileExtensions:: Can't create new instance of \"{0}\" because it doesn't has public constructor without parameters.",
									fieldType.Name);
								continue;
							}

							memberInfo.TrySetValue(dist, fieldValue);
						}
						else
							continue;
					}

					Rewrite(fieldValue, srcFieldValue, rewriteVaultDontSaveFields, links);
				}
			}

		}
	}
}
