using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace SyleRex.TG.Tools
{
    /// <summary>
    /// Hands work from other threads to the main thread. The queue is run by the SDK helper's
    /// Update (see SdkHelper); the main thread is the one that first ran that Update or Awake.
    /// </summary>
    public static class MainThreadDispatcher
    {
        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private static int mainThreadId = -1;

        public static bool IsMainThread => mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId;

        public static void Enqueue(Action action)
        {
            if (action != null) queue.Enqueue(action);
        }

        /// <summary>
        /// Runs the action now when called on the main thread, otherwise on the next update.
        /// </summary>
        public static void RunInMainThread(Action action)
        {
            if (IsMainThread) action();
            else Enqueue(action);
        }

        internal static void SetMainThread() => mainThreadId = Thread.CurrentThread.ManagedThreadId;

        /// <summary>
        /// Runs what was queued before this call; work queued by that work waits for the next one.
        /// </summary>
        internal static void Process()
        {
            for (var count = queue.Count; count > 0 && queue.TryDequeue(out var action); count--)
            {
                try { action(); }
                catch (Exception exception) { Debug.LogException(exception); }
            }
        }
    }

    public static class GlobalCoroutiner
    {
        public static Coroutine StartGlobalCoroutine(IEnumerator routine) => SdkHelper.Runner.StartCoroutine(routine);

    }

    /// <summary>
    /// Unity's frame and pause messages for code that is not a MonoBehaviour.
    /// </summary>
    public static class MonoBehaviourCallbacks
    {
        /// <summary>
        /// Every frame, with the frame's delta time.
        /// </summary>
        public static event Action<float> ApplicationUpdate;

        public static event Action<bool> ApplicationPaused;

        internal static void RaiseUpdate(float deltaTime) => ApplicationUpdate?.Invoke(deltaTime);

        internal static void RaisePaused(bool paused) => ApplicationPaused?.Invoke(paused);
    }
}

namespace SyleRex.TG
{
    using SyleRex.TG.Tools;

    /// <summary>
    /// The "TGHelper" object of the scene: runs the main-thread queue, the frame callbacks and the
    /// SDK's coroutines. TGApi.Init refuses to start without it.
    /// </summary>
    public class SdkHelper : MonoBehaviour
    {
        private static SdkHelper instance;

        public static bool IsExist => instance != null;

        /// <summary>
        /// The helper of the scene, or a new "TGHelper" object when none is there.
        /// </summary>
        internal static SdkHelper Runner => instance != null ? instance : new GameObject("TGHelper").AddComponent<SdkHelper>();

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            MainThreadDispatcher.SetMainThread();
            Tools.UnityThreadSafeAPI.PersistenceDataPath.Cache();
            Bundles.Downloader.UnityThreadSafeAPI.Cache();
        }

        private void Update()
        {
            MainThreadDispatcher.Process();
            MonoBehaviourCallbacks.RaiseUpdate(Time.deltaTime);
        }

        private void OnApplicationPause(bool paused) => MonoBehaviourCallbacks.RaisePaused(paused);

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }

    /// <summary>
    /// One shared instance of T, made on first use.
    /// </summary>
    public class BaseSingleton<T> where T : new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }
}

namespace SyleRex.TG.Tools.UnityThreadSafeAPI
{
    /// <summary>
    /// Application.persistentDataPath, read once on the main thread so that worker threads can use it.
    /// </summary>
    public static class PersistenceDataPath
    {
        private static string value;

        public static string Value => value ?? (value = Application.persistentDataPath);

        internal static void Cache() => value = Application.persistentDataPath;
    }
}

namespace SyleRex.TG.Bundles.Downloader
{
    using System;
    using System.Threading;
    using SyleRex.TG.Tools;

    /// <summary>
    /// Unity values and calls for code that may run off the main thread.
    /// </summary>
    public static class UnityThreadSafeAPI
    {
        public static readonly Lazy<string> ApplicationVersion = new Lazy<string>(() => Application.version);

        internal static void Cache() => _ = ApplicationVersion.Value;

        /// <summary>
        /// Resources.Load on the main thread; from another thread it waits for the main thread to do it.
        /// </summary>
        public static T ResourceLoad<T>(string path) where T : UnityEngine.Object
        {
            if (MainThreadDispatcher.IsMainThread) return Resources.Load<T>(path);
            T result = null;
            using (var done = new ManualResetEventSlim())
            {
                MainThreadDispatcher.Enqueue(() =>
                {
                    try { result = Resources.Load<T>(path); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            return result;
        }
    }
}
