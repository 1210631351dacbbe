/*
 * Holds a path through a JSON tree in two forms: a list of named steps, each tagged with how to
 * treat it, and one dot-joined string. GlobalPath is a struct wrapping a list reference, so plain
 * copies share the list; Clone copies the list before a path is handed on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator
{
    public struct GlobalPath
    {
        public readonly List<JPath> Path;

        public string FullPath;

        public GlobalPath(List<JPath> path) : this()
        {
            Path = path;
        }

        /// <summary>
        /// Only an Array token type marks the step as an array; every other type, including
        /// Undefined, gives Unknown.
        /// </summary>
        public void AppendPath(string p, JTokenType tokenType)
        {
            var elementType = PathElementType.Unknown;
            if (tokenType == JTokenType.Array)
                elementType = PathElementType.Array;

            AppendPath(p, elementType);
        }

        public void AppendPath(string p, PathElementType elementType = PathElementType.Unknown)
        {
            if (p == null)
            {
                throw new ArgumentException("Parameter can not be null!");
            }

            // The first step is stored without a leading dot; appending a and then b gives a.b.
            FullPath = string.IsNullOrEmpty(FullPath) ? p : FullPath + "." + p;
            Path.Add(new JPath(p, elementType));
        }

        public GlobalPath Clone()
        {
            return new GlobalPath(new List<JPath>(Path))
            {
                FullPath = FullPath
            };
        }
    }

    public struct JPath
    {
        public readonly string Name;
        public readonly PathElementType ElementType;

        public JPath(string name, PathElementType elementType)
        {
            Name = name;
            ElementType = elementType;
        }

        public JToken GetToken()
        {
            if (ElementType == PathElementType.Array)
                return new JArray();

            return new JObject();
        }
    }
}
