/*
 * Static helpers that find the SDK folders under Application.dataPath, copy, move and delete files
 * and folders, and wipe or detect the SDK's saved user data and bundle data. Folder lookup
 * searches the whole data tree for a folder named TG_CLIENT or TG_CLIENT_GENERATED and takes the
 * first match. The generated-folder paths are cached in static fields after the first successful
 * lookup, while the SDK folder itself is searched again on every call. Each clear method and its
 * matching exists method cover the same TGFilesPaths entries, so a new stored file has to be added
 * to both.
 */
using System;
using System.IO;
using SyleRex.TG.Core;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Mediator.Utils
{
    public static class FileUtils
    {
        private const string TG_CLIENT = "TGClient";
        private const string TG_CLIENT_GENERATED = "TGClientGenerated";

        /// <summary>
        /// Both fields are set on the first successful lookup and nothing in this class clears
        /// them, so a folder moved later is still reported at its old path.
        /// </summary>
        private static string cachedRelativeSdkGeneratedDirectory;
        private static string cachedSdkGeneratedDirectory;

        /// <summary>
        /// Cuts the absolute SDK path down so it starts at the first occurrence of the text Assets,
        /// for example /p/Game/Assets/Plugins/TGClient becomes Assets/Plugins/TGClient. The match
        /// can fall inside another folder name. Returns null if the folder is not found or the text
        /// is absent.
        /// </summary>
        public static string GetRelativeSdkDirectory()
        {
            var fullSdkDirectory = GetSdkDirectory();
            if (fullSdkDirectory == null)
                return null;

            var indexOfAssetsFolder = fullSdkDirectory.IndexOf("Assets", StringComparison.Ordinal);
            if (indexOfAssetsFolder == -1)
                return null;

            return fullSdkDirectory.Remove(0, indexOfAssetsFolder);
        }

        /// <summary>
        /// Trims the path the same way as GetRelativeSdkDirectory but caches the result. A null
        /// result is not cached, so a failed lookup is tried again on the next call.
        /// </summary>
        public static string GetRelativeSdkGeneratedDirectory()
        {
            if (cachedRelativeSdkGeneratedDirectory != null)
                return cachedRelativeSdkGeneratedDirectory;

            var fullSdkDirectory = GetSdkGeneratedDirectory();
            if (fullSdkDirectory == null)
                return null;

            var indexOfAssetsFolder = fullSdkDirectory.IndexOf("Assets", StringComparison.Ordinal);
            if (indexOfAssetsFolder == -1)
                return null;

            cachedRelativeSdkGeneratedDirectory = fullSdkDirectory.Remove(0, indexOfAssetsFolder);
            return cachedRelativeSdkGeneratedDirectory;
        }

        public static string GetSdkGeneratedDirectory()
        {
            if (cachedSdkGeneratedDirectory != null)
                return cachedSdkGeneratedDirectory;

            // A full recursive search; when several folders have this name, the first one the
            // search returns is used.
            var directories = Directory.GetDirectories(Application.dataPath, TG_CLIENT_GENERATED, SearchOption.AllDirectories);
            if (directories.Length > 0)
            {
                cachedSdkGeneratedDirectory = directories[0];
            }
            else
            {
                // If there is no generated folder, one is created next to the SDK folder under the
                // same parent. If the SDK folder is also missing, GetSdkDirectory returns null and
                // the DirectoryInfo constructor throws.
                cachedSdkGeneratedDirectory = StringUtils.CombinePath(new DirectoryInfo(GetSdkDirectory()).Parent.FullName, TG_CLIENT_GENERATED);

                if (!Directory.Exists(cachedSdkGeneratedDirectory))
                {
                    Directory.CreateDirectory(cachedSdkGeneratedDirectory);
                }
            }

            return cachedSdkGeneratedDirectory;
        }

        public static string GetSdkDirectory()
        {
            var directories = Directory.GetDirectories(Application.dataPath, TG_CLIENT, SearchOption.AllDirectories);
            return directories.Length <= 0
                ? null
                : directories[0];
        }

        /// <summary>
        /// Copies the files, replacing same-named files in the destination. A missing source does
        /// nothing and creates nothing. Nested levels always recurse, because the recursive call
        /// uses the default copySubDirs.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            var dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
                return;

            // The subfolder list is read before the destination is created, so a destination
            // inside the source is not copied into itself in this pass.
            var dirs = dir.GetDirectories();
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var files = dir.GetFiles();
            foreach (var file in files)
            {
                var path = Path.Combine(destDirName, file.Name);
                file.CopyTo(path, true);
            }

            if (copySubDirs)
            {
                foreach (var subDir in dirs)
                {
                    var path = Path.Combine(destDirName, subDir.Name);
                    DirectoryCopy(subDir.FullName, path);
                }
            }
        }

        /// <summary>
        /// Moves the whole folder with one Directory.Move after creating the destination's parent.
        /// Nothing happens when the source is missing, and Directory.Move throws if the destination
        /// already exists.
        /// </summary>
        public static void DirectoryMove(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            if (Directory.Exists(sourceDirName))
            {
                var parentDirName = Directory.GetParent(destDirName).ToString();
                if (!Directory.Exists(parentDirName))
                {
                    Directory.CreateDirectory(parentDirName);
                }

                Directory.Move(sourceDirName, destDirName);
            }
        }

        /// <summary>
        /// Returns false only when neither the source nor its .enc variant exists. Otherwise it
        /// deletes the target, creates the target folder and moves the source. Directory.Move works
        /// on a single file as well as on a folder.
        /// </summary>
        public static bool FileMove(string sourcePath, string targetPath)
        {
            if (!FileExists(sourcePath))
                return false;

            if (FileExists(targetPath))
            {
                File.Delete(targetPath);
            }

            var directory = Path.GetDirectoryName(targetPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            Directory.Move(sourcePath, targetPath);
            return true;
        }

        /// <summary>
        /// True when the file exists under the given path or with .enc appended, for example
        /// save.json or save.json.enc.
        /// </summary>
        public static bool FileExists(string path)
        {
            return File.Exists(path) || File.Exists(path + ".enc");
        }

        public static void FileDelete(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void DirectoryDelete(string dirName)
        {
            if (Directory.Exists(dirName))
            {
                Directory.Delete(dirName, true);
            }
        }

        /// <summary>
        /// Empties the folder but keeps it; subfolders are deleted together with their contents.
        /// </summary>
        public static void DirectoryClean(string dirName)
        {
            if (!Directory.Exists(dirName))
                return;

            var dir = new DirectoryInfo(dirName);
            foreach (var file in dir.GetFiles())
                file.Delete();
            foreach (var subDir in dir.GetDirectories())
                subDir.Delete(true);
        }

        public static void ClearAllSdkFiles()
        {
            ClearBundles();
            ClearUserData();
        }

        /// <summary>
        /// File.Delete does not fail on a missing file, so this can run when only some files exist.
        /// It still throws if a file's containing folder is missing. Bundles.Space is grouped with
        /// the user files here and in IsUserDataExists.
        /// </summary>
        public static void ClearUserData()
        {
            File.Delete(TGFilesPaths.User.SaveControllerState);
            File.Delete(TGFilesPaths.User.LeaderboardsState);
            File.Delete(TGFilesPaths.User.DeviceIdData);
            File.Delete(TGFilesPaths.User.Telemetry);
            File.Delete(TGFilesPaths.User.Traits);
            File.Delete(TGFilesPaths.User.SentTraits);
            File.Delete(TGFilesPaths.User.PaymentsToSave);
            File.Delete(TGFilesPaths.User.PaymentsOld);
            File.Delete(TGFilesPaths.User.UnprocessedPurchase);
            File.Delete(TGFilesPaths.User.Payments);
            File.Delete(TGFilesPaths.User.Credentials);
            File.Delete(TGFilesPaths.User.Analytics);
            File.Delete(TGFilesPaths.User.ExchangesQueue);
            File.Delete(TGFilesPaths.User.BookkeeperQueue);
            File.Delete(TGFilesPaths.User.UserInventory);
            File.Delete(TGFilesPaths.User.StorePackages);
            File.Delete(TGFilesPaths.User.Coupons);
            File.Delete(TGFilesPaths.User.Flow);
            File.Delete(TGFilesPaths.User.FlowPreparingList);
            File.Delete(TGFilesPaths.User.Subscriptions);
            File.Delete(TGFilesPaths.Bundles.Space);
        }

        /// <summary>
        /// Deletes the bundle state files first, then each bundle folder recursively. The folder
        /// deletes are guarded because Directory.Delete throws on a missing folder, unlike
        /// File.Delete.
        /// </summary>
        public static void ClearBundles()
        {
            File.Delete(TGFilesPaths.Bundles.ConfigControllerState);
            File.Delete(TGFilesPaths.Bundles.ExperimentsControllerState);
            File.Delete(TGFilesPaths.Bundles.GameEventsControllerState);
            File.Delete(TGFilesPaths.Bundles.FilesMeta);

            if (Directory.Exists(TGFilesPaths.Bundles.FileStorage))
                Directory.Delete(TGFilesPaths.Bundles.FileStorage, true);

            if (Directory.Exists(TGFilesPaths.Bundles.Current.BundlesFolder))
                Directory.Delete(TGFilesPaths.Bundles.Current.BundlesFolder, true);

            if (Directory.Exists(TGFilesPaths.Bundles.Preparing.BundlesFolder))
                Directory.Delete(TGFilesPaths.Bundles.Preparing.BundlesFolder, true);

            if (Directory.Exists(TGFilesPaths.Bundles.Old.BundlesFolder))
                Directory.Delete(TGFilesPaths.Bundles.Old.BundlesFolder, true);
        }

        /// <summary>
        /// True if any file that ClearUserData deletes is present; this list has to stay in step
        /// with that method.
        /// </summary>
        public static bool IsUserDataExists()
        {
            return
                File.Exists(TGFilesPaths.User.SaveControllerState) || File.Exists(TGFilesPaths.User.LeaderboardsState) ||
                File.Exists(TGFilesPaths.User.DeviceIdData) || File.Exists(TGFilesPaths.User.Telemetry) ||
                File.Exists(TGFilesPaths.User.Traits) || File.Exists(TGFilesPaths.User.SentTraits) ||
                File.Exists(TGFilesPaths.User.PaymentsToSave) || File.Exists(TGFilesPaths.User.PaymentsOld) ||
                File.Exists(TGFilesPaths.User.UnprocessedPurchase) || File.Exists(TGFilesPaths.User.Payments) ||
                File.Exists(TGFilesPaths.User.Credentials) || File.Exists(TGFilesPaths.User.Analytics) ||
                File.Exists(TGFilesPaths.User.ExchangesQueue) || File.Exists(TGFilesPaths.User.BookkeeperQueue) ||
                File.Exists(TGFilesPaths.User.UserInventory) || File.Exists(TGFilesPaths.User.StorePackages) ||
                File.Exists(TGFilesPaths.User.Coupons) || File.Exists(TGFilesPaths.User.Flow) ||
                File.Exists(TGFilesPaths.User.FlowPreparingList) || 
                File.Exists(TGFilesPaths.User.Subscriptions) || File.Exists(TGFilesPaths.Bundles.Space);
        }

        /// <summary>
        /// True if any folder or state file that ClearBundles deletes is still present.
        /// </summary>
        public static bool IsBundlesExists()
        {
            return
                Directory.Exists(TGFilesPaths.Bundles.Current.BundlesFolder) ||
                Directory.Exists(TGFilesPaths.Bundles.Preparing.BundlesFolder) ||
                Directory.Exists(TGFilesPaths.Bundles.Old.BundlesFolder) ||
                Directory.Exists(TGFilesPaths.Bundles.FileStorage) ||
                File.Exists(TGFilesPaths.Bundles.ExperimentsControllerState) ||
                File.Exists(TGFilesPaths.Bundles.GameEventsControllerState) ||
                File.Exists(TGFilesPaths.Bundles.ConfigControllerState) ||
                File.Exists(TGFilesPaths.Bundles.FilesMeta);
        }
    }
}
