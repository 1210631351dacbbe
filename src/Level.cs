/*
 * Finds, loads and caches level profiles and starts play on them. On a cache miss, GetLevel and
 * GetEventLevel fetch the level's binary through a config store. CacheLevelProfile turns it into
 * text, parses it with LevelLayoutParser and stores it in a dictionary per progression type. The
 * Load methods set LevelProfile.Main, and setting it broadcasts the message that Awake subscribes
 * to, which recomputes PlayingNewMainMapLevel. The static members read the instance assigned in
 * Awake, so that must run first. Crashlytics keys record the last ids requested and cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SyleRex;
using SharedCore;
using System.Linq;
using System.IO;
using Fabric.Crashlytics;
using ICSharpCode.SharpZipLib.Zip;


public class Level : MonoBehaviour
{
	public List<LevelProfile> Levels;
	public List<LevelProfile> SELevels;
	/// <summary>
	/// These flags are set by ShowStartLevelDialog and LoadEditorLevel, and turned off when an
	/// editor level reloads during play.
	/// </summary>
	public static bool showChallengeDialog = true;
	public static bool showTutorial = true;
	private static Level instance;
	/// <summary>
	/// Holds the last profile loaded from the editor, which is what level id 0 returns.
	/// </summary>
	private static LevelProfile _lastTestLevel;
	public static ProgressionType CurrentProgressionType;
	/// <summary>
	/// Stays null until first assigned; the property reads null as false.
	/// </summary>
	private static bool? _lastLevelTappedWasMainPath;

	/// <summary>
	/// Keyed first by progression type, then by level id; the inner dictionaries are created lazily
	/// by LevelsCachedForProgression.
	/// </summary>
	private Dictionary<ProgressionType, Dictionary<int, LevelProfile>> levelsCached =
		new Dictionary<ProgressionType, Dictionary<int, LevelProfile>>();

	/// <summary>
	/// KingsChallenge maps to LimitedTimeEvent, and any unlisted type, OTHER included, falls to
	/// MainMap.
	/// </summary>
	public static ProgressionType ProgressionForEventType(LimitedTimeEventAssistant.EventType type)
	{
		switch (type)
		{
			case LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb:
				return ProgressionType.SkinnableCloudyClimb;
			case LimitedTimeEventAssistant.EventType.CloudyClimb:
				return ProgressionType.CloudyClimb;
			case LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent:
				return ProgressionType.SkinnableLimitedTimeLevelEvent;
			case LimitedTimeEventAssistant.EventType.KingsChallenge:
				return ProgressionType.LimitedTimeEvent;
			case LimitedTimeEventAssistant.EventType.SeasonalGameEvent:
				return ProgressionType.SeasonalEvent;
			case LimitedTimeEventAssistant.EventType.RoyalTournamentEvent:
				return ProgressionType.RoyalTournament;
			default:
				return ProgressionType.MainMap;
		}
	}

	/// <summary>
	/// Reverses ProgressionForEventType for the listed cases; MainMap and anything unlisted give
	/// OTHER.
	/// </summary>
	public static LimitedTimeEventAssistant.EventType EventTypeForProgression(ProgressionType type)
	{
		switch (type)
		{
			case ProgressionType.CloudyClimb:
				return LimitedTimeEventAssistant.EventType.CloudyClimb;
			case ProgressionType.LimitedTimeEvent:
				return LimitedTimeEventAssistant.EventType.KingsChallenge;
			case ProgressionType.SkinnableCloudyClimb:
				return LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb;
			case ProgressionType.SkinnableLimitedTimeLevelEvent:
				return LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent;
			case ProgressionType.SeasonalEvent:
				return LimitedTimeEventAssistant.EventType.SeasonalGameEvent;
			case ProgressionType.RoyalTournament:
				return LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;
			default:
				return LimitedTimeEventAssistant.EventType.OTHER;
		}
	}

	public static LimitedTimeEventAssistant.EventBase ActiveEventForProgression(ProgressionType type)
	{
		return LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(EventTypeForProgression(type));
	}

	public static bool PlayingNewMainMapLevel { get; private set; }
	
	public static bool IsProgressPastLastAvailableLevel()
	{
		// Example: with 100 levels in all and CurrentLevel 101, 101 <= 101 gives true. It is false
		// when there is no ApiManager instance.
		return ApiManager.Instance && (RegionManager.Instance.TotalLevelsCount() + 1 <=
		                               ApiManager.Instance.CurrentLevel);
	}

	private Dictionary<int, LevelProfile> MainLevelsCached
	{
		get { return LevelsCachedForProgression(ProgressionType.MainMap); }
	}

	/// <summary>
	/// Get-or-create, so it never returns null, and the new dictionary is stored so later callers
	/// share it.
	/// </summary>
	private Dictionary<int, LevelProfile> LevelsCachedForProgression(ProgressionType type)
	{
		if (levelsCached.TryGetValue(type, out var dictionary))
		{
			return dictionary;
		}

		dictionary = new Dictionary<int, LevelProfile>();
		levelsCached[type] = dictionary;
		return dictionary;
	}

	private Dictionary<int, LevelProfile> LevelsCachedForProgression(LimitedTimeEventAssistant.EventType type)
	{
		return LevelsCachedForProgression(ProgressionForEventType(type));
	}
	
	public static bool HasInstance
	{
		get { return instance != null; }
	}

	public static bool ProgressionIsMainPath()
	{
		return CurrentProgressionType == ProgressionType.MainMap;
	}

	public static bool LastLevelTappedWasMainPath
	{
		get { return _lastLevelTappedWasMainPath.HasValue && _lastLevelTappedWasMainPath.Value; }
		set { _lastLevelTappedWasMainPath = value; }
	}

	void Awake ()
	{
		instance = this;
		// Fires whenever LevelProfile.Main is set to a non-null profile.
		Messenger.AddListener("MainLevelProfileSetMessage", SetPlayingNewMainMapLevel);
	}

	public static bool HasIGBTutorial()
	{
		if (LevelProfile.Main == null)
		{
			return false;
		}
		return Game3Utility.IsLevelHasIGB(LevelProfile.Main.level) || TM.Instance.IsIGBForLevelLoaded(LevelProfile.Main.level);
	}
	
	public static bool HasPGBTutorial()
	{
		if (LevelProfile.Main == null)
		{
			return false;
		}
		return Game3Utility.IsLevelHasPGB(LevelProfile.Main.level) || TM.Instance.IsPGBForLevelLoaded(LevelProfile.Main.level);
	}

	private void SetPlayingNewMainMapLevel()
	{
		// Example: on the main map with CurrentLevel 57, loading level 57 gives true and loading
		// 40 gives false.
		PlayingNewMainMapLevel = ProgressionIsMainPath() && (LevelProfile.Main.level == ApiManager.Instance.CurrentLevel);
	}

	private static void CrashlyticsSetKeyValue(string key, string value)
	{
		Crashlytics.SetKeyValue(key, value);
	}

	public static LevelProfile GetLevel(int levelId)
	{
		// Written before the lookup, so a crash report shows the id last asked for.
		CrashlyticsSetKeyValue("last_level_getlevel_id", levelId.ToString());
		// Id 0 is the editor test level; the result is null if none was loaded.
		if (levelId == 0)
		{
			return _lastTestLevel;
		}
		if (!instance.MainLevelsCached.ContainsKey(levelId))
		{
			var regionId = RegionManager.Instance.GetRegionIdForLevel(levelId);
			var path = GetMainLevelPath(regionId, levelId);
			// The callback stores the parsed profile; the version stays -1 when no binary info is
			// found.
			SyleRex.TG.TGConfig.GetBinary(path, (bytes) =>
			{
				int version = -1;
				if (SyleRex.TG.TGConfig.TryGetBinaryInfo(path, out var v))
				{
					version = (int) v.Version;
				}

				CacheLevelProfile(levelId, bytes, ProgressionType.MainMap, version);
			});
		}

		// The indexer needs the callback to have cached the entry by now; a failed fetch leaves
		// none and the lookup throws KeyNotFoundException. Each call also rewrites the profile's
		// level field with the requested id.
		instance.MainLevelsCached[levelId].level = levelId;
		return instance.MainLevelsCached[levelId];
	}

	public static void ClearLevelCache()
	{
		if (instance)
		{
			// Clears only the main map cache; event caches are left as they are.
			instance.MainLevelsCached.Clear();
		}
	}

	public static LevelProfile GetEventLevel(int levelId, LimitedTimeEventAssistant.EventType eventType)
	{
		CrashlyticsSetKeyValue("last_level_geteventlevel_type", eventType.ToString());
		CrashlyticsSetKeyValue("last_level_geteventlevel_id", levelId.ToString());

		if (levelId == 0)
		{
			return _lastTestLevel;
		}

		var cache = instance.LevelsCachedForProgression(eventType);
		if (!cache.ContainsKey(levelId))
		{
			var eventObject = LimitedTimeEventAssistant.Instance.GetEvent(eventType);
			if (eventObject != null && eventObject.Levels != null && eventObject.Levels.ContainsKey(levelId))
			{
				EventLevelData levelData = eventObject.Levels[levelId];
				// A tournament level reuses a main map level whose id is in Key (int.Parse throws
				// on non-numeric text). The object returned is the one also held in the main map
				// cache, so both caches share it, and each Get call rewrites its level field.
				if (eventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent)
				{
					var lp = GetLevel(int.Parse(levelData.Key));
					Debug.Log("Load tournament level from map level #" + levelData.Key);
					lp.level = levelId;
					CacheLevelProfile(levelId, lp, ProgressionType.RoyalTournament);
				}
				else
				{
					// Other events fetch the binary from the event's own config under Key.
					levelData.Config.GetBinary(levelData.Key, (bytes) =>
					{
						int version = -1;
						if (levelData.Config.TryGetBinaryInfo(levelData.Key, out var v))
						{
							version = (int) v.Version;
						}

						CacheLevelProfile(levelId, bytes, eventType, version);
					});
				}
			}
			else
			{
				// Nothing is cached here, so the indexer below throws KeyNotFoundException.
				Debug.LogError("Missing game event for level " + levelId);
			}
		}
		cache[levelId].level = levelId;
		return cache[levelId];
	}

	public static string GetMainLevelPath(int regionId, int levelId)
	{
		// Example: region 3, level 42 gives "levels.core_path.region_3.level_42".
		return "levels.core_path.region_" + regionId + ".level_" + levelId;
	}

	private static void CacheLevelProfile(int levelId, byte[] bytes, LimitedTimeEventAssistant.EventType type, int version = (-1))
	{
		CacheLevelProfile(levelId, bytes, ProgressionForEventType(type), version);
	}

	private static void CacheLevelProfile (int levelId, byte[] bytes, ProgressionType type, int version = -1) {
		try
		{
			if (bytes != null && bytes.Length > 0)
			{
				string levelFile = string.Empty;
				// Negative ids carry plain UTF-8 text; all others are a zip archive holding a
				// plist.
				if (levelId < 0) {
					levelFile = System.Text.Encoding.UTF8.GetString(bytes);
				} else {
					levelFile = ExtractLevelFromPlist(bytes);
				}

				// Null or empty text means the archive held no matching entry.
				if (!string.IsNullOrEmpty(levelFile))
				{
					LevelProfile profile = LevelLayoutParser.ImportFromSource(levelFile, levelId);
					profile.Version = version;

					CacheLevelProfile(levelId, profile, type);
				}
				else
				{
					Debug.LogError("Level unzip failed for level " + levelId);
				}
			}
			else
			{
				Debug.LogError("Level retrieval failed for level " + levelId);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Exception(" + e + ") thrown during caching for level " + levelId);
			// The exception is rethrown after logging, so it reaches whoever ran the fetch
			// callback.
			throw;
		}
	}

	private static void CacheLevelProfile(int levelId, LevelProfile levelProfile, ProgressionType type)
	{
		if (levelProfile != null)
		{
			var cache = instance.LevelsCachedForProgression(type);
			// Replaces any profile already cached under this id.
			cache[levelId] = levelProfile;

			try
			{
				// Example: cached ids 12, 13 and 40 are written as "12,13,40". A failure here is
				// only logged, so the profile stays cached.
				var levelIdStringList = cache.Keys
					.Select(id => id.ToString())
					.ToList();

				var idsCsv = levelIdStringList.ToCsvString(",");
				CrashlyticsSetKeyValue("last_level_cachelevelprofile_type", type.ToString());
				CrashlyticsSetKeyValue("last_level_cachelevelprofile_ids", idsCsv);
			}
			catch (Exception e)
			{
				Log.Error("Failed to set crashlytics keys for last_level_cachelevelprofile: " + e);
			}
		}
		else
		{
			Debug.LogError("Level plist parsing failed for level " + levelId);
		}
	}

	/// <summary>
	/// Returns the text of the first entry whose name contains ".plist" anywhere, or null when none
	/// does.
	/// </summary>
	private static string ExtractLevelFromPlist (byte[] zipData) {
		using(MemoryStream ms = new MemoryStream()) {
			// write current zip data to memory stream and then stream reading from memory stream
			ms.Write(zipData, 0, zipData.Length);
			ms.Flush();
			ms.Seek(0, SeekOrigin.Begin);
			ZipFile zipFile = new ZipFile(ms);
			foreach (ZipEntry entry in zipFile) {
				// just found file with .plist extension and read it using StreamReader
				if (entry.Name.Contains(".plist")) {
					using(Stream s = zipFile.GetInputStream(entry)) {
						// Decoded with the platform default encoding rather than UTF-8.
						using (StreamReader sr = new StreamReader(s, System.Text.Encoding.Default)) {
							return sr.ReadToEnd();
						}
					}
				}
			}
		}
		return null;
	}

	public static LevelProfile GetLevelForPlay(int levelId)
	{
		LevelProfile level = GetLevel(levelId);
		return level;
	}

	public static LevelProfile GetEventLevelForPlay(int levelId, LimitedTimeEventAssistant.EventType eventType)
	{
		LevelProfile level = GetEventLevel(levelId, eventType);
		return level;
	}

	public static void LoadEventLevel(int levelId, LimitedTimeEventAssistant.EventType eventType)
	{
		LevelProfile.Main = GetEventLevelForPlay(levelId, eventType);
		LevelProfile.Main.LevelEventType = eventType;
	}

	/// <summary>
	/// With keepLtlMapOpened the start dialog opens as a popup, so the event map stays up behind it.
	/// </summary>
	public static void LoadAndStartEventLevel(int levelId, LimitedTimeEventAssistant.EventType eventType, bool retry = false, bool keepLtlMapOpened = false)
	{
		Log.Message("LoadAndStartEventLevel =" + levelId + "    eventType=" + eventType);
		LoadEventLevel(levelId, eventType);
		// Royal tournaments use their own dialog; null falls back to StartLevelDialog.
		string dialogName = eventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent ? "RoyalTournamentStartLevel" : null;
		ShowStartLevelDialog(retry, dialogName, keepLtlMapOpened);
	}

	public static void LoadMainMapLevel(int levelId)
	{
		LevelProfile.Main = GetLevelForPlay(levelId);
		LevelProfile.Main.LevelEventType = LimitedTimeEventAssistant.EventType.OTHER;
	}

	public static void LoadAndStartMainMapLevel (int levelId, bool retry = false, bool isEvent = false)
	{
		// Ignored while any UI animation is running.
		if (UIAssistant.animationCount > 0)
		{
			return;
		}
		LoadMainMapLevel(levelId);
		ShowStartLevelDialog(retry);
	}

	private static void ShowStartLevelDialog(bool retry = false, string dialogName = null, bool asPopup = false)
	{
		showChallengeDialog = true;
		// A retry skips the tutorial.
		showTutorial = !retry;
		if (string.IsNullOrEmpty(dialogName))
		{
			dialogName = "StartLevelDialog";
		}
		UIAssistant.main.ShowDialog(dialogName, false, asPopup);
	}


	public static void LoadEditorLevel(LevelProfile profile)
	{
		if (UIAssistant.animationCount > 0)
		{
			return;
		}
		// Also kept for later requests of level id 0.
		_lastTestLevel = profile;
		LevelProfile.Main = profile;
		LevelProfile.Main.LoadedFromEditor = true;
		// During play the level reloads in place without dialogs; otherwise the start dialog
		// opens.
		if (SessionAssistant.main.isPlaying)
		{
			showChallengeDialog = false;
			showTutorial = false;
			GameCamera.main.HideField();
			SessionAssistant.main.ReloadEditorLevel();
		}
		else
		{
			showChallengeDialog = true;
			showTutorial = true;
			UIAssistant.main.ShowDialog("StartLevelDialog");
		}
	}
}
