/*
 * Keeps a saved catalog of downloadable files keyed by location (State.Files) and the set of
 * locations with a download in flight (State.FilesBeingDownloaded), and serves their bytes or
 * asset bundles to callers. A lookup goes first to binaries packed into Resources, then to the
 * catalog, then to the unbundled entries in settings, which are added to the catalog the first
 * time they are asked for. A missing, wrong-sized or hash-mismatched file is fetched through
 * FileDownloader, and all callers waiting on one location are queued and answered together when
 * its download ends. Files are shared by references from configs, experiments and events, and a
 * file is dropped once its last reference goes. Most state changes are followed by Save, so
 * pending downloads are resumed the next time the controller is built.
 */
#region using
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.General;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Hash;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using FileInfo = SyleRex.TG.Bundles.FileInfo;

#endregion

namespace SyleRex.TG.Bundles {
    #region class

    /// <summary>
    /// IsMigrationAvailable and Migrate come from IMigratable; migration re-reads the saved file as
    /// a plain dictionary of FileInfo.
    /// </summary>
    public class FileStorageController : ControllerWithSaveCoroutine<FileStorageState>, IMigratable {
        #region init and fields

        public const string CONFIG_FOLDER = "Config";
        public const string CONFIG_PATH = "DefaultConfig";
        public const string EVENTS_FOLDER = "GameEvents";
        public const string BINARIES_FOLDER = "Binaries";
        public const string RESOURCES_FOLDER = "Resources";
        /// <summary>
        /// Root folder for stored files under TGFilesPaths.PersistentDataPath; after the path
        /// conversion, each RelativePath begins with this folder name.
        /// </summary>
        public const string FILE_STORAGE_FOLDER = "fileStorage";

        /// <summary>
        /// From this state version on, RelativePath values are relative to the persistent data
        /// path; the constructor converts older states.
        /// </summary>
        const int VERSION_WITH_RELATIVE_PATHES = 1;

        readonly SyleRex.TG.Bundles.Downloader.FileDownloader fileDownloader;
        /// <summary>
        /// Cache of every file unpacked from a Resources binary package; the whole package is added
        /// on the first lookup that loads it.
        /// </summary>
        readonly Dictionary<string, byte[]> extractedDefaultFiles = new Dictionary<string, byte[]>();

        readonly HashController hashController = new HashController();
        /// <summary>
        /// Set up in the constructor to call the RaiseRemovingFile method of TGConfig for each file
        /// dropped from the catalog.
        /// </summary>
        readonly SafeApiMethodExecutor<TGRemovedFileInfo> removeFileDelegate;
        /// <summary>
        /// Schedules retries of failed downloads; it is reset on each success and forced when a
        /// caller asks for a location that is already downloading.
        /// </summary>
        readonly DefferedCall defferedCall = new DefferedCall();
        /// <summary>
        /// Callbacks waiting on each location; a location's list is cleared once its download
        /// succeeds, or once it ends after the location has left FilesBeingDownloaded.
        /// </summary>
        readonly Dictionary<string, List<Action<byte[]>>> downloadCallbacks = new Dictionary<string, List<Action<byte[]>>>();

        /// <summary>
        /// Result of the last load; Migrate and IsMigrationAvailable read it, and MigrateState
        /// overwrites it.
        /// </summary>
        LoadingResult loadResult;

        public FileStorageController(SyleRex.TG.Bundles.Downloader.FileDownloader fileDownloader)
            : base(TGFilesPaths.Bundles.FilesMeta) {
            this.fileDownloader = fileDownloader;
            removeFileDelegate = new SafeApiMethodExecutor<TGRemovedFileInfo>(typeof(TGConfig), "RaiseRemovingFile");

            // The load result picks the setup: with no saved file, a fresh state at the current
            // version is saved, and unparsable data triggers a migration.
            loadResult = Load(null, false, false);

            switch (loadResult.Result) {
                case LoadingResultEnum.FileNotExists:
                    State = new FileStorageState { Version = VERSION_WITH_RELATIVE_PATHES };
                    Save();
                    break;
                case LoadingResultEnum.ParsingFailed:
                    Migrate();
                    break;
            }

            // States below the current version hold absolute paths. A state that parsed but has no
            // files at all is first re-read in the older dictionary layout, then its paths are cut
            // down so they start at fileStorage.
            if (State.Version < VERSION_WITH_RELATIVE_PATHES) {
                if (loadResult.Result == LoadingResultEnum.Success) {
                    if (State.Files.Count == 0 && State.FilesBeingDownloaded.Count == 0)
                        Migrate();

                    ChangeAbsoluteToRelativePaths();
                    FlowDebug.Log("FileStorageController:: Changing absolute to relative path for files complete.");
                }

                // The version is raised and saved even when loading did not succeed, so the
                // conversion does not run again.
                State.Version = VERSION_WITH_RELATIVE_PATHES;
                Save();
            }

            // The storage folder is made sure to exist before pending downloads restart.
            ForceCreateFilesFolder();
            StartDownloadPendingFiles();
        }

