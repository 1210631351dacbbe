/*
 * Exceptions that ContextController raises when a context path is unknown, a value is null, the
 * types disagree, or a custom setter targets a "$" system path. Each one builds its text with
 * StringTool.Format around the path.
 */
using System;
using Newtonsoft.Json;
using SyleRex.TG.Tools;

namespace SyleRex.TG.General.Context
{
    public class ContextNullException : ArgumentNullException
    {
        public ContextNullException(string path)
            : base(StringTool.Format("Cannot set null value to context \"{0}\"", new object[] { path }))
        {
        }
    }

    public class ContextDoesNotExist : Exception
    {
        public ContextDoesNotExist(string path) : base(StringTool.Format("Context value \"{0}\" not existed", new object[] { path }))
        {
        }
    }

    public class InconsistentContextType : ArgumentException
    {
        public InconsistentContextType(string path, ContextValueType actualType, ContextValueType targetType) :
            base(StringTool.Format("Context value \"{0}\" have a {1} type. But trying to get {2}", new object[] { path, actualType, targetType }))
        {
        }
    }

    public class SetInconsistentContextType : ArgumentException
    {
        /// <summary>
        /// Callers pass the new value's type as targetType and the declared type as actualType.
        /// Setting a string on an Int entry therefore reads "have a Int type. But trying to set
        /// String".
        /// </summary>
        public SetInconsistentContextType(string path, ContextValueType targetType, ContextValueType actualType) :
            base(StringTool.Format("Context value \"{0}\" have a {1} type. But trying to set {2}", new object[] { path, actualType, targetType }))
        {
        }
    }

    public class SetSystemContextException : Exception
    {
        public SetSystemContextException(string path) :
            base(StringTool.Format("Context value \"{0}\" is system and cannot be setted by user", new object[] { path }))
        {
        }
    }
}
