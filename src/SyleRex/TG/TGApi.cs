#region

using System;
using JetBrains.Annotations;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.General;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.LogonStrategy;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

#endregion

namespace SyleRex.TG {
    /// <summary>
    /// Static facade over one lazily created ApiController. Every member goes through
    /// ControllerInstance, so reading any property creates the controller.
    /// </summary>
    public static class TGApi {
        private static ApiController controller;
        private static ApiController ControllerInstance {
            get {
                // The disk-failure handlers are subscribed only when the controller is created.
                // Subscribing here means they are added once, not once per access, so each write
                // failure is raised a single time.
                if (controller == null) {
                    controller = new ApiController();
                    BasePersistenceManager.WriteOnDiskFailed += RaiseWriteOnDiskFailed;
                    FileDownloader.WriteOnDiskFailed += RaiseWriteOnDiskFailed;
                }

                return controller;
            }
        }
        
        /// <summary>
        /// Raised for write failures from both the persistence manager and the file downloader.
        /// </summary>
        public static event Action<Exception> OnWriteOnDiskFailed;

        /// <summary>
        /// Forwards only when at least one handler is subscribed.
        /// </summary>
        private static void RaiseWriteOnDiskFailed(Exception exception) {
            if (OnWriteOnDiskFailed != null)
                OnWriteOnDiskFailed.Call(exception);
        }

        /// <summary>
        ///     Public player profile.
        /// </summary>
        public static IPlayerProfile PlayerProfile => ControllerInstance.PlayerProfile;

        /// <summary>
        ///     Custom logon strategy.
        /// <note>See <see cref="BaseLogonStrategy" /></note>
        /// </summary>
        public static BaseLogonStrategy CustomLogonStrategy {
            get => ControllerInstance.CustomLogonStrategy;
            set {
                // After init, the setter logs an error and ignores the value instead of throwing.
                // The strategy must be assigned before Init or MultithreadInit.
                if (IsInit) {
                    FlowDebug.LogError("Can't set custom logon strategy after initialization.");
                    return;
                }

                ControllerInstance.CustomLogonStrategy = value;
            }
        }

        /// <summary>
        ///     Custom bookkeeper queue modifier on request fail.
        /// </summary>
        public static BookkeeperQueueModifierOnRequestFail CustomBookkeeperQueueModifierOnRequestFail {
            get => ControllerInstance.CustomBookkeeperQueueModifierOnRequestFail;
            set {
                // Same rule as CustomLogonStrategy: an assignment after init is logged and
                // dropped.
                if (IsInit) {
                    FlowDebug.LogError("Can't set custom bookkeeper queue modifier on request fail after initialization.");
                    return;
                }

                ControllerInstance.CustomBookkeeperQueueModifierOnRequestFail = value;
            }
        }

        
        /// <summary>
        ///     Synchronous initialization method.
        /// </summary>
        /// <param name="playerProfile">Initial player profile.</param>
        /// <param name="onSuccess">Callback if initialization has succeeded.</param>
        /// <exception cref="Exception">Thrown if the SDK helper is not found.</exception>
        public static void Init(IPlayerProfile playerProfile, Action onSuccess) {
            // Runs first, so a missing helper throws before Init and its measurement start.
            CheckInitConditions();
            // The measure runs until ControllerInstance.Init returns. It is not tied to when
            // onSuccess fires.
            MeasureController.MeasureStart("TGApi.Init()");
            ControllerInstance.Init(playerProfile, onSuccess.Wrap());
            MeasureController.MeasureEnd("TGApi.Init()");
        }

        /// <summary>
        /// Throws a plain Exception, not SdkNotInitedException.
        /// </summary>
        private static void CheckInitConditions() {
            if (!SdkHelper.IsExist) {
                throw new Exception("TGHelper not found!");
            }
        }

        /// <summary>
        ///     Asynchronous initialization method.
        /// </summary>
        /// <param name="playerProfile">Initial player profile.</param>
        /// <param name="onSuccess">Callback if initialization has succeeded.</param>
        /// <param name="onFail">Callback if initialization has failed.</param>
        public static void MultithreadInit(IPlayerProfile playerProfile, Action onSuccess, Action<Exception> onFail) {
            // Unlike Init, this call is not measured. A missing helper still throws here instead
            // of reaching onFail.
            CheckInitConditions();
            ControllerInstance.MultithreadInit(playerProfile,
                                               onSuccess.Wrap(),
                                               onFail.Wrap());
        }

        /// <summary>
        ///     Authorize user and download his experiments.
        /// </summary>
        /// <param name="callback">Callback if login has succeeded.</param>
        public static void Login(Action callback) {
            // Before init, login is skipped and callback is never invoked.
            if (!SdkStateChecker.CheckInitComplete("login")) return;
            
            MeasureController.MeasureStart("TGApi.Login()");
            ControllerInstance.Login(callback.Wrap());
            MeasureController.MeasureEnd("TGApi.Login()");
        }

        /// <summary>
        ///     Save all necessary data. Use it if you have canceled the application.
        /// </summary>
        public static void SaveData() {
            // Before init, nothing is saved.
            if (!SdkStateChecker.CheckInitComplete("save data")) return;
            
            MeasureController.MeasureStart("TGApi.SaveData()");
            ControllerInstance.SaveData();
            MeasureController.MeasureEnd("TGApi.SaveData()");
        }

        /// <summary>
        ///     Device id.
        /// </summary>
        public static string DeviceId {
            get {
                // Returns null before init.
                if (!SdkStateChecker.CheckInitComplete("get initial device id")) return null;
                return ControllerInstance.DeviceId;
            }
        }

        /// <summary>
        ///     Application id.
        /// </summary>
        public static Guid AppId => ControllerInstance.ApplicationId;

        /// <summary>
        ///     User id.
        /// </summary>
        public static Guid UserId => ControllerInstance.PlayerId;

        /// <summary>
        ///     Is user logged in.
        /// </summary>
        public static bool IsLogin => ControllerInstance.IsLogin;

        /// <summary>
        ///     Event invokes if init has succeeded.
        /// </summary>
        public static event Action OnInit;

        /// <summary>
        ///     Flag it true if init has succeeded.
        /// </summary>
        public static bool IsInit => ControllerInstance.IsInited;

        /// <summary>
        /// Reads the connection checker directly, with no init check, so it works before Init.
        /// </summary>
        public static bool IsOnline => BaseSingleton<InternetConnectionChecker>.Instance.IsOnline;

        public static event Action OnProfileUpdate;

        /// <summary>
        /// Nothing in this class calls this. [UsedImplicitly] tells inspections it is reached in a
        /// way they cannot see.
        /// </summary>
        [UsedImplicitly]
        private static void RaiseOnProfileUpdate() {
            if (OnProfileUpdate != null)
                OnProfileUpdate.Call();
        }

        [UsedImplicitly]
        private static void RaiseOnInit() {
            if (OnInit != null)
                OnInit.Call();
        }
    }

    public class SdkNotInitedException : Exception {
        public SdkNotInitedException(string message) : base(message) { }
    }

    public class UserNotLoggedInException : Exception {
        public UserNotLoggedInException(string message) : base(message) { }
    }
}