        public SyleRex.TG.Bundles.Downloader.FileDownloader FileDownloader {
            get { return fileDownloader; }
        }
        #endregion

        #region Migration

        public bool IsMigrationAvailable() {
            // True only while the last load or migration attempt ended in a parsing failure.
            return loadResult.Result == LoadingResultEnum.ParsingFailed;
        }

        public void Migrate() {
            // Replaces the whole state with what the saved file gives when read as a plain
            // location-to-FileInfo dictionary, and saves the result even if that read failed.
            MigrateState(loadResult.ErrorMessage);
            Save();
        }

        void ChangeAbsoluteToRelativePaths() {
            foreach (var pair in State.Files) {
                if (string.IsNullOrEmpty(pair.Value.RelativePath))
                    continue;
                // Example: "C:/data/app/FileStorage/ui-icons.bin" has the folder name at index 12,
                // which gives "FileStorage/ui-icons.bin". Case is ignored, and a path that already
                // starts with the name (index 0) is left as it is.
                int fileStorageFolderIndex = pair.Value.RelativePath.IndexOf(FILE_STORAGE_FOLDER, StringComparison.OrdinalIgnoreCase);
                if (fileStorageFolderIndex == -1) {
                    FlowDebug.LogWarning("FileStorageController:: Can't change absolute to relative path for file \"{0}\". Can't find 'fileStorage' root folder name in absolute path.", pair.Value.RelativePath);
                    continue;
                }
                if (fileStorageFolderIndex != 0)
                    pair.Value.RelativePath = pair.Value.RelativePath.Substring(fileStorageFolderIndex, pair.Value.RelativePath.Length - fileStorageFolderIndex);
            }
        }

        void MigrateState(string previousError) {
            State = new FileStorageState();
            // This Load call reads the same saved file as a plain dictionary straight into
            // State.Files, and its result replaces loadResult.
            loadResult = persistenceManager.Load(new Dictionary<string, FileInfo>(), out State.Files, false, true);
            if (loadResult.Result == LoadingResultEnum.Success)
                FlowDebug.Log("FileStorageController:: Migration from old file storage state successfully completed.");
            else if (previousError != null)
                FlowDebug.LogError("FileStorageController:: Migration from old file storage state is failed.\nInitial error: \"{0}\"\nMigration error: \"{1}\"", previousError, loadResult.ErrorMessage);
        }
        #endregion

        #region Utils

        void StartDownloadPendingFiles() {
            var cleanupList = new List<string>();
            // Restarts each download that was in flight when the state was last saved. Entries
            // with no catalog record are collected and removed after the loop, because a HashSet
            // can't change while it is being enumerated.
            foreach (string location in State.FilesBeingDownloaded) {
                FileInfo fileInfo;
                if (State.Files.TryGetValue(location, out fileInfo)) {
                    DownloadAttempt(fileInfo);
                } else {
                    cleanupList.Add(location);
                }
            }
            if (cleanupList.Count > 0) {
                foreach (var location in cleanupList) {
                    State.FilesBeingDownloaded.Remove(location);
                }
                Save();
            }
        }

