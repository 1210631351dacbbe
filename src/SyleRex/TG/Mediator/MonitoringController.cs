/*
 * Gives a monitoring view of the running SDK: traits, context values, config and game-event values
 * with their mutation and experiment overlays, the persisted analytics queue and timing
 * measurements. Much of this state is private to other controllers, so it is read by name through
 * reflection: the static "controller" members of TGTraits and TGConfig through Reflector, and the
 * context controller's private "storage" field through GetFieldValue. Config values are resolved
 * per dotted path: GetPathsFromConfig walks the node tree, then GetConfigValue builds a composite
 * of base, mutation and experiment data for each path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Extensions;
using SyleRex.TG.General;
using SyleRex.TG.General.Context;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Config;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using UnityEngine;

namespace SyleRex.TG.Mediator
{
	public class MonitoringController : BaseController
	{
		private ContextController contextController;
		/// <summary>
		/// Includes non-public and static members so the reflection helpers can reach private
		/// members on either an instance or a type.
		/// </summary>
		const BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public MonitoringController(ContextController contextController)
		: base(new ClassDependency(typeof(TGMonitoring)))
		{
			this.contextController = contextController;
		}

		/// <summary>
		/// Looks the property up on the runtime type of src, not on T. A missing property or a null
		/// value gives default(T), while a value of another type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		private T GetPropertyValue<T>(object src, string propName)
		{
			var prop = src.GetType().GetProperty(propName, bindFlags);
			if (prop != null)
			{
				var value = prop.GetValue(src, null);
				if (value != null)
				{
					return (T)value;
				}
			}

			return default(T);
		}

		/// <summary>
		/// Same lookup rules as GetPropertyValue, but for fields; the context getters below use it
		/// to read the context controller's private "storage" field.
		/// </summary>
		private T GetFieldValue<T>(object src, string propName)
		{
			var prop = src.GetType().GetField(propName, bindFlags);
			if (prop != null)
			{
				var value = prop.GetValue(src);
				if (value != null)
				{
					return (T)value;
				}
			}

			return default(T);
		}

		/// <summary>
		/// Searches only public properties, because GetProperties is called without binding flags.
		/// It reads the first name match with a null target, so this works for static properties
		/// only.
		/// </summary>
		private T GetStaticPropertyValue<T>(Type type, string propName)
		{
			var properties = type.GetProperties();
			foreach (var prop in properties)
			{
				if (prop.Name == propName)
				{
					return (T)prop.GetValue(null, null);
				}
			}

			return default(T);
		}

		/// <summary>
		/// Invokes the named method only when it takes no parameters; otherwise, or when no method
		/// is found, returns default(T). GetMethod throws AmbiguousMatchException if several
		/// overloads share the name.
		/// </summary>
		private T CallMethod<T>(object src, string methodName)
		{
			var type = src.GetType();
			var method = type.GetMethod(methodName, bindFlags);
			if (method != null)
			{
				var parameters = method.GetParameters();
				if (parameters.Length == 0)
				{
					return (T)method.Invoke(src, null);
				}
			}

			return default(T);
		}

		/// <summary>
		/// The string is passed as the only argument, so the method found must have exactly one
		/// parameter that accepts a string, or Invoke throws.
		/// </summary>
		private T CallMethod<T>(object src, string methodName, string param)
		{
			var type = src.GetType();
			var method = type.GetMethod(methodName, bindFlags);
			if (method != null)
			{
				var parameters = method.GetParameters();
				if (parameters.Length == 1)
				{
					object[] args = new object[] { param };
					return (T)method.Invoke(src, args);
				}
			}

			return default(T);
		}

		/// <summary>
		/// Reads the static controller again on every access, so each trait getter below uses the
		/// current instance rather than a cached one.
		/// </summary>
		private static TraitsController Traits => Reflector.GetStaticValue<TraitsController>(typeof(TGTraits), "controller");

		public AbstractVariable GetTraitValue(string path) => Traits.GetTrait(path);

		public Dictionary<string, AbstractVariable> GetAllTraits() => Traits.GetAllTraits();

		public long GetTraitsVersion() => Traits.GetTraitsVersion();

		public Dictionary<string, AbstractVariable> GetUserTraits() => Traits.GetUserTraits();

		public Dictionary<string, AbstractVariable> GetSystemTraits() => Traits.GetSystemTraits();

		public ContextValue GetContextValue(string path)
		{
			return contextController.GetContext(path);
		}

		public Dictionary<string, ContextValue> GetUserContextValues()
		{
			// A new dictionary is returned, so callers can add or remove entries without touching
			// the storage; the ContextValue objects inside are shared, not copied.
			var storage = GetFieldValue<ContextStorage>(contextController, "storage");
			return new Dictionary<string, ContextValue>(storage.Custom);
		}

		public Dictionary<string, ContextValue> GetSystemContextValues()
		{
			var storage = GetFieldValue<ContextStorage>(contextController, "storage");
			return new Dictionary<string, ContextValue>(storage.System);
		}

		public Dictionary<string, ContextValue> GetAllContextValues()
		{
			var result = new Dictionary<string, ContextValue>();
			var storage = GetFieldValue<ContextStorage>(contextController, "storage");

			result.AddRange(storage.Custom);
			result.AddRange(storage.System);

			return result;
		}

		/// <summary>
		/// Base is always filled. Mutation and Experiment are set only when some active source
		/// matches, and when several match, the last one visited overwrites the earlier ones.
		/// </summary>
		public TGMonitoring.TGCompositeConfigValue GetConfigValue(BaseConfigRoot config, string path)
		{
			TGMonitoring.TGCompositeConfigValue data = new TGMonitoring.TGCompositeConfigValue();
			data.Base = new MonitoringValueData(config, path);
			foreach (var configMut in config.ActiveMutations)
			{
				// StartsWith is a plain string prefix test, so a mutation on "shop" covers
				// "shop.price" and also "shopping".
				if (path.StartsWith(configMut.Value.Mutation.Path))
				{
					foreach (var segment in configMut.Value.Segments)
					{
						foreach (var item in segment.Values)
						{
							// A segment value with an empty key covers every path under the
							// mutation; otherwise the key must equal the path exactly.
							if (string.IsNullOrEmpty(item.Key) || path == item.Key)
							{
								data.Mutation = new MutationValueData(segment, path, config, configMut.Value.Mutation.Name);
							}
						}
					}
				}
			}

			foreach (var configExp in config.ActiveExperiments)
			{
				// Active entries without an experiment are skipped, because the experiment's Name
				// is needed as the source.
				if (configExp.Experiment == null) continue;
				// Unlike mutations, experiments match only a treatment on exactly this path, never
				// one on a parent path.
				if (configExp.Variant.Treatments.Any(y => y.Path == path))
				{
					data.Experiment = new MonitoringValueData(config, path, configExp.Experiment.Name, true);
				}
			}

			return data;
		}

		/// <summary>
		/// Depth-first, with each node added before its children and its name joined to the parent
		/// by a dot. Example: nodes {a: node with b and c, d} give a, a.b, a.c, d. Paths are
		/// appended to the list passed in, which is also returned.
		/// </summary>
		public List<string> GetPathsFromConfig(List<string> paths, string parent, Dictionary<string, ConfigVariable> nodes)
		{
			if (!string.IsNullOrEmpty(parent))
			{
				parent += ".";
			}
			foreach (var node in nodes)
			{
				var name = parent + node.Key;
				paths.Add(name);
				var childNode = node.Value as ConfigNode;
				if (childNode != null && childNode.Nodes != null)
				{
					GetPathsFromConfig(paths, name, childNode.Nodes);
				}
			}

			return paths;
		}

		/// <summary>
		/// Every path gets an entry, container nodes included, and each path scans all active
		/// mutations and experiments again.
		/// </summary>
		public Dictionary<string, TGMonitoring.TGCompositeConfigValue> GetConfigValues(BaseConfigRoot config)
		{
			Dictionary<string, TGMonitoring.TGCompositeConfigValue> valuesDict = new Dictionary<string, TGMonitoring.TGCompositeConfigValue>();
			List<string> paths = new List<string>();
			paths = GetPathsFromConfig(paths, string.Empty, config.Nodes);
			foreach (var path in paths)
			{
				valuesDict.Add(path, GetConfigValue(config, path));
			}

			return valuesDict;
		}

		public List<ConfigMutation> GetAllMutationValues()
		{
			// When the config controller holds no config, null is returned instead of a list.
			var bundlesController = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
			var config = Reflector.GetInstanceValue<BaseConfigRoot>(bundlesController.ConfigController, "config");
			return config != null ? config.Mutations : null;
		}

		/// <summary>
		/// Finds the event by GameEvent.Id and resolves the path against that event's own config;
		/// returns null when no event has that id.
		/// </summary>
		public TGMonitoring.TGCompositeConfigValue GetEventValue(int eventId, string path)
		{
			var bundlesController = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
			var data = bundlesController.GameEventsController.GameEvents.FirstOrDefault(x => x.GameEvent.Id == eventId);
			if (data == null)
			{
				return null;
			}
			BaseConfigRoot eventConfig = data.GameEvent;
			return GetConfigValue(eventConfig, path);
		}

		/// <summary>
		/// An unknown id gives an empty dictionary. Here the event is found by GameEventId, but
		/// GetEventValue searches again by GameEvent.Id for every path.
		/// </summary>
		public Dictionary<string, TGMonitoring.TGCompositeConfigValue> GetAllEventValues(int eventId)
		{
			Dictionary<string, TGMonitoring.TGCompositeConfigValue> valuesDict = new Dictionary<string, TGMonitoring.TGCompositeConfigValue>();
			List<string> paths = new List<string>();
			var bundlesController = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
			var data = bundlesController.GameEventsController.GameEvents.Find(e => e.GameEventId == eventId);
			if (data == null)
			{
				return valuesDict;
			}
			paths = GetPathsFromConfig(paths, string.Empty, data.GameEvent.Nodes);
			foreach (var path in paths)
			{
				valuesDict.Add(path, GetEventValue(eventId, path));
			}

			return valuesDict;
		}

		public List<AnalyticsEvent> GetAnalyticsEventsQueue()
		{
			// Reads the queue from the user analytics path for this app id, with a new
			// PersistenceManager created on each call.
			var pManager = new PersistenceManager(TGFilesPaths.User.Analytics, settings.AppId.ToString());
			return pManager.Load(new List<AnalyticsEvent>());
		}

		/// <summary>
		/// Static pass-throughs to the core MeasureController under the same id; Measure below
		/// wraps that controller in a disposable object.
		/// </summary>
		public static void MeasureStart(string id, ulong budget = 0)
		{
			SyleRex.TG.Core.MeasureController.MeasureStart(id, budget);
		}

		public static void MeasureEnd(string id)
		{
			SyleRex.TG.Core.MeasureController.MeasureEnd(id);
		}

		public IDisposable Measure(string id, ulong budget = 0)
		{
			return new MeasureController.MeasureDisposable(id, budget);
		}
	}
}
