using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Hash;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG
{
    /// <summary>
    /// Static entry point for reading the remote config. Value getters check SDK init and return
    /// defaults before it; callback-based getters always invoke the callback.
    /// </summary>
    public static class TGConfig
    {
        /// <summary>
        /// Private and never assigned in this class, so it can only be set from outside through
        /// reflection. Every member below that uses it depends on that having happened first,
        /// because the init checks guard only the call, not this field.
        /// </summary>
        [UsedImplicitly] private static BundlesController         controller;
        [UsedImplicitly] private static FlowConfigGetterController flowConfigGetter;
        private static PackageConfigGetterController packageConfigGetter;
        private static TGBaseHashAlgorithm customHashAlgorithm;

        /// <summary>
        /// Config version.
        /// </summary>
        public static int ConfigVersion
        {
            get
            {
                // Before init this returns 0, which callers can't tell apart from a real version
                // 0.
                if (!SdkStateChecker.CheckInitComplete("get config version"))
                    return default(int);

                return controller.ConfigController.Version;
            }
        }

        /// <summary>
        /// UpdateTime of current version of the config.
        /// </summary>
        public static DateTime UpdateTime
        {
            get
            {
                // DateTime.MinValue marks "not initialized" here.
                if (!SdkStateChecker.CheckInitComplete("get config update time"))
                    return DateTime.MinValue;

                return controller.ConfigController.Updated;
            }
        }

        /// <summary>
        /// Raised only through the private Raise methods below, each of which goes through
        /// SafeCallback.
        /// </summary>
        public static event Action<TGGameEvent> OnGameEventEnroll;
        public static event Action<TGGameEvent> OnGameEventUpdated;
        public static event Action<TGGameEvent> OnGameEventClosed;
        public static event Action<TGExperiment, int, string> OnExperimentAutoEnroll;
        public static event Action OnConfigEnroll;
        public static event Action OnConfigDownloaded;
        public static event Action<TGRemovedFileInfo> OnFileRemoved;

        /// <summary>
        /// Override for for experiments availability check for custom logic like login.
        /// If false - config will be available. But experiment will be removed from segments.
        /// Default: null.
        /// </summary>
        public static Func<TGExperiment, bool> ExperimentsAvailabilityCustomChecking
        {
            get { return experimentAvailabilityCustomChecking; }
            set
            {
                // Once the SDK is initialized the assignment is ignored and only an error is
                // logged, so install the hook before init.
                if (!CheckNotInit("experiments availability custom checking"))
                    return;

                experimentAvailabilityCustomChecking = value;
            }
        }
        private static Func<TGExperiment, bool> experimentAvailabilityCustomChecking;

        /// <summary>
        /// Override for for game events availability check for custom logic like login.
        /// Default: null.
        /// </summary>
        public static Func<TGGameEvent, bool> GameEventAvailabilityCustomChecking
        {
            get { return gameEventAvailabilityCustomChecking; }
            set
            {
                if (!CheckNotInit("game event availability custom checking"))
                    return;

                gameEventAvailabilityCustomChecking = value;
            }
        }
        private static Func<TGGameEvent, bool> gameEventAvailabilityCustomChecking;
        
        /// <summary>
        /// Override for for config availability check intended for custom logic like login.
        /// Default: null.
        /// </summary>
        public static Func<TGConfigRoot, bool> ConfigAvailabilityCustomChecking
        {
            get => configAvailabilityCustomChecking;
            set
            {
                if (!CheckNotInit("config availability custom checking"))
                    return;

                configAvailabilityCustomChecking = value;
            }
        }

        private static Func<TGConfigRoot, bool> configAvailabilityCustomChecking;

        /// <summary>
        /// Return game events active for this session.
        /// </summary>
        public static List<TGGameEvent> GameEvents
        {
            get
            {
                // The list is created before the init check, so callers always get a list, empty
                // before init, never null. Each read builds a new list and new wrappers, so cache
                // the result rather than reading the property in a loop.
                var list = new List<TGGameEvent>();
                if (!SdkStateChecker.CheckInitComplete("get game events"))
                    return list;

                foreach (var gameEvent in controller.GameEventsController.GameEvents)
                    list.Add(new TGGameEvent(gameEvent, controller.GameEventsController, controller.FileStorageController));
                
                return list;
            }
        }

        /// <summary>
        /// Return game events inactive for this session because of server datetime.
        /// </summary>
        public static List<TGPastDueGameEvent> PastDueGameEvents
        {
            get
            {
                // Same contract as GameEvents: always a new list, empty before init.
                var list = new List<TGPastDueGameEvent>();
                if (!SdkStateChecker.CheckInitComplete("get past due game events"))
                    return list;

                foreach (var gameEvent in controller.GameEventsController.PastDueEvents)
                    list.Add(new TGPastDueGameEvent(gameEvent, controller.GameEventsController, controller.FileStorageController));

                return list;
            }
        }

        /// <summary>
        /// Custom algorithm for local files hashing, specified before TG initialization.
        /// </summary>
        public static TGBaseHashAlgorithm CustomHashAlgorithm
        {
            // Read-only here; SetCustomLocalFilesHashAlgorithm is the only way to change it.
            get { return customHashAlgorithm; }
        }

        /// <summary>
        /// Set custom hash algorithm call it before init. 
        /// </summary>
        public static void SetCustomLocalFilesHashAlgorithm(TGBaseHashAlgorithm value)
        {
            // Has no effect after init, so it must be called before TG initialization for local
            // files to be hashed with this algorithm.
            if(!CheckNotInit("custom hash algorithm"))
                return;

            customHashAlgorithm = value;
        }

        /// <summary>
        /// Guard for settings that only take effect before TGApi initializes. After init it logs an
        /// error and returns false, and callers then drop the new value silently, so no setting can
        /// change once the SDK is running.
        /// </summary>
        private static bool CheckNotInit(string value)
        {
            if (TGApi.IsInit)
            {
                FlowDebug.LogError("Can't set \"" + value + "\" after initialization.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Normally, mutation calculates during new config enroll.
        /// You can call this method if need to force recalculation of config mutations.
        /// </summary>
        public static void RecalculateConfigMutations()
        {
            if (!SdkStateChecker.CheckInitComplete("recalculate config mutations"))
                return;

            // Passes false to the controller's recalculation; the meaning of that flag lies with
            // the controller.
            controller.ConfigController.RecalculateMutations(false);
        }

        /// <summary>
        /// Force check config updates.
        /// Normally check occurs automatically for new experiments and after close session.
        /// </summary>
        public static bool CheckConfigUpdates(bool withExperiments = true)
        {
            if (!SdkStateChecker.CheckInitComplete("check config updates"))
                return false;
            
            return controller.CheckConfigUpdates(withExperiments);
        }

        /// <summary>
        /// Force check game events updates. 
        /// Normally check occurs automatically for new experiments and after close session.
        /// </summary>
        public static bool CheckGameEventsUpdates(bool withExperiments = true)
        {
            if (!SdkStateChecker.CheckInitComplete("check game events updates"))
                return false;

            return controller.CheckGameEventsUpdates(withExperiments);
        }
        
        /// <summary>
        /// Private and not called anywhere in this class, so only reflection can reach it, as with
        /// the other Raise methods. Keep the name and parameter list as they are, because a
        /// mismatch surfaces only at run time. The null check skips the call when no handler is
        /// subscribed.
        /// </summary>
        [UsedImplicitly]
        private static void RaiseConfigDownloaded()
        {
            if (OnConfigDownloaded != null)
                SafeCallback.Call(OnConfigDownloaded);    
        }

        [UsedImplicitly]
        private static void RaiseRemovingFile(TGRemovedFileInfo info)
        {
            if (OnFileRemoved != null)
                SafeCallback.Call(OnFileRemoved, info);   
        }
        
        [UsedImplicitly]
        private static void RaiseNewConfigEnroll()
        {
            if (OnConfigEnroll != null)
                SafeCallback.Call(OnConfigEnroll);    
        }
        
        [UsedImplicitly]
        private static void RaiseGameEventEnroll(TGGameEvent gameEvent)
        {
            if (OnGameEventEnroll != null)
                SafeCallback.Call(OnGameEventEnroll, gameEvent);    
        }

        [UsedImplicitly]
        private static void RaiseGameEventUpdated(TGGameEvent gameEvent)
        {
            if (OnGameEventUpdated != null)
                SafeCallback.Call(OnGameEventUpdated, gameEvent);                                         
        }

        [UsedImplicitly]
        private static void RaiseGameEventClosed(TGGameEvent gameEvent)
        {
            if (OnGameEventClosed != null)
                SafeCallback.Call(OnGameEventClosed, gameEvent);                       
        }

        /// <summary>
        /// The variant and segment are passed through unchanged to subscribers, in the same order
        /// as the event's type arguments.
        /// </summary>
        [UsedImplicitly]
        private static void RaiseExperimentAutoEnroll(TGExperiment experiment, int variant, string segment)
        {
            if (OnExperimentAutoEnroll != null)
                SafeCallback.Call(OnExperimentAutoEnroll, experiment, variant, segment);                       
        }

        /// <summary>
        /// Returns root node.
        /// </summary>
        public static TGConfigRoot GetRootNode()
        {
            // Null before init, so callers must check before walking the tree.
            if (!SdkStateChecker.CheckInitComplete("get config root node"))
                return null;

            return controller.ConfigController.GetRootNode();
        }

        /// <summary>
        /// Return node from current config.
        /// </summary>
        public static TGConfigNode GetNode(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get config node"))
                return null;

            return new TGConfigNode(path, controller.ConfigController.GetNode(path), controller.FileStorageController);    
        }

        /// <summary>
        /// Try return node from current config.
        /// </summary>
        public static bool TryGetNode(string path, out TGConfigNode result)
        {
            if (!SdkStateChecker.CheckInitComplete("get config node"))
            {
                result = null;
                return false;
            }

            ConfigNode tmp;
            if (!controller.ConfigController.TryGetNode(path, out tmp))
            {
                result = null;
                return false;
            }

            result = new TGConfigNode(path, tmp, controller.FileStorageController); 
            return true;
        }

        /// <summary>
        /// Return DateTime value from current config.
        /// </summary>
        public static DateTime GetDateTime(string path, bool ignoreTimezone = false)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return DateTime.MinValue;

            return controller.ConfigController.GetDateTime(path, ignoreTimezone);
        }

        /// <summary>
        /// Try return DateTime value from current config.
        /// </summary>
        public static bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false)
        {
            // defval is a DateTime but result is a DateTimeOffset, so the implicit conversion
            // applies. A Utc defval gets offset zero; any other Kind gets the local offset.
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                result = defval;
                return false;
            }

            return controller.ConfigController.TryGetDateTime(path, out result, defval, ignoreTimezone);
        }

        /// <summary>
        /// Return double value from current config.
        /// </summary>
        public static double GetDouble(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return 0d;

            return controller.ConfigController.GetDouble(path);
        }

        /// <summary>
        /// Try return double value from current config.
        /// </summary>
        public static bool TryGetDouble(string path, out double result, double defval = 0d)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                result = defval;
                return false;
            }

            return controller.ConfigController.TryGetDouble(path, out result, defval);
        }

        /// <summary>
        /// Return int value from current config.
        /// </summary>
        public static int GetInt(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return default(int);

            return controller.ConfigController.GetInt(path);
        }

        /// <summary>
        /// Try return int value from current config.
        /// </summary>
        public static bool TryGetInt(string path, out int result, int defval = 0)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                result = defval;
                return false;
            }

            return controller.ConfigController.TryGetInt(path, out result, defval);
        }

        /// <summary>
        /// Return flow id.
        /// </summary>
        public static long GetFlowId(string path)
        {
            // No initialization check here, unlike the typed value getters, so the controller must
            // already be set before this is called. The same holds for the other id, flow,
            // package, item and variable getters below.
            return controller.ConfigController.GetFlowId(path);
        }

        /// <summary>
        /// Return package id (Guid).
        /// </summary>
        public static Guid GetPackageId(string path)
        {
            return controller.ConfigController.GetPackageId(path);
        }

        /// <summary>
        /// Try return flow id.
        /// </summary>
        public static bool TryGetFlowId(string path, out long result, long defaultValue = 0L)
        {
            return controller.ConfigController.TryGetFlowId(path, out result, defaultValue);
        }

        /// <summary>
        /// Return Flow from current config.
        /// </summary>
        public static TGFlow GetFlow(string path)
        {
            return flowConfigGetter.GetEntity(path, controller.ConfigController);
        }

        /// <summary>
        /// Try return Flow value from current config.
        /// </summary>
        public static bool TryGetFlow(string path, out TGFlow flow)
        {
            return flowConfigGetter.TryGetEntity(path, controller.ConfigController, out flow);
        }

        /// <summary>
        /// Return Package from current config.
        /// </summary>
        public static TGPackage GetPackage(string path)
        {
            return packageConfigGetter.GetEntity(path, controller.ConfigController);
        }

        /// <summary>
        /// Try return Package value from current config.
        /// </summary>
        public static bool TryGetPackage(string path, out TGPackage package)
        {
            return packageConfigGetter.TryGetEntity(path, controller.ConfigController, out package);
        }

        /// <summary>
        /// Return inventory item id.
        /// </summary>
        public static Guid GetItemId(string path)
        {
            return controller.ConfigController.GetItemId(path);
        }

        /// <summary>
        /// Try return Package Id
        /// </summary>
        public static bool TryGetPackageId(string path, out Guid result, Guid defval = default(Guid))
        {
            return controller.ConfigController.TryGetPackageId(path, out result, defval);
        }

        /// <summary>
        /// Try return Item Id
        /// </summary>
        public static bool TryGetItemId(string path, out Guid result, Guid defval = default(Guid))
        {
            return controller.ConfigController.TryGetItemId(path, out result, defval);
        }

        /// <summary>
        /// Return InventoryItem from current config.
        /// </summary>
        public static TGInventoryItem GetItem(string path)
        {
            // Resolves in two steps: the config holds only the item id, and the item itself comes
            // from the inventory lookup.
            Guid guid = GetItemId(path);
            return TGInventoryItem.GetItemById(guid);
        }

        /// <summary>
        /// Try return InventoryItem value from current config.
        /// </summary>
        public static bool TryGetItem(string path, out TGInventoryItem item)
        {
            // The out parameter must be assigned on every path. Null together with false covers
            // both a missing id and an id with no matching item.
            item = null;

            Guid guid;
            if (TryGetItemId(path, out guid))
                return TGInventoryItem.TryGetItemById(guid, out item);

            return false;
        }

        /// <summary>
        /// Return string value from current config.
        /// </summary>
        public static string GetString(string path)
        {
            // Null before init, whereas TryGetString hands back defval, empty by default.
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return null;

            return controller.ConfigController.GetString(path);
        }

        /// <summary>
        /// Try return string value from current config.
        /// </summary>
        public static bool TryGetString(string path, out string result, string defval = "")
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                result = defval;
                return false;
            }

            return controller.ConfigController.TryGetString(path, out result, defval);
        }

        /// <summary>
        /// Return bool value from current config.
        /// </summary>
        public static bool GetBool(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return false;

            return controller.ConfigController.GetBool(path);
        }

        /// <summary>
        /// Try return bool value from current config.
        /// </summary>
        public static bool TryGetBool(string path, out bool result, bool defval = false)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                result = defval;
                return false;
            }

            return controller.ConfigController.TryGetBool(path, out result, defval);
        }

        /// <summary>
        /// Return file description.
        /// </summary>
        public static TGBinaryInfo GetBinaryInfo(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
                return default(TGBinaryInfo);

            return new TGBinaryInfo(controller.ConfigController.GetBinaryInfo(path));
        }

        public static bool TryGetBinaryInfo(string path, out TGBinaryInfo result)
        {
            BinaryInfo info = null;
            bool found = SdkStateChecker.CheckInitComplete("get config data") && controller.ConfigController.TryGetBinaryInfo(path, out info);
            result = found ? new TGBinaryInfo(info) : default(TGBinaryInfo);
            return found;
        }

        /// <summary>
        /// Return file content.
        /// </summary>
        public static void GetBinary(string path, Action<byte[]> callback)
        {
            // Before init the callback runs synchronously with null. Otherwise it is wrapped and
            // answered by the controller, possibly later, so don't assume which thread or frame it
            // runs on.
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, (byte[]) null);
                return;
            }

            // The callback is wrapped before being handed over, so it is invoked through
            // SafeCallback rather than directly by the controller.
            controller.ConfigController.GetBinary(path, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Return ConfigVariable value from current config.
        /// </summary>
        public static TGConfigVariable GetVariable(string path)
        {
            return controller.ConfigController.GetVariable(path).ToApiVariable(path, controller.FileStorageController);  
        }

        /// <summary>
        /// Try return ConfigVariable value from current config.
        /// </summary>
        public static bool TryGetVariable(string path, out TGConfigVariable result)
        {
            ConfigVariable bdlsVar;
            if (!controller.ConfigController.TryGetVariable(path, out bdlsVar))
            {
                result = null;
                return false;
            }

            result = bdlsVar.ToApiVariable(path, controller.FileStorageController);                  
            return true;
        }

        /// <summary>
        /// Return Unity AssetBundle from local storage using path from config.
        /// </summary>
        public static void GetAssetBundle(string path, Action<AssetBundle> callback)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, (AssetBundle) null);
                return;
            }

            controller.ConfigController.GetAssetBundle(path, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Try return file content.
        /// </summary>
        public static bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null)
        {
            // Before init the callback gets defval immediately and the result is false, so callers
            // can treat this the same as a missing path.
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            return controller.ConfigController.TryGetBinary(path, SafeCallback.Wrap(callback), defval);
        }

        /// <summary>
        /// Try return Unity AssetBundle from local storage using path from config.
        /// </summary>
        public static bool TryGetAssetBundle(string path, Action<AssetBundle> callback, AssetBundle defval = null)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            controller.ConfigController.TryGetAssetBundle(path, SafeCallback.Wrap(callback), defval);
            // Returns true whenever the SDK is initialized; the result of the asset bundle lookup
            // reaches the caller only through the callback.
            return true;
        }

        /// <summary>
        /// Return file content as string.
        /// </summary>
        public static void GetBinaryAsString(string path, Action<string> callback)
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, (string) null);
                return;
            }

            controller.ConfigController.GetBinaryAsString(path, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Try get content of the file as string.
        /// </summary>
        public static bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "")
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            return controller.ConfigController.TryGetBinaryAsString(path, SafeCallback.Wrap(callback), defval);
        }

        /// <summary>
        /// Get object tree from the file associated with the config object by path. Called callback when operation completed.
        /// </summary>
        public static void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings settings = null) where T : class
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, (T)null);
                return;
            }

            controller.ConfigController.GetBinaryAsJson(path, SafeCallback.Wrap(callback), settings);
        }

        /// <summary>
        /// Try get and return object tree from the file associated with the config object by path.
        /// Called callback when operation completed.
        /// </summary>
        public static bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings settings = null) where T : class
        {
            if (!SdkStateChecker.CheckInitComplete("get config data"))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            return controller.ConfigController.TryGetBinaryAsJson(path, SafeCallback.Wrap(callback), defval, settings);
        }

        /// <summary>
        /// Suggest file download. Called callback when operation completed.
        /// </summary>
        public static void StartDownloadBinary(string path, Action<byte[]> callback = null)
        {
            if (!SdkStateChecker.CheckInitComplete("start download binary"))
            {
                SafeCallback.Call(callback, (byte[])null);
                return;
            }

            controller.ConfigController.StartDownloadBinary(path, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Delete binary on local device.
        /// </summary>
        public static void DeleteBinary(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("delete binary"))
            {
                return;
            }

            controller.ConfigController.DeleteBinary(path);            
        }

        /// <summary>
        /// Return availability of the binary on local device.
        /// </summary>
        public static TGBinaryStatus GetFileAvailability(string path)
        {
            if (!SdkStateChecker.CheckInitComplete("get binary availability"))
                return null;

            return controller.ConfigController.GetBinaryAvailability(path);
        }
    }

    [Serializable]
    public class TGConfigBinary : TGConfigVariable
    {
        public readonly TGBinaryInfo Value;

        private readonly FileStorageController fileStorageController;

        public TGConfigBinary(string name, ConfigBinary binary, FileStorageController fileStorageController) : base(name, binary)
        {
            this.fileStorageController = fileStorageController;
            Value = new TGBinaryInfo(binary.Value);
        }

        public override TGConfigDataType Type { get { return TGConfigDataType.Binary; } }

        /// <summary>
        /// Converting a null TGConfigBinary throws NullReferenceException, as do the other implicit
        /// operators here.
        /// </summary>
        public static implicit operator TGBinaryInfo(TGConfigBinary data) { return data.Value; }

        public void GetBinary(Action<byte[]> callback)
        {
            // Reads straight from file storage by Value.Location, with no SDK init check.
            fileStorageController.GetFile(Value.Location, SafeCallback.Wrap(callback));
        }

        public void GetAssetBundle(Action<AssetBundle> callback)
        {
            fileStorageController.GetAssetBundle(Value.Location, SafeCallback.Wrap(callback));
        }
    }

    [Serializable]
    public class TGConfigBool : TGConfigVariable
    {
        public readonly bool Value;

        public TGConfigBool(string name, ConfigBool boolElement) : base(name, boolElement)
        {
            Value = boolElement.Value;
        }

        public override TGConfigDataType Type
        {
            get { return TGConfigDataType.Bool; }
        }

        public static implicit operator bool(TGConfigBool data)
        {
            return data.Value;
        }
    }

    public class TGWrongTypeException : Exception
    {
        /// <summary>
        /// Example message for path "a/b": Value "a/b" isn't type &lt;type&gt; ( but
        /// &lt;expectedType&gt;).
        /// </summary>
        public TGWrongTypeException(string path, Type type, Type expectedType)
            : base("Value \"" + path + "\" isn't type " + type + " ( but " + expectedType + ").")
        {
        }
    }

    public class TGNotFoundValueException : Exception
    {
        /// <summary>
        /// Thrown for a path with no value; the Try methods avoid it by returning defval.
        /// </summary>
        public TGNotFoundValueException(string path)
            : base("Value \"" + path + "\" not found.")
        {
        }
    }

    /// <summary>
    /// Represent json structure like a tree. Node can be value type or complex type with inner fields
    /// (complex field analog is simple dictionary where key is tag of variable and value is node). 
    /// </summary>
    [Serializable]
    public partial class TGConfigNode : TGConfigVariable, IEnumerable<TGConfigVariable>
    {
        /// <summary>
        /// The wrapped tree that all lookups on this node delegate to. Child wrappers share the
        /// same file storage controller.
        /// </summary>
        private ConfigNode node;
        private FileStorageController fileStorageController;

        /// <summary>
        /// Static, so one getter serves every node, and each call passes in its own node.
        /// </summary>
        [UsedImplicitly] private static FlowConfigGetterController flowConfigGetter;
        [UsedImplicitly] private static PackageConfigGetterController packageConfigGetter;

        public TGConfigNode(string path, ConfigNode node, FileStorageController fileStorageController) : base(path, node)
        {
            this.fileStorageController = fileStorageController;
            this.node = node;
        }

        /// <summary>
        /// Convert to custom object using custom Json serializer.   
        ///  
        /// Return instance of the object, if json object has wrong structure then 
        /// missed fields are null and dictionaries are empty but will works properly.
        /// So if you add new fields on client side that don't present in config then their values will be default.
        /// </summary>
        /// <typeparam name="T">Type of custom object.</typeparam>
        /// <param name="serializer">Need for using extra formatters.</param>
        public T ToObject<T>(JsonSerializer serializer = null)
        {
            // Fields missing from the config keep their default values in T, so adding client-side
            // fields is tolerated.
            return node.ToObject<T>(serializer);
        }

        
        /// <summary>
        /// Return ConfigVariable value from current config.
        /// </summary>
        public TGConfigVariable GetVariable(string path)
        {
            return node.GetVariable(path).ToApiVariable(path, fileStorageController);   
        }

        /// <summary>
        /// Try return ConfigVariable value from current config.
        /// </summary>
        public bool TryGetVariable(string path, out TGConfigVariable result)
        {
            ConfigVariable bdlsVar;
            if(!node.TryGetVariable(path, out bdlsVar))
            {
                result = null;
                return false;    
            }

            result = bdlsVar.ToApiVariable(path, fileStorageController);
            return true;
        }

        /// <summary>
        /// Return child node from current node.
        /// </summary>
        public TGConfigNode GetNode(string path)
        {
            // Child paths are relative to this node, and the path is stored as the child's name.
            return new TGConfigNode(path, node.GetNode(path), fileStorageController);            
        }

        /// <summary>
        /// Try return child node from current node.
        /// </summary>
        public bool TryGetNode(string path, out TGConfigNode result, TGConfigNode defValue = null)
        {
            ConfigNode bdlsNode;
            if (!node.TryGetNode(path, out bdlsNode))
            {
                result = null;
                return false;    
            }

            result = new TGConfigNode(path, bdlsNode, fileStorageController);
            return true;
        }

        /// <summary>
        /// Return DateTime value from current config.
        /// </summary>
        public DateTime GetDateTime(string path, bool ignoreTimezone = false)
        {
            return node.GetDateTime(path, ignoreTimezone);
        }

        /// <summary>
        /// Try return DateTime value from current config.
        /// </summary>
        public bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false)
        {
            return node.TryGetDateTime(path, out result, defval, ignoreTimezone);
        }

        /// <summary>
        /// Return double value from current config.
        /// </summary>
        public double GetDouble(string path)
        {
            return node.GetDouble(path);
        }
        
        /// <summary>
        /// Try return double value from current config.
        /// </summary>
        public bool TryGetDouble(string path, out double result, double defval = 0d)
        {
            return node.TryGetDouble(path, out result, defval);
        }

        /// <summary>
        /// Return int value from current config.
        /// </summary>
        public int GetInt(string path)
        {
            return node.GetInt(path);
        }

        /// <summary>
        /// Try return int value from current config.
        /// </summary>
        public bool TryGetInt(string path, out int result, int defval = 0)
        {
            return node.TryGetInt(path, out result, defval);
        }

        public string GetString(string path)
        {
            return node.GetString(path);
        }

        public Guid GetPackageId(string path)
        {
            return node.GetPackageId(path);
        }

        public Guid GetItemId(string path)
        {
            return node.GetItemId(path);
        }

        /// <summary>
        /// Return flow id.
        /// </summary>
        public long GetFlowId(string path)
        {
            return node.GetFlowId(path);
        }

        /// <summary>
        /// Try return flow id.
        /// </summary>
        public bool TryGetFlowId(string path, out long result, long defaultValue = 0L)
        {
            return node.TryGetFlowId(path, out result, defaultValue);
        }

        /// <summary>
        /// Try return string value from current config.
        /// </summary>
        public bool TryGetString(string path, out string result, string defval = "")
        {
            return node.TryGetString(path, out result, defval);
        }

        /// <summary>
        /// Try return Package Id
        /// </summary>
        public bool TryGetPackageId(string path, out Guid result, Guid defval = default (Guid))
        {
            return node.TryGetPackageId(path, out result, defval);
        }

        /// <summary>
        /// Try return Item Id
        /// </summary>
        public bool TryGetItemId(string path, out Guid result, Guid defval = default(Guid))
        {
            return node.TryGetItemId(path, out result, defval);
        }

        public bool GetBool(string path)
        {
            return node.GetBool(path);
        }

        public bool TryGetBool(string path, out bool result, bool defval = false)
        {
            return node.TryGetBool(path, out result, defval);
        }

        /// <summary>
        /// Return file description.
        /// </summary>
        public TGBinaryInfo GetBinaryInfo(string path)
        {
            return new TGBinaryInfo(node.GetBinaryInfo(path));
        }

        public bool TryGetBinaryInfo(string path, out TGBinaryInfo result)
        {
            bool found = node.TryGetBinaryInfo(path, out BinaryInfo info);
            result = found ? new TGBinaryInfo(info) : default(TGBinaryInfo);
            return found;
        }

        /// <summary>
        /// Suggest file download. Called callback when operation completed.
        /// </summary>
        public void StartDownloadBinary(string path, Action<byte[]> callback = null)
        {   
            // When the path has no binary info, nothing is downloaded and the callback is never
            // invoked, unlike GetBinary, which reports null.
            TGBinaryInfo info;
            if(TryGetBinaryInfo(path, out info))
                fileStorageController.StartDownloading(info.Location, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Return availability of the binary on local device.
        /// </summary>
        public TGBinaryStatus GetBinaryAvailability(string path)
        {
            TGBinaryInfo info;
            // Null, not a status object, when the path holds no binary info.
            return TryGetBinaryInfo(path, out info) ? fileStorageController.GetFileAvailability(info.Location) : null;
        }

        /// <summary>
        /// Delete binary on local device.
        /// </summary>
        public void DeleteBinary(string path)
        {
            TGBinaryInfo info;
            // A missing path is a silent no-op.
            if (TryGetBinaryInfo(path, out info))
            {
                fileStorageController.DeleteFile(info.Location);   
            }
        }

        /// <summary>
        /// Return file content.
        /// </summary>
        public void GetBinary(string path, Action<byte[]> callback)
        {
            BinaryInfo info = node.GetBinaryInfo(path);
            // A missing path still calls back, with null, so the caller is always answered.
            if (info == null)
            {
                SafeCallback.Call(callback, (byte[]) null);
                return;
            }

            fileStorageController.GetFile(info.Location, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Return Unity AssetBundle from local storage using path from config.
        /// </summary>
        public void GetAssetBundle(string path, Action<AssetBundle> callback)
        {
            BinaryInfo info = node.GetBinaryInfo(path);
            if (info == null)
            {
                SafeCallback.Call(callback, (AssetBundle)null);
                return;
            }

            fileStorageController.GetAssetBundle(info.Location, SafeCallback.Wrap(callback));
        }

        /// <summary>
        /// Try return file content.
        /// </summary>
        public bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null)
        {
            BinaryInfo info;
            // True means only that the path resolved to a file location. The content, or a failure
            // to load it, arrives later through the callback.
            if (!node.TryGetBinaryInfo(path, out info))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            fileStorageController.GetFile(info.Location, SafeCallback.Wrap(callback));
            return true;
        }

        /// <summary>
        /// Try return Unity AssetBundle from local storage using path from config.
        /// </summary>
        public bool TryGetAssetBundle(string path, Action<AssetBundle> callback, AssetBundle defval = null)
        {
            BinaryInfo info;
            if (!node.TryGetBinaryInfo(path, out info))
            {
                SafeCallback.Call(callback, defval);
                return false;
            }

            fileStorageController.GetAssetBundle(info.Location, SafeCallback.Wrap(callback));
            return true;
        }

        /// <summary>
        /// Return file content as string.
        /// </summary>
        public void GetBinaryAsString(string path, Action<string> callback)
        {
            // The bytes are decoded as UTF-8. A file in any other encoding yields altered text
            // instead of an error.
            GetBinary(path, bytes =>
            {
                string value = bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
                callback.Invoke(value);
            });
        }

        /// <summary>
        /// Try get content of the file as string.
        /// </summary>
        public bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "")
        {
            // Passes null rather than a byte default, so a missing path arrives here as null and
            // maps to defval. The returned bool reports only whether the path was found; the
            // content comes later through the callback.
            return TryGetBinary(path, bytes =>
            {
                if (bytes == null)
                {
                    callback.Invoke(defval);
                    return;
                }

                string value = System.Text.Encoding.UTF8.GetString(bytes);
                callback.Invoke(value);

            }, null);
        }

        /// <summary>
        /// Get object tree from the file associated with the config object by path.
        /// Called callback when operation completed.
        /// </summary>
        public void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings settings = null) where T : class
        {
            // Builds on GetBinaryAsString. A null settings argument falls back to Newtonsoft's
            // default settings.
            GetBinaryAsString(path, s =>
            {
                T value = s == null ? null : JsonConvert.DeserializeObject<T>(s, settings);
                callback.Invoke(value);
            });
        }

        /// <summary>
        /// Try get and return object tree from the file associated with the config object by path.
        /// Called callback when operation completed.
        /// </summary>
        public bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings settings = null) where T : class
        {
            // Passes String.Empty as the string default, so a missing path reaches this lambda as
            // an empty string. An empty file is therefore treated the same as a missing one and
            // yields defval instead of being deserialized.
            return TryGetBinaryAsString(path, s =>
            {
                // Empty and null are both treated as missing.
                if (string.IsNullOrEmpty(s))
                {
                    callback.Invoke(defval);
                    return;
                }

                T value = JsonConvert.DeserializeObject<T>(s, settings);
                callback.Invoke(value);

            }, String.Empty);
        }

        /// <summary>
        /// Return Flow from current config.
        /// </summary>
        public TGFlow GetFlow(string path)
        {
            return flowConfigGetter.GetEntity(path, node);
        }

        /// <summary>
        /// Try return Flow value from current config.
        /// </summary>
        public bool TryGetFlow(string path, out TGFlow flow)
        {
            return flowConfigGetter.TryGetEntity(path, node, out flow);
        }

        /// <summary>
        /// Return InventoryItem from current config.
        /// </summary>
        public TGInventoryItem GetItem(string path)
        {
            // Same two-step resolution as TGConfig.GetItem, scoped to this node.
            Guid guid = GetItemId(path);
            return TGInventoryItem.GetItemById(guid);
        }

        /// <summary>
        /// Try return InventoryItem value from current config.
        /// </summary>
        public bool TryGetItem(string path, out TGInventoryItem item)
        {
            item = null;

            Guid guid;
            if (TryGetItemId(path, out guid))
                return TGInventoryItem.TryGetItemById(guid, out item);

            return false;
        }

        /// <summary>
        /// Return Package from current config.
        /// </summary>
        public TGPackage GetPackage(string path)
        {
            return packageConfigGetter.GetEntity(path, node);
        }

        /// <summary>
        /// Try return Package value from current config.
        /// </summary>
        public bool TryGetPackage(string path, out TGPackage package)
        {
            return packageConfigGetter.TryGetEntity(path, node, out package);
        }

        public IEnumerator<TGConfigVariable> GetEnumerator()
        {
            // Lazy: wrappers are created one at a time while iterating, and each key becomes the
            // child variable's name.
            foreach (KeyValuePair<string, ConfigVariable> configVariable in node)
                yield return configVariable.Value.ToApiVariable(configVariable.Key, fileStorageController);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override TGConfigDataType Type { get { return TGConfigDataType.Node; } }
    }

    [Serializable]
    public class TGConfigNumber : TGConfigVariable
    {
        /// <summary>
        /// Both forms are copied once at construction. The implicit conversions pick the form from
        /// the target type, for example assigning to an int takes ValueInt.
        /// </summary>
        public readonly double ValueDouble;
        public readonly int ValueInt;

        public TGConfigNumber(string name, ConfigNumber num) : base(name, num)
        {
            ValueDouble = num.ValueDouble;
            ValueInt = num.ValueInt;
        }

        public override TGConfigDataType Type { get { return TGConfigDataType.Number; } }

        public static implicit operator double(TGConfigNumber data) { return data.ValueDouble; }

        public static implicit operator int(TGConfigNumber data) { return data.ValueInt; }
    }

    /// <summary>
    /// Root node in config tree. Contains config version and data version (depends of changes in remote json).    
    /// </summary>
    [Serializable]
    public class TGConfigRoot : TGConfigNode
    {
        public readonly int Version;
        public readonly DateTime Updated;

        /// <summary>
        /// The root has an empty name, so paths looked up from it are full config paths.
        /// </summary>
        public TGConfigRoot(ConfigRoot config, FileStorageController fs) : base(string.Empty, config, fs)
        {
            // Version and Updated are snapshots of the root at wrap time and don't follow later
            // config updates.
            Version = config.Version;
            Updated = config.Updated;
        }
    }
    
    [Serializable]
    public class TGConfigText : TGConfigVariable
    {
        public readonly string Value;

        public TGConfigText(string name, ConfigText text) : base(name, text)
        {
            Value = text.Value;
        }

        public override TGConfigDataType Type { get { return TGConfigDataType.Text; } }

        public static implicit operator String(TGConfigText data) { return data.Value; }
    }
}