        void ForceCreateFilesFolder() {
            if (!Directory.Exists(TGFilesPaths.Bundles.FileStorage))
                Directory.CreateDirectory(TGFilesPaths.Bundles.FileStorage);
        }
        /// <summary>
        /// Returns the bytes packed into Resources for a location, or null when the location is not
        /// bundled, or its package can't be loaded or parsed, or the package lacks it.
        /// </summary>
        byte[] GetBundledBinary(string location) {
            byte[] bytes;

            if (extractedDefaultFiles.TryGetValue(location, out bytes))
                return bytes;

            string binaryFileName;

            if (!settings.Bundles.BundledFiles.TryGetValue(location, out binaryFileName))
                return null;

            var textScriptableObject = UnityThreadSafeAPI.ResourceLoad<TextScriptableObject>(StringUtils.CombinePath(BINARIES_FOLDER, binaryFileName));

            if (textScriptableObject == null) {
                FlowDebug.LogError("FileStorage:: Cannot find binary package \"{0}\", but it declared in settings.", binaryFileName);
                return null;
            }

            var package = textScriptableObject.GetObject<ConfigFilesPackage>();

            if (package == null) {
                FlowDebug.LogError("FileStorage:: Cannot parse binary package \"{0}\", but it declared in settings.", binaryFileName);
                return null;
            }

            // Every file in the package is cached, so another location from the same package is
            // served without loading it again.
            foreach (var pair in package.Files) {
                extractedDefaultFiles[pair.Key] = pair.Value;
            }

            if (!package.Files.TryGetValue(location, out bytes)) {
                FlowDebug.LogError("FileStorage:: File by path \"{0}\" is exists in settings, but absent in resources.", location);
                return null;
            }

            return bytes;
        }
        void InternalDownload(FileInfo info, Action<byte[]> callback) {
            // The callback is queued before the check, so a caller joining a download already in
            // flight is answered too. HashSet.Add returns false for a location that is already
            // pending, so only the first request starts a download.
            AddDownloadCallback(info.Location, callback);
            if (State.FilesBeingDownloaded.Add(info.Location)) {
                // Progress is reset and saved before the download starts, so the pending entry
                // survives a restart and StartDownloadPendingFiles resumes it.
                info.ReadySize = 0;
                info.Status = DownloadStatus.DownloadInProgress;
                Save();
                DownloadAttempt(info);
            }
        }

        void AddDownloadCallback(string location, Action<byte[]> callback) {
            if (callback == null)
                return;
            List<Action<byte[]>> callbackList;
            if (downloadCallbacks.TryGetValue(location, out callbackList)) {
                callbackList.Add(callback);
            } else {
                downloadCallbacks.Add(location, new List<Action<byte[]>> { callback });
            }
        }

        void DownloadAttempt(FileInfo info) {
            // The URL prefix comes from the first reference only, so References must hold at least
            // one entry. Example: an Event reference with Id 42 gives "events" combined with "42",
            // and the location is appended after that.
            var url = StringUtils.CombineUrl(GetRelativeUrlFromReference(info.References[0]), info.Location);
            info.Status = DownloadStatus.DownloadInProgress;
            fileDownloader.AsyncDownloadBytes(url,
                                              info.AbsolutePath,
                                              info.ServerHash,
                                              (readyBytes, totalBytes) => {
                                                  // Each progress value is stored with
                                                  // Interlocked.Exchange, so every write is atomic;
                                                  // TotalSize is later the expected length in GetFile
                                                  // and GetAssetBundle.
                                                  Interlocked.Exchange(ref info.TotalSize, totalBytes);
                                                  Interlocked.Exchange(ref info.ReadySize, readyBytes);
                                              },
                                              bytes => SuccessDownloadCallback(info, bytes),
                                              ex => FailDownloadCallback(info));
        }

        string GetRelativeUrlFromReference(ReferenceFile infoReference)
        {
            switch (infoReference.Source) {
                case FileSource.Config:
                    return "cfg2";
                case FileSource.Experiment:
                    return StringUtils.CombineUrl("experiments", infoReference.Id.ToString());
                case FileSource.Event:
                    return StringUtils.CombineUrl("events", infoReference.Id.ToString());
            }

            // Any other FileSource value throws.
            throw new ArgumentOutOfRangeException();
        }

