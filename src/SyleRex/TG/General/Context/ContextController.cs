/*
 * Keeps typed context values in two maps and persists both to disk. System paths start with "$";
 * custom paths are named group.entry. The constructor loads the saved ContextStorage and registers
 * system entries from device, engagement, payment and profile sources. It then registers custom
 * entries from the game context definition. In both cases it replays the saved values through the
 * type-checking setters. Every accepted change sets isDirty and raises OnContextChanged. A global
 * coroutine checks the flag once per frame and calls Flush, so a burst of changes within one frame
 * is written once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Native;

using UnityEngine;
using SyleRex.TG.Tools;
using SyleRex.TG.Bundles.Evaluator;

namespace SyleRex.TG.General.Context
{

    public class ContextController : BaseController, IContextGetter
    {
        public const string ContextsLiteral = "Contexts";
        public readonly int Version;

        /// <summary>
        /// Set by both setters and after system initialization, cleared by Flush, and polled by
        /// SaveCoroutine.
        /// </summary>
        bool isDirty = false;
        PersistenceManager persistenceManager;
        /// <summary>
        /// Values replayed through SetCustomContext at the end of FillUserHandlers and then
        /// cleared. systemStoredContexts plays the same role for system paths.
        /// </summary>
        Dictionary<string, object> storedContexts = new Dictionary<string, object>();
        Dictionary<string, object> systemStoredContexts = new Dictionary<string, object>();

        /// <summary>
        /// Holds the live values; this object is what Flush persists.
        /// </summary>
        ContextStorage storage = new ContextStorage();

        public ContextController() : base(
                new ClassDependency(typeof(TGContext)),
                new ClassDependency("contextController", typeof(TGAnalytics))
        )
        {
            ConditionEvaluator.SetContextControlle(this);

            persistenceManager = new PersistenceManager(TGFilesPaths.User.Context, BaseController.settings.AppId.ToString());

            ContextStorage savedContexts = null;
            MeasureController.Measure("PersistenceManager", () =>
            {
                // Saved values only become live when they are replayed through the setters. The
                // setters drop any entry whose path or type no longer matches a registered entry.
                savedContexts = persistenceManager.Load(new ContextStorage());
            });
            
            MeasureController.Measure("FillSystem", () =>
            {
                FillSystemHandlers(savedContexts.System);
            });
            
            MeasureController.Measure("FillUser", () =>
            {
                FillUserHandlers(savedContexts.Custom);
            });

            Version = settings.GameContext.Version;

            // Starts the per-frame save loop; nothing in this class stops it.
            GlobalCoroutiner.StartGlobalCoroutine(SaveCoroutine());
        }

        private void FillUserHandlers(Dictionary<string, ContextValue> savedContexts)
        {
            var jsonSerializer = new DateTimeJsonSerializer();
            // DateTimeJsonSerializer turns date-like strings in the definition into DateTime, so
            // DateTime defaults arrive as DateTime values.
            var context = jsonSerializer.Deserialize<Context>(BaseController.settings.GameContext.Context);
            foreach (var group in context.Groups) {
                foreach (var entry in group.Entries) {
                    // If a path occurs twice, InitCustomContext overwrites the earlier entry, so
                    // the last definition wins.
                    entry.Path = group.Name + '.' + entry.Name;
                    InitCustomContext(entry.Path, entry.DataType, entry.DefaultValue);
                }
            }

            // restore contexts from disk
            foreach (var savedContext in savedContexts) {
                try {
                    // A saved value must still match a defined path and type. An entry removed
                    // from the definition, or given a new type, throws here; the error is only
                    // logged and the saved value is discarded.
                    SetCustomContext(savedContext.Key, savedContext.Value.Value);
                }
                catch (Exception e) {
                    ConfigDebug.LogWarning("ContextController:: Fail to restore context \"" + savedContext.Key + "\" from disk with error: " + e.Message);
                }
            }
            // restore cached contexts
            foreach (var ctx in storedContexts) {
                try {
                    // Runs after the disk restore, so a value queued here overrides the value read
                    // from disk for the same path.
                    SetCustomContext(ctx.Key, ctx.Value);
                } catch (Exception e) {
                    ConfigDebug.LogError(e.Message);
                }
            }
            // Cleared so the queued values are applied only once.
            storedContexts.Clear();
        }

        private void FillSystemHandlers(Dictionary<string, ContextValue> savedContexts)
        {
            InitSystemContext("$General.InstalledAt", ContextValueType.DateTime, null);
            MeasureController.Measure("$Device", () =>
            {
                InitSystemContext("$Device.Platform", ContextValueType.String, settings.GetPlatform().ToString());
                InitSystemContext("$Device.Store", ContextValueType.String, settings.Services.Store.GetCurrentStore().ToString());
                InitSystemContext("$Device.Locale", ContextValueType.String, PreciseLocale.GetLanguageID());
                InitSystemContext("$Device.Country", ContextValueType.String, null);
                InitSystemContext("$Device.City", ContextValueType.String, null);
                InitSystemContext("$Device.Language", ContextValueType.String, PreciseLocale.GetLanguage());
                InitSystemContext("$Device.AppVersion", ContextValueType.String, Application.version);
                InitSystemContext("$Device.SDKVersion", ContextValueType.String, "1.7.0");
                InitSystemContext("$Device.OSVersion", ContextValueType.String, SystemInfo.operatingSystem);
                InitSystemContext("$Device.Model", ContextValueType.String, SystemInfo.deviceModel);
                InitSystemContext("$Device.DeviceMemory", ContextValueType.Int, SystemInfo.systemMemorySize);

                InitSystemContext("$Device.CpuClock", ContextValueType.Int, NativeController.Platform.GetProcessorFrequency());
                InitSystemContext("$Device.CpuCores", ContextValueType.Int, SystemInfo.processorCount);

                float dpi = NativeController.Platform.GetDPI();
                float screenWidthInch = Screen.width / dpi;
                float screenHeightInch = Screen.height / dpi;
                // Gives the screen diagonal in inches from the pixel size and DPI. For example,
                // 1080 by 1920 pixels at 480 DPI is 2.25 by 4 inches, about 4.59 inches.
                double screenSize = Math.Sqrt(screenWidthInch * screenWidthInch + screenHeightInch * screenHeightInch);

                InitSystemContext("$Device.ScreenSize", ContextValueType.Double, screenSize);

                InitSystemContext("$Device.ScreenResWidth", ContextValueType.Int, Screen.width);
                InitSystemContext("$Device.ScreenResHeight", ContextValueType.Int, Screen.height);
            });
            
            MeasureController.Measure("$Engagement", () =>
            {
                // Engagement counters start at zero and change here only through saved or cached
                // values.
                InitSystemContext("$Engagement.DaysPlayedLast7Days", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.DaysPlayedLast14Days", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.DaysPlayedLast30Days", ContextValueType.Int, 0);

                InitSystemContext("$Engagement.SessionsPlayedLast7Days", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.SessionsPlayedLast14Days", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.SessionsPlayedLast30Days", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.LastActiveAt", ContextValueType.DateTime, null);

                InitSystemContext("$Engagement.SessionsPerDay", ContextValueType.Double, 0.0);
                InitSystemContext("$Engagement.TotalDaysPlayedDevice", ContextValueType.Int, 0);
                InitSystemContext("$Engagement.TotalSessionsPlayedDevice", ContextValueType.Int, 0);
            });
            
            MeasureController.Measure("$Payments", () =>
            {
                InitSystemContext("$Payments.FirstPaymentDate", ContextValueType.DateTime, null);
                InitSystemContext("$Payments.FirstPaymentAmount", ContextValueType.Double, 0.0);
                InitSystemContext("$Payments.LastPaymentDate", ContextValueType.DateTime, null);
                InitSystemContext("$Payments.LastPaymentAmount", ContextValueType.Double, 0.0);
                InitSystemContext("$Payments.PaymentCount", ContextValueType.Int, 0);
                InitSystemContext("$Payments.TotalAmountPaid", ContextValueType.Double, 0.0);
                InitSystemContext("$Payments.LargestPurchaseAmount", ContextValueType.Double, 0.0);
                InitSystemContext("$Payments.LastPaymentCurrency", ContextValueType.String, null);
                InitSystemContext("$Payments.PaymentCountLast30Days", ContextValueType.Int, 0);
            });
            
            MeasureController.Measure("$Profile", () =>
            {
                InitSystemContext("$Profile.FacebookConnected", ContextValueType.Boolean, false);
                InitSystemContext("$Profile.HasEmail", ContextValueType.Boolean, false);
                InitSystemContext("$Profile.TotalFriends", ContextValueType.Int, 0);
                InitSystemContext("$Profile.Gender", ContextValueType.String, null);
            });
            
            MeasureController.Measure("SavedContexts", () =>
            {
                foreach (var savedContext in savedContexts) {
                    ContextValue current;
                    // A device entry that has a fresh non-null value keeps it over the saved one.
                    // Device entries left null, such as Country and City, take the saved value, as
                    // does every other system path.
                    if (savedContext.Key.StartsWith("$Device.") && storage.System.TryGetValue(savedContext.Key, out current) && current.Value != null) {
                        continue;  // keep freshly read device values
                    }
                    try {
                        SetSystemContext(savedContext.Key, savedContext.Value.Value);
                    } catch (Exception e) {
                        // Saved null values are skipped silently. Other failures, such as a path
                        // that no longer exists or a changed type, are logged, and the default is
                        // kept.
                        if( !(e is ContextNullException) )
                            ConfigDebug.LogWarning("ContextController:: Fail to restore context \"" + savedContext.Key + "\" from disk with error: " + e.Message);
                    }
                }
            });
            
            MeasureController.Measure("SetCached", () =>
            {
                // set cached contexts
                foreach (var ctx in systemStoredContexts) {
                    // Unlike the disk replay, this is not wrapped in try, so a bad cached path or
                    // type throws out of the constructor.
                    SetSystemContext(ctx.Key, ctx.Value);
                }
            });
            
            // Set even when nothing changed, so the next frame writes a complete file that
            // includes the fresh device values.
            isDirty = true;  // save the initialized system contexts
            systemStoredContexts.Clear();
        }

        void InitCustomContext(string contextPath, ContextValueType type, object value)
        {
            // Assigns through the indexer, so registering a path twice replaces the earlier type
            // and default without error.
            storage.Custom [contextPath] = new ContextValue {
                Type = type,
                Value = value
            };
        }

        void InitSystemContext(string contextPath, ContextValueType type, object value)
        {
            storage.System [contextPath] = new ContextValue {
                Type = type,
                Value = value
            };
        }

        public ContextValue GetContext(string path, ContextValueType targetType)
        {
            ContextValue value;
            bool isExist;

            // The "$" prefix alone selects the map, so a custom entry whose path starts with "$"
            // would be looked up in System.
            if (path.StartsWith("$")) {
                isExist = storage.System.TryGetValue(path, out value);
            } else {
                isExist = storage.Custom.TryGetValue(path, out value);
            }

            if (!isExist) {
                throw new ContextDoesNotExist(path);
            }
            // The stored type must equal the requested type exactly. Asking for
            // "$Device.ScreenSize" as Int throws InconsistentContextType even though the value is
            // numeric.
            if (value.Type != targetType) {
                throw new InconsistentContextType(path, value.Type, targetType);
            }

            return value;
        }

        /// <summary>
        /// Performs the same lookup without the type check and returns the value whatever its type.
        /// </summary>
        public ContextValue GetContext(string path)
        {
            if (path.StartsWith("$")) {
                if (storage.System.ContainsKey(path)) {
                    return storage.System [path];
                }
            } else {
                if (storage.Custom.ContainsKey(path)) {
                    return storage.Custom [path];
                }
            }

            throw new ContextDoesNotExist(path);
        }

        /// <summary>
        /// Raised with the path after every stored change, whether system or custom, and never for
        /// a rejected or skipped set.
        /// </summary>
        public event Action<string> OnContextChanged;

        public void SetSystemContext(string path, object value)
        {
            ContextValue contextValue;

            // Checks existence before null, unlike SetCustomContext, so an unknown path reports
            // ContextDoesNotExist even when the value is null.
            if (!storage.System.TryGetValue(path, out contextValue)) {
				throw new ContextDoesNotExist(path);
            }

            var type = TypeByObject(value);

            if (value == null) {
                throw new ContextNullException(path);
            }
            if (type != contextValue.Type) {
                throw new SetInconsistentContextType(path, type, contextValue.Type);
            }

            // Compares references, so the early return happens only when the very same object is
            // passed again. Two separately boxed equal numbers still count as a change and raise
            // the event.
            if (contextValue.Value == value) {
                return;
            }

            // ContextValue is a struct, so the modified copy must be written back to the map.
            contextValue.Value = value;
            storage.System [path] = contextValue;
            isDirty = true;

            OnContextChanged?.Invoke(path);
        }

        public void Flush()
        {
            // Saves the whole storage, with both maps, on every flush.
            persistenceManager.Save(storage);
            isDirty = false;
        }

        IEnumerator SaveCoroutine()
        {
            while (true) {
                // Yielding null resumes on the next frame, so the dirty flag is checked once per
                // frame.
                yield return null;
                if (isDirty) {
                    Flush();
                }
            }
        }

        /// <summary>
        /// Accepts only paths without the "$" prefix. It checks the prefix, then null, then
        /// existence, then type, and each check has its own exception.
        /// </summary>
        public void SetCustomContext(string path, object value)
        {
            if (path.StartsWith("$")) {
                throw new SetSystemContextException(path);
            }
            if (value == null) {
                throw new ContextNullException(path);
            }

            ContextValue contextValue;
            if (!storage.Custom.TryGetValue(path, out contextValue)) {
                throw new ContextDoesNotExist(path);
            }
            var type = TypeByObject(value);
            if (type != contextValue.Type) {
                throw new SetInconsistentContextType(path, type, contextValue.Type);
            }

            if (contextValue.Value == value) {
                return;
            }

            contextValue.Value = value;
            storage.Custom [path] = contextValue;
            isDirty = true;

            OnContextChanged?.Invoke(path);
        }

        /// <summary>
        /// Maps a CLR value to its context type. int and long give Int, so 3L is Int; double and
        /// float give Double, so 2.5f is Double. Any other type, such as decimal, gives Unknown,
        /// which fails the setters' type check against entries of other types.
        /// </summary>
        static ContextValueType TypeByObject(object obj)
        {
            if (obj is int || obj is long) {
                return ContextValueType.Int;
            }
            if (obj is double || obj is float) {
                return ContextValueType.Double;
            }
            if (obj is DateTime) {
                return ContextValueType.DateTime;
            }
            if (obj is bool) {
                return ContextValueType.Boolean;
            }
            if (obj is string) {
                return ContextValueType.String;
            }
            return ContextValueType.Unknown;
        }
    }

    /// <summary>
    /// The persisted shape: Custom is keyed by group.entry paths and System by "$"-prefixed paths.
    /// </summary>
    [Serializable]
    public class ContextStorage
    {
        public Dictionary<string, ContextValue> Custom = new Dictionary<string, ContextValue>();
        public Dictionary<string, ContextValue> System = new Dictionary<string, ContextValue>();
    }
}
