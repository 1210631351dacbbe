/*
 * Exposes one game event to callers. TGBaseGameEvent reads the event's settings from its event
 * data and resolves every config lookup under the event's content, by putting "content." in front
 * of the caller's path. Typed Get and TryGet calls go to the event. Binary calls first resolve a
 * location, then hand it to the file storage controller; string and JSON variants are built on the
 * byte results. Flows and packages come from shared static getters, and items come from the
 * inventory by id. TGGameEvent adds finishing, and TGPastDueGameEvent adds removal.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Leaderboards;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG
{
	[PublicAPI]
	public class TGBaseGameEvent
	{
		public readonly List<TGMutation> ActiveMutations;
		protected readonly GameEventData gameEventData;
		protected readonly GameEventsController controller;
		protected readonly FileStorageController fileStorageController;
		/// <summary>
		/// Shared by every instance. GetFlow and TryGetFlow read this static field, so it must hold
		/// a getter before either runs.
		/// </summary>
		[UsedImplicitly]
		static FlowConfigGetterController flowConfigGetter;
		/// <summary>
		/// Shared by every instance. GetPackage and TryGetPackage need it to hold a getter before
		/// they run.
		/// </summary>
		[UsedImplicitly]
		static PackageConfigGetterController packageConfigGetter;
		/// <summary>
		/// Created on the first Leaderboard call and then kept for the life of this object.
		/// </summary>
		TGEventLeaderboardBase eventDrivenLeaderboard;
		/// <summary>
		/// Joined in front of caller paths. For example, "reward.coins" is looked up as
		/// "content.reward.coins".
		/// </summary>
		const string CONTENT = "content.";

		public TGBaseGameEvent(GameEventData data, GameEventsController controller, FileStorageController fileStorageController)
		{
			this.fileStorageController = fileStorageController;
			gameEventData = data;
			this.controller = controller;

			ActiveMutations = new List<TGMutation>();
			foreach (var activeMutation in gameEventData.GameEvent.ActiveMutations)
			{
				// Only mutations with at least one segment are listed, so every TGMutation here
				// has a non-empty segment list to take its name from.
				if (activeMutation.Value.Segments.Count > 0)
				  ActiveMutations.Add(new TGMutation(activeMutation.Value));
			}
		}

		/// <summary>
		/// Returns cached leaderboard if Team Game background thread already completed init.
		/// </summary>
		/// <returns>Leaderboard handler</returns>
		public T Leaderboard<T>(string customLeaderboardId = null) where T : TGEventLeaderboardBase
		{
			// The first call fixes both the type and the id. Later calls return that same instance
			// whatever T or customLeaderboardId they pass, and a different T makes the cast throw
			// InvalidCastException.
			if (eventDrivenLeaderboard == null)
			{
				if (customLeaderboardId != null)
					eventDrivenLeaderboard = (TGEventLeaderboardBase)Activator.CreateInstance(typeof(T), gameEventData, customLeaderboardId);
				else
					eventDrivenLeaderboard = (TGEventLeaderboardBase)Activator.CreateInstance(typeof(T), gameEventData, LeaderboardId);
			}
			return (T)eventDrivenLeaderboard;
		}

		/// <summary>
		/// Get the root config node of this event as strongly typed object
		/// </summary>
		public T ToObject<T>(JsonSerializer settings = null)
		{
			// An empty path becomes the lookup "content.", so the result is built from the content
			// root.
			return GetNode(string.Empty).ToObject<T>(settings);
		}

		public string LeaderboardId
		{
			get { return gameEventData.GameEvent.LeaderboardId; }
		}

		[PublicAPI]
		public ParticipationEnum Participation
		{
			get { return gameEventData.Participation; }
		}

		[PublicAPI]
		public bool IsFinished
		{
			get { return gameEventData.Finished; }
		}

		[PublicAPI]
		public DateTime ParticipationStartTime
		{
			get { return gameEventData.ParticipationStartTime; }
		}

		public bool UseDeviceTime
		{
			get { return gameEventData.GameEvent.UseDeviceTime; }
		}

		public int CreatorId
		{
			get { return gameEventData.GameEvent.CreatorId; }
		}

		public int Duration
		{
			get { return gameEventData.GameEvent.Duration; }
		}

		public bool UseDuration
		{
			get { return gameEventData.GameEvent.UseDuration; }
		}

		public DateTime StartDate
		{
			get { return gameEventData.GameEvent.StartDate; }
		}

		public DateTime EndDate
		{
			get { return gameEventData.GameEvent.EndDate; }
		}

		public bool Exclusive
		{
			get { return gameEventData.GameEvent.Exclusive; }
		}

		public float Exposure
		{
			get { return gameEventData.GameEvent.Exposure; }
		}

		public int Id
		{
			get { return gameEventData.GameEventId; }
		}

		public string MinVersion
		{
			get { return gameEventData.GameEvent.MinVersion; }
		}

		public string Name
		{
			get { return gameEventData.GameEvent.Name; }
		}

		public DateTime GetDateTime(string path, bool ignoreTimezone = false)
		{
			return gameEventData.GameEvent.GetDateTime(CONTENT + path, ignoreTimezone);
		}

		public bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false)
		{
			return gameEventData.GameEvent.TryGetDateTime(CONTENT + path, out result, defval, ignoreTimezone);
		}

		public TGConfigNode GetNode(string path)
		{
			// The TGConfigNode keeps the caller's unprefixed path, while the lookup itself uses
			// the prefixed path.
			return new TGConfigNode(path, gameEventData.GameEvent.GetNode(CONTENT + path), fileStorageController);
		}

		public bool TryGetNode(string path, out TGConfigNode result, TGConfigNode defValue = null)
		{
			ConfigNode result_ = null;
			bool success = gameEventData.GameEvent.TryGetNode(CONTENT + path, out result_);
			if (!success)
			{
				// On a miss the result is null, and false is returned.
				result = null;
				return false;
			}
			result = new TGConfigNode(path, result_, fileStorageController);
			return true;
		}

		public double GetDouble(string path)
		{
			return gameEventData.GameEvent.GetDouble(CONTENT + path);
		}

		public bool TryGetDouble(string path, out double result, double defval = 0)
		{
			return gameEventData.GameEvent.TryGetDouble(CONTENT + path, out result, defval);
		}

		public int GetInt(string path)
		{
			return gameEventData.GameEvent.GetInt(CONTENT + path);
		}

		public bool TryGetInt(string path, out int result, int defval = 0)
		{
			return gameEventData.GameEvent.TryGetInt(CONTENT + path, out result, defval);
		}

		public string GetString(string path)
		{
			return gameEventData.GameEvent.GetString(CONTENT + path);
		}

		public Guid GetPackageId(string path)
		{
			return gameEventData.GameEvent.GetPackageId(CONTENT + path);
		}

		public Guid GetItemId(string path)
		{
			return gameEventData.GameEvent.GetItemId(CONTENT + path);
		}

		public long GetFlowId(string path)
		{
			return gameEventData.GameEvent.GetFlowId(CONTENT + path);
		}

		public bool TryGetFlowId(string path, out long result, long defaultValue = 0L)
		{
			return gameEventData.GameEvent.TryGetFlowId(CONTENT + path, out result, defaultValue);
		}

		public bool TryGetString(string path, out string result, string defval = "")
		{
			return gameEventData.GameEvent.TryGetString(CONTENT + path, out result, defval);
		}

		public bool TryGetPackageId(string path, out Guid result, Guid defval = new Guid())
		{
			return gameEventData.GameEvent.TryGetPackageId(CONTENT + path, out result, defval);
		}

		public bool TryGetItemId(string path, out Guid result, Guid defval = new Guid())
		{
			return gameEventData.GameEvent.TryGetItemId(CONTENT + path, out result, defval);
		}

		public bool GetBool(string path)
		{
			return gameEventData.GameEvent.GetBool(CONTENT + path);
		}

		public bool TryGetBool(string path, out bool result, bool defval = false)
		{
			return gameEventData.GameEvent.TryGetBool(CONTENT + path, out result, defval);
		}

		public TGConfigVariable GetVariable(string path)
		{
			// ToApiVariable receives the unprefixed path. The variable's Name is therefore the
			// last segment of the caller's path.
			return gameEventData.GameEvent.GetVariable(CONTENT + path).ToApiVariable(path, fileStorageController);
		}

		public bool TryGetVariable(string path, out TGConfigVariable result)
		{
			ConfigVariable result_ = null;
			bool success = gameEventData.GameEvent.TryGetVariable(CONTENT + path, out result_);
			if (!success)
			{
				result = null;
				return false;
			}
			result = result_.ToApiVariable(path, fileStorageController);
			return true;
		}

		public TGBinaryInfo GetBinaryInfo(string path)
		{
			return new TGBinaryInfo(gameEventData.GameEvent.GetBinaryInfo(CONTENT + path));
		}

		[PublicAPI]
		public void StartDownloadBinary(string path, Action<byte[]> callback = null)
		{
			var config = gameEventData.GameEvent.GetBinaryInfo(CONTENT + path);
			// If there is no binary info, nothing starts and the callback is never called.
			if (config != null)
				fileStorageController.StartDownloading(config.Location, SafeCallback.Wrap(callback));
		}

		public void DeleteBinary(string path)
		{
			var config = gameEventData.GameEvent.GetBinaryInfo(CONTENT + path);
			if (config != null)
				fileStorageController.DeleteFile(config.Location);
		}

		public TGBinaryStatus GetBinaryAvailability(string path)
		{
			var config = gameEventData.GameEvent.GetBinaryInfo(CONTENT + path);
			// Returns null, not a status object, when the path has no binary info.
			return config != null ? fileStorageController.GetFileAvailability(config.Location) : null;
		}

		public void GetBinary(string path, Action<byte[]> callback)
		{
			var config = gameEventData.GameEvent.GetBinaryInfo(CONTENT + path);
			if (config == null)
			{
				// A missing entry still answers the callback, with null, right away.
				SafeCallback.Call(callback, null);
				return;
			}

			fileStorageController.GetFile(config.Location, SafeCallback.Wrap(callback));
		}

		public void GetAssetBundle(string path, Action<AssetBundle> callback)
		{
			var config = gameEventData.GameEvent.GetBinaryInfo(CONTENT + path);
			if (config == null)
			{
				SafeCallback.Call(callback, null);
				return;
			}

			

			// The asset bundle is loaded from the configured location, and the wrapped callback
			// receives it.
			fileStorageController.GetAssetBundle(config.Location, SafeCallback.Wrap(callback));
		}

		public bool TryGetBinaryInfo(string path, out TGBinaryInfo result)
		{
			bool found = gameEventData.GameEvent.TryGetBinaryInfo(CONTENT + path, out BinaryInfo info);
			// On a miss, result is the type's default value, and false is returned.
			result = found ? new TGBinaryInfo(info) : default(TGBinaryInfo);
			return found;
		}

		public bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null)
		{
			BinaryInfo result = null;
			bool success = gameEventData.GameEvent.TryGetBinaryInfo(CONTENT + path, out result);
			if (!success)
			{
				// On a miss, the default is delivered at once by calling the callback directly,
				// not through SafeCallback, and false is returned. On a hit, true is returned
				// before the file arrives.
				callback(defval);
				return false;
			}

			fileStorageController.GetFile(result.Location, SafeCallback.Wrap(callback));
			return true;
		}

		public bool TryGetAssetBundle(string path, Action<AssetBundle> callback, AssetBundle defval = null)
		{
			BinaryInfo result = null;
			bool success = gameEventData.GameEvent.TryGetBinaryInfo(CONTENT + path, out result);
			if (!success)
			{
				// Mirrors TryGetBinary: a miss hands defval to the callback at once and returns
				// false.
				callback(defval);
				return false;
			}

			fileStorageController.GetAssetBundle(result.Location, SafeCallback.Wrap(callback));

			return true;
		}

		public void GetBinaryAsString(string path, Action<string> callback)
		{
			GetBinary(path, (bytes) =>
				{
					// Decodes the bytes as UTF-8. Null bytes are passed on as a null string.
					var strValue = bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : null;
					if (callback != null)
						callback(strValue);
				});
		}

		public bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "")
		{
			return TryGetBinary(path, (bytes) =>
				{
					// A null byte array becomes the string default. For example, a missing entry
					// makes TryGetBinary pass null (its own defval), and this lambda turns that
					// into defval, which is "" unless the caller gives another value.
					if (bytes == null)
						callback(defval);
					else
					{
						var strValue = System.Text.Encoding.UTF8.GetString(bytes);
						callback(strValue);
					}
				});
		}

		public void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings settings = null) where T : class
		{
			GetBinaryAsString(path, (s) =>
				{
                    // A null string gives a null object without calling the deserializer.
                    var deserialized = s != null ? JsonConvert.DeserializeObject<T>(s, settings) : null;
					callback(deserialized);
				});
		}

		public bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings settings = null) where T : class
		{
			return TryGetBinaryAsString(path, (s) =>
				{
					// Null or empty text gives the object default. For example, a missing entry
					// flows through as "" from TryGetBinaryAsString and ends here as defval.
					if (string.IsNullOrEmpty(s))
						callback(defval);
					else
					{
                        var deserialized = JsonConvert.DeserializeObject<T>(s, settings);
						callback(deserialized);
					}
				});
		}

		public TGFlow GetFlow(string path)
		{
			return flowConfigGetter.GetEntity(CONTENT + path, gameEventData.GameEvent);
		}

		public bool TryGetFlow(string path, out TGFlow flow)
		{
			return flowConfigGetter.TryGetEntity(CONTENT + path, gameEventData.GameEvent, out flow);
		}

		public TGInventoryItem GetItem(string path)
		{
		    // Two steps: read the item id from config, then look the item up in the inventory.
		    var itemId = GetItemId(path);
		    return TGInventoryItem.GetItemById(itemId);
		}

		public bool TryGetItem(string path, out TGInventoryItem item) {
			// Returns false both when the id is missing and when the inventory has no such item;
			// item stays null unless the lookup sets it.
			item = null;
			Guid itemId;
			if (TryGetItemId(path, out itemId))
				return TGInventoryItem.TryGetItemById(itemId, out item);
			return false;
		}

		public TGPackage GetPackage(string path)
		{
			return packageConfigGetter.GetEntity(CONTENT + path, gameEventData.GameEvent);
		}
		
		public bool TryGetPackage(string path, out TGPackage package)
		{
			return packageConfigGetter.TryGetEntity(CONTENT + path, gameEventData.GameEvent, out package);
		}
	}

	[PublicAPI]
	public class TGGameEvent : TGBaseGameEvent
	{
		public TGGameEvent(GameEventData data, GameEventsController controller, FileStorageController fileStorageController) : base(data, controller, fileStorageController) { }

		public void Finish()
		{
			controller.FinishGameEvent(gameEventData.GameEventId);
		}

		/// <summary>
		/// Finishes the event first, then removes its past-due record, using the same event id.
		/// </summary>
		public void FinishAndRemove()
		{
			controller.FinishGameEvent(gameEventData.GameEventId);
			controller.RemovePastDueGameEvent(gameEventData.GameEventId);
		}
	}

	[PublicAPI]
	public class TGPastDueGameEvent : TGBaseGameEvent
    {
		public TGPastDueGameEvent(GameEventData data, GameEventsController controller, FileStorageController fileStorageController) : base(data, controller, fileStorageController) { }

		public void Remove()
		{
			// Removes only the past-due record for this event id.
			controller.RemovePastDueGameEvent(gameEventData.GameEventId);
		}
	}
}