        void SuccessDownloadCallback(FileInfo info, byte[] bytes) {
            // Deferred retry state is reset on every success, whether or not the location is still
            // pending.
            defferedCall.Reset();
            // Remove reports whether the location was still pending. It is false when DeleteFile
            // or RemoveFile dropped it during the download; then the written file is deleted and
            // the waiting callbacks get null.
            bool fileIsBeingDownloaded = State.FilesBeingDownloaded.Remove(info.Location);
            if (fileIsBeingDownloaded) {
                info.Status = DownloadStatus.Ready;
                // With hashing off, the local hash is null here but string.Empty in AddFile;
                // LocalHashIsValid ignores it in both cases.
                info.LocalHash = hashController.HashEnabled 
                    ? hashController.Compute(bytes, info.AbsolutePath) 
                    : null;
                Save();
                FlowDebug.Log("FileStorage:: File \"{0}\" is downloaded.", info.Location);
                ProcessCallbacks(info.Location, bytes);
            } else {
                FileUtils.FileDelete(info.AbsolutePath);
                ProcessCallbacks(info.Location, null);
            }
        }

        void FailDownloadCallback(FileInfo info) {
            // A failure while the location is still pending schedules another attempt and leaves
            // the callbacks queued; they are answered only on success, or after the location is
            // dropped.
            if (State.FilesBeingDownloaded.Contains(info.Location)) {
                defferedCall.Call(() => DownloadAttempt(info));
            } else {
                FileUtils.FileDelete(info.AbsolutePath);
                ProcessCallbacks(info.Location, null);
            }
        }

        /// <summary>
        /// Invokes every callback queued for a location, in the order they were added, then
        /// discards the list.
        /// </summary>
        void ProcessCallbacks(string location, byte[] bytes) {
            List<Action<byte[]>> callbackList;
            if (!downloadCallbacks.TryGetValue(location, out callbackList))
                return;
            foreach (Action<byte[]> action in callbackList) {
                if (action != null)
                    action(bytes);
            }
            downloadCallbacks.Remove(location);
        }

        /// <summary>
        /// Falls back to settings.Bundles.UnbundledFiles and records a new entry with an empty
        /// local hash, so the catalog grows as locations are asked for. Returns null when neither
        /// source knows the location.
        /// </summary>
        FileInfo GetFileInfo(string location) {
            FileInfo info;
            if (State.Files.TryGetValue(location, out info))
                return info;

            LocalUnbundledFileInfo localUnbundledFileInfo;

            if (!settings.Bundles.UnbundledFiles.TryGetValue(location, out localUnbundledFileInfo)) {
                return null;
            }

            info = new FileInfo(location, GetRelativePathByLocation(location), string.Empty, localUnbundledFileInfo.ServerSha256, localUnbundledFileInfo.Reference);
            State.Files.Add(location, info);
            Save();
            return info;
        }

        /// <summary>
        /// Registers a manifest file under a reference. An existing record only gains the
        /// reference, and the fresh copy at sourcePath is deleted unless the file is delayed or
        /// bundled. A new delayed or bundled file gets a record without any file being moved. Any
        /// other new file is moved into fileStorage, read back, hashed and recorded with its byte
        /// length.
        /// </summary>
        FileInfo AddFile(string sourcePath, string location, string serverHash, ReferenceFile reference, bool fileDelayedDownload) {
            FileInfo info;
            if (State.Files.TryGetValue(location, out info)) {
                if (!fileDelayedDownload && !settings.Bundles.BundledFiles.ContainsKey(location))
                    FileUtils.FileDelete(sourcePath);
                if (info.AddReference(reference))
                    Save();
                return info;
            }

            var relativePath = GetRelativePathByLocation(location);

            if (fileDelayedDownload || settings.Bundles.BundledFiles.ContainsKey(location)) {
                info = new FileInfo(location, relativePath, string.Empty, serverHash, reference);
                State.Files.Add(location, info);
                Save();
                return info;
            }

            var absolutePath = StringUtils.CombinePath(TGFilesPaths.PersistentDataPath, relativePath);
            FileUtils.FileMove(sourcePath, absolutePath);
            var data = File.ReadAllBytes(absolutePath);
            string localHash = hashController.HashEnabled 
                ? hashController.Compute(data, absolutePath) 
                : string.Empty;
            info = new FileInfo(location, relativePath, localHash, serverHash, reference, true, data.Length);

            State.Files.Add(location, info);
            Save();
            return info;
        }

        /// <summary>
        /// Returns true only when this removal took the last reference, and the file was then
        /// dropped and the state saved.
        /// </summary>
        bool RemoveReference(FileInfo fileInfo, ReferenceFile file) {
            if (fileInfo.RemoveReference(file) && !fileInfo.HaveReferences) {
                RemoveFile(fileInfo);
                Save();
                return true;
            }
            return false;
        }

