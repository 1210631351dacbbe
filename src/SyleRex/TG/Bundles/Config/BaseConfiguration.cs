/*
 * Holds the root of a configuration tree and resolves values by path, layering active experiments
 * and mutation segments over the base values. FindByPath checks a per-path cache first, then
 * active experiments, then active mutations, then the tree itself, and caches whatever it found.
 * ActivateMutationSegment and ActivateExperiment change which overrides apply and clear the whole
 * cache whenever they change anything, so later lookups see the new precedence. Subclasses supply
 * the maximum format version and hooks for extra JSON fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Experiments;
using UnityEngine;

namespace SyleRex.TG.Bundles.Config
{
    public abstract class BaseConfiguration : ConfigNode
    {
        public List<ConfigMutation> Mutations = new List<ConfigMutation>();
        /// <summary>
        /// Keyed by mutation Id; each entry holds the segments currently switched on for that
        /// mutation.
        /// </summary>
        public Dictionary<string, ActiveMutation> ActiveMutations = new Dictionary<string, ActiveMutation>();
        public List<ActiveExperiment> ActiveExperiments = new List<ActiveExperiment>();
        /// <summary>
        /// Maps an exact path string to the variable last resolved for it; a path spelled with
        /// different case is cached separately.
        /// </summary>
        protected Dictionary<string, ConfigVariable> cachedValues = new Dictionary<string, ConfigVariable>();

        public Version FormatVersion;

        protected BaseConfiguration() : base(null, null)
        {
            // The root node is this object itself, since the base constructor receives no parent
            // or root.
            root = this;
        }

        public abstract Version MaxFormatVersion { get; }


        /// <summary>
        /// Override point for reading extra top-level fields from the JSON object; the base version
        /// does nothing.
        /// </summary>
        public virtual void ProcessSpecificFields(JObject jObject)
        {
        }

        public virtual void SerializeAdditionalFields(JsonWriter writer, JsonSerializer serializer)
        {
        }

        /// <summary>
        ///     Returns config variable by path. Consider caching results because of implicit time complexity.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <param name="path" /> is <see langword="null" />.</exception>
        /// <exception cref="TG.Bundles.Config.TGNoSuchConfigElementException">Element not found.</exception>
        /// <exception cref="TG.Bundles.Config.TGMalformedPathException">Malformed path error.</exception>
        public ConfigVariable FindByPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // try to find in cache
            var result = FindInCache(path);
            if (result != null)
            {
                return result;
            }

            // try to find in experiments
            result = FindInExperiments(path);
            if (result != null)
            {
                // An experiment value wins over mutations and base values, and it is cached so
                // later calls skip the search.
                cachedValues[path] = result;
                return result;
            }

            // try to find in active mutations
            result = FindInMutations(path);
            if (result != null)
            {
                cachedValues[path] = result;
                return result;
            }

            // traverse all config values directly to get the concrete one
            result = FindByPathDirect(path);
            // The direct result is cached under the same path, so the tree is traversed once per
            // path until the cache is cleared.
            cachedValues[path] = result;

            return result;
        }

        /// <summary>
        ///     Returns config variable of the specific class, otherwise TGWrongTypeException.
        ///     Consider caching results because of implicit time complexity.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <param name="path" /> is <see langword="null" />.</exception>
        /// <exception cref="TG.Bundles.Config.TGNoSuchConfigElementException">Element not found.</exception>
        /// <exception cref="TG.Bundles.Config.TGWrongTypeException">Type does not match.</exception>
        /// <exception cref="TG.Bundles.Config.TGMalformedPathException">Malformed path error.</exception>
        public T FindByPath<T>(string path) where T : ConfigVariable
        {
            var result = FindByPath(path);
            // Lookup exceptions propagate unchanged; only a found value of another type raises
            // TGWrongTypeException.
            if (!(result is T))
            {
                throw new TGWrongTypeException(path, typeof(T), result.GetType());
            }

            return (T) result;
        }

        public T TryFindByPath<T>(string path) where T : ConfigVariable
        {
            try
            {
                return FindByPath<T>(path);
            }
            catch (Exception)
            {
                // Every exception, including not-found, malformed path and wrong type, becomes
                // null.
                return null;
            }
        }

        public bool TryFindByPath(string path, out ConfigVariable result)
        {
            try
            {
                // True only means no exception was thrown; the result is whatever FindByPath
                // returned.
                result = FindByPath(path);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        public void ClearCachedValue(string path)
        {
            // Removes only the entry for this exact path string; other cached paths stay.
            cachedValues.Remove(path);
        }

        private ConfigVariable FindInCache(string path)
        {
            ConfigVariable result;
            return cachedValues.TryGetValue(path, out result) ? result : null;
        }

        private ConfigVariable FindInMutations(string path)
        {
            foreach (var kvp in ActiveMutations)
            {
                // The mutation path is tested as a case-insensitive prefix, so mutation path
                // "shop" matches "Shop.price". The segment lookup below, however, uses the path
                // exactly as given.
                if (!path.StartsWith(kvp.Value.Mutation.Path, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Segments are searched in list order, which ActivateMutationSegment keeps sorted,
                // and the first segment holding the path wins.
                foreach (var segment in kvp.Value.Segments)
                {
                    ConfigVariable value;
                    if (segment.Values.TryGetValue(path, out value))
                    {
                        return value;
                    }
                }
            }

            return null;
        }

        private ConfigVariable FindInExperiments(string path)
        {
            // Experiments are checked in activation order; the first non-null value wins.
            foreach (var experiment in ActiveExperiments)
            {
                var value = experiment.GetValue(path);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        public void ActivateMutationSegment(ConfigMutation mutation, ConfigMutationSegment segment, bool activate)
        {
            ActiveMutation active;
            bool hasMutation = ActiveMutations.TryGetValue(mutation.Id, out active);

            if (activate)
            {
                if (hasMutation)
                {
                    // Adding a segment already in the list changes nothing and keeps the cache.
                    var index = active.Segments.FindIndex(cms => cms == segment);
                    if (index == -1)
                    {
                        active.Segments.Add(segment);
                        // Re-sorting after each add makes the search order in FindInMutations
                        // follow the segments' own ordering rather than the order they were
                        // activated in.
                        active.Segments.Sort();
                        cachedValues.Clear();
                    }
                }
                else
                {
                    active = new ActiveMutation(mutation);
                    active.Segments.Add(segment);
                    ActiveMutations.Add(mutation.Id, active);
                    cachedValues.Clear();
                }
            }
            else if (hasMutation)
            {
                // Deactivating removes the segment but leaves the mutation entry in
                // ActiveMutations, even when its segment list becomes empty.
                var index = active.Segments.FindIndex(cms => cms == segment);
                if (index != -1)
                {
                    active.Segments.RemoveAt(index);
                    cachedValues.Clear();
                }
            }
        }

        public bool ActivateExperiment(bool activate,
            Experiment experiment, int variantId, string segmentId)
        {
            var variant = experiment.Variants.Find(v => v.Id == variantId);
            if (variant == null)
            {
                // An unknown variant returns false without touching the active experiments or the
                // cache.
                return false;
            }

            // Segment index 0 is used when no segment id is given or when deactivating; an unknown
            // segment id while activating returns false.
            int segmentIndex = 0;
            if (!string.IsNullOrEmpty(segmentId) && activate)
            {
                segmentIndex = experiment.General.Segments.FindIndex(s => s.Id == segmentId);
                if (segmentIndex < 0)
                {
                    return false;
                }
            }

            bool invalidateCache = false;

            // Any existing entry for the same experiment is removed first, so activating again
            // replaces it. For example, switching from variant 1 to variant 2 leaves one entry,
            // for variant 2.
            var index = ActiveExperiments.FindIndex(e => e.Experiment.Id == experiment.Id);
            if (index >= 0)
            {
                ActiveExperiments.RemoveAt(index);
                invalidateCache = true;
            }

            if (activate)
            {
                ActiveExperiments.Add(new ActiveExperiment(experiment, variant, segmentIndex));
                invalidateCache = true;
            }

            // Deactivating an experiment that was not active changes nothing and keeps the cache,
            // but still returns true.
            if (invalidateCache)
            {
                cachedValues.Clear();
            }

            return true;
        }
    }
}
