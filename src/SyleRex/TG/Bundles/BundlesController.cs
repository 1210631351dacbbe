/*
 * Builds and wires the bundle subsystems: file storage, config, game events, experiments and a
 * segments monitor, timing each construction with MeasureController. Construction order matters
 * because each later controller takes earlier ones as arguments. Afterwards it reacts to two
 * triggers: a game events RequireUpdate, which runs CheckGameEventsUpdates with experiments, and
 * the app returning from the background after more than twelve hours, which restarts remote
 * downloads for config, game events and experiments. The Check methods report whether anything
 * changed and decide how experiments are reapplied.
 */
using System;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    public class BundlesController : BaseController
    {
        public ConfigController ConfigController { get; private set; }
        public ExperimentsController ExperimentsController { get; private set; }
        public GameEventsController GameEventsController { get; private set; }
        public FileStorageController FileStorageController { get; private set; }

        /// <summary>
        /// Reliable UTC time of the last pause; holds the default DateTime until the first pause.
        /// </summary>
        private DateTime minimizedAt;
        private readonly TimeSpan maxIdleTimeForDownloadBundles = TimeSpan.FromHours(12);

        public BundlesController(FileDownloader fileDownloader,
            TraitsController traits,
            ExpressionExecutor expressionExecutor,
            Version applicationVersion,
            SystemAnalyticsController systemAnalyticsController)
            : base(new ClassDependency(typeof(TGConfig)))
        {
            MeasureController.MeasureStart("FileStorage()");
            FileStorageController = new FileStorageController(fileDownloader);
            MeasureController.MeasureEnd("FileStorage()");

            MeasureController.MeasureStart("ConfigController()");
            ConfigController = new ConfigController(FileStorageController, expressionExecutor);
            MeasureController.MeasureEnd("ConfigController()");

            MeasureController.MeasureStart("GameEventsController()");
            GameEventsController = new GameEventsController(
                FileStorageController,
                traits,
                expressionExecutor,
                applicationVersion,
                systemAnalyticsController);
            MeasureController.MeasureEnd("GameEventsController()");

            // An update requested by game events always goes through the experiments check as
            // well.
            GameEventsController.RequireUpdate += () => { CheckGameEventsUpdates(true); };

            MeasureController.MeasureStart("ExperimentsController()");
            // Takes the config and game events controllers, so it must be created after both.
            ExperimentsController = new ExperimentsController(
                ConfigController,
                GameEventsController,
                traits,
                FileStorageController,
                applicationVersion,
                expressionExecutor,
                systemAnalyticsController);
            MeasureController.MeasureEnd("ExperimentsController()");

            MeasureController.MeasureStart("SegmentsMonitor()");
            new SegmentsMonitor(GameEventsController, traits);
            MeasureController.MeasureEnd("SegmentsMonitor()");

            MonoBehaviourCallbacks.ApplicationPaused += OnPaused;
        }

        private void OnPaused(bool isPause)
        {
            if (isPause)
            {
                minimizedAt = IndependentClock.ReliableUtcNow;
            }
            else
            {
                // Example: a 13-hour pause exceeds the 12-hour limit and starts the three
                // downloads, while an 11-hour pause does nothing; a resume with no earlier pause
                // measures from the default DateTime and so also starts them.
                var timeDelta = IndependentClock.ReliableUtcNow - minimizedAt;
                if (timeDelta > maxIdleTimeForDownloadBundles)
                {
                    ConfigController.DownloadRemote();
                    GameEventsController.DownloadRemote();
                    ExperimentsController.DownloadRemote();
                }
            }
        }

        public bool CheckConfigUpdates(bool withExperiment)
        {
            var isConfigUpdated = ConfigController.CheckUpdates();
            if (withExperiment)
            {
                // With experiments, the config counts as changed if either check reports a change;
                // |= keeps both checks running.
                isConfigUpdated |= ExperimentsController.CheckUpdates(UpdateExperimentsType.OnlyConfig);
            }
            else
            {
                // Without the experiments check, experiments are reapplied to the config only when
                // the base config changed.
                if (isConfigUpdated)
                    ExperimentsController.AttemptToApplyExperiments(UpdateExperimentsType.OnlyConfig);
            }

            return isConfigUpdated;
        }

        public bool CheckGameEventsUpdates(bool withExperiments)
        {
            var eventsAreChanged = GameEventsController.CheckUpdates();
            if (withExperiments)
            {
                eventsAreChanged |= ExperimentsController.CheckUpdates(UpdateExperimentsType.OnlyGameEvents);
            }
            else
            {
                // Unlike the config path, this branch reapplies experiments and recomputes event
                // availability even when no events changed.
                ExperimentsController.AttemptToApplyExperiments(UpdateExperimentsType.OnlyGameEvents);
                GameEventsController.ComputeEventsAvailability();
            }

            return eventsAreChanged;
        }
    }
}