        void RemoveFile(FileInfo fileInfo) {
            // A pending download is only dropped from the set, and its success or failure callback
            // then deletes what it wrote; otherwise the stored copy is deleted now. This method
            // does not save, so callers save afterwards.
            if (State.FilesBeingDownloaded.Contains(fileInfo.Location)) {
                State.FilesBeingDownloaded.Remove(fileInfo.Location);
            } else {
                if (!string.IsNullOrEmpty(fileInfo.AbsolutePath))
                    FileUtils.FileDelete(fileInfo.AbsolutePath);
            }

            State.Files.Remove(fileInfo.Location);
            RaiseRemoveFileEvent(fileInfo);
        }

        static string GetRelativePathByLocation(string location) {
            // Example: location "ui/icons.bin" maps to "fileStorage" combined with "ui-icons.bin".
            return StringUtils.CombinePath(FILE_STORAGE_FOLDER, LocationToFileName(location));
        }
        #endregion

        #region Tools

        void RaiseRemoveFileEvent(FileInfo info) {
            // Passes the location and absolute path to the executor set up in the constructor.
            removeFileDelegate.Invoke(new TGRemovedFileInfo(info.Location, info.AbsolutePath));
        }
        #endregion
        #region Public helpers for configs

        public static string GetDefaultConfig() {
            // Loads the Resources asset at "Config" combined with "DefaultConfig"; returns null
            // when the asset is absent.
            string path = StringUtils.CombinePath(CONFIG_FOLDER, CONFIG_PATH);

            var text = UnityThreadSafeAPI.ResourceLoad<TextScriptableObject>(path);
            return text == null 
                ? null 
                : text.GetText();
        }

        public static string GetDefaultConfigWithFallback() {
            string jsonConfig = GetDefaultConfig();
            if (jsonConfig == null) {
                FlowDebug.LogError("FileStorageController:: Cannot find asset of default config.");
                // The fallback is the settings default, serialized as compact JSON with no
                // indentation.
                jsonConfig = BundlesSettings.GetDefaultConfig().ToString(Formatting.None);
            }
            return jsonConfig;
        }

        public static List<string> GetDefautGameEvents() {
            var list = new List<string>();

            // An event whose asset is missing is skipped without a log, so the list can be shorter
            // than the list of ids.
            foreach (var eventId in settings.Bundles.BundledGameEventIds) {
                string path = StringUtils.CombinePath(EVENTS_FOLDER, eventId.ToString());
                var text = UnityThreadSafeAPI.ResourceLoad<TextScriptableObject>(path);
                if (text != null) {
                    list.Add(text.GetText());
                }
            }

            return list;
        }
        #endregion
        #region Public Helpers

        public void SetReference(List<ManifestFile> files, ReferenceFile reference, string sourcePath) {
            // Starts with every file that currently holds this reference. Files still listed in
            // the manifest are taken out of the set, and the rest lose the reference below.
            var referedFilesNotContains = new HashSet<FileInfo>();

            foreach (var pair in State.Files) {
                if (pair.Value.References.Contains(reference))
                    referedFilesNotContains.Add(pair.Value);
            }

            foreach (var file in files) {
                // The manifest and the config are not stored as catalog files.
                if (file.Location == "manifest.json" || file.Location == "config.json")
                    continue;

                // The extracted copy is expected at sourcePath under the flattened file name.
                var relativePath = StringUtils.CombinePath(sourcePath, LocationToFileName(file.Location));
                var info = AddFile(relativePath, file.Location, file.Sha256, reference, file.DelayedDownload);

                if (info != null)
                    referedFilesNotContains.Remove(info);
            }

            if (referedFilesNotContains.Count > 0) {
                foreach (FileInfo fileInfo in referedFilesNotContains) {
                    // Each call also saves when it deletes a file; the final Save covers changes
                    // that only removed a reference.
                    RemoveReference(fileInfo, reference);
                }
                Save();
            }
        }

