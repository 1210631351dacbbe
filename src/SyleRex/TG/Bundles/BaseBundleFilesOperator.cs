/*
 * Validates and loads bundle folders, where each folder holds a manifest.json listing the bundle's
 * files and a config.json that is deserialized into T. The first TryToLoadBundle overload reads
 * the manifest and passes it to the second. The second checks every listed file through
 * CheckFileExistence and loads the config only if all of them pass, so a bundle with any missing
 * file yields no config. All JSON reads go through LoadEntity, which turns persistence results
 * into readable error messages.
 */
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    public abstract class BaseBundleFilesOperator<T>
    {
        /// <summary>
        /// Passed to every BundlePersistenceManager.Load call made by LoadEntity.
        /// </summary>
        private readonly string appId;
        protected readonly FileStorageController fileStorageController;
        /// <summary>
        /// Root folder of applied bundles; this class never reads it, but derived operators build
        /// per-id paths under it.
        /// </summary>
        protected readonly string currentPath;

        protected BaseBundleFilesOperator(string currentPath, string appId, FileStorageController fileStorageController)
        {
            this.fileStorageController = fileStorageController;
            this.appId = appId;
            this.currentPath = currentPath;
        }

        /// <summary>
        /// If the manifest fails to load, config is set to default and errorMessage gets a "Loading
        /// manifest is failed." prefix in front of LoadEntity's text.
        /// </summary>
        protected bool TryToLoadBundle(string pathToBundle, bool boolIsPreparingFile, out BundleManifest manifest, out T config, out string errorMessage)
        {
            var result = LoadEntity(pathToBundle, "manifest.json", out manifest, out errorMessage);

            if (result != LoadingResultEnum.Success)
            {
                errorMessage = "Loading manifest is failed. " + errorMessage;
                config = default(T);
                return false;
            }

            return TryToLoadBundle(pathToBundle, boolIsPreparingFile, manifest, out config, out errorMessage);
        }

        protected bool TryToLoadBundle(string pathToBundle, bool boolIsPreparingFile, BundleManifest manifest, out T config, out string errorMessage)
        {
            // Files are checked in manifest order and the loop stops at the first missing one, so
            // errorMessage names only that file's Location.
            for (var i = 0; i < manifest.Files.Count; i++)
            {
                var file = manifest.Files[i];

                if (!CheckFileExistence(file, pathToBundle, boolIsPreparingFile))
                {
                    errorMessage = StringUtils.Format("File \"{0}\" is not exists.", file.Location);
                    config = default(T);
                    return false;
                }
            }

            var loadResult = LoadEntity(pathToBundle, "config.json", out config, out errorMessage);
            if (loadResult != LoadingResultEnum.Success)
            {
                errorMessage = "Loading config is failed. " + errorMessage;
                config = default(T);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether one manifest file is available, trying config.json, then delayed files,
        /// then file storage, then the preparing folder; boolIsPreparingFile true makes the check
        /// more lenient.
        /// </summary>
        private bool CheckFileExistence(ManifestFile file, string pathToBundle, bool isPreparingBundle)
        {
            // config.json is looked for only inside the bundle folder, never in file storage.
            if (file.Location == "config.json")
            {
                string path = StringUtils.CombinePath(pathToBundle, "config.json");
                return FileUtils.FileExists(path);
            }

            if (file.DelayedDownload)
            {
                // Delayed-download files need not be on disk: while preparing they always pass,
                // otherwise storage must at least know their file info.
                return isPreparingBundle || fileStorageController.IsFileInfoExist(file.Location);
            }

            if (fileStorageController.IsFileExistOnDisk(file.Location))
            {
                return true;
            }

            if (isPreparingBundle)
            {
                // A preparing bundle may carry its own copy, stored under the file name that
                // LocationToFileName derives from Location.
                var pathToInCurrentPreparingFile =
                    StringUtils.CombinePath(pathToBundle, FileStorageController.LocationToFileName(file.Location));
                if (FileUtils.FileExists(pathToInCurrentPreparingFile))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds fullPath/entityName and loads it. On success errorMessage is null. For example, a
        /// missing "config.json" returns FileNotExists with the message Entity "config.json" is not
        /// exists. Any other result value throws ArgumentOutOfRangeException.
        /// </summary>
        protected LoadingResultEnum LoadEntity<T1>(string fullPath, string entityName, out T1 entity,
            out string errorMessage)
        {
            var pathToEntity = StringUtils.CombinePath(fullPath, entityName);
            var result = BundlePersistenceManager.Load<T1>(appId, pathToEntity, default(T1), out entity, false, true);

            switch (result.Result)
            {
                case LoadingResultEnum.FileNotExists:
                    errorMessage = StringUtils.Format("Entity \"{0}\" is not exists.", entityName);
                    break;
                case LoadingResultEnum.ParsingFailed:
                    errorMessage = StringUtils.Format("Parsing entity \"{0}\" is failed. {1}", entityName, result.ErrorMessage);
                    break;
                case LoadingResultEnum.Success:
                    errorMessage = null;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            return result.Result;
        }
    }
}
