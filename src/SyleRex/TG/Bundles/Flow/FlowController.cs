/*
 * Keeps the loaded flows and their persisted per-flow records in step with local bundle files,
 * bundled copies in settings and the server list. Construction promotes finished downloads, loads
 * each flow from the current folder or the old one, lets a newer bundled copy win, and decides
 * each flow's state. StartProcessing must then be called before machines are started, trait and
 * analytics events are forwarded and downloads begin. The downloader calls back into
 * GetItemsToLoad to choose what to fetch, and CheckUpdates reloads what it finished.
 * State.FlowData holds the persisted record per id, and currentFlows holds the runtime flows built
 * from those records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Flow;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using SyleRex.TG.UnifiedSdk;

namespace SyleRex.TG.Bundles.Flow
{
    /// <summary>
    /// Persisted controller state; FlowData keeps one record per flow id, and a record can outlive
    /// its loaded flow, for example when its files fail to load or a bundled flow is deleted from
    /// the server.
    /// </summary>
    public class FlowControllerState : BaseControllerState
    {
        public Dictionary<long, FlowSerializationData> FlowData = new Dictionary<long, FlowSerializationData>();
    }

    public class FlowsController : ControllerWithSaveCoroutine<FlowControllerState>
    {
        private readonly FlowDownloader downloader;
        private readonly FlowLocalFileLoader loader;
        private readonly FlowAvailabilityEvaluator availabilityEvaluator;
        private readonly FileStorageController fileStorageController;
        private readonly TraitsController traitsController;
        private readonly ExpressionExecutor expressionExecutor;

        /// <summary>
        /// Used by HandleTerminate only while processing has not started, to report terminations
        /// that happen during construction.
        /// </summary>
        private readonly SafeApiMethodExecutor<long, TerminationArgs> flowTerminatedDuringInitExecutor;
        /// <summary>
        /// Loaded flows keyed by model id, inactive ones included; AddAndProcessFlow uses
        /// Dictionary.Add, so an id must be removed before it is added again.
        /// </summary>
        private readonly Dictionary<long, RuntimeFlow> currentFlows;
        /// <summary>
        /// Set once by StartProcessing; until then trait and analytics events are ignored and
        /// terminations are reported through flowTerminatedDuringInitExecutor.
        /// </summary>
        private bool isProcessingStarted;

        public FlowsController(TraitsController traits, ExpressionExecutor executor, FileStorageController fileStorageController, Version appVersion)
            : base(TGFilesPaths.User.Flow, true)
        {
            new ClassDependency(typeof(TGFlows)).Inject(this);
            traitsController = traits;
            expressionExecutor = executor;
            this.fileStorageController = fileStorageController;
            currentFlows = new Dictionary<long, RuntimeFlow>();
            flowTerminatedDuringInitExecutor = new SafeApiMethodExecutor<long, TerminationArgs>(typeof(TGFlows), "RaiseFlowTerminatedDuringInit");
            availabilityEvaluator = new FlowAvailabilityEvaluator(traits, settings.Analytics, appVersion, executor);
            loader = new FlowLocalFileLoader(settings.AppIdString, fileStorageController);
            downloader = new FlowDownloader(fileStorageController, GetItemsToLoad);
            // State must be loaded before InitialLoad, because GetData reads and extends
            // State.FlowData.
            Load(new FlowControllerState(), true);
            traits.OnTraitChanged += TraitChanged;
            // Promotes downloads finished in an earlier run from the preparing folder to current
            // before the current bundle ids are listed; the returned ids are not needed because
            // InitialLoad reads every current bundle.
            downloader.CheckDownloadedFlows();
            InitialLoad(loader.GetListOfCurrentBundleIds());
        }

        /// <summary>
        /// Before each save, active flows copy their current node information into serialized data
        /// so the stored record matches the running flow.
        /// </summary>
        protected override void ActionBeforeSave()
        {
            foreach (var flowDataPair in currentFlows)
            {
                if (flowDataPair.Value.SerializedData.StateEnum == FlowStateEnum.Active)
                    flowDataPair.Value.UpdateSerializedCurrentNodeInfo();
            }
        }

        public void StartProcessing()
        {
            if (isProcessingStarted)
            {
                FlowDebug.LogError("FlowsController:: Flows Controller already initialized.");
                return;
            }

            // Machines created during construction were made while isProcessingStarted was false,
            // so active flows are started here.
            foreach (var flowDataPair in currentFlows)
            {
                if (flowDataPair.Value.SerializedData.StateEnum == FlowStateEnum.Active)
                    flowDataPair.Value.StartFlowMachine();
            }

            // The flag is set before downloads begin, so flows added later through CheckUpdates
            // get machines created with processing already started.
            isProcessingStarted = true;
            downloader.StartDownload();
        }

        /// <summary>
        /// Promotes finished downloads and reloads those flows; returns true when at least one id
        /// was promoted, even if its bundle then failed to load.
        /// </summary>
        public bool CheckUpdates()
        {
            var ids = downloader.CheckDownloadedFlows();
            CheckUpdate(ids);
            return ids.Count > 0;
        }

        private void TraitChanged(string trait)
        {
            if (!isProcessingStarted)
                return;

            // Every loaded flow is told, whatever its state; each RuntimeFlow decides whether it
            // reacts.
            foreach (var flowDataPair in currentFlows)
                flowDataPair.Value.TraitWasChanged(trait);
        }

        public void AnalyticsEventPreRaised(long eventId, AnalyticsCustomVariables variables)
        {
            if (!isProcessingStarted)
                return;

            foreach (var flowDataPair in currentFlows)
                flowDataPair.Value.EventWasRaised(eventId, variables);
        }

        private void InitialLoad(List<long> ids)
        {
            var skipBundledFlows = new HashSet<long>();
            foreach (long id in ids)
            {
                // Creates and saves an empty record when the id has none, so a record exists even
                // when loading fails below.
                var serializedData = GetData(id);
                //try to load existing from current first, load from old in errors case
                FlowModel loaded = null;
                List<Downloader.ManifestFile> validFiles = null;
                var result = loader.LoadBundle(id, ref loaded, ref validFiles);
                if (result != BundleLoadingResult.Success)
                {
                    result = loader.TryRestoreFromOld(id, ref loaded, ref validFiles);
                    if (result != BundleLoadingResult.Success)
                    {
                        //remove from controller if it was active. Not affected if not active and absent to prevent purchases in active state reset
                        if (serializedData.StateEnum == FlowStateEnum.Active)
                            HandleTerminate(serializedData, FlowTerminationReason.FlowFilesCorruptedOrNotExists);
                        // A flow with no loadable files is left out of currentFlows, while its
                        // record stays.
                        continue;
                    }
                }

                // A record with no model time (new, or reset) takes the loaded model's time, so
                // the comparison further down does not treat the flow as updated.
                if (serializedData.ModelUpdatedAtUtc == DateTime.MinValue)
                {
                    serializedData.SetUpdatedAt(loaded.UpdatedAt);
                    Save();
                }

                var runtimeData = new RuntimeFlow(this, loaded, serializedData, validFiles);
                var bundled = BaseController.settings.Flows.BundledFlows;
                BundledFlow bundledFlow;
                if (bundled.TryGetValue(id, out bundledFlow))
                {
                    // The bundled copy wins only when strictly newer in UTC; for example, bundled
                    // 12:00 against downloaded 10:00 replaces the model, terminates the old flow
                    // through ModelUpdated and deletes the downloaded current and old folders,
                    // while equal times keep the downloaded files.
                    var bundledDate = bundledFlow.UpdatedAt.ToUniversalTime();
                    //apply bundled version
                    if (bundledDate > runtimeData.Model.UpdatedAt.ToUniversalTime())
                    {
                        var bundledModel = BaseTransportFactory.JsonNet.Unmarshal<FlowModel>(bundledFlow.Content);
                        ModelUpdated(runtimeData, bundledModel.UpdatedAt);
                        loaded = bundledModel;

                        RemoveFiles(id);
                        runtimeData.SetNewModel(bundledModel, null, true);
                    }

                    // Marked whether or not the bundled copy was applied, so
                    // InitialLoadBundledFlows does not add this id a second time.
                    skipBundledFlows.Add(id);
                }

                // A stored time that differs from the model's means the model changed since the
                // record was written; for example, stored 10:00 UTC against loaded 11:00 UTC
                // terminates the flow and resets its state to NotDefined for re-evaluation.
                if (runtimeData.SerializedData.ModelUpdatedAtUtc != loaded.UpdatedAt.ToUniversalTime())
                    ModelUpdated(runtimeData, loaded.UpdatedAt);

                AddAndProcessFlow(runtimeData);
            }

            InitialLoadBundledFlows(skipBundledFlows);
        }

        /// <summary>
        /// Adds bundled flows that have no downloaded bundle; they carry no manifest files and are
        /// flagged as bundled, which skips the traits and events check.
        /// </summary>
        private void InitialLoadBundledFlows(HashSet<long> skipBundledFlows)
        {
            foreach (var bundled in BaseController.settings.Flows.BundledFlows)
            {
                if (skipBundledFlows.Contains(bundled.Key))
                    continue;

                var serializedData = GetData(bundled.Key);

                // Bundled flows the server reported as deleted are not loaded; RemoveDeletedFlows
                // keeps their records so this check can see the mark.
                if (serializedData.IsDeletedFromServer)
                    continue;

                var bundledModel = BaseTransportFactory.JsonNet.Unmarshal<FlowModel>(bundled.Value.Content);

                if (serializedData.ModelUpdatedAtUtc == DateTime.MinValue)
                {
                    //for already active flows
                    serializedData.SetUpdatedAt(bundledModel.UpdatedAt);
                    Save();
                }

                var runtimeData = new RuntimeFlow(this, bundledModel, serializedData, null, true);
                AddAndProcessFlow(runtimeData);
            }
        }

        /// <summary>
        /// Reloads flows whose downloads were just promoted; unlike InitialLoad, it always stamps
        /// the record with the new model time and does not consult bundled copies.
        /// </summary>
        private void CheckUpdate(List<long> ids)
        {
            foreach (var id in ids)
            {
                //try to load existing from current first, load from old in errors case
                FlowModel loaded = null;
                List<Downloader.ManifestFile> validFiles = null;

                var serializedData = GetData(id);
                RuntimeFlow current;
                if (currentFlows.TryGetValue(id, out current))
                {
                    // The old runtime flow is terminated, reset and removed first, since
                    // AddAndProcessFlow would throw on a duplicate key.
                    ModelUpdated(current);
                    currentFlows.Remove(id);
                }

                var result = loader.LoadBundle(id, ref loaded, ref validFiles);
                if (result != BundleLoadingResult.Success)
                {
                    //try load old only if availible
                    result = loader.TryRestoreFromOld(id, ref loaded, ref validFiles);
                    // When neither copy loads, the flow stays out of currentFlows with its record
                    // reset.
                    if (result != BundleLoadingResult.Success)
                        continue;
                }

                serializedData.SetUpdatedAt(loaded.UpdatedAt);
                Save();

                var runtimeData = new RuntimeFlow(this, loaded, serializedData, validFiles);

                AddAndProcessFlow(runtimeData);
            }
        }

        /// <summary>
        /// NotActive flows stay idle here until a model update resets them. A compatibility failure
        /// terminates the flow, and a state left by an earlier compatibility failure is cleared to
        /// NotDefined once the check passes. NotDefined is then resolved by the initial conditions,
        /// and an Active result gets a state machine.
        /// </summary>
        private void AddAndProcessFlow(RuntimeFlow runtimeData)
        {
            currentFlows.Add(runtimeData.Model.Id, runtimeData);
            if (runtimeData.SerializedData.StateEnum == FlowStateEnum.NotActive)
                return;

            // The parse outcome is cached in the model, so repeated calls for the same model do
            // not parse again.
            if (runtimeData.Model.InitializeFlowNodesAndFormulas())
            {
                if (runtimeData.SerializedData.StateEnum == FlowStateEnum.FlowModelIsIncompatibleWithCurrentAppVersion)
                {
                    //try again after flow model update
                    runtimeData.SerializedData.StateEnum = FlowStateEnum.NotDefined;
                    Save();
                }
            }
            else
            {
                TryToTerminateFlow(runtimeData, FlowTerminationReason.FlowModelIsIncompatibleWithCurrentAppVersion);
                return;
            }

            if (UsedEventsAndTraitsAreExists(runtimeData))
            {
                if (runtimeData.SerializedData.StateEnum == FlowStateEnum.UsedTraitsOrEventsDoNotExist)
                {
                    //try again after evaluators update
                    runtimeData.SerializedData.StateEnum = FlowStateEnum.NotDefined;
                    Save();
                }
            }
            else
            {
                TryToTerminateFlow(runtimeData, FlowTerminationReason.UsedTraitsOrEventsDoNotExist);
                return;
            }

            //can be changed in blocks above
            if (runtimeData.SerializedData.StateEnum == FlowStateEnum.NotDefined)
            {
                // The target formula is not ignored here, unlike Activate, which takes
                // ignoreTargetFormula from its caller.
                runtimeData.SerializedData.StateEnum = availabilityEvaluator.IsInitialConditionsSatisfied(runtimeData.Model, false) ? FlowStateEnum.Active : FlowStateEnum.NotActive;
                if (runtimeData.SerializedData.StateEnum == FlowStateEnum.Active)
                    FlowDebug.Log("FlowsController:: Flow \"{0}\" (id: {1}) changed state to active.", runtimeData.Model.Name, runtimeData.Model.Id.ToString());
                Save();
            }

            if (runtimeData.SerializedData.StateEnum == FlowStateEnum.Active)
                CreateStateMachine(runtimeData);
        }

        private bool UsedEventsAndTraitsAreExists(RuntimeFlow runtimeData)
        {
            bool wasUpdated = false;
            // Bundled flows skip the evaluator check; the evaluator may update the serialized
            // record and report it through wasUpdated, which is then saved.
            bool result = runtimeData.IsBundledFlow || availabilityEvaluator.UsedEventsAndTraitsAreExists(runtimeData, ref wasUpdated);
            if (wasUpdated)
                Save();

            return result;
        }

        /// <summary>
        /// Terminates the flow and clears its checked traits and analytics versions, so the
        /// evaluator checks the new model again; with no new time, the record gets
        /// DateTime.MinValue.
        /// </summary>
        private void ModelUpdated(RuntimeFlow runtimeData, DateTime? newUpdatedAt = null)
        {
            TryToTerminateFlow(runtimeData, FlowTerminationReason.FlowModelUpdated);
            runtimeData.SerializedData.CheckedWithTraitsVersion = null;
            runtimeData.SerializedData.CheckedWithAnalyticsVersion = null;
            runtimeData.SerializedData.StateEnum = FlowStateEnum.NotDefined;
            runtimeData.SerializedData.SetUpdatedAt(newUpdatedAt ?? DateTime.MinValue);
            Save();
        }
        private void CreateStateMachine(RuntimeFlow runtimeFlow)
        {
            runtimeFlow.CreateMachine(traitsController, expressionExecutor, BaseController.settings.Flows.WaitIntervalForDynamicFormula, isProcessingStarted);
        }

        /// <summary>
        /// Before StartProcessing, it converts the stored machine variables to API variables and
        /// raises the during-init event. In every case it then clears the machine state and maps
        /// the reason to a stored state.
        /// </summary>
        public void HandleTerminate(FlowSerializationData flowData, FlowTerminationReason reason)
        {
            if (!isProcessingStarted)
            {
                //FlowsController was not initialized, can handle serializedData only
                var apiVariables = new Dictionary<string, TGAbstractVariable>();
                foreach (var pair in flowData.StateMachineState.Variables)
                {
                    var name = pair.Key;
                    var conditionVariable = pair.Value;
                    var apiVariable = ApiAbstractVariableFactory.TransformToApiVariable(conditionVariable);
                    apiVariables.Add(name, apiVariable);
                }
                flowTerminatedDuringInitExecutor.Invoke(flowData.Id, new TerminationArgs(reason, apiVariables));
            }

            FlowDebug.Log("FlowsController:: Flow \"{0}\" was terminated due to reason: \"{1}\".", flowData.Id.ToString(), reason.ToString());
            flowData.StateMachineState = null;
            UpdateStateBasedOnTerminationReason(flowData, reason);
        }

        /// <summary>
        /// FlowModelUpdated resets to NotDefined, and the two compatibility reasons are stored as
        /// their own states so a later successful check can clear them. Every other reason, such as
        /// StoppedManually or RemovedFromServer, gives NotActive; it saves only when the state
        /// changed.
        /// </summary>
        private void UpdateStateBasedOnTerminationReason(FlowSerializationData flowData, FlowTerminationReason reason)
        {
            FlowStateEnum oldState = flowData.StateEnum;
            switch (reason)
            {
                case FlowTerminationReason.FlowModelUpdated:
                    //flow will be updated, model will be raloaded and flow data will be checked with trait controller
                    flowData.StateEnum = FlowStateEnum.NotDefined;
                    break;
                case FlowTerminationReason.UsedTraitsOrEventsDoNotExist:
                    flowData.StateEnum = FlowStateEnum.UsedTraitsOrEventsDoNotExist;
                    break;
                case FlowTerminationReason.FlowModelIsIncompatibleWithCurrentAppVersion:
                    flowData.StateEnum = FlowStateEnum.FlowModelIsIncompatibleWithCurrentAppVersion;
                    break;
                default:
                    flowData.StateEnum = FlowStateEnum.NotActive;
                    break;
            }
            if (oldState != flowData.StateEnum)
                Save();
        }

        /// <summary>
        /// Returns the record for an id, creating and saving an empty one on first use, so it never
        /// returns null.
        /// </summary>
        private FlowSerializationData GetData(long flowId)
        {
            FlowSerializationData data;
            if (!State.FlowData.TryGetValue(flowId, out data))
            {
                data = new FlowSerializationData { Id = flowId };
                State.FlowData.Add(flowId, data);
                Save();
            }

            return data;
        }

        /// <summary>
        /// A non-active flow only has its stored state updated; an active one is stopped through
        /// the runtime flow with the same reason.
        /// </summary>
        private void TryToTerminateFlow(RuntimeFlow flowData, FlowTerminationReason reason)
        {
            if (flowData.SerializedData.StateEnum != FlowStateEnum.Active)
                UpdateStateBasedOnTerminationReason(flowData.SerializedData, reason);
            else
                flowData.StopAndRemoveFlowMachine(reason);
        }

        /// <summary>
        /// Drops the storage reference and deletes the flow's current and old folders; the
        /// preparing folder is left alone.
        /// </summary>
        private void RemoveFiles(long id)
        {
            fileStorageController.RemoveReference(new ReferenceFile(FileSource.Flow, id));
            var idString = id.ToString();
            FileUtils.DirectoryDelete(StringUtils.CombinePath(TGFilesPaths.Bundles.Current.FlowsFolder, idString));
            FileUtils.DirectoryDelete(StringUtils.CombinePath(TGFilesPaths.Bundles.Old.FlowsFolder, idString));
        }

        /// <summary>
        /// Called by the downloader with the server list. It first applies deletions, then picks
        /// ids not loaded here and loaded ids whose server time in UTC is later than the stored
        /// one; for example, stored 10:00 against server 11:00 downloads, while equal times do not.
        /// </summary>
        private List<FlowDescription> GetItemsToLoad(List<FlowDescription> downloadedMetadata)
        {
            RemoveDeletedFlows(downloadedMetadata);
            var result = new List<FlowDescription>();

            for (int i = 0; i < downloadedMetadata.Count; i++)
            {
                var description = downloadedMetadata[i];
                var descriptionModelUpdatedAtUtc = description.UpdatedAt.ToUniversalTime();

                RuntimeFlow flow;
                if (currentFlows.TryGetValue(description.Id, out flow))
                {
                    //update local flow
                    if (flow.SerializedData.ModelUpdatedAtUtc < descriptionModelUpdatedAtUtc)
                        result.Add(description);
                }
                else
                {
                    //download new flow
                    result.Add(description);
                }
            }

            return result;
        }

        /// <summary>
        /// Marks records whose ids are missing from the server list as deleted and clears the mark
        /// for ids that reappear; an empty list marks every record. Only a change of the mark
        /// triggers any work.
        /// </summary>
        private void RemoveDeletedFlows(List<FlowDescription> descriptions)
        {
            List<long> keysToRemove = null;

            foreach (var flowKeyValue in State.FlowData)
            {
                bool isDelelted = !descriptions.Exists(d => d.Id == flowKeyValue.Key);
                if (flowKeyValue.Value.IsDeletedFromServer != isDelelted)
                {
                    flowKeyValue.Value.IsDeletedFromServer = isDelelted;
                    if (isDelelted)
                    {
                        FlowDebug.Log("FlowsController:: Flow with id: {0}) was removed from server.", flowKeyValue.Key.ToString());
                        RuntimeFlow flow;
                        if (currentFlows.TryGetValue(flowKeyValue.Key, out flow))
                        {
                            // The loaded flow is terminated, its files are deleted and it is
                            // dropped from currentFlows.
                            TryToTerminateFlow(flow, FlowTerminationReason.RemovedFromServer);

                            RemoveFiles(flowKeyValue.Key);
                            currentFlows.Remove(flowKeyValue.Key);
                        }

                        // Records of bundled flows are kept with the deleted mark so
                        // InitialLoadBundledFlows can skip them. Other records are collected and
                        // removed after the loop, since removing from State.FlowData while
                        // enumerating it would throw.
                        if (!BaseController.settings.Flows.BundledFlows.ContainsKey(flowKeyValue.Key))
                        {
                            if (keysToRemove == null)
                                keysToRemove = new List<long>();

                            keysToRemove.Add(flowKeyValue.Key);
                        }
                    }
                    Save();
                }
            }

            //remove not bundled flows
            if (keysToRemove != null)
            {
                for (int i = 0; i < keysToRemove.Count; i++)
                    State.FlowData.Remove(keysToRemove[i]);

                Save();
            }
        }

        /// <summary>
        /// Returns every loaded flow in dictionary order, whatever its state.
        /// </summary>
        public TGFlow[] GetAvailableApiFlows()
        {
            var result = new TGFlow[currentFlows.Count];
            int index = 0;
            foreach (var flowKeyValue in currentFlows)
            {
                result[index++] = flowKeyValue.Value.GetApiFlow();
            }

            return result;
        }

        /// <summary>
        /// Checks compatibility and traits and events again before evaluating initial conditions;
        /// both kinds of failure return IncompatibleWithCurrentAppVersion and store their own
        /// termination state.
        /// </summary>
        public FlowActivationResult Activate(long flowModelId, bool ignoreTargetFormula)
        {
            RuntimeFlow flow;
            if (!currentFlows.TryGetValue(flowModelId, out flow))
                return FlowActivationResult.FlowNotExists;
            if (flow.SerializedData.StateEnum == FlowStateEnum.Active)
                return FlowActivationResult.AlreadyActive;

            if (!flow.Model.InitializeFlowNodesAndFormulas())
            {
                //model is incompatible with current app version, remove it
                TryToTerminateFlow(flow, FlowTerminationReason.FlowModelIsIncompatibleWithCurrentAppVersion);
                return FlowActivationResult.IncompatibleWithCurrentAppVersion;
            }

            if (!UsedEventsAndTraitsAreExists(flow))
            {
                //can't check events or traits, remove it
                TryToTerminateFlow(flow, FlowTerminationReason.UsedTraitsOrEventsDoNotExist);
                return FlowActivationResult.IncompatibleWithCurrentAppVersion;
            }

            FlowStateEnum oldState = flow.SerializedData.StateEnum;
            flow.SerializedData.StateEnum = availabilityEvaluator.IsInitialConditionsSatisfied(flow.Model, ignoreTargetFormula) ? FlowStateEnum.Active : FlowStateEnum.NotActive;
            if (oldState != flow.SerializedData.StateEnum)
                Save();

            if (flow.SerializedData.StateEnum != FlowStateEnum.Active)
                return FlowActivationResult.InitialConditionsAreNotSatisfied;

            FlowDebug.Log("FlowsController:: Flow \"{0}\" (id: {1}) changed state to active.", flow.Model.Name, flow.Model.Id.ToString());

            CreateStateMachine(flow);

            return FlowActivationResult.Success;
        }

        /// <summary>
        /// Only active flows are stopped; StoppedManually maps to NotActive, which
        /// AddAndProcessFlow does not re-evaluate.
        /// </summary>
        public void Deactivate(long flowModelId)
        {
            RuntimeFlow flow;
            if (!currentFlows.TryGetValue(flowModelId, out flow))
                return;
            if (flow.SerializedData.StateEnum != FlowStateEnum.Active)
                return;

            TryToTerminateFlow(flow, FlowTerminationReason.StoppedManually);
        }

        public bool SetFlowVariable(long flowModelId, string name, AbstractVariable variable)
        {
            RuntimeFlow flow;

            if (!currentFlows.TryGetValue(flowModelId, out flow))
            {
                FlowDebug.LogError("FlowsController:: Can't set variable \"{0}\" to unexisted flow with id \"{1}\".", name, flowModelId.ToString());
                return false;
            }

            // Variables are written only through the condition of an active flow; other states are
            // logged and refused.
            if (flow.SerializedData.StateEnum != FlowStateEnum.Active)
            {
                FlowDebug.LogError("FlowsController:: Can't set variable \"{0}\" to flow with id \"{1}\" which have state state: \"{2}\".", name, flowModelId.ToString(), flow.SerializedData.StateEnum.ToString());
                return false;
            }

            return flow.GetStateMachineCondition().SetFlowVariable(name, variable);
        }

        public TGFlow GetFlowById(long flowId)
        {
            RuntimeFlow flowData;
            // Returns null for an id that is not loaded.
            return currentFlows.TryGetValue(flowId, out flowData) ? flowData.GetApiFlow() : null;
        }
    }
}