        public void StartDownloading(string location, Action<byte[]> callback = null) {
            FileInfo info = GetFileInfo(location);

            if (info == null) {
                FlowDebug.LogWarning("FileStorage:: Cannot find file info for \"{0}\".", location);

                if (callback != null)
                    callback(null);

                return;
            }

            // A second request joins the running download, and ForceExecute is asked to run the
            // deferred retry straight away.
            if (State.FilesBeingDownloaded.Contains(location)) {
                FlowDebug.LogWarning("FileStorage:: File \"{0}\" already downloding", location);
                AddDownloadCallback(location, callback);
                defferedCall.ForceExecute();
                return;
            }
            // A ready file goes through GetFile, which still checks size and hash and may download
            // it again.
            if (info.Status == DownloadStatus.Ready) {
                FlowDebug.Log("FileStorage:: File \"{0}\" already downloded.", location);
                GetFile(location, callback);
                return;
            }
            FlowDebug.Log("FileStorage:: Download of file \"{0}\" started", info.Location);
            InternalDownload(info, callback);
        }

        public void DeleteFile(string location) {
            FileInfo info = GetFileInfo(location);

            if (info == null) {
                FlowDebug.LogWarning("FileStorage:: Cannot find file info with location: \"{0}\".", location);
                return;
            }

            // A pending location is only dropped from the set, which leaves deletion to the
            // download callback; otherwise the file is deleted at once. The record and its
            // references stay, marked NotDownloaded.
            if (!State.FilesBeingDownloaded.Remove(info.Location)) {
                FileUtils.FileDelete(info.AbsolutePath);
            }

            info.ReadySize = 0;
            info.Status = DownloadStatus.NotDownloaded;
            Save();
        }

        /// <summary>
        /// Same order as GetFile: bundled bytes, then the catalog, then download, missing-file and
        /// size checks. Unlike GetFile it has no hash check, and after a download the bundle is
        /// loaded from disk and the delivered bytes are not used.
        /// </summary>
        public void GetAssetBundle(string location, Action<AssetBundle> callback) {
            byte[] bytes = GetBundledBinary(location);
            if (bytes != null) {
                var assetBundle = AssetBundle.LoadFromMemory(bytes);
                if (callback != null)
                    callback(assetBundle);
                return;
            }

            FileInfo fileInfo = GetFileInfo(location);

            if (fileInfo == null) {
                if (callback != null)
                    callback(null);
                return;
            }

            if (fileInfo.Status != DownloadStatus.Ready) {
                if (fileInfo.Status == DownloadStatus.NotDownloaded)
                    FlowDebug.Log("FileStorage:: File by path \"{0}\" is not ready. Download started", fileInfo.Location);
                InternalDownload(fileInfo, loadedBytes => {
                    AssetBundle assetBundle = AssetBundle.LoadFromFile(fileInfo.AbsolutePath);
                    if (callback != null)
                        callback(assetBundle);
                });
                return;
            }
            if (!File.Exists(fileInfo.AbsolutePath)) {
                FlowDebug.LogWarning("FileStorage:: File by path \"{0}\" is not exists. Redownloading", fileInfo.Location);
                InternalDownload(fileInfo, loadedBytes => {
                    AssetBundle assetBundle = AssetBundle.LoadFromFile(fileInfo.AbsolutePath);
                    if (callback != null)
                        callback(assetBundle);
                });
                return;
            }
            var fi = new System.IO.FileInfo(fileInfo.AbsolutePath);
            // Size is compared with TotalSize from the last download. On a mismatch the file is
            // deleted, unless a download is writing it, and then downloaded again.
            if (fi.Length != fileInfo.TotalSize) {
                if(!State.FilesBeingDownloaded.Contains(location))
                    FileUtils.FileDelete(fileInfo.AbsolutePath);
                FlowDebug.LogWarning("FileStorage:: File by path \"{0}\" is corrupted. Redownloading", fileInfo.Location);
                InternalDownload(fileInfo, loadedBytes => {
                    AssetBundle assetBundle = AssetBundle.LoadFromFile(fileInfo.AbsolutePath);
                    if (callback != null)
                        callback(assetBundle);
                });
                return;
            }
            {
                AssetBundle assetBundle = AssetBundle.LoadFromFile(fileInfo.AbsolutePath);
                if (callback != null)
                    callback(assetBundle);
            }
        }

