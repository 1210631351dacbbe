// Stands in for Unity's runtime services: Time, Debug, Application, PlayerPrefs, Resources, yield instructions, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's frame clock, logging, app info, saved prefs, resources, yield instructions
    /// and scenes on plain static state. Each Time.Advance call adds Player.FrameTime to the
    /// clocks, and the scaled clocks are multiplied by timeScale. Debug prints to the console and
    /// raises Application.logMessageReceived. PlayerPrefs loads a JSON file under
    /// persistentDataPath on first use and rewrites it on every change. Resources and SceneManager
    /// look things up in Player and World, their async operations are already complete when
    /// returned, and the Reset methods restore the start values between runs.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity smooths deltaTime over recent frames; this stub returns deltaTime unchanged.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// Unity reports real elapsed time here; this stub adds each frame's unscaled frame time,
        /// so it follows the simulated clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Player.FrameTime;
            deltaTime = Player.FrameTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true; Unity's is false in non-development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLogMessage(text, type == LogType.Log ? string.Empty : Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }
        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LowMemoryCallback();
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string dataFolder;
        public static string persistentDataPath
        {
            get => dataFolder ??= Path.Combine(Path.GetTempPath(), "standin-persistent");
            internal set => dataFolder = value;
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => System.IO.Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// These are fixed values whatever the machine; Unity reports the real platform, system
        /// language and engine version.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.game";
        public static string productName { get; set; } = "Game";
        public static string unityVersion => "2019.4.0f1";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        internal static bool quitRequested;
        internal static readonly List<string> openedUrls = new List<string>();
        public static event LowMemoryCallback lowMemory;

        /// <summary>
        /// Unity closes the application; this stub only sets quitRequested.
        /// </summary>
        public static void Quit() => quitRequested = true;
        public static void CancelQuit() => quitRequested = false;
        /// <summary>
        /// Unity opens the URL; this stub only records it in openedUrls.
        /// </summary>
        public static void OpenURL(string url) => openedUrls.Add(url);
        /// <summary>
        /// Unity writes a screenshot file; this stub writes nothing.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;

        internal static void Reset()
        {
            quitRequested = false;
            openedUrls.Clear();
            lowMemory = null;
            targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (var entry in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                    {
                        values[entry.Key] = entry.Value is long l ? (int)l : entry.Value is double d ? (float)d : entry.Value;
                    }
                }
                return values;
            }
        }
        internal static void Reset() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        // Unity writes the prefs to disk when the application quits; the stand-in writes each
        // change, since its runs (the host's, the tests') end without quitting.
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    public static class Resources
    {
        static IEnumerable<Object> Matching(string path, Type type) =>
            Player.resources.Where(r => r.Key == path && type.IsInstanceOfType(r.Value)).Select(r => r.Value);

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Matching(path, systemTypeInstance).FirstOrDefault();
            return asset ? asset : null;
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Unity's request finishes in a later frame. This one loads at once and is done before it
        /// is returned, so a handler added to completed afterwards runs immediately.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var prefix = path.Length == 0 ? "" : path.TrimEnd('/') + "/";
            return Player.resources.Where(r => (r.Key == path || r.Key.StartsWith(prefix)) && r.Value && type.IsInstanceOfType(r.Value)).Select(r => r.Value).ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            World.FindObjects(typeof(T), true).OfType<T>().Concat(Player.resources.Values.OfType<T>()).Distinct().ToArray();
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Unloads nothing and is complete on return; Unity frees unused assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) => waitTime = time;
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completedHandlers?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFieldsResolver() };

        sealed class UnityFieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType) =>
                Cloner.SerializedFields(objectType).Cast<System.Reflection.MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            var result = JsonConvert.DeserializeObject(json, type, settings);
            (result as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return result;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        internal Scene(int handle) => this.handle = handle;
        World.SceneData Data => World.SceneByHandle(handle);
        public string name => Data?.name;
        public bool isLoaded => Data?.loaded ?? false;
        public bool IsValid() => Data != null;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene other && Equals(other);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    /// <summary>Scenes are the host's: Player.RegisterScene names each one with the action that creates its root objects.</summary>
    public static class SceneManager
    {
        static IEnumerable<World.SceneData> Loaded => World.scenes.Where(s => s.handle != World.DontDestroyScene);
        public static Scene GetActiveScene() => new Scene(World.ActiveSceneHandle);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            World.ActiveSceneHandle = scene.handle;
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(Loaded.FirstOrDefault(s => s.name == name)?.handle ?? 0);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => World.QueueSceneLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => World.QueueSceneLoad(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = World.SceneByHandle(scene.handle);
            if (data == null || data.handle == World.DontDestroyScene || Loaded.Count() <= 1) return null;
            // Unity unloads the scene over later frames; here it is gone before the operation is
            // returned, already complete.
            World.UnloadScene(data);
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
        public static bool UnloadScene(string sceneName) => UnloadSceneAsync(sceneName) != null;
    }
}
