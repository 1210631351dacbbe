/*
 * Keeps the player profile in step between memory, a local state file and a server vault, with
 * LastSaved as the last snapshot the server accepted. On construction it loads the state,
 * migrating the older two-file layout once, rebuilds the profile from the stored JSON and
 * subscribes to the per-frame update. LocalSave and LocalAndRemoteSave only record a request. The
 * next frame writes the local state and, for a server save, diffs the profile against LastSaved,
 * splits the diff into size-limited batches and sends them in order. While a server save is
 * running, InternalSave queues the newest profile instead of starting a second one.
 */
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Extensions;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DictionaryJO = System.Collections.Generic.Dictionary<string, Newtonsoft.Json.Linq.JObject>;
using VaultId = SyleRex.TG.Core.Model.Responses.Vault.VaultId;

namespace SyleRex.TG.Mediator {
    public class SaveController : ControllerWithSave<SaveControllerState> {
        /// <summary>
        /// None means no request is pending, Local writes only the state file, and LocalAndServer
        /// also sends the diff to the vault.
        /// </summary>
        private enum SaveType { None, Local, LocalAndServer }

        /// <summary>
        /// Byte size counted for an update that carries no data. SplitUpdate starts each batch's
        /// running total from it and then adds the per-item sizes to estimate the batch size.
        /// </summary>
        private const int EMPTY_UPDATE_SIZE = 153;
        /// <summary>
        /// Byte limit (50 × 1024) for one serialized update. A larger diff is split into several
        /// batches.
        /// </summary>
        private const int MAX_BATCH_SIZE_BYTES = 51200;

        private readonly StatefulVaultClient client;

        /// <summary>
        /// Set by Parse whenever a server profile is loaded or merged. While it is true, the next
        /// update re-puts "$public" and deletes "public". It is cleared only after a server save
        /// succeeds.
        /// </summary>
        private bool forceUpdatePublic;
        /// <summary>
        /// Set when a server save is requested while one is already running. CreateAndSendUpdate
        /// then sends profileForSaving after the current save succeeds.
        /// </summary>
        private bool saveAgain;
        private JObject profileForSaving;
        /// <summary>
        /// Read and reset by OnUpdate. If several requests come in one frame, only the last one is
        /// kept, so LocalSave after LocalAndRemoteSave downgrades the request to a local save.
        /// </summary>
        private SaveType needProcessSaveOnNextFrame = SaveType.None;
        private readonly IPlayerProfile playerProfile;
        /// <summary>
        /// Raised after onFail when a batch fails with InvalidVaultVersionException.
        /// </summary>
        public event Action SaveFailedWithVersionsDivergedError;
        /// <summary>
        /// True from the first batch of CreateAndSendUpdate until its success or failure callback
        /// runs.
        /// </summary>
        public bool SavingInProcess { get; private set; }
        public SaveController(IPlayerProfile playerProfile, StatefulVaultClient client) : base(TGFilesPaths.User.SaveControllerState, true, false) {
            this.client = client;
            this.playerProfile = playerProfile;
            LoadLocalData();
        }
        #region PublicAPI