        /// <summary>
        /// Delivers bytes through the callback, either at once or when a download ends. The bytes
        /// are null when the location is unknown, or when a download ends after the location was
        /// dropped.
        /// </summary>
        public void GetFile(string location, Action<byte[]> callback) {
            byte[] bytes = GetBundledBinary(location);
            if (bytes != null) {
                if (callback != null)
                    callback(bytes);
                return;
            }

            FileInfo fileInfo = GetFileInfo(location);

            if (fileInfo == null) {
                if (callback != null)
                    callback(null);
                return;
            }

            else if (fileInfo.Status != DownloadStatus.Ready) {
                if (fileInfo.Status == DownloadStatus.NotDownloaded) {
                    FlowDebug.Log("FileStorage:: File by path \"{0}\" is not ready. Download started", fileInfo.Location);
                }
                InternalDownload(fileInfo, callback);
                return;
            }

            else if (!File.Exists(fileInfo.AbsolutePath)) {
                FlowDebug.LogWarning("FileStorage:: File by path \"{0}\" is not exists. Downloading", fileInfo.Location);
                InternalDownload(fileInfo, callback);
                return;
            }
            {
                var loadedBytes = File.ReadAllBytes(fileInfo.AbsolutePath);
                // A copy is trusted only if its length equals TotalSize and, with hashing on, its
                // hash equals LocalHash. For example, a 1000-byte file recorded with TotalSize
                // 1200 is deleted and fetched again.
                if (loadedBytes.Length != fileInfo.TotalSize || !LocalHashIsValid(loadedBytes, fileInfo)) {
                    if(!State.FilesBeingDownloaded.Contains(location))
                        FileUtils.FileDelete(fileInfo.AbsolutePath);
                    FlowDebug.LogError("FileStorage:: File by path \"{0}\" is corrupted. Redownloading", fileInfo.Location);
                    InternalDownload(fileInfo, callback);
                } else {
                    if (callback != null)
                        callback(loadedBytes);
                }
            }

        }

        bool LocalHashIsValid(byte[] bytes, FileInfo fileInfo) {
            // With hashing disabled, every file passes.
            return hashController.HashEnabled 
                ? hashController.Compute(bytes, fileInfo.AbsolutePath) == fileInfo.LocalHash 
                : true;
        }
        #endregion

        #region IFileDependencyDestroyer

        public void RemoveReference(ReferenceFile file) {
            // Records are collected first and removed after the loop, because RemoveFile edits
            // State.Files, which can't change while it is enumerated. Nothing is saved when no
            // file lost its last reference.
            List<FileInfo> invalidFiles = new List<FileInfo>();

            foreach (var pair in State.Files) {
                if (pair.Value.RemoveReference(file) && !pair.Value.HaveReferences) {
                    invalidFiles.Add(pair.Value);
                }
            }

            if (invalidFiles.Count == 0)
                return;

            foreach (var invalidFile in invalidFiles) {
                RemoveFile(invalidFile);
            }

            Save();
        }

        public bool FileExists(string location) {
            // A location that is only in settings.Bundles.UnbundledFiles and not yet in the
            // catalog reports false here, although GetFileInfo would accept it.
            return settings.Bundles.BundledFiles.ContainsKey(location) || State.Files.ContainsKey(location);
        }
        #endregion

        #region Public Static

        public static void SavePreparingFile(string path, byte[] data) {
            // Writes data under the preparing bundles folder through a BundlePersistenceManager
            // bound to the app id.
            var resultPath = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.BundlesFolder, path);
            new BundlePersistenceManager(resultPath, settings.AppIdString).Save(data);
        }

        public static string LocationToFileName(string location) {
            // Example: "ui/icons.bin" becomes "ui-icons.bin".
            return location.Replace('/', '-');
        }

        public static string FileNameToLocation(string fileName) {
            // This reverses LocationToFileName only when the location has no '-':
            // "ui/main-menu.bin" flattens to "ui-main-menu.bin" and comes back as
            // "ui/main/menu.bin".
            return fileName.Replace('-', '/');
        }

        public TGBinaryStatus GetFileAvailability(string location) {
            // A bundled file is reported by its byte length only and a catalog file by its whole
            // record; an unknown location logs an error and gives null.
            var bytes = GetBundledBinary(location);
            if(bytes != null)
                return new TGBinaryStatus(new BundledFileInfo(bytes.Length));

            var fileInfo = GetFileInfo(location);
            if(fileInfo == null) {
                FlowDebug.LogError("FileStorage:: File \"{0}\" cannot be found", location);
                return null;
            }
            return new TGBinaryStatus(fileInfo);
        }
        #endregion
    }
    #endregion
}
