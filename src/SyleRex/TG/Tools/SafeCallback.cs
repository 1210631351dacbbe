using System;
using UnityEngine;

namespace SyleRex.TG.Tools
{
    /// <summary>
    /// Calls the game's callbacks for the SDK: a missing callback is skipped, and an exception
    /// thrown by one is logged instead of breaking the SDK's own flow.
    /// </summary>
    public static class SafeCallback
    {
        public static void Call(this Action callback)
        {
            if (callback != null) Run(() => callback());
        }

        public static void Call<T>(this Action<T> callback, T arg)
        {
            if (callback != null) Run(() => callback(arg));
        }

        public static void Call<T1, T2>(this Action<T1, T2> callback, T1 arg1, T2 arg2)
        {
            if (callback != null) Run(() => callback(arg1, arg2));
        }

        public static void Call<T1, T2, T3>(this Action<T1, T2, T3> callback, T1 arg1, T2 arg2, T3 arg3)
        {
            if (callback != null) Run(() => callback(arg1, arg2, arg3));
        }

        /// <summary>
        /// A callback that calls this one safely (and does nothing when this one is null).
        /// </summary>
        public static Action Wrap(this Action callback)
        {
            return () => callback.Call();
        }

        public static Action<T> Wrap<T>(this Action<T> callback)
        {
            return arg => callback.Call(arg);
        }

        public static Action<T1, T2> Wrap<T1, T2>(this Action<T1, T2> callback)
        {
            return (arg1, arg2) => callback.Call(arg1, arg2);
        }

        private static void Run(Action call)
        {
            try
            {
                call();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