        /// <summary>
        /// A state whose Version is below this value is migrated once from the old files and then
        /// stamped with this value.
        /// </summary>
        private const int LAST_STATE_VERSION = 1;
        /// <summary>
        /// Order matters. First migrate, then make sure Local and LocalIgnore exist, then rebuild
        /// the profile from Local with LocalIgnore laid over it, then make sure LastSaved exists.
        /// The state file is written at most once, and only when one of these steps changed it.
        /// </summary>
        private void LoadLocalData() {
            Load(new SaveControllerState(), true, true);
            bool needToResave = false;
            if (State.Version < LAST_STATE_VERSION) {
                MigrateFromOld();
                State.Version = LAST_STATE_VERSION;
                needToResave = true;
            }
            if (playerProfile != null) {
                // Both parts are regenerated together from a new profile because GetJson produces
                // them as a pair.
                if (State.Local == null || State.LocalIgnore == null) {
                    MeasureController.MeasureStart("playerProfile.New().GetJson(out State.LocalIgnore)");
                    State.Local = playerProfile.New().GetJson(out State.LocalIgnore);
                    MeasureController.MeasureEnd("playerProfile.New().GetJson(out State.LocalIgnore)");
                    needToResave = true;
                }
                MeasureController.MeasureStart("State.Local.DeepClone()");
                // The clone is taken so that imposing the ignored part leaves State.Local
                // untouched. SaveLocal later compares the current profile against State.Local as
                // it is stored.
                var localProfile = State.Local.DeepClone() as JObject;
                MeasureController.MeasureEnd("State.Local.DeepClone()");
                MeasureController.MeasureStart("localProfile.DeepImpose(State.LocalIgnore)");
                localProfile.DeepImpose(State.LocalIgnore);
                MeasureController.MeasureEnd("localProfile.DeepImpose(State.LocalIgnore)");

                MeasureController.MeasureStart("PlayerProfileExtentions.ConvertToDefaultJobject(localProfile)");
                localProfile = PlayerProfileExtentions.ConvertToDefaultJobject(localProfile);
                MeasureController.MeasureEnd("PlayerProfileExtentions.ConvertToDefaultJobject(localProfile)");

                MeasureController.MeasureStart("playerProfile.Load(localProfile)");
                playerProfile.LoadFromJObject(localProfile);
                MeasureController.MeasureEnd("playerProfile.Load(localProfile)");
                if (State.LastSaved == null) {
                    MeasureController.MeasureStart("playerProfile.GetDefaultJson()");
                    // Using the default JSON as LastSaved means the first server save sends only
                    // the top-level keys whose values differ from the defaults.
                    State.LastSaved = playerProfile.GetDefaultJson();
                    MeasureController.MeasureEnd("playerProfile.GetDefaultJson()");
                    needToResave = true;
                }
            } else if (State.LastSaved == null) {
                State.LastSaved = new JObject();
                needToResave = true;
            }
            if (needToResave) {
                SafeAsyncSave();
            }
            // From here on, every application update checks for a pending save request.
            MonoBehaviourCallbacks.ApplicationUpdate += OnUpdate;
        }

        /// <summary>
        /// InternalSave reads needProcessSaveOnNextFrame to decide whether to upload. The field is
        /// reset only afterwards, so resetting it first would turn every request into a local-only
        /// save.
        /// </summary>
        private void OnUpdate(float obj) {
            if (needProcessSaveOnNextFrame != SaveType.None) {
                InternalSave();

                needProcessSaveOnNextFrame = SaveType.None;
            }
        }

        /// <summary>
        /// Copies the old profile file and the old last-saved file into the state, then deletes
        /// both files. If the old save fails to parse, the exception is swallowed and LastSaved
        /// stays as it was.
        /// </summary>
        private void MigrateFromOld() {
            var oldPath = StringUtils.CombinePath(TGFilesPaths.PersistentDataPath, "profileV002.tg");
            var manager = new PersistenceManager(oldPath, settings.AppIdString, true);
            manager.Load<IPlayerProfile>(playerProfile.New(), out IPlayerProfile localProfile, false, true);
            playerProfile.LoadFromLocalProfile(localProfile);
            if (playerProfile != null) {
                State.Local = playerProfile.GetJson(out State.LocalIgnore);
            }

            var oldSavePath = StringUtils.CombinePath(TGFilesPaths.PersistentDataPath, "savedprofile.tg");
            var oldSaveManager = new PersistenceManager(oldSavePath, settings.AppIdString, true);
            oldSaveManager.Load<string>(string.Empty, out string oldSave, false, true);
            if (oldSave != string.Empty) {
                try {
                    State.LastSaved = JObject.Parse(oldSave);
                } catch (Exception) {

                }
            }

            File.Delete(oldPath);
            File.Delete(oldSavePath);
        }

