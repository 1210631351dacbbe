// Stands in for Unity's engine loop: the live objects, the lifecycle calls, coroutines, Invoke, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        internal sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }
        internal sealed class SceneData
        {
            public int handle, buildIndex;
            public string name;
            public bool loaded;
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object target, float due)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<(string name, Action create)> sceneBuilders = new List<(string, Action)>();
        internal static readonly List<(AsyncOperation operation, string name, LoadSceneMode mode)> pendingLoads = new List<(AsyncOperation, string, LoadSceneMode)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal const int DontDestroyScene = 1;
        internal static int ActiveSceneHandle, loadingSceneHandle, suspended;
        static int nextSceneHandle;
        internal static int CurrentSceneHandle => loadingSceneHandle != 0 ? loadingSceneHandle : ActiveSceneHandle;

        static World() => Reset();

        internal static void Reset()
        {
            foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            foreach (var so in scriptableObjects.ToArray()) DestroyNow(so);
            gameObjects.Clear();
            scriptableObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneBuilders.Clear();
            pendingLoads.Clear();
            suspended = loadingSceneHandle = 0;
            nextSceneHandle = DontDestroyScene;
            scenes.Add(new SceneData { handle = DontDestroyScene, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true });
            scenes.Add(new SceneData { handle = ActiveSceneHandle = ++nextSceneHandle, name = "", buildIndex = -1, loaded = true });
        }

        internal static List<GameObject> SceneRoots(int sceneHandle) =>
            gameObjects.Where(g => g.sceneHandle == sceneHandle && g.transform.parent == null && !g.isAsset && !g.destroyed).ToList();

        internal static bool InWorld(GameObject go) => !go.destroyed && !go.transform.root.gameObject.isAsset;

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return gameObjects.Where(g => InWorld(g) && (includeInactive || g.activeInHierarchy)).ToArray();
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                return gameObjects.Where(g => InWorld(g) && (includeInactive || g.activeInHierarchy)).SelectMany(g => g.GetComponents(type)).ToArray();
            }
            return scriptableObjects.Where(s => !s.destroyed && type.IsInstanceOfType(s)).ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out var method)) return method;
            for (var t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            }
            return methodCache[key] = method;
        }

        internal static object Call(Object target, string name)
        {
            var method = FindMethod(target.GetType(), name, 0);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool CallMessage(Object target, string name, object value)
        {
            var method = FindMethod(target.GetType(), name, 1) is MethodInfo m && value != null ? m : FindMethod(target.GetType(), name, 0) ?? FindMethod(target.GetType(), name, 1);
            if (method == null) return false;
            try
            {
                // A message method that is a coroutine runs as one, as Unity runs it.
                if (method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine && target is MonoBehaviour owner) StartCoroutine(owner, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Awaken(Component component)
        {
            if (suspended > 0 || component is not Behaviour behaviour || behaviour.awoken) return;
            behaviour.awoken = true;
            if (behaviour is MonoBehaviour mono)
            {
                behaviours.Add(mono);
                Call(mono, "Awake");
            }
            if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Enable(behaviour);
        }

        internal static void AwakenAsset(ScriptableObject asset)
        {
            asset.awoken = asset.enableCalled = true;
            Call(asset, "Awake");
            Call(asset, "OnEnable");
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (behaviour.enableCalled) return;
            behaviour.enableCalled = true;
            Call(behaviour, "OnEnable");
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (!behaviour.enableCalled) return;
            behaviour.enableCalled = false;
            Call(behaviour, "OnDisable");
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            if (suspended > 0) return;
            if (nowActive)
            {
                foreach (var go in root.SelfAndDescendants(false).ToArray())
                {
                    foreach (var component in go.components.ToArray())
                    {
                        if (!go.activeInHierarchy || component.destroyed || component is not Behaviour behaviour) continue;
                        if (!behaviour.awoken) Awaken(behaviour);
                        else if (behaviour.enabled) Enable(behaviour);
                    }
                }
                return;
            }
            foreach (var go in root.SelfAndDescendants(true).ToArray())
            {
                foreach (var behaviour in go.components.OfType<Behaviour>().ToArray())
                {
                    Disable(behaviour);
                    if (behaviour is MonoBehaviour mono) StopCoroutines(mono, c => true);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            switch (target)
            {
                case GameObject go:
                    if (go.activeInHierarchy) ActivationChanged(go, false);
                    foreach (var each in go.SelfAndDescendants(true).ToArray())
                    {
                        foreach (var component in each.components.ToArray()) DestroyComponent(component);
                        each.destroyed = true;
                        gameObjects.Remove(each);
                    }
                    go.transform.parentTransform?.children.Remove(go.transform);
                    break;
                case Transform transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.components.Remove(component);
                    break;
                case ScriptableObject asset:
                    if (asset.enableCalled) Call(asset, "OnDisable");
                    if (asset.awoken) Call(asset, "OnDestroy");
                    asset.destroyed = true;
                    scriptableObjects.Remove(asset);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component component)
        {
            if (component.destroyed) return;
            if (component is Behaviour behaviour)
            {
                Disable(behaviour);
                if (behaviour is MonoBehaviour mono)
                {
                    StopCoroutines(mono, c => true);
                    invokes.RemoveAll(i => i.target == mono);
                    if (mono.awoken) Call(mono, "OnDestroy");
                    behaviours.Remove(mono);
                }
            }
            component.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, root = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) Finish(coroutine);
        }

        static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutine.stack.Clear();
            coroutines.Remove(coroutine);
        }

        static void Step(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    Finish(coroutine);
                    // A coroutine waiting on this one goes on in the same frame.
                    foreach (var waiting in coroutines.Where(c => c.waitFor == coroutine).ToArray()) Step(waiting);
                    return;
                }
                var top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.done) return;
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && current is not CustomYieldInstruction)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitFor = current;
                coroutine.waitFrame = Time.frameCount;
                if (current is WaitForSeconds wait) coroutine.waitUntil = Time.time + wait.seconds;
                return;
            }
        }

        static bool Ready(Coroutine coroutine) => coroutine.waitFor switch
        {
            WaitForSeconds _ => Time.time >= coroutine.waitUntil,
            WaitForEndOfFrame _ => false,
            CustomYieldInstruction instruction => !instruction.keepWaiting,
            Coroutine other => other.done,
            AsyncOperation operation => operation.isDone,
            _ => Time.frameCount > coroutine.waitFrame,
        };

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done || endOfFrame != coroutine.waitFor is WaitForEndOfFrame) continue;
                if (endOfFrame || Ready(coroutine)) Step(coroutine);
            }
        }

        static void CallAll(string message, bool starting)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.isActiveAndEnabled || behaviour.started == starting) continue;
                if (starting) behaviour.started = true;
                var result = Call(behaviour, message);
                if (starting && result is IEnumerator routine && behaviour.isActiveAndEnabled) StartCoroutine(behaviour, routine, message);
            }
        }

        static void RunInvokes()
        {
            foreach (var invocation in invokes.ToArray())
            {
                if (Time.time < invocation.due || !invokes.Contains(invocation)) continue;
                if (invocation.repeat < 0f) invokes.Remove(invocation);
                else invocation.due = Math.Max(invocation.due + invocation.repeat, Time.time);
                Call(invocation.target, invocation.method);
            }
        }

        static void RunDestroys()
        {
            foreach (var pending in pendingDestroys.Where(p => p.due <= Time.time).ToArray())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.target);
            }
        }

        internal static void Frame()
        {
            Time.Advance();
            RunSceneLoads();
            CallAll("Start", true);
            // FixedUpdate runs exactly once per frame here, whatever the frame time. Unity calls
            // it zero or more times per frame to keep up with its fixed timestep.
            CallAll("FixedUpdate", false);
            CallAll("Update", false);
            Animation.CallEvents();
            Animator.UpdateStates();
            RunInvokes();
            // Coroutines waiting on null or WaitForSeconds resume here, after the animation steps
            // and Invoke. In Unity's frame order they resume right after Update and before the
            // internal animation update.
            ResumeCoroutines(false);
            CallAll("LateUpdate", false);
            ResumeCoroutines(true);
            RunDestroys();
        }

        internal static SceneData SceneByHandle(int handle) => scenes.FirstOrDefault(s => s.handle == handle);

        internal static AsyncOperation QueueSceneLoad(string name, LoadSceneMode mode)
        {
            if (!sceneBuilders.Any(s => s.name == name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            pendingLoads.Add((operation, name, mode));
            return operation;
        }

        static void RunSceneLoads()
        {
            foreach (var load in pendingLoads.ToArray())
            {
                if (!load.operation.allowSceneActivation)
                {
                    load.operation.progress = 0.9f;
                    continue;
                }
                pendingLoads.Remove(load);
                LoadScene(load.name, load.mode);
                load.operation.Complete();
            }
        }

        static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in scenes.Where(s => s.handle != DontDestroyScene).ToArray()) UnloadScene(old);
            }
            var index = sceneBuilders.FindIndex(s => s.name == name);
            var scene = new SceneData { handle = ++nextSceneHandle, name = name, buildIndex = index, loaded = true };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single) ActiveSceneHandle = scene.handle;
            loadingSceneHandle = scene.handle;
            suspended++;
            try
            {
                sceneBuilders[index].create();
            }
            finally
            {
                suspended--;
                loadingSceneHandle = 0;
            }
            foreach (var root in SceneRoots(scene.handle))
            {
                if (root.activeInHierarchy) ActivationChanged(root, true);
            }
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (var root in SceneRoots(scene.handle)) DestroyNow(root);
            scene.loaded = false;
            scenes.Remove(scene);
            if (ActiveSceneHandle == scene.handle) ActiveSceneHandle = scenes.FirstOrDefault(s => s.handle != DontDestroyScene)?.handle ?? 0;
        }
    }

    /// <summary>The stand-in's driver (not Unity's API): what the host and the tests call to run frames and to register scenes and assets.</summary>
    public static class Player
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<AssetBundle> bundles = new List<AssetBundle>();

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) World.Frame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                World.Frame();
            }
            return condition();
        }

        /// <summary>Presses key (Input.GetKeyDown): it is down for the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.pressed = key;
            Input.pressedFrame = Time.frameCount + 1;
        }

        /// <summary>Destroys every object and clears the stand-in's static state.</summary>
        public static void Reset()
        {
            World.Reset();
            resources.Clear();
            bundles.Clear();
            AssetBundle.loaded.Clear();
            Time.Reset();
            PlayerPrefs.Reset();
            // Random restarts from a fixed seed at every reset, so its sequences repeat from run
            // to run. Unity seeds it differently on each launch.
            Random.InitState(0);
            Application.Reset();
            // The screen is always reset to a fixed portrait size with fullscreen on. In Unity the
            // resolution comes from the device or the window.
            Screen.SetResolution(1080, 1920, true);
        }

        public static string PersistentDataPath
        {
            get => Application.persistentDataPath;
            set => Application.persistentDataPath = value;
        }

        public static bool QuitRequested => Application.quitRequested;
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;

        public static void RegisterScene(string name, Action create) => World.sceneBuilders.Add((name, create));

        /// <summary>Registers a bundle that AssetBundle.LoadFromFile(path) and LoadFromMemory(data) open.</summary>
        public static void RegisterAssetBundle(string path, byte[] data, AssetBundle bundle)
        {
            bundle.path = path;
            bundle.data = data;
            bundles.Add(bundle);
        }

        /// <summary>Registers an asset for Resources.Load. A GameObject becomes a prefab (out of every scene, no lifecycle calls): create it, call SetActive(false) before adding its components, register it, then SetActive(true) if the prefab is active.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go) RegisterPrefab(go);
            resources[path] = asset;
        }

        /// <summary>Makes a GameObject a prefab that an asset bundle or another asset holds (out of every scene, no lifecycle calls), in the same order as for RegisterResource.</summary>
        public static void RegisterPrefab(GameObject go)
        {
            if (go.activeInHierarchy) World.ActivationChanged(go, false);
            go.isAsset = true;
        }
    }
}
