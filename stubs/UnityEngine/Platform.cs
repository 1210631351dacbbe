// Stands in for Unity's platform services: Screen, Input (no touches; no keys but the one a test's Player.PressKey presses), SystemInfo, Cursor, AndroidJava*, AssetBundle, Analytics, Profiler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The dpi is a fixed 420 here, whatever the resolution set through SetResolution. Unity
        /// reports the display's own value.
        /// </summary>
        public static float dpi => 420f;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool anyKeyDown => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => key == pressed && Time.frameCount == pressedFrame;
        internal static KeyCode pressed;
        internal static int pressedFrame = -1;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }


    public static class SystemInfo
    {
        public static string deviceModel => "StandIn";
        public static string deviceUniqueIdentifier => "standin-" + Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// The processor frequency and memory size are fixed numbers. Unity reports the device's
        /// real values.
        /// </summary>
        public static int processorFrequency => 2000;
        public static int systemMemorySize => 4096;
    }


    /// <summary>Not Android: the Java bridge does nothing and answers defaults.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>Bundles are what the host registered (Player.RegisterAssetBundle), found by file path or by their bytes; a bundle opens once until unloaded.</summary>
    public class AssetBundle : Object
    {
        internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal string path;
        internal byte[] data;
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public AssetBundle(IDictionary<string, Object> assets)
        {
            foreach (var pair in assets) this.assets[pair.Key] = pair.Value;
        }

        static AssetBundle Open(AssetBundle bundle)
        {
            if (bundle == null) return null;
            if (loaded.Contains(bundle))
            {
                Debug.LogError("The AssetBundle '" + bundle.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(bundle);
            return bundle;
        }
        /// <summary>
        /// The request is completed before it is returned, so the load has finished as soon as the
        /// call ends. In Unity, an async load finishes on a later frame.
        /// </summary>
        static AssetBundleCreateRequest Request(AssetBundle bundle)
        {
            var request = new AssetBundleCreateRequest { assetBundle = bundle };
            request.Complete();
            return request;
        }
        /// <summary>A registered bundle by its path, or a downloaded file by its bytes, as LoadFromMemory.</summary>
        public static AssetBundle LoadFromFile(string path) => Player.bundles.Any(b => b.path == path) || !System.IO.File.Exists(path)
            ? Open(Player.bundles.FirstOrDefault(b => b.path == path)) : LoadFromMemory(System.IO.File.ReadAllBytes(path));
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Request(LoadFromFile(path));
        public static AssetBundle LoadFromMemory(byte[] binary) => Open(Player.bundles.FirstOrDefault(b => b.data != null && binary != null && b.data.SequenceEqual(binary)));
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Request(LoadFromMemory(binary));

        Object Find(string name, Type type) => assets.Where(a => (a.Key == name || System.IO.Path.GetFileNameWithoutExtension(a.Key) == name) && type.IsInstanceOfType(a.Value)).Select(a => a.Value).FirstOrDefault();
        public Object LoadAsset(string name) => Find(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)Find(name, typeof(T));
        public Object LoadAsset(string name, Type type) => Find(name, type);
        public T[] LoadAllAssets<T>() where T : Object => assets.Values.OfType<T>().ToArray();
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = Find(name, type) };
            request.Complete();
            return request;
        }
        /// <summary>
        /// The unloadAllLoadedObjects argument is ignored. Unloading only frees the bundle to be
        /// opened again. With true, Unity also destroys the assets already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);
    }

    /// <summary>The bundles' dependencies, as the host gives them.</summary>
    public sealed class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
        public AssetBundleManifest(IDictionary<string, string[]> dependencies)
        {
            foreach (var pair in dependencies) this.dependencies[pair.Key] = pair.Value;
        }
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var pending = new Queue<string>(new[] { assetBundleName });
            while (pending.Count > 0)
                foreach (var dependency in dependencies.TryGetValue(pending.Dequeue(), out var direct) ? direct : new string[0])
                    if (dependency != assetBundleName && !all.Contains(dependency))
                    {
                        all.Add(dependency);
                        pending.Enqueue(dependency);
                    }
            return all.ToArray();
        }
    }
}

namespace UnityEngine.Device
{
    public static class Application
    {
        public static string version => UnityEngine.Application.version;
        public static string identifier => UnityEngine.Application.identifier;
        public static RuntimePlatform platform => UnityEngine.Application.platform;
        public static string persistentDataPath => UnityEngine.Application.persistentDataPath;
        public static bool isEditor => UnityEngine.Application.isEditor;
        public static NetworkReachability internetReachability => UnityEngine.Application.internetReachability;
        public static void OpenURL(string url) => UnityEngine.Application.OpenURL(url);
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Both figures come from the .NET garbage-collected heap and are clamped to uint.MaxValue.
        /// Unity reports its own native allocator instead.
        /// </summary>
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
        public static uint GetTotalReservedMemory() => (uint)Math.Min(GC.GetGCMemoryInfo().HeapSizeBytes, uint.MaxValue);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    /// <summary>Unity Analytics: no service here; an event is accepted and dropped.</summary>
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
    }
}
