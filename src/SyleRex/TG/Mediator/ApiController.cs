/*
 * Sets up the SDK's controllers in a fixed order and gates login on that setup. Init or
 * MultithreadInit first runs InternalPreInit on the caller's thread, which loads settings, starts
 * debug logging, resolves the environment space Guid and creates the logon strategy. It then waits
 * for a device id before running InternalInit, either inline or on a thread-pool worker.
 * InternalInit builds controllers that share one traits, logon strategy, expression executor and
 * system analytics instance, wires event sources into the flows controller, and finishes with
 * callbacks on the main thread. Login may run once after Init; when the backend reports complete
 * sync, queued analytics, score sending and remote trait updates start.
 */
using System;
using System.Threading;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Leaderboards;
using SyleRex.TG.Mediator.LocalEvents;
using SyleRex.TG.Mediator.LogonStrategy;
using SyleRex.TG.Mediator.Monitoring;
using SyleRex.TG.Mediator.Rush;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Mediator
{
    public class ApiController : BaseController
    {
        public BaseLogonStrategy CustomLogonStrategy;
        public BookkeeperQueueModifierOnRequestFail CustomBookkeeperQueueModifierOnRequestFail;

        /// <summary>
        /// initCalled is set at the very start of pre-init and blocks a second Init. initFinished
        /// becomes true only at the end of InternalInit, so IsInited stays false while the device
        /// id is fetched or while the worker thread is still building controllers.
        /// </summary>
        bool initCalled;
        bool initFinished;
        bool loginCalled;
        Analytics.AnalyticsController analytics;
        LeaderboardController leaderboard;
        TraitsController traits;
        LogonStrategyController logonStrategy;
        BackendController backendController;
        EnvironmentSpace environmentSpace;
        /// <summary>
        /// Created once in the constructor and bound to TGApi's RaiseOnInit. It is invoked from the
        /// main-thread block after setup finishes.
        /// </summary>
        readonly SafeApiMethodExecutor onInitApiEvent;
        private SystemAnalyticsController systemAnalyticsController;
        private FlowsController flowsController;

        public ApiController()
        {
            onInitApiEvent = new SafeApiMethodExecutor(typeof(TGApi), "RaiseOnInit");
        }

        public bool IsInited
        {
            get { return initFinished; }
        }

        /// <summary>
        /// InternalInit runs synchronously inside the device-id callback, on whatever thread that
        /// callback uses. The callback itself is only called later, from the main thread.
        /// </summary>
        public void Init(IPlayerProfile playerProfile, Action callback)
        {
            InternalPreInit(space => InternalInit(playerProfile, space, callback));
        }

        /// <summary>
        /// Pre-init still runs on the caller's thread, and only InternalInit moves to a thread-pool
        /// worker. An exception thrown during pre-init therefore reaches the caller directly, not
        /// onFail.
        /// </summary>
        public void MultithreadInit(IPlayerProfile playerProfile, Action onSuccess, Action<Exception> onFail)
        {
            InternalPreInit(
                (space) => ThreadPool.QueueUserWorkItem(
                    obj => InternalMultithreadInit(playerProfile, space, onSuccess, onFail)));
        }

        /// <summary>
        /// A failure while building controllers is passed to onFail on the main thread through
        /// MainThreadDispatcher.Enqueue. If onFail is null, the exception is dropped. Either way
        /// initFinished stays false and the success block never runs.
        /// </summary>
        void InternalMultithreadInit(IPlayerProfile playerProfile, Guid space, Action onSuccess, Action<Exception> onFail)
        {
            try
            {
                InternalInit(playerProfile, space, onSuccess);
            }
            catch (Exception e)
            {
                if (onFail != null)
                {
                    MainThreadDispatcher.Enqueue(() => { onFail(e); });
                }
            }
        }

        /// <summary>
        /// The order matters here. Paths and settings must be loaded before TGDebug.Init and
        /// GetSpace read settings.Environment, and the logon strategy needs the space Guid.
        /// initCalled is set before any of this work, so a retry throws even if the first attempt
        /// failed partway.
        /// </summary>
        void InternalPreInit(Action<Guid> onSuccess)
        {
            if (initCalled)
            {
                throw new Exception("TGApi.Init() called twice.");
            }

            initCalled = true;

            MeasureController.MeasureStart("InternalPreInit()");

            TGFilesPaths.Init();

            MeasureController.MeasureStart("LoadSettings()");
            LoadSettings();
            MeasureController.MeasureEnd("LoadSettings()");

            MeasureController.MeasureStart("TGDebug.Init()");
            TGDebug.Init(settings.Environment, settings.Log);
            MeasureController.MeasureEnd("TGDebug.Init()");

            MeasureController.MeasureStart("GetCurrentSpace()");
            environmentSpace = new EnvironmentSpace();
            Guid envSpace = environmentSpace.GetSpace(settings.Environment);
            MeasureController.MeasureEnd("GetCurrentSpace()");

            systemAnalyticsController = new SystemAnalyticsController();
            
            MeasureController.MeasureStart("LogonStrategyController()");
            logonStrategy = new LogonStrategyController(envSpace, systemAnalyticsController);
            MeasureController.MeasureEnd("LogonStrategyController()");

            
            MeasureController.MeasureEnd("InternalPreInit()");

            MeasureController.MeasureStart("logonStrategy.GetDeviceId()");
            // onSuccess fires only when GetDeviceId calls back. The id passed in is not used here;
            // the space Guid captured above is forwarded instead.
            logonStrategy.GetDeviceId(id =>
            {
                MeasureController.MeasureEnd("logonStrategy.GetDeviceId()");
                onSuccess(envSpace);
            });
        }

        void InternalInit(IPlayerProfile playerProfile, Guid space, Action onSuccess)
        {
            MeasureController.MeasureStart("InternalInit()");

            // The version is read through UnityThreadSafeAPI rather than directly, because this
            // method may be running on a thread-pool worker.
            string appVersionString = UnityThreadSafeAPI.ApplicationVersion.Value;

            Version appVersion;
            // The parsed appVersion goes to BundlesController and FlowsController. The raw string
            // goes to FileDownloader and AnalyticsController.
            VersionUtils.TryParse(appVersionString, out appVersion);

            MeasureController.MeasureStart("MonitoringController()");
            // Several controllers here are constructed without keeping a reference. Only traits,
            // backend, flows, leaderboard and analytics are stored in fields for later calls.
            new MonitoringController(null);
            MeasureController.MeasureEnd("MonitoringController()");

            IEnvironmentEndpoints endpoints = settings.GetEnvironmentEndpoints();
            
            MeasureController.MeasureStart("TraitsController()");
            // Traits is passed to almost every controller below, so it must be created first.
            traits = new TraitsController(logonStrategy);
            MeasureController.MeasureEnd("TraitsController()");

            MeasureController.MeasureStart("BackendController()");
            backendController = new BackendController(
                playerProfile,
                endpoints,
                settings.GetAppSalt(),
                logonStrategy,
                traits,
                systemAnalyticsController
            );
            MeasureController.MeasureEnd("BackendController()");

            MeasureController.MeasureStart("BackendController()");
            new RushController(
                endpoints.Rush,
                backendController.Clients,
                traits
            );
            MeasureController.MeasureEnd("BackendController()");

            MeasureController.MeasureStart("FacebookController()");
            new FacebookController(
                appId: settings.Services.Facebook.AppId,
                useAppIdFromFbSettings: settings.Services.Facebook.UseAppIdFromFbSettings,
                traits: traits
            );
            MeasureController.MeasureEnd("FacebookController()");

            // One executor instance is shared by bundles, flows and leaderboard.
            var expressionExecutor = new ExpressionExecutor(traits);

            MeasureController.MeasureStart("FileDownloader()");
            var fileDownloader = new FileDownloader(
                endpoints.DataStorage,
                space,
                settings.AppIdString,
                settings.General.HttpRequestTimeout,
                settings.Bundles.MaxNumberOfSimultaneousDownloads,
                appVersionString,
                "1.18.0"
            );
            MeasureController.MeasureEnd("FileDownloader()");

            MeasureController.MeasureStart("BundlesController()");
            BundlesController bundlesController = new BundlesController(
                fileDownloader: fileDownloader, 
                traits: traits, 
                expressionExecutor: expressionExecutor, 
                applicationVersion: appVersion,
                systemAnalyticsController: systemAnalyticsController);
            MeasureController.MeasureEnd("BundlesController()");

            MeasureController.MeasureStart("BundlesController()");
            // Flows read files through the bundles controller's FileStorageController, so bundles
            // must be built first.
            flowsController = new FlowsController(
                traits,
                executor: expressionExecutor,
                fileStorageController: bundlesController.FileStorageController,
                appVersion: appVersion
            );
            MeasureController.MeasureEnd("BundlesController()");

            MeasureController.MeasureStart("PackageConfigGetterController()");
            new PackageConfigGetterController(backendController.PackageGetter);
            MeasureController.MeasureEnd("PackageConfigGetterController()");

            MeasureController.MeasureStart("FlowConfigGetterController()");
            new FlowConfigGetterController(flowsController);
            MeasureController.MeasureEnd("FlowConfigGetterController()");

            MeasureController.MeasureStart("LeaderboardController()");
            leaderboard = new LeaderboardController(
                executor: expressionExecutor,
                traits: traits,
                clerkClientProvider: backendController.Clients.Clerk);
            MeasureController.MeasureEnd("LeaderboardController()");

            MeasureController.MeasureStart("TelemetryController()");
            TelemetryController telemetryController = new TelemetryController(traits, systemAnalyticsController);
            MeasureController.MeasureEnd("TelemetryController()");

            MeasureController.MeasureStart("AnalyticsController()");
            analytics = new Analytics.AnalyticsController(
                backendController.Clients.Vortex,
                traits,
                telemetryController,
                logonStrategy,
                appVersionString);
            MeasureController.MeasureEnd("AnalyticsController()");

            // Analytics events and local events both feed the same flows handler, so flows react
            // to either source.
            analytics.OnAnalyticsEventAdded += flowsController.AnalyticsEventPreRaised;

            MeasureController.MeasureStart("LocalEventsController()");
            LocalEventsController localEventsController = new LocalEventsController();
            MeasureController.MeasureEnd("LocalEventsController()");

            localEventsController.OnLocalEventRaised += flowsController.AnalyticsEventPreRaised;
            
            MeasureController.MeasureEnd("InternalInit()");

            // The flag is set before the main-thread block runs, so IsInited can already be true
            // before onSuccess executes. Inside the block, the init event and the caller's
            // callback come first. Flow processing then starts, and system analytics is
            // initialized last with the analytics and config controllers.
            initFinished = true;
            MainThreadDispatcher.RunInMainThread(() =>
            {
                onInitApiEvent.Invoke();
                if (onSuccess != null)
                {
                    onSuccess();
                }

                flowsController.StartProcessing();
                systemAnalyticsController.Initialize(analytics, bundlesController.ConfigController);
            });
        }

        /// <summary>
        /// Login may be called only once, and only after Init has been called. onSuccess is handed
        /// to the backend login, and OnCompletelySync runs when the backend reports complete sync.
        /// </summary>
        public void Login(Action onSuccess)
        {
            if (loginCalled)
            {
                throw new Exception("TGApi.Login() called twice.");
            }

            if (!initCalled)
            {
                throw new SdkNotInitedException("Login");
            }

            loginCalled = true;

            backendController.Login(
                onSuccess,
                OnCompletelySync
            );
        }

        /// <summary>
        /// These three services start only after full sync. Analytics and trait updates both use
        /// the Vortex client created by the backend controller.
        /// </summary>
        void OnCompletelySync()
        {
            analytics.StartProcessingQueue();

            leaderboard.StartSendingScores();
            
            traits.StartRemoteUpdating(backendController.Clients.Vortex);
        }

        public void SaveData()
        {
            backendController.SaveData();
        }

        /// <summary>
        /// IsLogin and PlayerProfile read backendController, which stays null until InternalInit
        /// runs, so reading them earlier throws a NullReferenceException.
        /// </summary>
        public bool IsLogin => backendController.IsLoginCompleted;

        public Guid ApplicationId => settings.AppId;

        /// <summary>
        /// Returns UserId, which comes from BaseController.
        /// </summary>
        public Guid PlayerId => UserId;

        /// <summary>
        /// logonStrategy is created during pre-init, so DeviceId is readable earlier than the
        /// backend-based properties.
        /// </summary>
        public string DeviceId => logonStrategy.DeviceId;

        public IPlayerProfile PlayerProfile => backendController.PlayerProfile;
    }
}
