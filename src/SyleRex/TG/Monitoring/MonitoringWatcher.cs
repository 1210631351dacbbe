/*
 * Gathers monitoring snapshots of context, config, experiments and game events, and lets
 * monitoring change participation. Through Reflector it reads the static member named controller
 * from TGContext or TGConfig, and the config member of the config controller. It then maps the
 * results into the info classes. Every call reads live state, and nothing is kept between calls.
 */
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Config;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG.Monitoring
{
    public class MonitoringWatcher
    {
        public MonitoringWatcher()
        {
        }

        /// <summary>
        /// The version comes from the context controller; the values come from TGMonitoring and are
        /// converted to strings by GetContextDictionary.
        /// </summary>
        public ContextInfo GetContext()
        {
            ContextInfo contextInfo = new ContextInfo
            {
                Version = Reflector.GetStaticValue<SyleRex.TG.General.Context.ContextController>(typeof(TGContext), "controller").Version,
                SystemContexts = GetContextDictionary(TGMonitoring.GetSystemContextValues()),
                UserContexts = GetContextDictionary(TGMonitoring.GetUserContextValues())
            };
            return contextInfo;
        }

        /// <summary>
        /// CurrentVersion and UpdatedTime come from TGConfig; values and mutations come from the
        /// root held by the config controller.
        /// </summary>
        public ConfigInfo GetConfig()
        {
            ConfigInfo configInfo = new ConfigInfo
            {
                CurrentVersion = TGConfig.ConfigVersion,
                UpdatedTime = TGConfig.UpdateTime
            };
            BundlesController controller = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
            BaseConfigRoot root = Reflector.GetInstanceValue<BaseConfigRoot>(controller.ConfigController, "config");
            configInfo.Values = TGMonitoring.GetConfigValues(root);
            configInfo.Mutations = root.Mutations;
            // DownloadedVersion is set only for a downloaded config, and only if reading Version
            // does not throw. An exception is swallowed and leaves the value null.
            if (controller.ConfigController.State.Downloaded)
            {
                try
                {
                    int version = controller.ConfigController.Version;
                    configInfo.DownloadedVersion = version;
                }
                catch (System.Exception)
                {
                }
            }
            return configInfo;
        }

        /// <summary>
        /// Builds one ExperimentInfo per experiment, in the controller's order.
        /// </summary>
        public List<ExperimentInfo> GetExperiments()
        {
            List<ExperimentInfo> list = new List<ExperimentInfo>();
            BundlesController controller = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
            foreach (ExperimentData experiment in controller.ExperimentsController.Experiments)
            {
                ExperimentInfo item = new ExperimentInfo(experiment);
                list.Add(item);
            }
            return list;
        }

        public List<GameEventInfo> GetEvents()
        {
            List<GameEventInfo> list = new List<GameEventInfo>();
            BundlesController controller = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
            foreach (GameEventData gameEvent in controller.GameEventsController.GameEvents)
            {
                GameEventInfo item = new GameEventInfo(gameEvent);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Static because it uses no watcher state. The variant and segment are passed on
        /// unchanged, with 0 and null as defaults.
        /// </summary>
        public static void ChangeExperimentParticipation(int id, bool participation, int variant = 0, string segment = null)
        {
            BundlesController controller = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
            controller.ExperimentsController.ChangeParticipation(id, participation, variant, segment);
        }

        public static void ChangeGameEventParticipation(int id, bool participation)
        {
            BundlesController controller = Reflector.GetStaticValue<BundlesController>(typeof(TGConfig), "controller");
            controller.GameEventsController.ChangeParticipation(id, participation);
        }

        /// <summary>
        /// Copies each context into a string map, writing "null" for null values. The keys come
        /// from a dictionary, so Add never meets a duplicate.
        /// </summary>
        private Dictionary<string, string> GetContextDictionary(Dictionary<string, SyleRex.TG.General.Context.ContextValue> contexts)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, SyleRex.TG.General.Context.ContextValue> context in contexts)
            {
                dictionary.Add(context.Key, context.Value.Value != null ? context.Value.Value.ToString() : "null");
            }
            return dictionary;
        }
    }
}
