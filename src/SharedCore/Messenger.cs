/*
 * Keeps one multicast delegate per event name in a static dictionary. The AddListener,
 * RemoveListener and Broadcast overloads for zero to three arguments all go through Add, Remove
 * and Get, which check the delegate type. The type rule is exact: Action<int> and Action<long> are
 * different types and clash on one name. A listener that is never removed stays reachable from the
 * static dictionary, together with everything it captures.
 */
using System;
using System.Collections.Generic;

namespace SharedCore
{
    /// <summary>
    /// String-keyed event bus. The listeners of one event name share one signature; Broadcast calls
    /// them in the order they were added. Broadcasting an event nobody listens to does nothing.
    /// </summary>
    public static class Messenger
    {
        private static readonly Dictionary<string, Delegate> _listeners = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
        public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
        public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
        public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }

        public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
        public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
        public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }
        public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler) { Remove(eventType, handler); }

        public static void Broadcast(string eventType)
        {
            // Delegates are immutable, so a listener added or removed during a broadcast only
            // affects later broadcasts. An exception from one listener stops the listeners after
            // it.
            var handler = Get<Action>(eventType);
            if (handler != null) handler();
        }

        public static void Broadcast<T>(string eventType, T arg1)
        {
            var handler = Get<Action<T>>(eventType);
            if (handler != null) handler(arg1);
        }

        public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
        {
            var handler = Get<Action<T, U>>(eventType);
            if (handler != null) handler(arg1, arg2);
        }

        public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
        {
            var handler = Get<Action<T, U, V>>(eventType);
            if (handler != null) handler(arg1, arg2, arg3);
        }

        /// <summary>
        /// Safe from any thread: the broadcast runs on the main thread at the next frame.
        /// </summary>
        public static void BroadcastMainThread(string eventType)
        {
            UnityMainThreadDispatcher.Post(() => Broadcast(eventType));
        }

        private static void Add(string eventType, Delegate handler)
        {
            Delegate current;
            _listeners.TryGetValue(eventType, out current);
            // TryGetValue leaves current null for a new name, and Delegate.Combine(null, handler)
            // returns the handler alone. Adding the same handler twice makes it run twice per
            // broadcast.
            if (current != null && current.GetType() != handler.GetType())
                throw new InvalidOperationException(string.Format("Messenger: a listener of type {0} was added to event {1}, whose listeners are of type {2}",
                    handler.GetType(), eventType, current.GetType()));
            _listeners[eventType] = Delegate.Combine(current, handler);
        }

        private static void Remove(string eventType, Delegate handler)
        {
            Delegate current;
            // An unknown name, or a handler of a different type, is ignored without an error.
            // Delegate.Remove takes out only the last occurrence of the handler.
            if (!_listeners.TryGetValue(eventType, out current) || current.GetType() != handler.GetType())
                return;
            current = Delegate.Remove(current, handler);
            // Dropping the emptied entry lets a later listener of a different type use the name.
            if (current == null)
                _listeners.Remove(eventType);
            else
                _listeners[eventType] = current;
        }

        private static T Get<T>(string eventType) where T : class
        {
            Delegate current;
            // When nobody is listening this returns null and Broadcast does nothing. Listeners of
            // a different type throw instead.
            if (!_listeners.TryGetValue(eventType, out current))
                return null;
            var handler = current as T;
            if (handler == null)
                throw new InvalidOperationException(string.Format("Messenger: event {0} was broadcast as {1}, but its listeners are of type {2}",
                    eventType, typeof(T), current.GetType()));
            return handler;
        }
    }
}
