/*
 * Moves downloaded bundles from the preparing folder into the current folder and loads the configs
 * of all current bundles, each stored in a subfolder named by its numeric id. A preparing bundle
 * that passes validation has its manifest files referenced in file storage under (fileSource, id),
 * then replaces the current folder of that id. Current bundles that fail validation are deleted
 * together with their references. The appliedIds set links the two passes so that a bundle moved
 * in the first pass is not loaded again in the second.
 */
using System.Collections.Generic;
using System.IO;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
	public class BundleListFilesOperator<T> : BaseBundleFilesOperator<T>
	{
		private readonly string preparingPath;
		private readonly FileSource fileSource;

		public BundleListFilesOperator(string preparingPath, string currentPath, string appId,
		                               FileStorageController fileStorageController, FileSource fileSource) : base(
			currentPath, appId, fileStorageController)
		{
			this.preparingPath = preparingPath;
			this.fileSource = fileSource;
		}

		/// <summary>
		/// Returns the configs of the preparing bundles first, then those of the other current
		/// bundles in directory-listing order.
		/// </summary>
		public List<T> ApplyPreparingAndLoadCurrentBundles(List<long> preparingIds,
		                                                   HashSet<long> appliedPreparingIds = null)
		{
			if (appliedPreparingIds == null)
			{
				appliedPreparingIds = new HashSet<long>();
			}

			var list = TryToLoadPreparingBundles(preparingIds, appliedPreparingIds);

			// With no current folder, only the preparing configs are returned.
			if (!Directory.Exists(currentPath))
			{
				return list;
			}

			var dirs = Directory.GetDirectories(currentPath);
			foreach (var pathToDir in dirs)
			{
				var itemIdStr = Path.GetFileName(pathToDir);

				// A folder whose name is not a long, such as "tmp", is deleted outright; no
				// storage reference is removed for it.
				if (!long.TryParse(itemIdStr, out var itemId))
				{
					FileUtils.DirectoryDelete(pathToDir);
					continue;
				}

				// Its config was already added by the preparing pass, so loading it again would
				// list it twice.
				if (appliedPreparingIds.Contains(itemId))
					continue;

				var path = StringUtils.CombinePath(currentPath, itemIdStr);
				var isSucceed = TryToLoadBundle(path, false, out var manifest, out var config, out var errorMessage);
				if (!isSucceed)
				{
					TGDebug.Bundles.LogWarning(GetType().Name + ":: Loading current bundle \"{0}\" is failed due to: \"{1}\"", itemIdStr, errorMessage);
					RemoveBundle(path, itemId);
					continue;
				}

				list.Add(config);
			}

			return list;
		}

		/// <summary>
		/// A failed preparing bundle is logged and left where it is. appliedIds may be null, in
		/// which case applied ids are not recorded.
		/// </summary>
		public List<T> TryToLoadPreparingBundles(List<long> ids, HashSet<long> appliedIds = null)
		{
			var list = new List<T>();
			for (var i = 0; i < ids.Count; i++)
			{
				var itemId = ids[i];
				var itemIdStr = itemId.ToString();
				var path = StringUtils.CombinePath(preparingPath, itemIdStr);
				var isSucceed = TryToLoadBundle(path, true, out var manifest, out var config, out var errorMessage);
				if (!isSucceed)
				{
					TGDebug.Bundles.LogWarning(GetType().Name + ":: Loading preparing bundle \"{0}\" is failed due to: \"{1}\"", itemIdStr, errorMessage);
					continue;
				}

				// After this call the folder at path has moved to the current folder.
				ApplyPreparingBundle(manifest, itemId, path, itemIdStr);
				list.Add(config);
				appliedIds?.Add(itemId);
			}

			return list;
		}

		private void ApplyPreparingBundle(BundleManifest manifest, long id, string pathToPreparingBundle,
		                                  string stringId)
		{
			// References are registered while the files still sit at the preparing path, before
			// the folder is moved.
			fileStorageController.SetReference(manifest.Files, new ReferenceFile(fileSource, id), pathToPreparingBundle);
			var pathToCurrentBundle = StringUtils.CombinePath(currentPath, stringId);

			// Clears any earlier current copy of the same id before the move.
			FileUtils.DirectoryDelete(pathToCurrentBundle);

			FileUtils.DirectoryMove(pathToPreparingBundle, pathToCurrentBundle, true);

			TGDebug.Bundles.Log(GetType().Name + ":: Bundle \"{0}\" is successfully moved from preparing to current folder.", stringId);
		}

		public void RemoveCurrentBundle(long itemId)
		{
			var stringId = itemId.ToString();
			var path = StringUtils.CombinePath(currentPath, stringId);
			RemoveBundle(path, itemId);
		}

		/// <summary>
		/// Deletes the folder and drops the storage reference for (fileSource, itemId), so storage
		/// stops counting this bundle as a user of its files.
		/// </summary>
		private void RemoveBundle(string path, long itemId)
		{
			FileUtils.DirectoryDelete(path);
			fileStorageController.RemoveReference(new ReferenceFile(fileSource, itemId));
		}
	}
}
