/*
 * Loads bundles already stored on disk, each kept in a subfolder of currentPath named by its
 * numeric id. GetListOfCurrentBundleIds lists those ids, and LoadBundle reads an id's
 * manifest.json, checks its files and then reads config.json. TryRestoreFromOld first swaps in the
 * copy kept under oldPath and then runs LoadBundle again. Both JSON reads go through
 * HandleParsingResult, which builds a BundlePersistenceManager for the file and logs misses and
 * parse errors. Subclasses supply only the constructor arguments and the config type T.
 */
using System.Collections.Generic;
using System.IO;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    public abstract class BundleLocalFilesLoader<T>
    {
        private readonly FileStorageController fileStorageController;

        private readonly string appId;
        /// <summary>
        /// Root folder whose numeric subfolders hold the live bundles; oldPath holds backups in the
        /// same layout, matched by the same id folder name.
        /// </summary>
        private readonly string currentPath;
        private readonly string oldPath;

        protected BundleLocalFilesLoader(string appId, string currentPath, string oldPath, FileStorageController fileStorageController)
        {
            this.fileStorageController = fileStorageController;
            this.appId = appId;
            this.currentPath = currentPath;
            this.oldPath = oldPath;
        }

        public List<long> GetListOfCurrentBundleIds()
        {
            var result = new List<long>();
            // A missing root gives an empty list rather than an exception.
            if (!Directory.Exists(currentPath)) return result;

            var dirs = Directory.GetDirectories(currentPath);
            foreach (var dir in dirs)
            {
                var dirName = Path.GetFileName(dir);
                int itemId;
                // Folder names that are not whole numbers, such as "tmp", are skipped, while "42"
                // becomes id 42; parsing uses int, so names outside the int range are skipped too.
                if (int.TryParse(dirName, out itemId))
                    result.Add(itemId);
            }

            return result;
        }

        /// <summary>
        /// Checks the manifest first, then every required file, and reads config.json only when all
        /// are present. A missing manifest or file gives FilesNotExists; broken JSON gives
        /// ManifestDeserializationFailed or ConfigDeserializationFailed. manifestFiles is set only
        /// on Success, but bundleConfig may be overwritten by a failed config read.
        /// </summary>
        public BundleLoadingResult LoadBundle(long id, ref T bundleConfig,
            ref List<ManifestFile> manifestFiles)
        {
            BundleManifest bundleManifest;
            var manifestLoadResult =
                HandleParsingResult(id, "manifest.json", out bundleManifest);
            if (manifestLoadResult != LoadingResultEnum.Success)
            {
                return manifestLoadResult == LoadingResultEnum.ParsingFailed
                    ? BundleLoadingResult.ManifestDeserializationFailed
                    : BundleLoadingResult.FilesNotExists;
            }

            var badBundle = false;
            for (var i = 0; i < bundleManifest.Files.Count; i++)
            {
                var file = bundleManifest.Files[i];
                // Files marked for delayed download are not required for the bundle to count as
                // complete.
                if (file.DelayedDownload)
                {
                    continue;
                }

                // A file already held by the shared file storage counts as present, so it need not
                // also sit in the bundle folder.
                if (fileStorageController.FileExists(file.Location))
                {
                    continue;
                }

                // Last place checked: the bundle's own folder, under the file name derived from
                // the file's location.
                var path = StringUtils.CombinePath(currentPath, id.ToString(), FileStorageController.LocationToFileName(file.Location));
                if (FileUtils.FileExists(path))
                {
                    continue;
                }

                ConfigDebug.LogWarning(GetType().Name + ":: File \"{0}\" is not exists. Removing bad bundle ({1}).",
                    path,
                    id.ToString());
                badBundle = true;
                // One missing file is enough to reject the bundle, so the scan stops at the first
                // one.
                break;
            }

            if (badBundle)
            {
                return BundleLoadingResult.FilesNotExists;
            }

            // Reached only after every required file was found; config.json is parsed straight
            // into the caller's ref variable.
            var entityLoadingResult = HandleParsingResult(id, "config.json", out bundleConfig);
            if (entityLoadingResult != LoadingResultEnum.Success)
            {
                return entityLoadingResult == LoadingResultEnum.ParsingFailed
                    ? BundleLoadingResult.ConfigDeserializationFailed
                    : BundleLoadingResult.FilesNotExists;
            }

            manifestFiles = bundleManifest.Files;
            return BundleLoadingResult.Success;
        }

        public BundleLoadingResult TryRestoreFromOld(long id, ref T bundleConfig,
            ref List<ManifestFile> manifestFiles)
        {
            // UndoApplyingItem deletes the current folder even when no backup exists, so a false
            // result leaves the id with no files and FilesNotExists is returned.
            return UndoApplyingItem(id)
                ? LoadBundle(id, ref bundleConfig, ref manifestFiles)
                : BundleLoadingResult.FilesNotExists;
        }

        private LoadingResultEnum HandleParsingResult<T1>(long id, string entityName, out T1 entity)
        {
            var configPath = StringUtils.CombinePath(currentPath, id.ToString(), entityName);
            var configFile = new BundlePersistenceManager(configPath, appId);
            var configLoadResult = configFile.Load(default(T1), out entity, false, true);
            // Only the two failure cases are logged; any other result, including Success, is
            // returned unchanged for the caller to map.
            switch (configLoadResult.Result)
            {
                case LoadingResultEnum.FileNotExists:
                    ConfigDebug.LogError(GetType().Name + ":: HandleItemsList. Bundle with id \"{0}\" {1} is not exists. ",
                        id.ToString(), entityName);
                    break;
                case LoadingResultEnum.ParsingFailed:
                    ConfigDebug.LogError(GetType().Name + ":: HandleItemsList. Reading bundle with id \"{0}\" {1} failed. {2}",
                        id.ToString(), entityName, configLoadResult.ErrorMessage);
                    break;
            }

            return configLoadResult.Result;
        }

        private bool UndoApplyingItem(long itemId)
        {
            var itemIdStr = itemId.ToString();
            var itemPath = StringUtils.CombinePath(currentPath, itemIdStr);
            var backupPath = StringUtils.CombinePath(oldPath, itemIdStr);

            // The current copy is removed before the backup is looked for, so this call discards
            // it even when there is nothing to restore.
            FileUtils.DirectoryDelete(itemPath);

            if (!Directory.Exists(backupPath)) return false;
            // Moves the backup into the current location so LoadBundle reads it from the usual
            // path.
            FileUtils.DirectoryMove(backupPath, itemPath, true);
            return true;
        }
    }
}
