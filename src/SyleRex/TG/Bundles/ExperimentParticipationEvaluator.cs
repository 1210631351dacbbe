/*
 * Decides whether the user takes part in an experiment and, if so, which variant they get, writing
 * the outcome into the ExperimentData passed in. UpdateParticipation runs the checks in a fixed
 * order. Records already settled are skipped, and event-targeted experiments are tied to their
 * game event. Then come past due, start date, minimum version and exclusions, followed by
 * whitelist, segments, target predicate and the optional custom check, and finally the exposure
 * draw. Most failing checks set Participation to NotAvailable, and the method returns true only
 * once the record has reached Participate or NotParticipate. Segment and target predicates of
 * every experiment go through one caching executor, and ClearExpressionsCache drops the entries of
 * a single experiment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{

    public class ExperimentParticipationEvaluator {

        /// <summary>
        /// Compared against each experiment's MinVersion; an experiment asking for a higher version
        /// stays NotAvailable.
        /// </summary>
        private readonly Version applicationVersion;
        /// <summary>
        /// Read from TGConfig once, in the constructor, so a later change to that setting is not
        /// seen by this instance.
        /// </summary>
        private readonly Func<TGExperiment, bool> customCheck;
        /// <summary>
        /// Shared by all experiments' segment and target predicates; ClearExpressionsCache removes
        /// one experiment's entries through it.
        /// </summary>
        private readonly BoolExpressionExecutorWithCache expressionExecutor;

        public ExperimentParticipationEvaluator(Version applicationVersion, ExpressionExecutor expressionExecutor) {
            this.expressionExecutor = new BoolExpressionExecutorWithCache(expressionExecutor);
            this.applicationVersion = applicationVersion;
            customCheck = TGConfig.ExperimentsAvailabilityCustomChecking;
        }

        /// <summary>
        /// Expects data.Experiment and all three lists to be non-null. A userId of Guid.Empty turns
        /// off both whitelist lookup and deterministic variant seeding. A false return means the
        /// record was left undecided, possibly marked NotAvailable, so a later call can evaluate it
        /// again.
        /// </summary>
        public bool UpdateParticipation(ExperimentData data, List<ExperimentData> experiments, List<GameEventData> gameEvents, List<ExperimentData> pastDueList, Guid userId) {
            // Participate and NotParticipate are final states; once either is reached the record
            // is never re-evaluated here.
            if (data.Participation == ParticipationEnum.Participate || data.Participation == ParticipationEnum.NotParticipate) return false;
            // When the event check has settled the outcome itself (event missing, or event already
            // decided), its flag is returned directly; otherwise the normal availability checks
            // follow.
            if (data.Experiment.Target.Target == ExperimentTarget.Event && CheckEventExperimentConditions(data, gameEvents, out var updateParticipation)) return updateParticipation;
            if (!CheckAvailable(data, experiments, pastDueList)) return false;

            // The user id is matched as its default Guid string form against whitelist entries.
            var whitelist = userId == Guid.Empty ? null : GetWhitelistVariant(data.Experiment, userId.ToString());

            // Runs before the target predicate, so a user outside every segment is rejected even
            // if the target condition would hold.
            if (!CalculateSegment(data, whitelist)) return false;

            // Whitelisted users skip both the target condition and the custom check.
            if (whitelist == null) {
                if (data.Experiment.General.TargetSegment != null && !expressionExecutor.EvaluatePredicateExpression(data.Experiment.General.TargetSegment)) {
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Participate in experiment \"{0}\" ({1}) is not possible (Target condition doesn't hold).", data.Experiment.Name, data.ExperimentId.ToString());
                    data.Participation = ParticipationEnum.NotAvailable;
                    return false;
                }
                if (customCheck != null) {
                    try {
                        if (customCheck.Invoke(new TGExperiment(data.Experiment))) {
                            ConfigDebug.Log("ExperimentParticipationEvaluator:: Participate in experiment \"{0}\" ({1}) is possible (TGConfig.ExperimentsAvailabilityCustomChecking result).", data.Experiment.Name, data.ExperimentId.ToString());
                        } else {
                            data.Participation = ParticipationEnum.NotAvailable;
                            ConfigDebug.LogWarning("ExperimentParticipationEvaluator:: Participate in experiment \"{0}\" ({1}) is not possible (TGConfig.ExperimentsAvailabilityCustomChecking result).", data.Experiment.Name, data.ExperimentId.ToString());
                            return false;
                        }
                    } catch (Exception ex) {
                        ConfigDebug.LogError("ExperimentParticipationEvaluator:: ExperimentsAvailabilityCustomChecking for experiment \"{0}\" ({1}) has an error! Message: \"{2}\"", data.Experiment.Name, data.ExperimentId.ToString(), ex.Message);
                    }
                }
            }

            // Stamps the record with the experiment's Updated value that this decision was made
            // from.
            data.ExperimentUpdateTime = data.Experiment.Updated;
            CheckExposureAndSetVariant(data, userId, whitelist);

            return true;
        }

        /// <summary>
        /// returns true if segment is found, false if user does not belongs to any of the experiment segments
        /// </summary>
        private bool CalculateSegment(ExperimentData data, ExperimentWhitelist whitelist) {
            // With no segments defined every user qualifies and SegmentId is left unchanged.
            if (data.Experiment.General.Segments == null || data.Experiment.General.Segments.Count == 0) return true;
            // GetWhitelistVariant only returns entries whose segment is empty or exists, so a
            // forced segment here is a known one.
            if (whitelist != null && !string.IsNullOrEmpty(whitelist.Segment)) {
                data.SegmentId = whitelist.Segment;
                return true;
            }
            // The first segment whose predicate holds wins and the rest are not evaluated, so list
            // order decides overlaps.
            foreach (var segment in data.Experiment.General.Segments) {
                if (!expressionExecutor.EvaluatePredicateExpression(segment.Structure)) continue;

                data.SegmentId = segment.Id;
                return true;
            }
            data.Participation = ParticipationEnum.NotAvailable;
            ConfigDebug.Log("ExperimentParticipationEvaluator:: Not participate in experiment \"{0}\" ({1}). (User does not belong to all segments)", data.Experiment.Name, data.ExperimentId.ToString());
            return false;
        }

        /// <summary>
        /// Returns the first entry that lists the user, names an existing variant, and has either
        /// no segment or a segment the experiment defines. An entry with an unknown segment is
        /// logged and skipped, and later entries are still tried. For example, a user in an entry
        /// with segment "s9" that is not defined, and in a second valid entry, gets the second one.
        /// </summary>
        private ExperimentWhitelist GetWhitelistVariant(Experiment experiment, string userId) {
            foreach (var whiteList in experiment.Whitelist) {
                if (!whiteList.Users.Contains(userId)) continue;
                if (!experiment.Variants.Exists(v => v.Id == whiteList.Variant)) continue;
                if (string.IsNullOrEmpty(whiteList.Segment)) return whiteList;
                if (experiment.General.Segments.Exists(s => s.Id == whiteList.Segment)) return whiteList;
                ConfigDebug.Log("ExperimentParticipationEvaluator:: Suitable whitelist value is exists but segment \"{0}\" is not found. ", whiteList.Segment);
            }
            return null;
        }

        public void ClearExpressionsCache(Experiment experiment) {
            // Both the target predicate and the segment list may be null, and each is cleared only
            // when present.
            if (experiment.General.TargetSegment != null) {
                expressionExecutor.ClearCachedExpression(experiment.General.TargetSegment);
            }
            if (experiment.General.Segments != null) {
                foreach (var segment in experiment.General.Segments) {
                    expressionExecutor.ClearCachedExpression(segment.Structure);
                }
            }
        }

        /// <summary>
        /// A true return tells UpdateParticipation to stop and return updateParticipation. A false
        /// return means the target event exists and has not blocked this experiment yet.
        /// </summary>
        private bool CheckEventExperimentConditions(ExperimentData data, List<GameEventData> gameEvents, out bool updateParticipation) {
            var targetEventData = gameEvents.Find(g => g.GameEventId == data.Experiment.Target.EventId);
            if (targetEventData == null) {
                ConfigDebug.Log("ExperimentsController:: Participate in experiment \"{0}\" ({1}) is not available right now (Target game event \"{2}\" not exists).", data.Experiment.Name, data.ExperimentId.ToString(), data.Experiment.Target.EventId.ToString());
                // Without the event only a NotDefined record is moved to NotAvailable; any other
                // state is kept, and no change is reported.
                if (data.Participation == ParticipationEnum.NotDefined) data.Participation = ParticipationEnum.NotAvailable;
                updateParticipation = false;
                return true;
            }
            // While still undecided, a target event that is already Participate or NotParticipate
            // closes the experiment for good, and that change is reported as true.
            if (data.Participation == ParticipationEnum.NotAvailable || data.Participation == ParticipationEnum.NotDefined) {
                if (targetEventData.Participation == ParticipationEnum.NotParticipate || targetEventData.Participation == ParticipationEnum.Participate) {
                    ConfigDebug.Log("ExperimentsController:: Experiment \"{0}\" ({1}) no longer available. (Target event already have state - \"{2}\").", data.Experiment.Name, data.ExperimentId.ToString(), targetEventData.Participation.ToString());
                    data.Participation = ParticipationEnum.NotParticipate;
                    updateParticipation = true;
                    return true;
                }
            }
            updateParticipation = false;
            return false;
        }

        private void CheckExposureAndSetVariant(ExperimentData data, Guid userId, ExperimentWhitelist whitelist) {
            // Whitelisted users always participate with the whitelisted variant; no exposure draw
            // is made.
            if (whitelist != null) {
                data.Participation = ParticipationEnum.Participate;
                data.ParticipationStartTime = IndependentClock.ReliableNow;
                data.VariantId = whitelist.Variant;
                return;
            }

            // With DeterministicVariant on and a known user, the seed is the string hash of the
            // user id followed by the experiment id, so the same user gets the same draw per
            // experiment. Without a user id the draw falls back to the unseeded random.
            int? hashCodeSeed = null;
            if (data.Experiment.General.DeterministicVariant) {
                if (userId != Guid.Empty) {
                    var userIdSeed = userId.ToString();
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Using user primary identifier (\"{0}\") for getting experiment exposure and variant.", userIdSeed);
                    hashCodeSeed = (userIdSeed + data.ExperimentId).GetHashCode();

                } else {
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Can't calculate deterministic experiment exposure/variant. User primary identifier does not exists.");
                }
            }

            float rnd = hashCodeSeed != null ? RandomUtils.FloatWithSeed(hashCodeSeed.Value) : RandomUtils.Float();
            // A draw below Exposure means the user is exposed. With Exposure 0.3, a draw of 0.45
            // gives NotParticipate and 0.12 goes on. An Exposure of 0 rejects any non-negative
            // draw, so the division below is not reached.
            if (rnd >= data.Experiment.General.Exposure) {
                data.Participation = ParticipationEnum.NotParticipate;
                ConfigDebug.Log("ExperimentParticipationEvaluator:: Not participate in experiment \"{0}\" ({1}).", data.Experiment.Name, data.ExperimentId.ToString());
                return;
            }

            data.Participation = ParticipationEnum.Participate;
            data.ParticipationStartTime = IndependentClock.ReliableNow;
            // With Exposure 0.3, a draw of 0.12 becomes 0.4, which picks the first variant when
            // the distributions are 0.5 and 0.5.
            rnd /= data.Experiment.General.Exposure;
            // The draw, rescaled to the exposed range, picks the variant by walking cumulative distributions. With 0.5 and
            // 0.5, a draw of 0.7 skips the first (0.7 - 0.5 = 0.2) and lands in the second. If no
            // variant matches, VariantId keeps its previous value.
            for (int i = 0; i < data.Experiment.Variants.Count; i++) {
                if (rnd <= data.Experiment.Variants[i].Distribution) {
                    data.VariantId = data.Experiment.Variants[i].Id;
                    break;
                } else {
                    rnd -= data.Experiment.Variants[i].Distribution;
                }
            }
            ConfigDebug.Log("ExperimentParticipationEvaluator:: Participate in experiment \"{0}\" ({1}).", data.Experiment.Name, data.ExperimentId.ToString());
        }

        /// <summary>
        /// Past due is checked first whatever the state. The start date, version and exclusion
        /// checks run only while the record is NotAvailable or NotDefined, and any other state
        /// passes straight through.
        /// </summary>
        private bool CheckAvailable(ExperimentData data, List<ExperimentData> experiments, List<ExperimentData> pastDueList) {
            // Returns false without touching Participation, so the caller's state handling for
            // past due records is unaffected.
            if (IsPastDueExperiment(data)) {
                ConfigDebug.LogWarning("ExperimentParticipationEvaluator:: Trying to update past due experiment \"{0}\" ({1})", data.Experiment.Name, data.ExperimentId.ToString());
                return false;
            }
            if (data.Participation == ParticipationEnum.NotAvailable || data.Participation == ParticipationEnum.NotDefined) {
                // Both sides are compared in UTC; at exactly StartDate the experiment is already
                // available.
                if (IndependentClock.ReliableUtcNow < data.Experiment.General.StartDate.ToUniversalTime()) {
                    data.Participation = ParticipationEnum.NotAvailable;
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) is not available. The start date ({2}) has not yet come.", data.Experiment.Name, data.ExperimentId.ToString(), data.Experiment.General.StartDate.ToString(CultureInfo.InvariantCulture));
                    return false;
                }

                Version version;
                try {
                    // An unparseable or null MinVersion makes the Version constructor throw. The
                    // warning is logged and 0.0.0 is used instead, so a bad value never blocks the
                    // experiment.
                    version = new Version(data.Experiment.General.MinVersion);
                } catch (Exception ex) {
                    ConfigDebug.LogWarning("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) has invalid version \"{2}\". {3}", data.Experiment.Name, data.ExperimentId.ToString(), data.Experiment.General.MinVersion, ex.Message);
                    version = new Version(0, 0, 0);
                }
                
                // System.Version compares components numerically, so 1.10 is higher than 1.9. A
                // missing component counts as -1, so an app version of 1.2 is lower than a
                // MinVersion of 1.2.0.
                if (version > applicationVersion) {
                    data.Participation = ParticipationEnum.NotAvailable;
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available yet Current game version ({2}) is less then needed ({3}).", data.Experiment.Name, data.ExperimentId.ToString(), applicationVersion.ToString(), version.ToString());
                    return false;
                }
                if (!CheckExclusions(data.Experiment, experiments, pastDueList)) {
                    data.Participation = ParticipationEnum.NotAvailable;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Three passes, each able to block. The first blocks when a current experiment the user
        /// participates in lists this one among its exclusions. The second blocks when a past due
        /// experiment the user participated in does the same.
        /// </summary>
        private bool CheckExclusions(Experiment experiment, List<ExperimentData> experiments, List<ExperimentData> pastDueList) {
            for (int i = 0; i < experiments.Count; i++) {
                var e = experiments[i];
                if (e.Participation == ParticipationEnum.Participate && e.Experiment.General.Exclusion.Contains(experiment.Id)) {
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available, because exclusion test \"{2}\" ({3}) is active.", experiment.Name, experiment.Id.ToString(), e.Experiment.Name, e.ExperimentId.ToString());
                    return false;
                }
            }
            for (int i = 0; i < pastDueList.Count; i++) {
                var e = pastDueList[i];
                if (e.Participation == ParticipationEnum.Participate && e.Experiment.General.Exclusion.Contains(experiment.Id)) {
                    ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available, because exclusion test \"{2}\" ({3}) was active.", experiment.Name, experiment.Id.ToString(), e.Experiment.Name, e.ExperimentId.ToString());
                    return false;
                }
            }
            // The third pass covers this experiment's own exclusion ids. It blocks when the named
            // experiment is participating, and also when the id is found in neither list. With
            // Exclusion [7], experiment 7 present as NotParticipate allows entry, while an id 7
            // that is absent everywhere blocks it.
            for (int i = 0; i < experiment.General.Exclusion.Count; i++) {
                int excudedExperimentId = experiment.General.Exclusion[i];
                var e = experiments.Find(_e => _e.ExperimentId == excudedExperimentId);
                if (e != null) {
                    if (e.Participation == ParticipationEnum.Participate) {
                        ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available, because exclusion experiment \"{2}\" ({3}) is active.", experiment.Name, experiment.Id.ToString(), e.Experiment.Name, excudedExperimentId.ToString());
                        return false;
                    }
                } else {
                    // Searched only when the id is absent from the current list; a current,
                    // non-participating match never falls through to the past due list.
                    var pd = pastDueList.Find(_e => _e.ExperimentId == excudedExperimentId);
                    if (pd != null) {
                        if (pd.Participation == ParticipationEnum.Participate) {
                            ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available, because exclusion experiment \"{2}\" ({3}) was active.", experiment.Name, experiment.Id.ToString(), pd.Experiment.Name, excudedExperimentId.ToString());
                            return false;
                        }
                    } else {
                        ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) not available, because exclusion experiment with id {2} is not exists.", experiment.Name, experiment.Id.ToString(), excudedExperimentId.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if experiment should move to past due
        /// </summary>
        public bool IsPastDueExperiment(ExperimentData data) {
            // A participating experiment is never reported past due, even after its EndDate.
            if (data.Participation == ParticipationEnum.Participate) {
                return false;
            }
            // Only strictly after EndDate (UTC) counts; at exactly EndDate the experiment is not
            // yet past due.
            if (IndependentClock.ReliableUtcNow > data.Experiment.General.EndDate.ToUniversalTime()) {
                ConfigDebug.Log("ExperimentParticipationEvaluator:: Experiment \"{0}\" ({1}) is past due!", data.Experiment.Name, data.ExperimentId.ToString());
                return true;
            }
            return false;
        }

    }

}
