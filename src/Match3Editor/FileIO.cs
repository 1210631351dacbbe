/*
 * Moves levels between disk and memory based on the level's game type; only CharmKing levels are
 * handled, and any other type reports an error status. Read imports a file through
 * CharmKingImporterExporter and round-trips it through JSON so ReadInternal can run the version
 * migrations. It then stores the resulting JSON as the last-saved snapshot that
 * Level.RefreshIsUnsaved compares against. Exceptions are caught, reported through StatusAssistant
 * or MessageAssistant, and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Match3Editor
{
	public class FileIO
	{
		public FileIO ()
		{
		}

		/// <summary>
		/// Exports the level to dataPath and returns its indented JSON, which callers can keep as
		/// the saved snapshot; returns null for an unknown type or on any exception.
		/// </summary>
		public static string Write (Level level, string dataPath)
		{
			string levelDataStr = null;

			try {
				switch (level.type) {
				case GameType.CharmKing:
					levelDataStr = SerializeLevel (level);

					CharmKingImporterExporter.Export (level, dataPath);

					break;
				default:
					MonoSingleton<StatusAssistant>.Instance.SetStatus ("ERROR: Unknown Game Type", MessageT.Error);
					break;
				}
			} catch (Exception e) {
				MonoSingleton<StatusAssistant>.Instance.SetStatus ("Exception when saving " + dataPath + "\n\nError: " + e, MessageT.Error);
				return null;
			}

			return levelDataStr;
		}

		public static string Export (Level level)
		{
			string levelDataStr = null;

			try {
				switch (level.type) {
				case GameType.CharmKing:
					levelDataStr = CharmKingImporterExporter.Export (level);
					break;
				default:
					MonoSingleton<StatusAssistant>.Instance.SetStatus ("ERROR: Unknown Game Type", MessageT.Error);
					break;
				}
			} catch (Exception e) {
				MonoSingleton<StatusAssistant>.Instance.SetStatus ("Exception when exporting " + level.name + "\n\nError: " + e, MessageT.Error);
				return null;
			}

			return levelDataStr;
		}

		public static Level Read (string dataPath)
		{
			Level l = null;

			try {
				var ext = GetExtensionWithoutDot (dataPath);
				var config = MonoSingleton<EditorAssistant>.Instance.GetConfig (GameType.CharmKing);

				var levelDataStr = "";

				// The comparison is made without the dot, so config.fileExtension must be stored
				// without one; any other extension leaves l null, and null is returned with no
				// error shown.
				if (ext == config.fileExtension) {
					l = CharmKingImporterExporter.Import (dataPath);

					// Resetting version to 0 makes ReadInternal run every migration step, from
					// Migrate_0_1 onward, on each import.
					l.version = 0;
					levelDataStr = SerializeLevel (l);
					l = ReadInternal<CharmKingLevel> (levelDataStr, CharmKingLevel.LATEST_VERSION);
					l.path = dataPath;
					l.lastSaveDataStr = SerializeLevel (l);
				}
			} catch (System.Exception e) {
				l = null;
				MonoSingleton<MessageAssistant>.Instance.ShowDialog ("Error when reading file: " + dataPath + "\n\nError: " + e, MessageT.Error);
			}

			return l;
		}

		private static Level ReadInternal<T> (string levelDataStr, int latestVersion) where T : Level
		{
			var dic = JsonConvert.DeserializeObject<Dictionary<object, object>> (levelDataStr);
			// Json.NET reads integers as long, hence the double cast, and a missing key counts as
			// version 0. For example, version 1 with latestVersion 3 invokes the static
			// T.Migrate_1_2 and then T.Migrate_2_3, each taking and returning the dictionary.
			var version = dic.ContainsKey ("version") ? (int)(long)dic ["version"] : 0;

			if (version < latestVersion) {
				for (; version < latestVersion; version++) {
					var m = typeof(T).GetMethod ("Migrate_" + (version) + "_" + (version + 1));

					dic = (Dictionary<object, object>)m.Invoke (null, new object[] { 
						dic
					});
				}

				levelDataStr = JsonConvert.SerializeObject (dic);
			}

			var l = (Level)JsonConvert.DeserializeObject<T> (levelDataStr);
			l.version = latestVersion;
			l.SetNonSerializedReferences ();

			return l;
		}

		public static string SerializeLevel (Level level)
		{
			return JsonConvert.SerializeObject (level, Formatting.Indented);
		}

		/// <summary>
		/// Path.GetExtension gives ".json" for "a/b.json", so this returns "json"; with no
		/// extension it gets an empty string, where LastIndexOf is -1, and returns it unchanged.
		/// </summary>
		public static string GetExtensionWithoutDot (string path)
		{
			var ext = Path.GetExtension (path);
			return ext.Substring (ext.LastIndexOf (".") + 1);
		}
	}
}
