using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Tells the recorder whether a [ShowInEditor] helper fits the picked object and writes the
    /// line of test code that calls it, with defaults taken from the object.
    /// </summary>
    public abstract class ShowHelperBase
    {
        public abstract AbstractGenerator CreateGenerator(GameObject go);

        public virtual bool IsAvailable(GameObject go)
        {
            return go != null;
        }

        /// <summary>
        /// The camera through which the recorder picks objects for this helper.
        /// </summary>
        public virtual Camera GetCamera()
        {
            return Camera.main;
        }

        public static List<object> GetDefautParams(GameObject go)
        {
            return new List<object>();
        }

        /// <summary>A call statement: Class.Method(arguments);</summary>
        protected static AbstractGenerator VoidMethod => new MethodName();

        /// <summary>A coroutine step: yield return Class.Method(arguments);</summary>
        protected static AbstractGenerator IEnumeratorMethod => new MethodName("yield return ");
    }

    /// <summary>
    /// One piece of a generated line; pieces are chained with Append and arguments go to the last
    /// piece.
    /// </summary>
    public abstract class AbstractGenerator
    {
        protected readonly List<string> Arguments = new List<string>();
        private AbstractGenerator next;

        private AbstractGenerator Last => next == null ? this : next.Last;

        public AbstractGenerator Append(AbstractGenerator generator)
        {
            Last.next = generator;
            return this;
        }

        public AbstractGenerator AddArgument(string code)
        {
            Last.Arguments.Add(code);
            return this;
        }

        protected abstract string Write(MethodInfo method);

        /// <summary>
        /// The line of code for a call of method, ended with ';'.
        /// </summary>
        public string Generate(MethodInfo method)
        {
            var code = "";
            for (var piece = this; piece != null; piece = piece.next)
            {
                code += piece.Write(method);
            }
            return code.EndsWith(";") ? code : code + ";";
        }

        protected static string VariableName(Type type)
        {
            return char.ToLowerInvariant(type.Name[0]) + type.Name.Substring(1);
        }
    }

    /// <summary>
    /// The call itself, after an optional prefix.
    /// </summary>
    public class MethodName : AbstractGenerator
    {
        private readonly string prefix;

        public MethodName(string prefix = "")
        {
            this.prefix = prefix;
        }

        protected override string Write(MethodInfo method)
        {
            return prefix + method.DeclaringType.Name + "." + method.Name + "(" + string.Join(", ", Arguments) + ")";
        }
    }

    /// <summary>
    /// Starts a waiter into a variable named after T: var soundWaiter = ...
    /// </summary>
    public class CreateWaitVariable<T> : AbstractGenerator where T : AbstractAsyncWaiter
    {
        protected override string Write(MethodInfo method)
        {
            return "var " + VariableName(typeof(T)) + " = ";
        }
    }

    /// <summary>
    /// Waits for the waiter started by CreateWaitVariable&lt;T&gt;.
    /// </summary>
    public class WaitForVariable<T> : AbstractGenerator where T : AbstractAsyncWaiter
    {
        protected override string Write(MethodInfo method)
        {
            return "yield return " + VariableName(typeof(T)) + ";";
        }
    }

    /// <summary>
    /// Ends the waiter started by CreateWaitVariable&lt;T&gt; and checks it at once.
    /// </summary>
    public class StopAndCheckWaitVariable<T> : AbstractGenerator where T : AbstractAsyncWaiter
    {
        protected override string Write(MethodInfo method)
        {
            return VariableName(typeof(T)) + ".StopAndCheck();";
        }
    }

    /// <summary>
    /// Arguments written as C# literals.
    /// </summary>
    public static class ExtentionForAbstractGenerator
    {
        public static AbstractGenerator Int(this AbstractGenerator generator, int value)
        {
            return generator.AddArgument(value.ToString(CultureInfo.InvariantCulture));
        }

        public static AbstractGenerator Float(this AbstractGenerator generator, float value)
        {
            return generator.AddArgument(value.ToString("R", CultureInfo.InvariantCulture) + "f");
        }

        public static AbstractGenerator Bool(this AbstractGenerator generator, bool value)
        {
            return generator.AddArgument(value ? "true" : "false");
        }

        public static AbstractGenerator String(this AbstractGenerator generator, string value)
        {
            return generator.AddArgument("\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
        }

        public static AbstractGenerator Enum(this AbstractGenerator generator, System.Enum value)
        {
            return generator.AddArgument(value.GetType().FullName.Replace('+', '.') + "." + value);
        }

        /// <summary>
        /// The object's path from its root, as the Wait and Interact steps look it up.
        /// </summary>
        public static AbstractGenerator Path(this AbstractGenerator generator, GameObject go)
        {
            return generator.String(UITestUtils.GetGameObjectFullPath(go));
        }
    }
}
