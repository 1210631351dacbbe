// Stands in for Unity's platform services: Screen, Input (no touches, no keys), SystemInfo, Cursor, AndroidJava*, AssetBundle, Analytics, Profiler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 420f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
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
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool touchSupported => false;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => "standin-" + Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static string processorType => "x86_64";
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "StandIn";
        public static int maxTextureSize => 4096;
        public static bool supportsVibration => false;
        public static string unsupportedIdentifier => "n/a";
    }

    public static class Handheld
    {
        public static void Vibrate() { }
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
        public void SetStatic<T>(string fieldName, T val) { }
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
        public Object[] allAssets { get; internal set; }
    }

    /// <summary>Bundles are what the host registered (Player.RegisterAssetBundle), found by file path or by their bytes.</summary>
    public class AssetBundle : Object
    {
        internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal string path;
        internal byte[] data;
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public AssetBundle(IDictionary<string, Object> assets)
        {
            foreach (var pair in assets) this.assets[pair.Key] = pair.Value;
        }
        public bool isStreamedSceneAssetBundle => false;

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
        static AssetBundleCreateRequest Request(AssetBundle bundle)
        {
            var request = new AssetBundleCreateRequest { assetBundle = bundle };
            request.Complete();
            return request;
        }
        public static AssetBundle LoadFromFile(string path) => Open(Player.bundles.FirstOrDefault(b => b.path == path));
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path);
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => LoadFromFile(path);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Request(LoadFromFile(path));
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => Request(LoadFromFile(path));
        public static AssetBundle LoadFromMemory(byte[] binary) => Open(Player.bundles.FirstOrDefault(b => b.data != null && binary != null && b.data.SequenceEqual(binary)));
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => LoadFromMemory(binary);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Request(LoadFromMemory(binary));
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => Request(LoadFromMemory(binary));
        public static AssetBundle[] GetAllLoadedAssetBundles() => loaded.ToArray();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
        internal static void Reset() => loaded.Clear();

        Object Find(string name, Type type) => assets.Where(a => (a.Key == name || a.Key.EndsWith("/" + name) || System.IO.Path.GetFileNameWithoutExtension(a.Key) == name) && type.IsInstanceOfType(a.Value)).Select(a => a.Value).FirstOrDefault();
        public bool Contains(string name) => Find(name, typeof(Object)) != null;
        public string[] GetAllAssetNames() => assets.Keys.ToArray();
        public string[] GetAllScenePaths() => new string[0];
        public Object LoadAsset(string name) => Find(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)Find(name, typeof(T));
        public Object LoadAsset(string name, Type type) => Find(name, type);
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var asset = Find(name, type);
            var request = new AssetBundleRequest { asset = asset, allAssets = asset == null ? new Object[0] : new[] { asset } };
            request.Complete();
            return request;
        }
        public Object[] LoadAllAssets() => assets.Values.ToArray();
        public T[] LoadAllAssets<T>() where T : Object => assets.Values.OfType<T>().ToArray();
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var request = new AssetBundleRequest { allAssets = LoadAllAssets() };
            request.asset = request.allAssets.FirstOrDefault();
            request.Complete();
            return request;
        }
        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);
    }

    public sealed class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> dependencies;
        public AssetBundleManifest(IDictionary<string, string[]> dependencies) => this.dependencies = new Dictionary<string, string[]>(dependencies);
        public string[] GetAllAssetBundles() => dependencies.Keys.ToArray();
        public string[] GetAllDependencies(string assetBundleName) => dependencies.TryGetValue(assetBundleName, out var d) ? d : new string[0];
        public string[] GetDirectDependencies(string assetBundleName) => GetAllDependencies(assetBundleName);
        public Hash128 GetAssetBundleHash(string assetBundleName) => Hash128.Compute(assetBundleName);
    }

    public struct Hash128
    {
        readonly ulong low, high;
        Hash128(ulong low, ulong high)
        {
            this.low = low;
            this.high = high;
        }
        public bool isValid => low != 0 || high != 0;
        public static Hash128 Compute(string data)
        {
            var hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(data));
            return new Hash128(BitConverter.ToUInt64(hash, 0), BitConverter.ToUInt64(hash, 8));
        }
        public static Hash128 Parse(string hashString)
        {
            var padded = hashString.PadLeft(32, '0');
            return new Hash128(Convert.ToUInt64(padded.Substring(16), 16), Convert.ToUInt64(padded.Substring(0, 16), 16));
        }
        public override string ToString() => high.ToString("x16") + low.ToString("x16");
        public static bool operator ==(Hash128 a, Hash128 b) => a.low == b.low && a.high == b.high;
        public static bool operator !=(Hash128 a, Hash128 b) => !(a == b);
        public override bool Equals(object obj) => obj is Hash128 h && h == this;
        public override int GetHashCode() => low.GetHashCode() ^ high.GetHashCode();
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
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
        public static uint GetTotalReservedMemory() => (uint)Math.Min(GC.GetGCMemoryInfo().HeapSizeBytes, uint.MaxValue);
        public static void BeginSample(string name) { }
        public static void EndSample() { }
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
