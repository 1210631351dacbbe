/*
 * Keeps one active config and its manifest, chosen from three folders on disk: Current, Preparing
 * (a finished download waiting to be applied) and Old (the previous Current, kept for repair).
 * Construction loads the saved state, promotes Preparing if it passes the version, file and custom
 * checks, and otherwise loads Current, or else the default config; it then starts a remote
 * download. A successful download only sets State.Downloaded, so the new files are applied on the
 * next construction or by CheckUpdates. Every load path ends in RecalculateMutations, and all
 * public getters read currentConfig.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace SyleRex.TG.Bundles
{
    public sealed class ConfigController : ControllerWithSave<ConfigControllerState>, IVariableStorage, IBinaryStorage, INodeStorage
    {
        #region ctor

        public ConfigController(FileStorageController storageController,
                                ExpressionExecutor expressionExecutor)
            : base(TGFilesPaths.Bundles.ConfigControllerState, async: true, saveOnPause: false)
        {
            newConfigMethodExecutor = new SafeApiMethodExecutor(typeof(TGConfig), "RaiseNewConfigEnroll");
            apiMethodConfigDownloaded = new SafeApiMethodExecutor(typeof(TGConfig), "RaiseConfigDownloaded");
            fileStorageController = storageController;
            this.expressionExecutor = new BoolExpressionExecutorWithCache(expressionExecutor);
            currentConfig = null;

            // State must be loaded before LoadConfig, because CopyFromPreparing decides from
            // State.Downloaded whether a download is waiting.
            Load(new ConfigControllerState());
            MeasureController.MeasureStart("LoadConfig()");
            LoadConfig();
            MeasureController.MeasureEnd("LoadConfig()");

            // The download starts only after a config is loaded, since LoadRemoteConfig may fall
            // back to Version, which reads currentConfig.
            DownloadRemote();
        }

        #endregion

        /// <summary>
        /// A null currentConfig or currentManifest means it is not loaded yet. LoadCurrentConfig
        /// then reads it from the Current folder, and TryRepairConfig nulls both to force a
        /// re-read.
        /// </summary>
        private ConfigRoot currentConfig;
        private BundleManifest currentManifest;
        private bool downloadIsProcessing;
        private readonly FileStorageController fileStorageController;
        private readonly BoolExpressionExecutorWithCache expressionExecutor;
        private readonly SafeApiMethodExecutor newConfigMethodExecutor;
        private readonly SafeApiMethodExecutor apiMethodConfigDownloaded;

        #region properties

        /// <summary>
        /// These delegate to currentConfig and throw if no config has been loaded.
        /// </summary>
        public int Version => currentConfig.Version;

        public DateTime Updated => currentConfig.Updated;

        #endregion

        #region loading

        private void LoadConfig()
        {
            bool tryToLoad = true;

            // Without a Current config file, the Old folder is restored into Current if it exists.
            // tryToLoad stays false only when there is no Old folder either.
            if (!FileUtils.FileExists(TGFilesPaths.Bundles.Current.Config))
            {
                tryToLoad = RepairConfig();
            }

            BundleManifest preparingManifest = null;
            ConfigRoot preparingConfig = null;
            MeasureController.MeasureStart("CopyFromPreparing()");
            bool copied = CopyFromPreparing(ref preparingManifest, ref preparingConfig);
            MeasureController.MeasureEnd("CopyFromPreparing()");

            // When the preparing config was promoted, both fields are already filled, so
            // LoadCurrentConfig does not read them again from disk.
            if (copied)
            {
                currentManifest = preparingManifest;
                currentConfig = preparingConfig;
            }

            // A promoted config is loaded even if the repair above failed; only when nothing is on
            // disk does the default config load.
            tryToLoad |= copied;

            if (tryToLoad)
            {
                MeasureController.MeasureStart("LoadCurrentConfig()");
                LoadCurrentConfig(copied);
                MeasureController.MeasureEnd("LoadCurrentConfig()");
            }
            else
            {
                LoadDefaultConfig();
            }
        }

        public void DownloadRemote()
        {
            // The flag prevents a second loader from starting while one is running. The callback
            // runs only when the loader reports an update. It marks the download as waiting and
            // raises the downloaded event; it does not apply the config.
            if (settings.Bundles.DontLoadRemoteBundles) return;

            // The flag is set in LoadRemoteConfig and cleared in its error handler or when the
            // loader succeeds.
            if (downloadIsProcessing) return;

            LoadRemoteConfig(() =>
            {
                ConfigDebug.Log($"ConfigController:: Downloaded new config");
                State.Downloaded = true;
                Save();
                apiMethodConfigDownloaded.Invoke();
            });
        }

        private bool CopyFromPreparing(ref BundleManifest preparingManifest, ref ConfigRoot preparingConfig)
        {
            // Only runs when a completed download is recorded in the saved state.
            if (!State.Downloaded) return false;

            ConfigDebug.Log($"ConfigController:: New config is available. Start to copying new config.");

            // An unreadable preparing manifest discards the whole preparing folder and clears the
            // flag.
            if (!TryLoadManifestFromDisk(TGFilesPaths.Bundles.Preparing.ConfigManifest, out preparingManifest))
            {
                RemovePreparingConfig();
                return false;
            }

            // The download must be strictly newer than the default config. For example, default
            // version 5 and preparing RefVersion 5 returns false, and the preparing folder and
            // flag are left as they are.
            if (settings.Bundles.DefaultConfigVersion >= preparingManifest.RefVersion)
            {
                ConfigDebug.Log($@"ConfigController:: New config version ({preparingManifest.RefVersion}) is less or equals to default config version ({settings.Bundles.DefaultConfigVersion}).");
                return false;
            }

            // The current manifest is read silently here. If it is absent, Old is restored and the
            // manifest is read once more. If it is still missing, the version comparison below is
            // skipped.
            if (currentManifest == null)
            {
                if (!TryLoadManifestFromDisk(TGFilesPaths.Bundles.Current.ConfigManifest, out currentManifest, false))
                {
                    if (RepairConfig()) TryLoadManifestFromDisk(TGFilesPaths.Bundles.Current.ConfigManifest, out currentManifest);
                }
            }

            // The download must also be strictly newer than Current. For example, current 7
            // against preparing 7 is rejected.
            if (currentManifest != null && preparingManifest.RefVersion <= currentManifest.RefVersion)
            {
                ConfigDebug.Log($"ConfigController:: New config version ({preparingManifest.RefVersion}) is less or equals to current config version ({currentManifest.RefVersion})");
                return false;
            }

            ManifestFile file = null;
            // On failure, file holds the first missing manifest entry. The flag is cleared and
            // saved, but the preparing folder is not deleted.
            if (!CheckFileExistence(preparingManifest.Files, TGFilesPaths.Bundles.Preparing.ConfigFolder, ref file))
            {
                ConfigDebug.LogWarning($"ConfigController:: File \"{file.Name}\" ({file.Location}) is not exists. Can't apply preparing config.");
                State.Downloaded = false;
                Save();
                return false;
            }

            LoadingResultEnum loadResult = TryLoadConfigFromDisk(TGFilesPaths.Bundles.Preparing.Config, ref preparingConfig);
            if (loadResult != LoadingResultEnum.Success)
            {
                // Only a missing or empty config file discards the preparing folder; a parse
                // failure leaves the folder and flag in place.
                if (loadResult == LoadingResultEnum.FileNotExists) RemovePreparingConfig();
                return false;
            }

            bool configIsAvailable = true;
            // The optional app-supplied check sees the candidate config before anything is moved.
            // If it throws, that counts as a rejection.
            if (TGConfig.ConfigAvailabilityCustomChecking != null)
            {
                try
                {
                    configIsAvailable = TGConfig.ConfigAvailabilityCustomChecking(new TGConfigRoot(preparingConfig, fileStorageController));
                }
                catch (Exception e)
                {
                    configIsAvailable = false;
                    ConfigDebug.LogError("ConfigController:: ConfigAvailabilityCustomChecking has an error! " + e);
                }
            }

            if (!configIsAvailable)
            {
                ConfigDebug.Log($"ConfigController:: TGConfig.ConfigAvailabilityCustomChecking returns false. Config will not be applied.");
                return false;
            }

            ConfigDebug.Log($@"ConfigController:: New version ""{preparingManifest.RefVersion}"" of config copied successfully!");

            // Rotation order matters: Old is cleared first so that Current can move into it, and
            // Preparing then becomes Current. The loaded preparingConfig now matches the files in
            // Current.
            FileUtils.DirectoryDelete(TGFilesPaths.Bundles.Old.ConfigFolder);
            FileUtils.DirectoryMove(TGFilesPaths.Bundles.Current.ConfigFolder, TGFilesPaths.Bundles.Old.ConfigFolder);
            FileUtils.DirectoryMove(TGFilesPaths.Bundles.Preparing.ConfigFolder, TGFilesPaths.Bundles.Current.ConfigFolder);

            State.Downloaded = false;
            Save();
            return true;
        }

        private void RemovePreparingConfig()
        {
            FileUtils.DirectoryDelete(TGFilesPaths.Bundles.Preparing.ConfigFolder);
            State.Downloaded = false;
            Save();
        }

        private bool RepairConfig()
        {
            // Current is always deleted, even when there is no Old folder to restore. Restoring
            // moves Old away, so a second repair finds nothing and returns false.
            FileUtils.DirectoryDelete(TGFilesPaths.Bundles.Current.ConfigFolder);

            if (Directory.Exists(TGFilesPaths.Bundles.Old.ConfigFolder))
            {
                ConfigDebug.Log("ConfigController:: Start restoring old config.");
                FileUtils.DirectoryMove(TGFilesPaths.Bundles.Old.ConfigFolder, TGFilesPaths.Bundles.Current.ConfigFolder);
                return true;
            }

            return false;
        }

        private void LoadDefaultConfig()
        {
            ConfigDebug.Log($"ConfigController:: Load default config.");
            MeasureController.MeasureStart("GetDefaultConfig()");
            // The default config comes from FileStorageController, not from the bundle folders, so
            // no manifest is set here and currentManifest keeps its value.
            var defaultConfigString = FileStorageController.GetDefaultConfigWithFallback();
            MeasureController.MeasureEnd("GetDefaultConfig()");
            MeasureController.MeasureStart("Deserialize<ConfigRoot>(defaultConfigString)");
            currentConfig = JsonDotNetSerializer.Instance.Deserialize<ConfigRoot>(defaultConfigString);
            MeasureController.MeasureEnd("Deserialize<ConfigRoot>(defaultConfigString)");
            MeasureController.MeasureStart("Get references from settings.Bundles.UnbundledFiles");
            var filesToDownload = new System.Collections.Generic.List<ManifestFile>();
            foreach (var kp in settings.Bundles.UnbundledFiles)
            {
                // Only unbundled files whose reference source is Bundle are registered, each
                // marked for delayed download with its server hash. They are registered under a
                // Config reference of version 0 with an empty folder.
                if (kp.Value.Reference.Source == FileSource.Bundle)
                {
                    filesToDownload.Add(new ManifestFile()
                    {
                        DelayedDownload = true,
                        Location = kp.Key,
                        Sha256 = kp.Value.ServerSha256,
                    });
                }
            }
            MeasureController.MeasureEnd("Get references from settings.Bundles.UnbundledFiles");
            MeasureController.MeasureStart(" fileStorageController.SetReference()");
            fileStorageController.SetReference(filesToDownload, new ReferenceFile(FileSource.Config, 0), String.Empty);
            MeasureController.MeasureEnd(" fileStorageController.SetReference()");
            // true clears the expression cache so that every segment is evaluated fresh against
            // the new config.
            RecalculateMutations(true);
        }

        private void LoadCurrentConfig(bool isNewConfig)
        {
            // If the manifest cannot be read, TryRepairConfig restores Old and retries, or falls
            // back to the default config.
            if (currentManifest == null)
            {
                if (!TryLoadManifestFromDisk(TGFilesPaths.Bundles.Current.ConfigManifest, out currentManifest))
                {
                    TryRepairConfig();
                    return;
                }
            }

            // A default config newer than Current replaces it, and Current is deleted. For
            // example, manifest RefVersion 3 with default version 4 loads the default; an equal
            // version keeps Current.
            if (currentManifest.RefVersion < settings.Bundles.DefaultConfigVersion)
            {
                ConfigDebug.Log($@"ConfigController:: Default config version ({settings.Bundles.DefaultConfigVersion}) bigger than current ({currentManifest.RefVersion}). ");
                FileUtils.DirectoryDelete(TGFilesPaths.Bundles.Current.ConfigFolder);
                LoadDefaultConfig();
                return;
            }

            ManifestFile file = null;
            // State.Downloaded is cleared here but not saved, and the repair path continues.
            // Because RepairConfig moves Old into Current, a second failure finds no Old folder
            // and ends at the default config.
            if (!CheckFileExistence(currentManifest.Files, TGFilesPaths.Bundles.Current.ConfigFolder, ref file))
            {
                ConfigDebug.LogWarning($"ConfigController:: File \"{file.Name}\" ({file.Location}) is not exists. Can't apply current config.");
                State.Downloaded = false;
                TryRepairConfig();
                return;
            }

            if (currentConfig == null)
            {
                if (TryLoadConfigFromDisk(TGFilesPaths.Bundles.Current.Config, ref currentConfig) != LoadingResultEnum.Success)
                {
                    TryRepairConfig();
                    return;
                }
            }

            // File references are re-registered only for a newly promoted config. A repaired or
            // unchanged Current keeps its earlier registrations.
            if (isNewConfig)
            {
                fileStorageController.SetReference(currentManifest.Files, new ReferenceFile(FileSource.Config, 0), TGFilesPaths.Bundles.Current.ConfigFolder);
            }

            RecalculateMutations(true);

            // The new-config event fires after mutations are recalculated, so handlers see the
            // updated segment activations.
            if (isNewConfig) newConfigMethodExecutor.Invoke();

            ConfigDebug.Log($@"ConfigController:: Configuration version ""{currentConfig.Version}"" applied successfully");
        }

        #endregion

        #region support functions

        /// <summary>
        /// Returns true when every required file is present; an empty list passes. Entries marked
        /// for delayed download and config.json itself are skipped. A file counts as present if
        /// file storage has its location, or if a file named by LocationToFileName exists under
        /// path.
        /// </summary>
        private bool CheckFileExistence(System.Collections.Generic.List<ManifestFile> files, string path, ref ManifestFile unexistedFile)
        {
            foreach (var file in files)
            {
                if (file.DelayedDownload) continue;
                if (file.Location == "config.json") continue;

                if (fileStorageController.FileExists(file.Location)) continue;
                string filePath = StringUtils.CombinePath(path, FileStorageController.LocationToFileName(file.Location));
                if (FileUtils.FileExists(filePath)) continue;

                unexistedFile = file;
                return false;
            }

            return true;
        }

        private LoadingResultEnum TryLoadConfigFromDisk(string path, ref ConfigRoot cfg)
        {
            string cfgJson;
            var persistenceManager = new BundlePersistenceManager(path, settings.AppIdString);
            LoadingResult result = persistenceManager.Load(null, out cfgJson, false);

            // An empty file is treated like a missing one. Any other load result with non-empty
            // text goes on to parsing.
            if (result.Result == LoadingResultEnum.FileNotExists || String.IsNullOrEmpty(cfgJson))
            {
                ConfigDebug.LogWarning($"ConfigController:: Loading config not success! File is empty or not exist.");
                return LoadingResultEnum.FileNotExists;
            }

            try
            {
                cfg = JsonDotNetSerializer.Instance.Deserialize<ConfigRoot>(cfgJson);
            }
            catch (Exception e)
            {
                ConfigDebug.LogWarning($"ConfigController:: Parsing config not success!\nMessage: \"{e.Message}\"\nConfig json \"{cfgJson}\"");
                return LoadingResultEnum.ParsingFailed;
            }

            return LoadingResultEnum.Success;
        }

        private bool TryLoadManifestFromDisk(string path, out BundleManifest manifest, bool logWarningOnNotExists = true)
        {
            var persistenceManager = new BundlePersistenceManager(path, settings.AppIdString);
            string manifestJson;
            LoadingResult result = persistenceManager.Load(null, out manifestJson, false);

            // logWarningOnNotExists silences only the missing-file warning; parse failures are
            // always logged. manifest is null on every false return.
            if (result.Result == LoadingResultEnum.FileNotExists || String.IsNullOrEmpty(manifestJson))
            {
                if (logWarningOnNotExists) ConfigDebug.LogWarning("ConfigController:: Loading manifest not success! File empty or does not exists or empty.");
                manifest = null;
                return false;
            }

            try
            {
                manifest = JsonDotNetSerializer.Instance.Deserialize<BundleManifest>(manifestJson);
            }
            catch (Exception e)
            {
                ConfigDebug.LogWarning($"ConfigController:: Parsing manifest not success!\nMessage: \"{e.Message}\"\nManifest json: \"{manifestJson}\"");
                manifest = null;
                return false;
            }

            return true;
        }

        private void TryRepairConfig()
        {
            // Nulling both fields makes LoadCurrentConfig read the restored files. isNewConfig is
            // false, so no references are updated and no new-config event fires.
            if (RepairConfig())
            {
                currentManifest = null;
                currentConfig = null;
                LoadCurrentConfig(false);
            }
            else LoadDefaultConfig();
        }

        #endregion

        /// <summary>
        /// Every segment of every mutation is evaluated and its result passed to
        /// ActivateMutationSegment, so a segment that stops matching is deactivated too. Without
        /// clearCache, cached results from earlier trait values may be reused.
        /// </summary>
        public void RecalculateMutations(bool clearCache = false)
        {
            if (clearCache) expressionExecutor.ClearCache();

            MeasureController.MeasureStart("RecalculateMutations()");
            foreach (var mutation in currentConfig.Mutations)
            {
                foreach (var segment in mutation.Segments)
                {
                    var used = expressionExecutor.EvaluatePredicateExpression(segment.Formula);
                    currentConfig.ActivateMutationSegment(mutation, segment, used);
                }
            }
            MeasureController.MeasureEnd("RecalculateMutations()");
        }

        #region download

        private void LoadRemoteConfig(Action callback = null)
        {
            // Set before the loader starts and cleared on both success and error, so
            // DownloadRemote refuses to start a second loader until this one finishes.
            downloadIsProcessing = true;

            var bundleLoader = new BundleLoader("cfg", "cfg2", fileStorageController, settings.AppIdString, 3);

            bundleLoader.OnError += (ex) =>
            {
                downloadIsProcessing = false;
                ConfigDebug.LogWarning("ConfigController:: Failed to get config. " + ex.Message);
            };

            bundleLoader.OnSuccess += (updated) =>
            {
                ConfigDebug.Log("ConfigController:: TGBundle config files success! " + (updated ? "Updated." : "Not updated."));
                downloadIsProcessing = false;
                if (updated)
                {
                    callback?.Invoke();
                }
            };

            // When no manifest was loaded (for example with the default config), a minimal
            // manifest carrying the current config Version stands in as the version to compare
            // against.
            bundleLoader.Start(currentManifest ?? new BundleManifest() { RefVersion = Version });
        }

        #endregion

        #region public API

        public bool CheckUpdates()
        {
            // Returns true only when a waiting download passes every check in CopyFromPreparing
            // and becomes active. LoadCurrentConfig(true) then re-registers its files,
            // recalculates mutations and raises the new-config event.
            if (settings.Bundles.DontLoadRemoteBundles) return false;

            bool updated = false;
            if (State.Downloaded)
            {
                BundleManifest preparingManifest = null;
                ConfigRoot preparingConfig = null;
                MeasureController.MeasureStart("CopyFromPreparing()");
                bool copied = CopyFromPreparing(ref preparingManifest, ref preparingConfig);
                MeasureController.MeasureEnd("CopyFromPreparing()");

                if (!copied) return false;

                currentManifest = preparingManifest;
                currentConfig = preparingConfig;

                LoadCurrentConfig(true);
                updated = true;
            }

            return updated;
        }

        public bool ActivateExperiment(bool activate, Experiment experiment, int variantId, string segmentId)
        {
            return currentConfig.ActivateExperiment(activate, experiment, variantId, segmentId);
        }

        #endregion

        #region GetVariable

        public ConfigVariable GetVariable(string path)
        {
            return currentConfig.FindByPath(path);
        }

        public bool TryGetVariable(string path, out ConfigVariable result)
        {
            return currentConfig.TryFindByPath(path, out result);
        }

        public T GetVariable<T>(string path) where T : ConfigVariable
        {
            return currentConfig.FindByPath<T>(path);
        }

        public BinaryInfo GetBinaryInfo(string path)
        {
            return currentConfig.GetBinaryInfo(path);
        }

        public bool GetBool(string path)
        {
            return currentConfig.GetBool(path);
        }

        public DateTime GetDateTime(string path, bool ignoreTimezone = false)
        {
            return currentConfig.GetDateTime(path, ignoreTimezone);
        }

        public double GetDouble(string path)
        {
            return currentConfig.GetDouble(path);
        }

        public int GetInt(string path)
        {
            return currentConfig.GetInt(path);
        }

        public ConfigNode GetNode(string path)
        {
            return currentConfig.GetNode(path);
        }

        public bool TryGetNode(string path, out ConfigNode node)
        {
            return currentConfig.TryGetNode(path, out node);
        }

        public TGConfigRoot GetRootNode()
        {
            return new TGConfigRoot(currentConfig, fileStorageController);
        }

        public string GetString(string path)
        {
            return currentConfig.GetString(path);
        }

        public Guid GetPackageId(string path)
        {
            return currentConfig.GetPackageId(path);
        }

        public Guid GetItemId(string path)
        {
            return currentConfig.GetItemId(path);
        }

        public long GetFlowId(string path)
        {
            return currentConfig.GetFlowId(path);
        }

        #endregion

        #region functions that based on GetBinaryInfo

        public void StartDownloadBinary(string path, Action<byte[]> callback = null)
        {
            // A path without binary info does nothing, and the callback is not called.
            BinaryInfo binaryInfo = currentConfig.GetBinaryInfo(path);
            if (binaryInfo != null)
            {
                fileStorageController.StartDownloading(binaryInfo.Location, callback);
            }
        }

        public void DeleteBinary(string path)
        {
            BinaryInfo binaryInfo = currentConfig.GetBinaryInfo(path);
            if (binaryInfo != null)
            {
                fileStorageController.DeleteFile(binaryInfo.Location);
            }
        }

        public TGBinaryStatus GetBinaryAvailability(string path)
        {
            BinaryInfo binaryInfo = currentConfig.GetBinaryInfo(path);
            // Returns null when the path has no binary info.
            return binaryInfo == null ? null : fileStorageController.GetFileAvailability(binaryInfo.Location);
        }

        public void GetBinary(string path, Action<byte[]> callback)
        {
            BinaryInfo binaryInfo = currentConfig.GetBinaryInfo(path);
            // A missing binary still answers, by calling the callback at once with null.
            if (binaryInfo == null)
            {
                callback(null);
                return;
            }
            fileStorageController.GetFile(binaryInfo.Location, callback);
        }

        public void GetAssetBundle(string path, Action<AssetBundle> callback)
        {
            BinaryInfo info = GetBinaryInfo(path);
            if (info == null)
            {
                callback(null);
                return;
            }
            fileStorageController.GetAssetBundle(info.Location, callback);
        }

        public void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings jsonSettings = null) where T : class
        {
            GetBinaryAsString(path, s =>
            {
                // A null string from a missing binary becomes a null object instead of being
                // parsed.
                T obj = s == null ? null : JsonConvert.DeserializeObject<T>(s, jsonSettings);
                callback(obj);
            });
        }

        public void GetBinaryAsString(string path, Action<string> callback)
        {
            GetBinary(path, bytes =>
            {
                string s = bytes == null ? null : Encoding.UTF8.GetString(bytes);
                callback(s);
            });
        }

        public bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null)
        {
            // The return value reports only whether the path has binary info. When it has, true is
            // returned even if the file later comes back as null.
            if (!currentConfig.TryGetBinaryInfo(path, out BinaryInfo info))
            {
                callback(defval);
                return false;
            }

            fileStorageController.GetFile(info.Location, callback);
            return true;
        }

        public bool TryGetAssetBundle(string path, Action<AssetBundle> callback, AssetBundle defval = null)
        {
            if (!currentConfig.TryGetBinaryInfo(path, out BinaryInfo info))
            {
                callback(defval);
                return false;
            }

            fileStorageController.GetAssetBundle(info.Location, callback);
            return true;
        }

        public bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings jsonSettings = null) where T : class
        {
            return TryGetBinaryAsString(path, s =>
            {
                // Missing or empty content yields defval. A missing binary arrives here as "", the
                // default of TryGetBinaryAsString, so it also maps to defval.
                if (String.IsNullOrEmpty(s)) callback(defval);
                else
                {
                    T obj = JsonConvert.DeserializeObject<T>(s, jsonSettings);
                    callback(obj);
                }
            });
        }

        public bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "")
        {
            return TryGetBinary(path, bytes =>
            {
                // Null bytes, whether from a missing path or a failed load, are replaced by
                // defval.
                if (bytes == null) callback(defval);
                else
                {
                    string s = Encoding.UTF8.GetString(bytes);
                    callback(s);
                }
            });
        }

        #endregion

        #region TryGet

        /// <summary>
        /// The TryGet methods hand path, out and default to the loaded ConfigRoot unchanged.
        /// </summary>
        public bool TryGetItemId(string path, out Guid result, Guid defval = new Guid())
        {
            return currentConfig.TryGetItemId(path, out result, defval);
        }

        public bool TryGetFlowId(string path, out long result, long defval = 0L)
        {
            return currentConfig.TryGetFlowId(path, out result, defval);
        }

        public bool TryGetBinaryInfo(string path, out BinaryInfo info)
        {
            return currentConfig.TryGetBinaryInfo(path, out info);
        }

        public bool TryGetBool(string path, out bool result, bool defval = false)
        {
            return currentConfig.TryGetBool(path, out result, defval);
        }

        public bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false)
        {
            return currentConfig.TryGetDateTime(path, out result, defval, ignoreTimezone);
        }

        public bool TryGetDouble(string path, out double result, double defval = 0.0)
        {
            return currentConfig.TryGetDouble(path, out result, defval);
        }

        public bool TryGetInt(string path, out int result, int defval = 0)
        {
            return currentConfig.TryGetInt(path, out result, defval);
        }

        public bool TryGetString(string path, out string result, string defval = "")
        {
            return currentConfig.TryGetString(path, out result, defval);
        }

        public bool TryGetPackageId(string path, out Guid result, Guid defval = new Guid())
        {
            return currentConfig.TryGetPackageId(path, out result, defval);
        }

        #endregion
    }
}
