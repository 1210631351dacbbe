/*
 * Downloads one bundle folder into the preparing area, driven by its manifest. The constructor
 * reads any manifest left in preparing by an earlier run and records which of its files already
 * exist. Start fetches the remote manifest, and ProcessDownloadedManifest compares it with the
 * current and preparing manifests. It then either ends the run early or prunes stale preparing
 * files, after which DownloadNext walks the file list, skipping present and delayed files, with
 * each completion returning through FileDownloadCallback. Failures retry through DownloadFailure
 * after a delay, and each run ends by raising OnSuccess or OnError, then OnAny.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using UnityEngine;
using FileUtils = SyleRex.TG.Mediator.Utils.FileUtils;

namespace SyleRex.TG.Bundles.Downloader
{
    public class BundleLoader
    {
        /// <summary>
        /// downloaded is true when the bundle is complete in preparing. It is false when the remote
        /// manifest was skipped as not newer or unchanged.
        /// </summary>
        public delegate void BundleSuccess(bool downloaded);


        public event Action<Exception> OnError;
        public event BundleSuccess OnSuccess;
        /// <summary>
        /// Raised after OnSuccess or OnError at every end of a run, including a rejected Start.
        /// </summary>
        public event Action OnAny;

        public const string MANIFEST = "manifest.json";
        public const string MANIFEST_ZIP = "manifest.json.zip";
        public const string CONFIG = "config.json";
        public const string CONFIG_ZIP = "config.json.zip";

        /// <summary>
        /// Seconds to wait before retrying a failed download.
        /// </summary>
        private const float ATTEMPT_DELAY = 5;
        /// <summary>
        /// Files with these names are deleted from preparing when its manifest differs from the
        /// downloaded one.
        /// </summary>
        private static List<string> unreusableFileNames = new List<string>() {"config.json.enc", "manifest.json.enc"};

        /// <summary>
        /// Cleared only after the final events fire, so a Start called from inside an OnSuccess,
        /// OnError or OnAny handler is rejected as already loading.
        /// </summary>
        private bool isLoading;

        private readonly string localFolder;
        private readonly string urlFolder;
        private readonly int maxRetryAttempts;
        /// <summary>
        /// Counts failures of the file now downloading; DownloadNext resets it for each new file.
        /// </summary>
        private int retryAttempts;
        /// <summary>
        /// Index into downloadedManifest.Files. It is -1 before the first file, so the first
        /// DownloadNext lands on 0.
        /// </summary>
        private int currentFileIndex;

        /// <summary>
        /// The manifest found in preparing at construction; null when none was found or it failed
        /// to parse.
        /// </summary>
        private readonly BundleManifest preparingManifest;
        private BundleManifest currentManifest;
        private BundleManifest downloadedManifest;

        private readonly FileStorageController fileStorageController;
        /// <summary>
        /// Locations of files already present for the manifest being processed. DownloadNext skips
        /// these, and the set decides when the bundle is complete.
        /// </summary>
        private readonly HashSet<string> alreadyDownloadedFilePaths = new HashSet<string>();

        /// <summary>
        /// Entry for the manifest itself, fetched first on each Start; because it has a zip
        /// location, the first attempt asks for the zip.
        /// </summary>
        private readonly ManifestFile manifest = new ManifestFile
        {
            Location = MANIFEST,
            ZipLocation = MANIFEST_ZIP
        };
                

        public BundleLoader(string localFolder, string urlFolder, FileStorageController storageController, string cryptKey, int maxRetryAttempts)
        {
            fileStorageController = storageController;
            this.localFolder = localFolder;
            this.urlFolder = urlFolder;
            this.maxRetryAttempts = maxRetryAttempts;
            // Path of the manifest saved in preparing by a previous run.
            string manifestLocation = StringUtils.CombineUrl(
                TGFilesPaths.Bundles.Preparing.BundlesFolder, 
                localFolder,
                MANIFEST);

            string loadingData;
            // Any load result other than Success leaves preparingManifest null, so the downloaded
            // manifest is then treated as new.
            LoadingResult result = new BundlePersistenceManager(manifestLocation, cryptKey).Load<string>(string.Empty, out loadingData, false, true);
            if (result.Result != LoadingResultEnum.Success)
            {
                return;
            }

            try
            {
                preparingManifest = PersistenceJsonSerializer.Instance.Deserialize<BundleManifest>(loadingData);
                ConfigDebug.Log("BundleLoader:: Preparing manifest was found.");
            }
            catch (Exception)
            {
                // A manifest that won't deserialize is deleted so later runs don't trip over it
                // again.
                FileUtils.FileDelete(manifestLocation);
                ConfigDebug.LogWarning("BundleLoader:: Bad manifest in preparing.");
                return;
            }

            // Records which preparing files are already present, so they aren't fetched again.
            CheckAlreadyDownloadedFiles(preparingManifest);
        }


        /// <summary>
        /// currentBundleManifest is the manifest of the bundle already in use, if any. It lets the
        /// run end early when the remote manifest is not newer.
        /// </summary>
        public void Start(BundleManifest currentBundleManifest = null)
        {
            if (isLoading)
            {
                // The running load is left alone; only this call fails.
                OnError?.Invoke(new Exception("Can't start loading. Loading already in progress."));
                OnAny?.Invoke();
                return;
            }

            isLoading = true;
            retryAttempts = 0;
            currentFileIndex = -1;
            currentManifest = currentBundleManifest;
            // The manifest is always fetched first, and its callback decides whether any file
            // follows.
            DownloadFile(manifest, false);
        }


        /// <summary>
        /// Complete when every non-delayed file's location is in the set. Delayed files never block
        /// completion, and an empty file list counts as complete.
        /// </summary>
        private bool BundleIsFullyDownloaded()
        {
            foreach (ManifestFile file in downloadedManifest.Files)
            {
                if (file.DelayedDownload)
                {
                    continue;
                }

                if (alreadyDownloadedFilePaths.Contains(file.Location))
                {
                    continue;
                }

                return false;
            }

            return true;
        }


        /// <summary>
        /// A file counts as present if the storage controller has it or it exists in this bundle's
        /// preparing folder. Missing files are dropped from the set so the next pass downloads them
        /// again. They are gathered first because a HashSet can't be changed while it is being
        /// enumerated.
        /// </summary>
        private bool FilesAreStillOnDisk()
        {
            bool result = true;

            List<string> notExistsFile = new List<string>();
            foreach (string alreadyDownloadedFile in alreadyDownloadedFilePaths)
            {
                if (fileStorageController.FileExists(alreadyDownloadedFile))
                {
                    continue;
                }

                string filePath = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.BundlesFolder, localFolder, FileStorageController.LocationToFileName(alreadyDownloadedFile));
                if (FileUtils.FileExists(filePath))
                {
                    continue;
                }

                result = false;
                ConfigDebug.LogWarning("BundleLoader:: File \"{0}\" was deleted during downloading", alreadyDownloadedFile);
                notExistsFile.Add(alreadyDownloadedFile);
            }

            foreach (string file in notExistsFile)
            {
                alreadyDownloadedFilePaths.Remove(file);
            }

            return result;
        }


        /// <summary>
        /// Rebuilds the set from scratch for the given manifest, checking the storage controller
        /// first and then the preparing folder.
        /// </summary>
        private void CheckAlreadyDownloadedFiles(BundleManifest checkedManifest)
        {
            alreadyDownloadedFilePaths.Clear();

            foreach (KeyValuePair<string, ManifestFile> downloadedFile in checkedManifest.FilesDictionary)
            {
                if (fileStorageController.FileExists(downloadedFile.Value.Location))
                {
                    alreadyDownloadedFilePaths.Add(downloadedFile.Value.Location);
                    continue;
                }

                string fileName = FileStorageController.LocationToFileName(downloadedFile.Value.Location);
                string checkPath = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.BundlesFolder, localFolder, fileName);
                if (FileUtils.FileExists(checkPath))
                {
                    alreadyDownloadedFilePaths.Add(downloadedFile.Key);
                }
            }
        }


        /// <summary>
        /// Advances to the next file and either downloads it, skips it, or finishes. If every file
        /// is accounted for but some vanished from disk, the index goes back to -1 and the walk
        /// restarts from the first file. Skips recurse, so each skipped file adds a call frame.
        /// </summary>
        private void DownloadNext()
        {
            retryAttempts = 0;
            
            currentFileIndex++;
            
            if (BundleIsFullyDownloaded())
            {
                if (FilesAreStillOnDisk())
                {
                    OnSuccess?.Invoke(true);
                    OnAny?.Invoke();
                    isLoading = false;
                }
                else
                {
                    currentFileIndex = -1;
                    DownloadNext();
                }
            }
            else
            {
                ManifestFile file = downloadedManifest.Files[currentFileIndex];
                
                if (alreadyDownloadedFilePaths.Contains(file.Location))
                {
                    ConfigDebug.Log("BundleLoader:: File \"{0}\" already loaded", file.Location);
                    DownloadNext();
                    return;
                }
                
                if (downloadedManifest.Files[currentFileIndex].DelayedDownload)
                {
                    ConfigDebug.Log("BundleLoader:: Skip file \"{0}\", because it is delayed download.", file.Location);
                    DownloadNext();
                    return;
                }
                ConfigDebug.Log("BundleLoader:: Downloading file \"{0}/{1}\"", urlFolder, file.Location);
                DownloadFile(file, false);
            }
        }


        /// <summary>
        /// A maxRetryAttempts of -1 means retry forever. Otherwise, with a value of 2, the first
        /// two failures each schedule a retry and the third raises OnError, so a file gets three
        /// attempts in all.
        /// </summary>
        private void DownloadFailure(Exception ex, ManifestFile file)
        {
            if (maxRetryAttempts == -1 || retryAttempts < maxRetryAttempts)
            {
                retryAttempts++;
                // The retry runs on a global coroutine after ATTEMPT_DELAY seconds.
                GlobalCoroutiner.StartGlobalCoroutine(DefferedDownloadAttempt(file));
            }
            else
            {
                OnError?.Invoke(ex);
                OnAny?.Invoke();
                isLoading = false;
            }
        }


        private IEnumerator DefferedDownloadAttempt(ManifestFile file)
        {
            yield return new WaitForSeconds(ATTEMPT_DELAY);
            DownloadFile(file, true);
        }


        /// <summary>
        /// First attempts prefer the zip when the entry has one, checked against the zip's hash.
        /// Retries always fetch the plain file with its own hash. DownloadBytes may queue the
        /// request if too many downloads are already running.
        /// </summary>
        private void DownloadFile(ManifestFile file, bool prevAttemptFailed)
        {
            bool loadZip = !prevAttemptFailed && !string.IsNullOrEmpty(file.ZipLocation);
            string location = loadZip ? file.ZipLocation : file.Location;
            string sha = loadZip ? file.ZipSha256 : file.Sha256;
            string url = StringUtils.CombineUrl(urlFolder, location);
            fileStorageController.FileDownloader.DownloadBytes(
                url,
                sha,
                res => FileDownloadCallback(file, loadZip, res, url, true),
                ex => DownloadFailure(ex, file));
        }


        /// <summary>
        /// Zip payloads are unpacked first, so the manifest check and the saved file both see the
        /// plain bytes.
        /// </summary>
        private void FileDownloadCallback(ManifestFile file, bool loadZip, byte[] res, string url, bool isManifestOrConfig)
        {
            if (loadZip)
            {
                res = ZipUtils.Decompress(res);
            }

            // Any URL ending in manifest.json or manifest.json.zip is treated as the manifest;
            // every other file is simply marked as downloaded.
            if (url.EndsWith(manifest.ZipLocation) || url.EndsWith(manifest.Location))
            {
                // True means the run already ended, the walk was restarted, or a retry was
                // scheduled, so nothing is saved here and no next file is started.
                if (ProcessDownloadedManifest(file, res))
                {
                    return;
                }
            }
            else
            {
                alreadyDownloadedFilePaths.Add(file.Location);
            }

            // DownloadFile always passes true, so every downloaded file, the manifest included, is
            // saved in this bundle's preparing folder before moving on.
            if (isManifestOrConfig)
            {
                string path = StringUtils.CombinePath(localFolder, FileStorageController.LocationToFileName(file.Location));
                FileStorageController.SavePreparingFile(path, res);
            }

            // After the manifest, currentFileIndex is still -1, so this starts the file walk at 0.
            DownloadNext();
        }


        /// <summary>
        /// Returns true when it has taken over the flow: the run ended, the file walk was
        /// restarted, or a failure went to DownloadFailure. Returns false to let the caller save
        /// the manifest and start the file walk.
        /// </summary>
        private bool ProcessDownloadedManifest(ManifestFile file, byte[] res)
        {
            try
            {
                string manifest = Encoding.UTF8.GetString(res);
                downloadedManifest = JObject.Parse(manifest).ToObject<BundleManifest>();
                if (currentManifest != null)
                {
                    // A current manifest at RefVersion 5 skips a downloaded one at 5 or lower;
                    // only 6 or above goes on.
                    if (currentManifest.RefVersion >= downloadedManifest.RefVersion)
                    {
                        ConfigDebug.Log("BundleLoader:: Current manifest version ({0}) for \"{1}\" equals or newer than downloaded ({2}). Skip all.", currentManifest.RefVersion.ToString(), localFolder, downloadedManifest.RefVersion.ToString());
                        OnSuccess?.Invoke(false);
                        OnAny?.Invoke();
                        isLoading = false;
                        return true;
                    }

                    if (currentManifest == downloadedManifest)
                    {
                        ConfigDebug.Log("BundleLoader:: Manifest for \"{0}\" has not difference. Skip all.", localFolder);
                        OnSuccess?.Invoke(false);
                        OnAny?.Invoke();
                        isLoading = false;
                        return true;
                    }
                }

                if (preparingManifest != null)
                {
                    // Same manifest as in preparing: finish at once if its files are all there.
                    // Otherwise fall through and fetch only what is missing.
                    if (preparingManifest == downloadedManifest)
                    {
                        if (BundleIsFullyDownloaded())
                        {
                            if (FilesAreStillOnDisk())
                            {
                                ConfigDebug.Log("BundleLoader:: Manifest for \"{0}\" already downloaded.", localFolder);
                                OnSuccess?.Invoke(true);
                                OnAny?.Invoke();
                                isLoading = false;
                            }
                            else
                            {
                                // Some recorded files vanished. FilesAreStillOnDisk has already
                                // dropped them from the set, so the restarted walk fetches them.
                                currentFileIndex = -1;
                                DownloadNext();
                            }

                            return true;
                        }

                        ConfigDebug.Log("BundleLoader:: Manifest already in preparing, but some files does not exists.");
                    }
                    else
                    {
                        // A different manifest: keep only the preparing files that the new
                        // manifest lists as non-delayed. Encrypted copies, unlisted files and
                        // delayed ones are deleted.
                        string preparingCatalog = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.BundlesFolder, localFolder);
                        DirectoryInfo dir = new DirectoryInfo(preparingCatalog);

                        if (dir.Exists)
                        {
                            System.IO.FileInfo[] info = dir.GetFiles();

                            foreach (System.IO.FileInfo fileInfo in info)
                            {
                                if (unreusableFileNames.Contains(fileInfo.Name))
                                {
                                    fileInfo.Delete();
                                }
                                
                                // File names map back to manifest locations for the lookup.
                                string location = FileStorageController.FileNameToLocation(fileInfo.Name);
                                if (downloadedManifest.FilesDictionary.TryGetValue(location, out ManifestFile manifestFile))
                                {
                                    if (manifestFile.DelayedDownload)
                                    {
                                        fileInfo.Delete();
                                    }
                                }
                                else
                                {
                                    fileInfo.Delete();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no preparing manifest, everything in this bundle's preparing folder is
                    // discarded.
                    string preparingCatalog = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.BundlesFolder, localFolder);
                    FileUtils.DirectoryDelete(preparingCatalog);
                }

                // Recomputes what is present against the new manifest, since pruning may have
                // removed files.
                CheckAlreadyDownloadedFiles(downloadedManifest);
            }
            catch (Exception ex)
            {
                // Parse or file errors retry the manifest download under the usual retry rules.
                DownloadFailure(ex, file);
                return true;
            }

            return false;
        }


        private bool IsManifestOrConfig(string location)
        {
            return location == CONFIG || location == MANIFEST;
        }
    }
}