        /// <summary>
        /// Laying data over the default JSON means keys missing from data keep their default
        /// values. The snapshot then has the same shape as the one LoadLocalData builds.
        /// </summary>
        public void SetLastSavedData(JObject data) {
            SetLastSavedDataInternal(playerProfile.GetDefaultJson().Impose(data));
        }

        private void SetLastSavedDataInternal(JObject data) {
            State.LastSaved = data;
            SafeAsyncSave();
        }

        /// <summary>
        /// True when the profile holds changes that are not in LastSaved, meaning there is
        /// something to upload to a vault that does not exist yet.
        /// </summary>
        public bool OnVaultOnServerNotExists() {
            return !IsLastSavedAndCurrentAreEquals(out _);
        }

        /// <summary>
        /// A three-way reconcile of current, LastSaved and server. If current equals LastSaved,
        /// only the server moved, so the server copy is loaded and written locally. If only current
        /// moved, the caller is told to upload. If both moved, the server copy is merged into the
        /// profile and becomes LastSaved, so the next upload diffs the merged result against what
        /// the server holds.
        /// </summary>
        public void OnVaultFromServerLoaded(JObject actualServer, out bool localSaveEdited, out bool needToSaveToServer) {
            localSaveEdited = false;
            needToSaveToServer = false;
            // Parses the raw server JSON before defaults are imposed. The call also refreshes
            // forceUpdatePublic.
            var serverProfile = playerProfile.Parse<IPlayerProfile>(actualServer, out forceUpdatePublic);
            actualServer = playerProfile.GetDefaultJson().Impose(actualServer);

            if (IsLastSavedAndCurrentAreEquals(out JObject _)) {
                if (!JToken.DeepEquals(State.LastSaved, actualServer)) {
                    FlowDebug.Log(nameof(SaveController) + ": Save from server loaded. Last saved == Current profile, LastSaved != actualServer. Load actual server to current.");
                    SetLastSavedDataInternal(actualServer);
                    playerProfile.LoadFromServerProfile(serverProfile);
                    // Writes the reloaded profile to the state file right away instead of waiting
                    // for the next frame.
                    CheckAndSaveLocal();
                    localSaveEdited = true;
                }
            } else {
                if (JToken.DeepEquals(State.LastSaved, actualServer)) {
                    FlowDebug.Log(nameof(SaveController) + ": Save from server loaded. Last saved != Current profile, LastSaved == actualServer. Save to server.");
                    needToSaveToServer = true;
                } else {
                    FlowDebug.Log(nameof(SaveController) + ": Save from server loaded. Last saved != Current profile, LastSaved != actualServer. Process merge.");
                    // LastSaved is replaced before the merge, so the upload that follows carries
                    // only the merged result's differences from the server copy.
                    SetLastSavedDataInternal(actualServer);
                    MeasureController.MeasureStart("PlayerProfile.Merge()");
                    try {
                        // A merge exception is logged and swallowed, and an upload is still
                        // requested.
                        if (playerProfile.Merge(serverProfile)) {
                            localSaveEdited = true;
                        }
                    } catch (Exception e) {
                        FlowDebug.LogError(nameof(SaveController) + ":: Merge fail: " + e.Message);
                    }
                    MeasureController.MeasureEnd("PlayerProfile.Merge()");
                    needToSaveToServer = true;
                }
            }
        }

        /// <summary>
        /// Only records the request. The actual work happens in OnUpdate on the next application
        /// update.
        /// </summary>
        public void LocalAndRemoteSave() => needProcessSaveOnNextFrame = SaveType.LocalAndServer;

        public void LocalSave() => needProcessSaveOnNextFrame = SaveType.Local;

