using System;
using System.Collections;
using System.Reflection;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.General;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Controller
{
    /// <summary>
    /// Hands a controller to the static API class that fronts it: the controller is stored in the
    /// class's static field of that name ("controller" unless named).
    /// </summary>
    public class ClassDependency
    {
        private readonly string fieldName;
        private readonly Type apiType;

        public ClassDependency(Type apiType) : this("controller", apiType) { }

        public ClassDependency(string fieldName, Type apiType)
        {
            this.fieldName = fieldName;
            this.apiType = apiType;
        }

        public void Inject(object controller)
        {
            var field = apiType.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null) throw new TGException(StringUtils.Format("No static field \"{0}\" in {1} for {2}.", fieldName, apiType.FullName, controller.GetType().Name));
            field.SetValue(null, controller);
        }
    }

    /// <summary>
    /// Base of the SDK's controllers: the settings they share, the current user, and the injection
    /// of the controller into its API classes.
    /// </summary>
    public abstract class BaseController
    {
        public const string SETTINGS_RESOURCE = "TGSettings";

        public static Settings settings;

        /// <summary>
        /// The primary id of the signed-in user; empty until the first identity is known.
        /// </summary>
        public static Guid UserId { get; internal set; }

        protected BaseController(params ClassDependency[] dependencies)
        {
            foreach (var dependency in dependencies) dependency.Inject(this);
        }

        /// <summary>
        /// Loads the Settings asset "TGSettings" from the resources.
        /// </summary>
        protected static void LoadSettings()
        {
            settings = UnityThreadSafeAPI.ResourceLoad<Settings>(SETTINGS_RESOURCE);
            if (settings == null) throw new TGException("TG settings not found: no Settings resource \"" + SETTINGS_RESOURCE + "\".");
        }
    }

    public class BaseControllerState
    {
        public int Version;
    }

    /// <summary>
    /// The state file of a controller. The old storage (loadFromOldFileStorage) is the same file as
    /// written by earlier versions: plain JSON without type names.
    /// </summary>
    public class ControllerPersistenceManager : PersistenceManager
    {
        private readonly PersistenceManager oldStorage;

        public ControllerPersistenceManager(string path, string key, bool plainJson) : base(path, key, plainJson)
        {
            oldStorage = new PersistenceManager(path, key, true);
        }

        /// <summary>
        /// useDependency: a file that cannot be read is removed.
        /// </summary>
        public new LoadingResult Load<T>(T defVal, out T result, bool useDependency, bool loadFromOldFileStorage) =>
            loadFromOldFileStorage
                ? oldStorage.Load(defVal, out result, useDependency, false)
                : base.Load(defVal, out result, useDependency, true);
    }

    /// <summary>
    /// A controller whose State is kept in a file: Save writes it now (or on a worker thread when
    /// async), and with saveOnPause it is also written when the application pauses.
    /// </summary>
    public abstract class ControllerWithSave<T> : BaseController where T : BaseControllerState
    {
        public T State;

        protected readonly ControllerPersistenceManager persistenceManager;
        private readonly bool async;

        protected ControllerWithSave(string path, bool async = false, bool saveOnPause = true, bool hasConditional = false)
        {
            this.async = async;
            persistenceManager = new ControllerPersistenceManager(path, settings.AppIdString, hasConditional);
            if (saveOnPause) MonoBehaviourCallbacks.ApplicationPaused += paused => { if (paused && State != null) Save(); };
        }

        protected ControllerWithSave(ClassDependency dependency, string path, bool async = false) : base(dependency)
        {
            this.async = async;
            persistenceManager = new ControllerPersistenceManager(path, settings.AppIdString, false);
        }

        /// <summary>
        /// State becomes the saved state, or defaultState when there is none or it cannot be read.
        /// </summary>
        protected LoadingResult Load(T defaultState, bool removeOnParsingFail = false, bool isLoggingError = true)
        {
            var result = ((PersistenceManager)persistenceManager).Load(defaultState, out T loaded, removeOnParsingFail, isLoggingError);
            State = loaded;
            return result;
        }

        public virtual void Save()
        {
            ActionBeforeSave();
            if (async) AsyncSave(State);
            else persistenceManager.Save(State);
        }

        /// <summary>
        /// Runs before every write of the state, to bring it up to date.
        /// </summary>
        protected virtual void ActionBeforeSave() { }

        /// <summary>
        /// Serializes and encrypts state on a worker thread; the file is written on the main thread.
        /// </summary>
        protected void AsyncSave(T state) => persistenceManager.AsyncSerializationSave(state);
    }

    /// <summary>
    /// Like ControllerWithSave, but the saves asked for during a frame are written once, at the end
    /// of the frame.
    /// </summary>
    public abstract class ControllerWithSaveCoroutine<T> : ControllerWithSave<T> where T : BaseControllerState
    {
        private bool savePending;

        protected ControllerWithSaveCoroutine(string path, bool async = false, bool saveOnPause = true, bool hasConditional = false)
            : base(path, async, saveOnPause, hasConditional) { }

        protected ControllerWithSaveCoroutine(string path, bool async, bool saveOnPause, params ClassDependency[] dependencies)
            : base(path, async, saveOnPause)
        {
            foreach (var dependency in dependencies) dependency.Inject(this);
        }

        public override void Save()
        {
            if (savePending) return;
            savePending = true;
            GlobalCoroutiner.StartGlobalCoroutine(SaveAtEndOfFrame());
        }

        private IEnumerator SaveAtEndOfFrame()
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            savePending = false;
            base.Save();
        }
    }
}
