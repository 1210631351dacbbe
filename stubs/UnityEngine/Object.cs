// Stands in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        int instanceId = ++nextId;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        internal void NewInstanceId() => instanceId = ++nextId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) World.pendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored, so the object is always handed to
        /// World.DestroyNow. Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => World.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.sceneHandle = World.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)World.FindObjects(typeof(T), false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => World.FindObjects(typeof(T), false).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal int sceneHandle;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = World.CurrentSceneHandle;
            World.gameObjects.Add(this);
            var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            AttachComponent((Component)Activator.CreateInstance(transformType, true));
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy);
        public Scene scene => transform.root.gameObject.isAsset ? default : new Scene(transform.root.gameObject.sceneHandle);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool wasAlive = activeInHierarchy;
            active = value;
            if (wasAlive != activeInHierarchy) World.ActivationChanged(this, !wasAlive);
        }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform)) return transform;
                var replacement = (Transform)Activator.CreateInstance(componentType, true);
                transform.MoveTo(replacement);
                replacement.gameObject = this;
                components[0] = replacement;
                return replacement;
            }
            foreach (var required in componentType.GetCustomAttributes<RequireComponent>(true).SelectMany(r => new[] { r.m_Type0, r.m_Type1 }))
            {
                if (required != null && GetComponent(required) == null) AddComponent(required);
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillSerialized(component);
            AttachComponent(component);
            if (activeInHierarchy) World.Awaken(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive)) yield return go;
            }
        }
        internal IEnumerable<GameObject> SelfAndAncestors()
        {
            for (var t = transform; t != null; t = t.parent) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive) =>
            SelfAndAncestors().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents(type)).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var component in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= World.CallMessage(component, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/');
                var first = parts.Split('/')[0];
                foreach (var root in World.gameObjects.Where(g => g.transform.parent == null && g.name == first && g.activeInHierarchy).ToArray())
                {
                    var rest = parts.Length > first.Length ? parts.Substring(first.Length + 1) : "";
                    var found = rest.Length == 0 ? root.transform : root.transform.Find(rest);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return World.gameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no object carries gives null in this stub, as does a tag that is not defined
        /// at all. Unity throws a UnityException for a tag that is not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => World.gameObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.gameObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => owner.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, enableCalled;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    if (value) World.Enable(this);
                    else World.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = World.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return World.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => World.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(string methodName) => World.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => World.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => World.invokes.Add(new World.Invocation { target = this, method = methodName, due = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.invokes.Add(new World.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => World.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => World.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking() => World.invokes.Any(i => i.target == this);
        public bool IsInvoking(string methodName) => World.invokes.Any(i => i.target == this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        internal bool awoken, enableCalled;

        public ScriptableObject()
        {
            World.scriptableObjects.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(instance);
            World.AwakenAsset(instance);
            return instance;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
}