        /// <summary>
        /// Always writes the local state first. Upload is skipped unless the pending request is
        /// LocalAndServer.
        /// </summary>
        private void InternalSave() {
            var savedProfile = CheckAndSaveLocal();

            if (needProcessSaveOnNextFrame != SaveType.LocalAndServer) {
                return;
            }

            // Only the newest profile is kept, so earlier queued requests are overwritten.
            if (SavingInProcess) {
                profileForSaving = savedProfile;
                saveAgain = true;
                return;
            }

            CreateAndSendUpdate(savedProfile);
        }

        /// <summary>
        /// On success, LastSaved advances to the sent profile, and any queued profile is then
        /// diffed against that new LastSaved and sent. On failure, the queue is dropped and
        /// LastSaved stays, so the next save resends those changes. After-save actions run once no
        /// queued save is left.
        /// </summary>
        private void CreateAndSendUpdate(JObject savedProfile) {
            FlowDebug.Log(nameof(SaveController) + ":: Start saving to server");

            var updates = CreateDataUpdates(savedProfile);
            // The after-save actions still run when there is nothing to send.
            if (updates.Count == 0) {
                FlowDebug.Log(nameof(SaveController) + ":: No new Vault data to save.");
                RaiseAfterSaveActions();
                return;
            }
            SavingInProcess = true;
            SaveDirect(updates, () => {
                forceUpdatePublic = false;
                SavingInProcess = false;
                // Goes through SetLastSavedData, which lays the profile over the defaults before
                // storing it.
                SetLastSavedData(savedProfile);
                if (saveAgain) {
                    saveAgain = false;
                    CreateAndSendUpdate(profileForSaving);
                    profileForSaving = null;
                } else {
                    RaiseAfterSaveActions();
                }
            }, exception => {
                SavingInProcess = false;
                saveAgain = false;
                RaiseAfterSaveActions();
            });
        }

        /// <summary>
        /// Registered actions run once and are then cleared, so each action serves a single save.
        /// </summary>
        private void RaiseAfterSaveActions() {
            if (callImmidiatelyAfterSaveActions != null) {
                callImmidiatelyAfterSaveActions();
                callImmidiatelyAfterSaveActions = null;
            }
        }

        /// <summary>
        /// Returns an empty object when there is no profile; CreateDataUpdates then returns no
        /// updates.
        /// </summary>
        private JObject CheckAndSaveLocal() {
            if (playerProfile != null) {
                FlowDebug.Log(nameof(SaveController) + ":: Save local");
                return SaveLocal();
            }

            FlowDebug.LogWarning(nameof(SaveController) + ":: Player profile is null. Save cannot be processed.");
            return new JObject();
        }

        /// <summary>
        /// A shallow diff over top-level keys: new or changed keys carry the current value, and
        /// removed keys are not reported. For example, current {a:1,b:2} against last {a:1,b:3,c:4}
        /// gives {b:2}.
        /// </summary>
        private Dictionary<string, JToken> GetDifference(JObject curData, JObject lastData) {
            var result = new Dictionary<string, JToken>();

            foreach (var item in curData) {
                if (!lastData.TryGetValue(item.Key, out JToken valuee) || !JToken.DeepEquals(valuee, item.Value)) {
                    result[item.Key] = item.Value;
                }
            }
            return result;
        }

        private List<CompositeUpdate> CreateDataUpdates(JObject jObjectProfile) {
            var result = new List<CompositeUpdate>();
            var hasChanged = JToken.DeepEquals(jObjectProfile, State.LastSaved);

            // Returns no updates when the profile deep-equals LastSaved or there is no profile.
            if (hasChanged || playerProfile == null) {
                return result;
            }

            var mainUpdate = new CompositeUpdate();
            mainUpdate.Put.Data = GetDifference(jObjectProfile, State.LastSaved);

            // Sends the whole current "$public" value, changed or not, and asks for "public" to be
            // deleted.
            if (forceUpdatePublic) {
                mainUpdate.Put.Data["$public"] = jObjectProfile["$public"];
                mainUpdate.Delete.Data.Add("public");
            }

            if (mainUpdate.Put.Data.Count == 0) {
                return result;
            }

            var bytesCount = GetObjectSize(mainUpdate);
            if (bytesCount > MAX_BATCH_SIZE_BYTES) {
                FlowDebug.LogWarning(nameof(SaveController) + ":: Update too big ({0}) bytes). Need to fraction.", bytesCount.ToString());
                SplitUpdate(mainUpdate, result);
            } else {
                result.Add(mainUpdate);
            }
            return result;
        }

