/*
 * Static hub for experiment settings and events. It holds a custom availability check that can
 * only be set before the TG API is initialized. It also raises events, through SafeCallback, for
 * applied experiments and for downloaded experiment ids.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Tools;
using System;
using JetBrains.Annotations;


namespace SyleRex.TG {
    public static class TGExperiments {
        private static Func<TGExperiment, bool> customAvailabilityChecking;

        public static Func<TGExperiment, bool> CustomAvailabilityChecking {
            get { return customAvailabilityChecking; }
            set {
                // After TGApi.IsInit the new value is dropped and an error is logged; before that,
                // any value, including null, is stored.
                if (!CheckNotInit("experiments availability custom checking")) {
                    return;
                }

                customAvailabilityChecking = value;
            }
        }

        private static bool CheckNotInit(string value) {
            if (TGApi.IsInit) {
                TGDebug.AppFlow.LogError("Can't set \"" + value + "\" after initialization.");
                return false;
            }

            return true;
        }

        public static event Action<TGExperiment, int, string> OnExperimentApplied;
        /// <summary>
        /// UsedImplicitly marks these private raisers as reached without normal code references;
        /// each does nothing when its event has no subscribers.
        /// </summary>
        [UsedImplicitly]
        static void RaiseExperimentAutoEnroll(TGExperiment experiment, int variant, string segment) {
            if (OnExperimentApplied != null) {
                SafeCallback.Call(OnExperimentApplied, experiment, variant, segment);
            }
        }

        public static event Action<long> OnExperimentDownloaded;
        [UsedImplicitly]
        static void RaiseExperimentDownloaded(long id) {
            if (OnExperimentDownloaded != null) {
                SafeCallback.Call(OnExperimentDownloaded, id);
            }
        }
    }
}
