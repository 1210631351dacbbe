/*
 * Decides whether a flow may be joined. UsedEventsAndTraitsAreExists checks that each analytics
 * event id and each trait named in the flow model is known. It stamps the flow's serialized data
 * with the analytics and traits versions it was checked against, so a flow whose versions haven't
 * changed skips the scan. IsInitialConditionsSatisfied checks the running app version against the
 * flow's minimum version and, unless told to ignore it, evaluates the flow's target segment
 * predicate with the ExpressionExecutor.
 */
using System;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Flow;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Flow {
    public class FlowAvailabilityEvaluator {
        readonly TraitsController traitsController;
        readonly AnalyticsSettings analyticsSettings;
        /// <summary>
        /// The running app version, compared against each flow's MinVersion.
        /// </summary>
        readonly Version appVersion;
        readonly ExpressionExecutor expressionExecutor;

        public FlowAvailabilityEvaluator(TraitsController traitsController, AnalyticsSettings analyticsSettings, Version appVersion, ExpressionExecutor expressionExecutor)
        {
            this.traitsController = traitsController;
            this.analyticsSettings = analyticsSettings;
            this.appVersion = appVersion;
            this.expressionExecutor = expressionExecutor;
        }

        // возвращает can participate, устанавливает needSave, в случае true его необходимо обязательно сохранить
        public bool UsedEventsAndTraitsAreExists(RuntimeFlow flowData, ref bool needSave) {
            // The check reruns when the analytics version changed or was never recorded, or while the
            // flow is marked UsedTraitsOrEventsDoNotExist. The
            // version is stored before the loop, so a false result must be kept by the caller as
            // UsedTraitsOrEventsDoNotExist, or the next call with the same version returns true.
            if (flowData.SerializedData.CheckedWithAnalyticsVersion != analyticsSettings.Version || flowData.SerializedData.CheckedWithAnalyticsVersion == null || flowData.SerializedData.StateEnum == FlowStateEnum.UsedTraitsOrEventsDoNotExist) {  
                flowData.SerializedData.CheckedWithAnalyticsVersion = analyticsSettings.Version;
                // needSave is only ever raised here, never cleared, so the value the caller passes
                // in decides the rest.
                needSave = true;
                var eventsIds = FlowHelper.GetAllUsedEvents(flowData.Model);
                // The first event id missing from analyticsSettings.EventIds ends the check with
                // false, and the traits check is then not run.
                foreach (long eventId in eventsIds) {
                    if (!analyticsSettings.EventIds.Contains(eventId)) {
                        FlowDebug.Log("FlowAvailabilityEvaluator:: Participate in flow \"{0}\" ({1}) is not possible. Event with id \"{2}\" is not exists.", flowData.Model.Name, flowData.Model.Id.ToString(), eventId.ToString());
                        return false;
                    }
                }
            } else if (flowData.SerializedData.StateEnum == FlowStateEnum.UsedTraitsOrEventsDoNotExist) {
                return false;
            }

            if (flowData.SerializedData.CheckedWithTraitsVersion != traitsController.Version || flowData.SerializedData.CheckedWithTraitsVersion == null || flowData.SerializedData.StateEnum == FlowStateEnum.UsedTraitsOrEventsDoNotExist) {
                // Traits get the same treatment with their own version stamp, and are checked only
                // once every event has passed.
                flowData.SerializedData.CheckedWithTraitsVersion = traitsController.Version;
                needSave = true;
                var traitsIds = FlowHelper.GetAllExpressionMembers(flowData.Model);
                foreach (string traitName in traitsIds) {
                    // Names starting with "$flow" or "$event" are skipped rather than looked up as
                    // traits; for example "$event.level" is not checked, while "level" must exist.
                    if (traitName.StartsWith("$flow", StringComparison.Ordinal)) {
                        continue;
                    }

                    if (traitName.StartsWith("$event", StringComparison.Ordinal)) {
                        continue;
                    }

                    if (!traitsController.IsTraitExists(traitName)) {
                        FlowDebug.Log("FlowAvailabilityEvaluator:: Participate in flow \"{0}\" ({1}) is not possible. Trait \"{2}\" is not exists.", flowData.Model.Name, flowData.Model.Id.ToString(), traitName);
                        return false;
                    }
                }
            } else if (flowData.SerializedData.StateEnum == FlowStateEnum.UsedTraitsOrEventsDoNotExist) {
                return false;
            }

            return true;
        }

        public bool IsInitialConditionsSatisfied(FlowModel model, bool ignoreTargetFormula) {
            Version modelMinVersionObj;
            // A MinVersion that fails to parse only logs a warning and does not reject the flow by
            // itself.
            if (!VersionUtils.TryParse(model.MinVersion, out modelMinVersionObj))
                FlowDebug.LogWarning("FlowAvailabilityEvaluator:: Flow \"{0}\" ({1}) has invalid version \"{2}\".", model.Name, model.Id.ToString(), model.MinVersion);

            // A flow is unavailable while the app is older than its MinVersion, for example app
            // 1.4 against MinVersion 1.5.
            if(appVersion < modelMinVersionObj) {
                FlowDebug.Log("FlowAvailabilityEvaluator:: Flow \"{0}\" ({1}) not available yet. Current game version ({2}) is less then needed ({3}).",
                              model.Name, model.Id.ToString(), appVersion.ToString(), modelMinVersionObj.ToString());
                return false;
            }

            // The target predicate is skipped when ignoreTargetFormula is true or the model has
            // none, so a null structure counts as satisfied.
            if (!ignoreTargetFormula && model.TargetSegmentStructure != null && !expressionExecutor.EvaluatePredicateExpression(model.TargetSegmentStructure)) {
                FlowDebug.Log("FlowAvailabilityEvaluator:: Participate in flow \"{0}\" ({1}) is not possible (Target condition doesn't hold).", model.Name, model.Id.ToString());
                return false;
            }

            return true;
        }
    }
}