        /// <summary>
        /// Packs items greedily in order. With items of 30000, 25000 and 10000 bytes:
        /// 153+30000=30153 fits, but adding 25000 would give 55153, over 51200, so the first batch
        /// closes. The second starts at 25153 and takes the third, reaching 35153. An item larger
        /// than 51047 bytes is logged and skipped.
        /// </summary>
        private void SplitUpdate(CompositeUpdate sourceUpdate, List<CompositeUpdate> result) {
            var currentUpdate = new CompositeUpdate();
            int currentSize = EMPTY_UPDATE_SIZE;
            foreach (var item in sourceUpdate.Put.Data) {
                var itemSize = GetObjectSize(item);
                if (EMPTY_UPDATE_SIZE + itemSize > MAX_BATCH_SIZE_BYTES) {
                    FlowDebug.LogError("Too large node \"{0}\" ({1} bytes)! Can't save it!", item.Key, itemSize.ToString());
                    continue;
                }

                if (currentSize + itemSize > MAX_BATCH_SIZE_BYTES) {
                    result.Add(currentUpdate);
                    currentUpdate = new CompositeUpdate();
                    currentUpdate.Put.Data.Add(item.Key, item.Value);
                    currentSize = EMPTY_UPDATE_SIZE + itemSize;
                } else {
                    currentUpdate.Put.Data.Add(item.Key, item.Value);
                    currentSize += itemSize;
                }
            }
            // Keys are deleted in the last batch, after every put before it was accepted.
            currentUpdate.Delete.Data.AddRange(sourceUpdate.Delete.Data);
            if (currentUpdate.Put.Data.Count > 0) {
                result.Add(currentUpdate);
            }
        }

        /// <summary>
        /// Measures the UTF-8 byte count of the serialized JSON. A put entry is measured as a whole
        /// key/value pair.
        /// </summary>
        private int GetObjectSize(object update) {
            return Encoding.UTF8.GetByteCount(HttpJsonSerializer.Instance.Serialize(update));
        }

        /// <summary>
        /// Merges each source vault into the profile and lists it as a merge source, writes the
        /// local state if anything changed, uploads the remaining diff, and then asks the server to
        /// merge the sources into currentId. onSuccess receives whether the profile changed. If the
        /// upload fails, onFail runs and the server merge is skipped.
        /// </summary>
        public void MergeVault(VaultId currentId, Dictionary<VaultId, CompositeGetData> compositeData, Action<bool> onSuccess, Action<Exception> onFail) {
            FlowDebug.Log(nameof(SaveController) + ":: Merging started.");
            var merge = new Merge() {
                Destination = currentId
            };
            var dataUpdated = false;
            foreach (var item in compositeData) {
                MeasureController.MeasureStart("PlayerProfile.Merge()");
                try {
                    // Each parse overwrites forceUpdatePublic, so the last source decides it. A
                    // source whose merge throws is still added to Sources.
                    var serverProfile = playerProfile.Parse<IPlayerProfile>(item.Value.Data, out forceUpdatePublic);
                    if (playerProfile.Merge(serverProfile)) {
                        dataUpdated = true;
                    }
                } catch (Exception e) {
                    FlowDebug.LogError(nameof(SaveController) + ":: Merge fail: " + e.Message);
                }
                MeasureController.MeasureEnd("PlayerProfile.Merge()");
                merge.Sources.Add(item.Key);
            }

            if (dataUpdated) {
                CheckAndSaveLocal();
            }

            var updates = CreateDataUpdates(playerProfile.GetJson());

            if (updates.Count == 0) {
                DirectMerge(merge, dataUpdated, onSuccess, onFail);
            } else {
                SaveDirect(updates, () => {
                    DirectMerge(merge, dataUpdated, onSuccess, onFail);
                }, onFail);
            }
        }

