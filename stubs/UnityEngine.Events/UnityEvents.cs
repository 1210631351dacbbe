// Stands in for Unity's UnityEngine.Events API (UnityAction delegates and UnityEvent): listeners kept in a list and called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        protected readonly List<Delegate> listeners = new List<Delegate>();

        // The persistent calls set in the editor (an object and its method, with no argument, a
        // string or an int set with the call, or the event's own argument): serialized, so a copy of a prefab
        // calls the copy of its object, and called first.
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
            public string stringArgument;
            public bool hasIntArgument;
            public int intArgument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        protected void InvokePersistent(Type[] types = null, object[] arguments = null)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var (callTypes, callArguments) = call.stringArgument != null ? (new[] { typeof(string) }, new object[] { call.stringArgument })
                    : call.hasIntArgument ? (new[] { typeof(int) }, new object[] { call.intArgument }) : (types ?? Type.EmptyTypes, arguments);
                call.target.GetType().GetMethod(call.methodName, callTypes).Invoke(call.target, callArguments);
            }
        }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            int index = listeners.LastIndexOf(call);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        // A copy is walked, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            foreach (var call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    /// <summary>The editor's way to set an event's persistent call (what a scene or prefab holds).</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }

        /// <summary>A call that gets the event's argument.</summary>
        public static void AddPersistentListener<T0>(UnityEngine.Events.UnityEvent<T0> unityEvent, UnityEngine.Events.UnityAction<T0> call)
        {
            unityEvent.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }

        /// <summary>A call with the string argument set in the editor.</summary>
        public static void AddStringPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<string> call, string argument)
        {
            unityEvent.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name, stringArgument = argument });
        }

        /// <summary>A call with the int argument set in the editor.</summary>
        public static void AddIntPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<int> call, int argument)
        {
            unityEvent.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name, hasIntArgument = true, intArgument = argument });
        }
    }
}
