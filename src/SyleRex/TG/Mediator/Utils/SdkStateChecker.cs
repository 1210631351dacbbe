/*
 * Holds three small helpers. SdkStateChecker guards calls: it logs a failure and hands it to
 * onFail. Reflector reads fields by name. SafeApiMethodExecutor looks up a static method once,
 * when it is constructed, and later queues calls to it on the main thread, logging any exception
 * the method throws. Its generic subclasses only add typed Invoke overloads over the same
 * InvokeWith.
 */
using System;
using System.Reflection;
using SyleRex.TG.Core;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Utils
{
    /// <summary>
    /// Guards of the public API: a call made before init (or before login) is logged, reported to
    /// onFail, and answered with false.
    /// </summary>
    public static class SdkStateChecker
    {
        /// <summary>
        /// With no onFail a failure is only logged.
        /// </summary>
        public static bool CheckInitComplete(string action) => CheckInitComplete(action, null);

        public static bool CheckInitComplete(string action, Action<Exception> onFail)
        {
            if (TGApi.IsInit) return true;
            Fail(new SdkNotInitedException("Can't " + action + ": TG SDK is not initialized."), onFail);
            return false;
        }

        /// <summary>
        /// Init is checked first, so an SDK that is not initialized reports SdkNotInitedException,
        /// never the login error, and onFail runs at most once.
        /// </summary>
        public static bool CheckLogInComplete(string action, Action<Exception> onFail)
        {
            if (!CheckInitComplete(action, onFail)) return false;
            if (TGApi.IsLogin) return true;
            Fail(new UserNotLoggedInException("Can't " + action + ": user is not logged in."), onFail);
            return false;
        }

        private static void Fail(Exception exception, Action<Exception> onFail)
        {
            // The error is logged before onFail runs.
            FlowDebug.LogError(exception.Message);
            onFail?.Invoke(exception);
        }
    }

    /// <summary>
    /// Reads private fields, static or of an instance, by name.
    /// </summary>
    public static class Reflector
    {
        /// <summary>
        /// Holds neither Static nor Instance; each lookup adds one, since GetField finds nothing
        /// without one of them.
        /// </summary>
        private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Looks only on the given type. If no field matches, GetField returns null and GetValue
        /// throws NullReferenceException; a field of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static T GetStaticValue<T>(Type type, string fieldName) =>
            (T)type.GetField(fieldName, ANY | BindingFlags.Static).GetValue(null);

        public static T GetInstanceValue<T>(object instance, string fieldName)
        {
            // Walks up the base types because GetField with NonPublic does not return private
            // fields declared in a base class.
            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, ANY | BindingFlags.Instance);
                if (field != null) return (T)field.GetValue(instance);
            }
            // Thrown only after the walk has passed object without a match.
            throw new MissingFieldException(instance.GetType().FullName, fieldName);
        }
    }

    /// <summary>
    /// Calls a static (usually private) "Raise..." method of an API class by name, on the main
    /// thread; an exception from it is logged and kept from the caller.
    /// </summary>
    public class SafeApiMethodExecutor
    {
        private readonly MethodInfo method;

        public SafeApiMethodExecutor(Type type, string methodName)
        {
            // The lookup is by name alone, so if several overloads share the name GetMethod throws
            // AmbiguousMatchException.
            method = type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) throw new MissingMethodException(type.FullName, methodName);
        }

        protected void InvokeWith(params object[] args)
        {
            // The call is handed to the main-thread dispatcher, and args are captured for it.
            MainThreadDispatcher.RunInMainThread(() =>
            {
                try { method.Invoke(null, args); }
                catch (TargetInvocationException exception) { FlowDebug.LogError("SafeApiMethodExecutor:: " + method.Name + " failed: " + exception.InnerException); }
            });
        }

        /// <summary>
        /// Fits only a method with no parameters.
        /// </summary>
        public void Invoke() => InvokeWith();
    }

    public class SafeApiMethodExecutor<T> : SafeApiMethodExecutor
    {
        public SafeApiMethodExecutor(Type type, string methodName) : base(type, methodName) { }

        /// <summary>
        /// The type arguments are not matched against the method's parameters; a mismatch shows
        /// only when the call is invoked.
        /// </summary>
        public void Invoke(T arg) => InvokeWith(arg);
    }

    public class SafeApiMethodExecutor<T1, T2> : SafeApiMethodExecutor
    {
        public SafeApiMethodExecutor(Type type, string methodName) : base(type, methodName) { }

        public void Invoke(T1 arg1, T2 arg2) => InvokeWith(arg1, arg2);
    }

    public class SafeApiMethodExecutor<T1, T2, T3> : SafeApiMethodExecutor
    {
        public SafeApiMethodExecutor(Type type, string methodName) : base(type, methodName) { }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3) => InvokeWith(arg1, arg2, arg3);
    }
}