        /// <summary>
        /// After the server merge succeeds, LastSaved becomes the current profile, so the next diff
        /// starts from the merged state.
        /// </summary>
        private void DirectMerge(Merge merge, bool dataUpdated, Action<bool> onSuccess, Action<Exception> onFail) {
            client.Merge(merge, success => {
                FlowDebug.Log(nameof(SaveController) + ":: Vault merge success.");
                SetLastSavedData(playerProfile.GetJson());
                onSuccess?.Invoke(dataUpdated);
            }, fail => {
                FlowDebug.LogWarning(nameof(SaveController) + ":: Merge fail!\nError:\"{0}\"\n{1}", fail.Message, fail.StackTrace);
                onFail?.Invoke(fail);
            });
        }

        /// <summary>
        /// Sends the batches one at a time, each only after the previous one succeeded, removing
        /// sent batches from the list. The first failure stops the rest. A batch with no puts gets
        /// a placeholder entry so that Put data is never empty.
        /// </summary>
        private void SaveDirect(List<CompositeUpdate> updates, Action onSuccess, Action<Exception> onFail) {
            foreach (var itemm in updates) {
                if (itemm.Put.Data.Count == 0) {
                    itemm.Put.Data.Add(string.Empty, string.Empty);
                }
            }
            // The list must be non-empty. Both callers send only when Count is above zero.
            client.CompositeUpdate(updates[0], success => {
                if (updates.Count == 1) {
                    FlowDebug.Log(nameof(SaveController) + ":: Saving success");
                    onSuccess?.Invoke();
                } else {
                    updates.RemoveAt(0);
                    SaveDirect(updates, onSuccess, onFail);
                }
            }, exception => {
                FlowDebug.LogWarning(nameof(SaveController) + ":: Saving fail! Error: \"{0}\".", exception.Message);
                onFail?.Invoke(exception);
                if (exception is InvalidVaultVersionException) {
                    SaveFailedWithVersionsDivergedError?.Invoke();
                }
            });
        }

        /// <summary>
        /// Actions accumulate and run after the next server save attempt ends: on success, on
        /// failure, or when nothing was left to send. Local-only saves do not run them.
        /// </summary>
        public void CallImmidiatelyAfterSave(Action action) {
            callImmidiatelyAfterSaveActions += action;
        }
        #endregion

        #region PrivateMethods
        private Action callImmidiatelyAfterSaveActions;
        private bool IsLastSavedAndCurrentAreEquals(out JObject serializedProfileJObject) {
            return playerProfile.IsJsonEquals(State.LastSaved, out serializedProfileJObject);
        }

        /// <summary>
        /// IsJsonEquals returns the current JSON split into save and saveIgnore, and the state file
        /// is written only when either part differs. The save part is returned either way; it is
        /// what CreateAndSendUpdate diffs and uploads, so the ignored part stays local.
        /// </summary>
        private JObject SaveLocal() {
            if (!playerProfile.IsJsonEquals(State.Local, State.LocalIgnore, out JObject save, out JObject saveIgnore)) {
                State.Local = save;
                State.LocalIgnore = saveIgnore;
                SafeAsyncSave();
            }

            return save;
        }

        private void SafeAsyncSave() {
            var stateToSave = new SaveControllerState(State);
            AsyncSave(stateToSave);
        }
        #endregion
    }
}
