using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.General;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Config;
using SyleRex.TG.Mediator.Monitoring;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG {
    /// <summary>
    /// Only static members are used, so instances carry no state. Before init the getters return
    /// null, or -1 for the version.
    /// </summary>
    public class TGMonitoring
    {
        private static MonitoringController controller;
        
        public TGMonitoring() { }

        /// <summary>
        /// Holds the experiment, mutation and base values for one path side by side. The controller
        /// decides which of them are filled.
        /// </summary>
        public class TGCompositeConfigValue {
            public MonitoringValueData Experiment;
            public MutationValueData Mutation;
            public MonitoringValueData Base;
        }
        
        /// <summary>
        /// Gets the value of a trait.
        /// </summary>
        /// <param name="path">path to the trait.</param>
        /// <returns>Abstract variable. <seealso cref="AbstractVariable"/></returns>
        /// <remarks>The length of the path should be equal to 3 and formatted like: "eventid.entity.trait"</remarks>
        public static AbstractVariable GetTrait(string path) {
            // The path must have three dot-separated parts, for example "eventid.entity.trait".
            // Returns null before init.
            return !SdkStateChecker.CheckInitComplete("get trait") ? null : controller.GetTraitValue(path);
        }

        /// <summary>
        /// Get dictionary with all user and system traits in format: [Path, Value].
        /// </summary>
        /// <returns>
        /// Returns the dictionary of all traits. <seealso cref="AbstractVariable"/>
        /// </returns>
        public static Dictionary<string, AbstractVariable> GetAllTraits() {
            return !SdkStateChecker.CheckInitComplete("get all traits") ? null : controller.GetAllTraits();
        }

        /// <summary>
        /// Returns a list of applied (to user) configs.
        /// </summary>
        /// <returns>
        /// Returns the list of applied configs <seealso cref="ConfigMutation"/>.
        /// </returns>
        public static List<ConfigMutation> GetAllMutationValues() {
            return !SdkStateChecker.CheckInitComplete("get all mutation values") ? null : controller.GetAllMutationValues();
        }

        /// <summary>
        /// Returns monitoring version. It’s changed after: proceeding requests to backend, savings and restoring the data after closing a game and so on.
        /// </summary>
        /// <returns>
        /// Returns the monitoring version.
        /// </returns>
        public static long GetTraitsVersion() {
            // -1 before init means "no version yet". Code that compares cached versions must treat
            // -1 as not ready, not as a change.
            return !SdkStateChecker.CheckInitComplete("get traits version") ? -1 : controller.GetTraitsVersion();
        }

        /// <summary>
        /// Returns a dictionary of user traits in format: {trait_path: trait_value}.
        /// </summary>
        /// <returns>
        /// Returns the dictionary of user traits.
        /// </returns>
        public static Dictionary<string, AbstractVariable> GetUserTraits() {
            return !SdkStateChecker.CheckInitComplete("get user traits") ? null : controller.GetUserTraits();
        }

        /// <summary>
        /// Returns a dictionary of system traits in format: {trait_path: trait_value}.
        /// </summary>
        /// <returns>
        /// Returns the dictionary of system traits.
        /// </returns>
        public static Dictionary<string, AbstractVariable> GetSystemTraits() {
            return !SdkStateChecker.CheckInitComplete("get system traits") ? null : controller.GetSystemTraits();
        }

        /// <summary>
        /// Returns the composite config value for the config.
        /// </summary>
        /// <param name="config">The base config from which we need to get the composite config value.</param>
        /// <param name="path">Path to the trait.</param>
        /// <returns>
        /// Returns the composite config value <seealso cref="TGCompositeConfigValue"/>.
        /// </returns>
        public static TGCompositeConfigValue GetConfigValue(BaseConfigRoot config, string path) {
            // Returns null before init, as do all the config and event getters below.
            return !SdkStateChecker.CheckInitComplete("fet config value") ? null : controller.GetConfigValue(config, path);
        }

        /// <summary>
        /// Returns a dictionary for all user’s base and mutation traits in format: {trait_path: {"base": value, "mutation": value}}.
        /// </summary>
        /// <param name="config">The base config from which we need to get the dictionary of config value.</param>
        /// <returns>
        /// Returns the dictionary of composite config values <seealso cref="TGCompositeConfigValue"/>.
        /// </returns>
        public static Dictionary<string, TGCompositeConfigValue> GetConfigValues(BaseConfigRoot config) {
            return !SdkStateChecker.CheckInitComplete("get config values") ? null : controller.GetConfigValues(config);
        }
        
        /// <summary>
        /// Get variant and base for the given event and trait.
        /// </summary>
        /// <param name="eventId">Event index.</param>
        /// <param name="path">Path to the trait.</param>
        /// <returns>
        /// Returns the composite config value <seealso cref="TGCompositeConfigValue"/>.
        /// </returns>
        public static TGCompositeConfigValue GetEventValue(int eventId, string path) {
            return !SdkStateChecker.CheckInitComplete("get event value") ? null : controller.GetEventValue(eventId, path);
        }
        
        /// <summary>
        /// Return the dictionary for all user’s traits (base and mutated) in format: {path: {"base": value, mutation: value}}.
        /// </summary>
        /// <param name="eventId">Index of the event</param>
        /// <returns>
        /// Returns the dictionary of composite config values <seealso cref="TGCompositeConfigValue"/>.
        /// </returns>
        public static Dictionary<string, TGCompositeConfigValue> GetAllEventValues(int eventId) {
            return !SdkStateChecker.CheckInitComplete("get all event values") ? null : controller.GetAllEventValues(eventId);
        }

        /// <summary>
        /// Returns the analytics events queue.
        /// </summary>
        public static List<AnalyticsEvent> GetAnalyticsEventsQueue() {
            return !SdkStateChecker.CheckInitComplete("get analytics events queue") ? null : controller.GetAnalyticsEventsQueue();
        }

        /// <summary>
        /// Unlike the getters, MeasureStart and MeasureEnd skip the init check and call static
        /// controller methods, so they work before Init. Pair each MeasureStart with a MeasureEnd
        /// using the same id string, as TGApi does.
        /// </summary>
        public static void MeasureStart(string id, ulong budget = 0) {
            MonitoringController.MeasureStart(id, budget);
        }

        public static void MeasureEnd(string id) {
            MonitoringController.MeasureEnd(id);
        }
    }
}
