/*
 * Root node of a config tree that resolves values by path through layers: a per-path cache, then
 * active experiments, then active mutation segments, then the tree itself. ActivateExperiment and
 * ActivateMutationSegment change those layers and clear the cache whenever they change anything,
 * so stale overrides are not served. GetManifest lists every binary in the tree plus the
 * serialized config itself with SHA-256 hashes, and ConfigRootBasedConverter handles JSON.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    [JsonConverter(typeof(ConfigRootBasedConverter<BaseConfigRoot>))]
    public class BaseConfigRoot : ConfigNode
    {
        public int Version;
        public string FormatVersion;
        public List<ConfigMutation> Mutations = new List<ConfigMutation>();

        /// <summary>
        /// Keyed by mutation Id; an entry remains after its last segment is switched off, with an
        /// empty segment list.
        /// </summary>
        public Dictionary<string, ActiveMutation> ActiveMutations =
            new Dictionary<string, ActiveMutation>();

        public List<ActiveExperiment> ActiveExperiments = new List<ActiveExperiment>();

        /// <summary>
        /// Maps a path to its last resolved variable; cleared on any change to experiments or
        /// mutations, or for one path through ClearCachedValue.
        /// </summary>
        protected Dictionary<string, ConfigVariable> cachedValues = new Dictionary<string, ConfigVariable>();

        public BaseConfigRoot()
            : base(null, null)
        {
            // The base constructor receives nulls, so the root node is set as its own root.
            root = this;
        }

        /// <summary>
        /// Empty hook for subclasses; the base root ignores rejections.
        /// </summary>
        public virtual void ProcessRejections(Dictionary<string, JToken> rejections)
        {
        }

        /// <summary>
        /// Any exception, from a missing path to a wrong type, becomes null.
        /// </summary>
        public T TryFindByPath<T>(string path)
            where T : ConfigVariable
        {
            try
            {
                return this.FindByPath<T>(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false only when the lookup throws.
        /// </summary>
        public bool TryFindByPath(string path, out ConfigVariable result)
        {
            try
            {
                result = this.FindByPath(path);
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
            cachedValues.Remove(path);
        }

        public ConfigVariable FindByPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            ConfigVariable result = null;
            // Lookup order sets precedence: an experiment value beats a mutation value, which
            // beats the tree's own value.
            result = FindInCache(path);
            if (result != null)
            {
                return result;
            }

            result = FindInExperiments(path);
            if (result != null)
            {
                cachedValues[path] = result;
                return result;
            }

            result = FindInMutations(path);
            if (result != null)
            {
                cachedValues[path] = result;
                return result;
            }

            result = FindByPathDirect(path);

            // The direct result is stored even when null, but FindInCache treats a stored null as
            // a miss, so such paths are looked up again on each call.
            cachedValues[path] = result;
            return result;
        }

        public T FindByPath<T>(string path)
            where T : ConfigVariable
        {
            var variable = FindByPath(path);
            if (!(variable is T))
            {
                throw new TGWrongTypeException(path, typeof(T), variable.GetType());
            }

            return (T) variable;
        }

        private ConfigVariable FindInCache(string path)
        {
            ConfigVariable result;
            return cachedValues.TryGetValue(path, out result) ? result : null;
        }

        private ConfigVariable FindInMutations(string path)
        {
            foreach (var activeMutation in ActiveMutations)
            {
                // Ordinal prefix test on the path: a mutation with Path "shop" is searched for
                // "shop/price", while one at "bank" is skipped.
                if (!path.StartsWith(activeMutation.Value.Mutation.Path, StringComparison.Ordinal))
                {
                    continue;
                }

                // Segments are kept sorted on activation, so the first segment in that order
                // holding the exact path supplies the value.
                foreach (var mutationSegment in activeMutation.Value.Segments)
                {
                    ConfigMutationSegmentValue variable;
                    if (mutationSegment.Values.TryGetValue(path, out variable))
                    {
                        return variable.Value;
                    }
                }
            }

            return null;
        }

        private ConfigVariable FindInExperiments(string path)
        {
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
            ActiveMutation activeMutation;
            var isKeyExist = ActiveMutations.TryGetValue(mutation.Id, out activeMutation);

            if (activate)
            {
                if (isKeyExist)
                {
                    // Segments are matched by reference, so a distinct but equal segment object
                    // counts as a new one.
                    var contains =
                        activeMutation.Segments.FindIndex(cms => ReferenceEquals(cms, segment));
                    if (contains == -1)
                    {
                        activeMutation.Segments.Add(segment);
                        // Sorted after each insert so FindInMutations checks segments in their
                        // defined order.
                        activeMutation.Segments.Sort();
                        cachedValues.Clear();
                    }
                }
                else
                {
                    activeMutation = new ActiveMutation(mutation);
                    activeMutation.Segments.Add(segment);
                    ActiveMutations.Add(mutation.Id, activeMutation);
                    cachedValues.Clear();
                }
            }
            else
            {
                if (isKeyExist)
                {
                    var contains =
                        activeMutation.Segments.FindIndex(cms => ReferenceEquals(cms, segment));
                    if (contains != -1)
                    {
                        activeMutation.Segments.RemoveAt(contains);
                        cachedValues.Clear();
                    }
                }
            }
        }

        public bool ActivateExperiment(bool activate, Experiment experiment, int variantId, string segmentId)
        {
            // An unknown variant id leaves the active list and cache untouched and returns false.
            var variant = experiment.Variants.Find(v => v.Id == variantId);
            if (variant == null)
            {
                return false;
            }

            var segmentIndex = 0;

            // The segment id is resolved only when activating; deactivation or an empty id uses
            // index 0, and an unknown id rejects the call.
            if (!string.IsNullOrEmpty(segmentId) && activate)
            {
                segmentIndex = experiment.General.Segments.FindIndex(s => s.Id == segmentId);
                if (segmentIndex < 0)
                {
                    return false;
                }
            }

            var clearingNeed = false;

            // не важно, активируем или деактивируем эксперимент, удалим его в любом случае
            var temporaryOff = ActiveExperiments.FindIndex(e => e.Experiment.Id == experiment.Id);
            if (temporaryOff >= 0)
            {
                ActiveExperiments.RemoveAt(temporaryOff);
                clearingNeed = true;
            }

            if (activate)
            {
                // Appended at the end, so when several experiments override one path, the earlier
                // one in the list wins in FindInExperiments; reactivating moves an experiment to
                // the end.
                ActiveExperiments.Add(new ActiveExperiment(experiment, variant, segmentIndex));
                clearingNeed = true;
            }

            if (clearingNeed)
            {
                cachedValues.Clear();
            }

            // Also true when deactivating an experiment that was not active.
            return true;
        }

        public override string ToString()
        {
            // Compact JSON; GetManifest hashes this exact text, so any change in serialization
            // changes the config.json hash.
            return ToJObject().ToString(Formatting.None);
        }

        public BundleManifest GetManifest()
        {
            var manifest = new BundleManifest()
            {
                RefVersion = Version,
            };

            var files = new List<ManifestFile>();
            var binaries = new List<ConfigBinary>();
            // Collects the tree's ConfigBinary values into binaries.
            this.FindByType(binaries);
            foreach (var binary in binaries)
            {
                var file = new ManifestFile()
                {
                    Location = binary.Value.Location,
                    Name = binary.Value.Name,
                    Sha256 = binary.Value.Sha256,
                };
                files.Add(file);
            }

            // The config itself is listed last, named and located as "config.json", so a loader
            // can check the config text like any other file.
            var file2 = new ManifestFile()
            {
                Location = "config.json",
                Name = "config.json",
                Sha256 = SHA256.Get(ToString())
            };
            files.Add(file2);

            manifest.AddRange(files);
            return manifest;
        }
    }
}
