using System;

namespace SyleRex.TG.Tools
{
    /// <summary>
    /// Calls the game's callbacks from the SDK: a null callback is skipped, and an exception thrown
    /// by the callback is logged instead of breaking the SDK code that called it.
    /// </summary>
    public static class SafeCallback
    {
        public static void Call(this Action callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception exception) { Report(exception); }
        }

        public static void Call<T>(this Action<T> callback, T arg)
        {
            if (callback == null) return;
            try { callback(arg); }
            catch (Exception exception) { Report(exception); }
        }

        public static void Call<T1, T2>(this Action<T1, T2> callback, T1 arg1, T2 arg2)
        {
            if (callback == null) return;
            try { callback(arg1, arg2); }
            catch (Exception exception) { Report(exception); }
        }

        public static void Call<T1, T2, T3>(this Action<T1, T2, T3> callback, T1 arg1, T2 arg2, T3 arg3)
        {
            if (callback == null) return;
            try { callback(arg1, arg2, arg3); }
            catch (Exception exception) { Report(exception); }
        }

        /// <summary>
        /// A null callback stays null, so callers can still test the wrapped one against null.
        /// </summary>
        public static Action Wrap(this Action callback) => callback == null ? null : () => Call(callback);

        public static Action<T> Wrap<T>(this Action<T> callback) => callback == null ? null : arg => Call(callback, arg);

        public static Action<T1, T2> Wrap<T1, T2>(this Action<T1, T2> callback) =>
            callback == null ? null : (arg1, arg2) => Call(callback, arg1, arg2);

        private static void Report(Exception exception)
        {
            FlowDebug.LogError("SafeCallback:: Exception in callback: " + exception);
        }
    }
}
